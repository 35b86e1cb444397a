/*
 * A test scene that logs in and downloads master and user data, then offers buttons to pick a
 * script by character, kind, number, part and type and start it. Load and IsDone run four passes:
 * the first three each request one more pass from SceneMng on success, and the last loads music.
 * Init builds labels and buttons only after the final pass. A fade chain in m_mainFunc, driven by
 * Proc, then waits for input, fades out and switches to a ScriptStart scene. Every press rebuilds
 * the script label and writes the selection to the shared game and save state.
 */
using UnityEngine;
using System.Collections.Generic;

using PrileLin;

namespace MilaLia{
	public class TestScript : Scene {
		/// <summary>
		/// Ten arrows paired left and right per row, then the decide button. Each entry's index
		/// becomes the button value handled in OnButton.
		/// </summary>
		private string[] ButtonName =
		{
			"←",
			"→",
			"←",
			"→",
			"←",
			"→",
			"←",
			"→",
			"←",
			"→",
			"決定"
		};

		/// <summary>
		/// Script file ID keyed by the concatenated character and kind strings. Missing keys leave
		/// the ID empty.
		/// </summary>
		private Dictionary<string, string>	TypeTable
		=
		new Dictionary<string, string>()
		{
			{"GRPPRL", "BL_ST00000"},
			
			{"YMTHON", "BL_ST01000"},
			{"NRKZAOHON", "BL_ST01010"},
			{"YUFKNGHON", "BL_ST01020"},
			{"STKHON", "BL_ST01030"},
			{"HARHON", "BL_ST01040"},
			{"SKGHON", "BL_ST01050"},
			
			{"YMTMIN", "BL_ST05000"},
			{"NRKZAOMIN", "BL_ST05010"},
			{"YUFKNGMIN", "BL_ST05020"},
			{"STKMIN", "BL_ST05030"},
			{"GRPMIN", "BL_ST05040"},
			{"HARMIN", "BL_ST05070"},
			{"SKGMIN", "BL_ST05080"},
			
			{"GRPBAN01", "BL_ST04011"},
			{"GRPBAN02", "BL_ST04021"},
			{"GRPBAN03", "BL_ST04031"},
			{"GRPBAN04", "BL_ST04041"},
			{"GRPBAN05", "BL_ST04051"},
			{"GRPBAN06", "BL_ST04061"},
			{"GRPBAN07", "BL_ST04071"},
			{"GRPBAN08", "BL_ST04081"},
			{"GRPBAN09", "BL_ST04091"},
			{"GRPBAN10", "BL_ST04101"},
			{"GRPBAN11", "BL_ST04111"},
			{"GRPBAN12", "BL_ST04121"},
			{"GRPBAN13", "BL_ST04131"},
			{"GRPBAN14", "BL_ST04141"},
			{"GRPBAN15", "BL_ST04151"},
			{"GRPBAN16", "BL_ST04161"},
			{"GRPBAN17", "BL_ST04171"},
			{"GRPBAN18", "BL_ST04181"},
			{"GRPBAN19", "BL_ST04191"},
			{"GRPBAN20", "BL_ST04201"},
			{"GRPBAN21", "BL_ST04211"},
			{"GRPBAN22", "BL_ST04221"},
			{"GRPBAN23", "BL_ST04231"},
			{"GRPBAN24", "BL_ST04241"},
			{"GRPBAN25", "BL_ST04251"},
			{"GRPBAN26", "BL_ST04261"},
			{"GRPBAN27", "BL_ST04271"},
			{"GRPBAN28", "BL_ST04281"},
			{"GRPBAN29", "BL_ST04291"},
			{"GRPBAN30", "BL_ST04301"},
		};

		/// <summary>
		/// Replaces TypeTable's ID for these keys when the kind index is 1 and the number is above
		/// 5.
		/// </summary>
		private Dictionary<string, string>	TypeTable2
		=
		new Dictionary<string, string>()
		{
			{"YMTHON", "BL_ST01001"},
			{"NRKZAOHON", "BL_ST01011"},
			{"YUFKNGHON", "BL_ST01021"},
			{"STKHON", "BL_ST01031"},
			{"HARHON", "BL_ST01041"},
			{"SKGHON", "BL_ST01051"},
		};

		/// <summary>
		/// Upper bound for number (1 to 25) and for part (0 to 25).
		/// </summary>
		private int	NO_MAX	= 25;
		/// <summary>
		/// Five captions, plus the current script label at index 5.
		/// </summary>
		NATextMesh[] m_text = new NATextMesh[6];
		
		NAFile	m_file		= null;
		Material m_mat		= null;
		NAButton[] m_button	= null;

		int		m_id		= 0;
		int		m_kind		= 0;
		int		m_no		= 1;
		int		m_part		= 1;
		int		m_type		= 0;

		public TestScript( SceneMng scene ){
			m_scene = scene;
		}

		public override void Load( byte count ){
			switch( count ){
			case 0:
				DataBase.Inst().Login().Command( );
				DataBase.Inst().Access( DataBase.Type.Login, true );
				break;
				
			case 1:
				DataBase.Inst().Master().Command( );
				DataBase.Inst().Access( DataBase.Type.Master, true );
				break;
				
			case 2:
				DataBase.Inst().User().Command( );
				DataBase.Inst().Access( DataBase.Type.User, true );
				break;

			case 3:
				CommonBGM.Inst().Load();
				break;
			}

		}
		
		public override bool IsDone( byte count ){
			
			// Every pass first waits for the database, including pass 3, which loads music.
			if( DataBase.Inst().IsDone() ){
				switch( count ){
				case 0:
					// Success calls OneMoreLoad so the manager runs the next pass. Failure records
					// a network error type and still returns true.
					if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
						m_scene.OneMoreLoad();
						return true;
					}
					else{
						SetErrorType( HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.Login );
						return true;
					}

				case 1:
					if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
						m_scene.OneMoreLoad();
						return true;
					}
					else{
						SetErrorType( HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.Login );
						return true;
					}

				case 2:
					if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
						m_scene.OneMoreLoad();
						return true;
					}
					else{
						SetErrorType( HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.Login );
						return true;
					}

				case 3:
					// Pass 3 makes no OneMoreLoad call, so it is the final pass.
					if( CommonBGM.Inst().IsDone() ){
						CommonBGM.Inst().Init();
						return true;
					}
					break;
					
				}
			}
			return false;
		}

		public override void Init (){
			// SceneMng increments the count only after Init, so the count equals the pass just
			// finished. The UI is built after pass 3.
			if(m_scene.GetLoadCount() == 3){
				m_id		= 0;
				m_kind		= 0;
				m_no		= 1;
				m_part		= 1;
				m_type		= 0;
				
				m_text[0] = new NATextMesh();
				m_text[0].ColorNo( 1 );
				m_text[0].Anchor(1);
				m_text[0].Pos( new Vector2( 390.0f, 35.0f ) );
				m_text[0].PosZ( 8.0f );
				m_text[0].Draw( "キャラ" );
				
				m_text[1] = new NATextMesh();
				m_text[1].ColorNo( 1 );
				m_text[1].Anchor(1);
				m_text[1].Pos( new Vector2( 390.0f, 105.0f ) );
				m_text[1].PosZ( 8.0f );
				m_text[1].Draw( "種類" );
				
				m_text[2] = new NATextMesh();
				m_text[2].ColorNo( 1 );
				m_text[2].Anchor(1);
				m_text[2].Pos( new Vector2( 390.0f, 170.0f ) );
				m_text[2].PosZ( 8.0f );
				m_text[2].Draw( "No." );
				
				m_text[3] = new NATextMesh();
				m_text[3].ColorNo( 1 );
				m_text[3].Anchor(1);
				m_text[3].Pos( new Vector2( 390.0f, 240.0f ) );
				m_text[3].PosZ( 8.0f );
				m_text[3].Draw( "Part." );
				
				m_text[4] = new NATextMesh();
				m_text[4].ColorNo( 1 );
				m_text[4].Anchor(1);
				m_text[4].Pos( new Vector2( 390.0f, 300.0f ) );
				m_text[4].PosZ( 8.0f );
				m_text[4].Draw( "枝番" );
				
				m_text[5] = new NATextMesh();
				m_text[5].ColorNo( 1 );
				m_text[5].Anchor(1);
				m_text[5].Pos( new Vector2( 390.0f, 370.0f ) );
				m_text[5].PosZ( 8.0f );
				// Shows the label for the starting indices, number 01 and part 01. A part of 0
				// omits the part segment.
				m_text[5].Draw( COMMDefine.ScriptChara[m_id] + COMMDefine.ScriptKind[m_kind] + "_" + m_no.ToString( "D2" ) + (m_part==0?string.Empty:"_"+m_part.ToString( "D2" )) + COMMDefine.ScriptType[m_type] );
				
				m_file = new NAFile();
				m_mat = m_file.LoadMaterial( "Texture/Common/common" );
				
				int count = ButtonName.Length;
				m_button = new NAButton[count+1];
				
				// Arrows 0 to 9 form two columns 370 apart and rows 66 apart, so each row's two
				// arrows adjust one setting. For example, i = 3 lands at (490, 86) and i = 9 at
				// (490, 284).
				for( int i=0; i<count-1; i++ ){
					m_button[i] = new NAButton();
					m_button[i].NAButtonTap(
						ButtonName[i],
						m_mat,
						new Vector2( 120 + (i%2)*370, 20 + (i/2)*66),
						new Rect(518.0f,  88.0f, 168.0f, 66.0f ),
						new Rect(518.0f, 14.0f, 168.0f, 66.0f ),
						null,
						OnButton
					);
					m_button[i].SetVarInt( i );
				}

				// The decide button carries value 10.
				m_button[count-1] = new NAButton();
				m_button[count-1].NAButtonTap(
					ButtonName[count-1],
					m_mat,
					new Vector2( NAUtil.ScreenWidth()/2f-259, 410 ),
					new Rect(518.0f,  88.0f, 168.0f, 66.0f ),
					new Rect(518.0f, 14.0f, 168.0f, 66.0f ),
					null,
					OnButton
				);
				m_button[count-1].SetVarInt( count-1 );
				
				// An extra back button with value 11 hits OnButton's default case and switches to
				// a debug scene.
				m_button[count] = new NAButton();
				m_button[count].NAButtonTap(
					"back",
					m_mat,
					new Vector2( 88, NAUtil.ScreenHeight()-66.0f ),
					new Rect(518.0f,  88.0f, 168.0f, 66.0f ),
					new Rect(518.0f, 14.0f, 168.0f, 66.0f ),
					null,
					OnButton
				);
				m_button[count].SetVarInt( count );
				
				// Starts the fade-in chain that Proc drives each frame.
				m_mainFunc = FadeIn;
			}
		}

		public override void Release(){

			if (m_button != null) {
				for (int i = 0; i < m_button.Length; i++) {
					if (m_button [i] != null) {
						m_button [i].Release();
						m_button [i] = null;
					}
				}
			}
			
			if( m_file != null ){
				m_file.Release();
				m_file = null;
			}

			for( int i=0; i<m_text.Length; i++ ){
				if( m_text[i] != null ){
					m_text[i].Release();
					m_text[i] = null;
				}
			}


		}

		public void FadeIn(){
			m_fade.FadeIn( 10 );
			m_mainFunc = FadeInWait;
		}

		// フェード待ち
		public void FadeInWait(){
			bool fadeEnd = m_fade.EndFlg();
			// Buttons become active once EndFlg returns false.
			if( fadeEnd == false ){
				m_mainFunc = Button;
			}
		}

		// メニュー選択待ち
		public void Button(){
			for( int i=0; i<m_button.Length; i++ ){
				m_button[i].Proc();
			}
		}

		// フェードアウト
		public void FadeOut(){
			m_fade.FadeOut( 10 );
			m_mainFunc = FadeOutWait;
		}
		// フェード待ち
		public void FadeOutWait(){
			bool fadeEnd = m_fade.EndFlg();
			if( fadeEnd == false ){
				m_mainFunc = Change;
			}
		}
		
		private void Change(){
			m_scene.ChangeScene( new ScriptStart( this.m_scene, null, false ) );
			// Clearing m_mainFunc leaves Proc idle while the manager switches scenes.
			m_mainFunc = null;
		}
		
		public override void Proc(){
			
			if( m_mainFunc != null ){
				m_mainFunc.Invoke();
			}
			
		}

		private void OnButton( NAButton button ){
			// Even values decrement and odd values increment one setting with wrap-around: m_id,
			// m_kind and m_type over their COMMDefine arrays, m_no over 1 to 25, and m_part over 0
			// to 25. For example, m_no 25 plus one gives 1, and m_part 0 minus one gives 25.
			switch( button.GetVarInt() ){
			case 0:	m_id--;	if( m_id < 0 ){ m_id = COMMDefine.ScriptChara.Length-1;	}	break;
			case 1:	m_id++;	if( m_id > COMMDefine.ScriptChara.Length-1 ){ m_id = 0;	}	break;
			case 2: m_kind--;	if( m_kind < 0 ){ m_kind = COMMDefine.ScriptKind.Length-1;}	break;
			case 3: m_kind++;	if( m_kind > COMMDefine.ScriptKind.Length-1 ){ m_kind = 0;	}	break;
			case 4:	m_no--;		if( m_no < 1 ){ m_no = NO_MAX;}	break;
			case 5:	m_no++;		if( m_no > NO_MAX ){ m_no = 1;}	break;
			case 6:	m_part--;	if( m_part < 0 ){ m_part = NO_MAX;}	break;
			case 7:	m_part++;	if( m_part > NO_MAX ){ m_part = 0;}	break;
			case 8:	m_type--;	if( m_type < 0 ){ m_type = COMMDefine.ScriptType.Length-1;}	break;
			case 9:	m_type++;	if( m_type > COMMDefine.ScriptType.Length-1 ){ m_type = 0;}	break;
			case 10:
				m_mainFunc = FadeOut;
				break;
			default: m_scene.ChangeScene( new DebugScene( m_scene ) );	break;
			}


			// This runs after every press, including decide and back, so the selection is written
			// again before the fade or switch.
			string line = COMMDefine.ScriptChara[m_id] + COMMDefine.ScriptKind[m_kind] + "_" + m_no.ToString( "D2" ) + (m_part==0?string.Empty:"_"+m_part.ToString( "D2" )) + COMMDefine.ScriptType[m_type];

			m_text[5].Draw( line );
			
			string key = COMMDefine.ScriptChara[m_id] + COMMDefine.ScriptKind[m_kind];
			
			string id = string.Empty;
			if( TypeTable.ContainsKey( key ) ){
				id = TypeTable[key];
			}
			
			// For kind index 1 with a number above 5, TypeTable2's ID overrides the first lookup
			// when the key exists.
			if( m_kind==1 && m_no>5 && TypeTable2.ContainsKey( key ) ){
				id = TypeTable2[key];
			}
			
			// Number and part are at most 25, so they fit the byte casts.
			GameState.ScriptFileID( id, (byte)m_id, (byte)m_kind, (byte)m_no, (byte)m_part, (byte)m_type );
			
			// Loads the save data for the label GameState now reports. It then sets number and
			// part, clears the flag, and turns voice on in both the play data and the save data.
			NAFileSave.Inst().ScriptLoad( GameState.GetScriptPlayData().label );
			GameState.GetScriptPlayData().No = (byte)m_no;
			GameState.GetScriptPlayData().Part = (byte)m_part;
			NAFileSave.Inst().ScriptSave().scriptData.flg = 0;
			
			GameState.GetScriptPlayData().voiceType = true;
			NAFileSave.Inst().ScriptSave().scriptData.voiceType = GameState.GetScriptPlayData().voiceType;
		}
	}
}
