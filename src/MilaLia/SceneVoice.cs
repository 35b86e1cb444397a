/*
 * Plays one voice or CD track from a play list and lets the user play, stop, step to the previous
 * or next entry, or go back. Loading runs in two steps: a layout chosen by character ID, then the
 * header file of the start entry. After that, `Init` starts the audio load and hands control to a
 * state machine: `m_mainFunc` holds the current step, and `Proc` runs it once per call. Loading
 * goes through `fileLoad`, `FadeIn` and `Updata`. Stepping through the list goes through
 * `checkFile`, `waitLoatHeaderFile`, `waitLoadSoundData` and `playSound`. If the next entry's file
 * is absent, the scene fades out and passes its file manager and play list to
 * `SceneVoiceDownLoad`.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneVoice : Scene
	{
		/// <summary>
		/// Picks where the back button leads: `Collection` opens `SceneCollectionBase`, and any
		/// other value opens `SceneGachaResult`.
		/// </summary>
		public enum emReturnType
		{
			Collection,
			GachaResult,
			Num,
		}

		/// <summary>
		/// Set from the current entry ID. IDs containing "vo" give `Voice` and those containing
		/// "cd" give `Cd`. `Cd` makes titles come from the CD master and sends the collection menu
		/// to `Other` on back.
		/// </summary>
		public enum emSoundType
		{
			Voice,
			Cd,
		}

        private PrileLin.NALayOut				m_layout;
		private GameObject						m_parent;

		/// <summary>
		/// May arrive from the previous scene, or is created in `Init` when null. `Release` frees
		/// it only when `m_isFixKill` is false.
		/// </summary>
		private PrileLin.NAFileMng			m_fileMng;
		private	NASound							m_sound;

		private PrileLin.NAButton				m_playButton;
		private PrileLin.NAButton				m_stopButton;

		private int								m_characterID;
		private int								m_startIndex;

		// ボイスコーナー再生リスト
		private System.Collections.Generic.Dictionary<int,string>	m_voicePlayList;
		private string								m_gachaID;
		private emReturnType						m_type;

		private int									m_currentPlayIndex;
		private int									m_playMax;

		private HeaderLoad							m_header;

		private	bool								m_isPlaying;
		/// <summary>
		/// Set before handing off to the download scene, so `Release` keeps the file manager and
		/// play list that scene receives.
		/// </summary>
		private	bool								m_isFixKill;

		/// <summary>
		/// Once set, `FadeOutWait` goes to the download scene instead of running `Change`.
		/// </summary>
		private bool								m_isDownLoad;
		private PrileLin.NATextMesh				m_titleTextMesh;

		private	emSoundType							m_soundType;

		private	int									m_currentPage;		// 戻る際に使用する値 

		private PrileLin.NAMesh					m_chara;
		/// <summary>
		/// Button ID stored by `OnButton` and read by `Change`; the initial -1 matches no case
		/// there, so it falls to the menu-top default.
		/// </summary>
		private int									m_id = -1;

		/// <summary>
		/// Sets the screen never to sleep; `Release` restores the system setting.
		/// </summary>
		public SceneVoice( SceneMng scene , int characterID , int startIndex , System.Collections.Generic.Dictionary<int,string> voicePlayList , string gachaID ,  emReturnType type , PrileLin.NAFileMng fileMng , int page )
		{
			m_scene = scene;
			m_currentPage		= page;
			m_characterID		= characterID;
			m_startIndex		= startIndex;
			m_voicePlayList		= voicePlayList;
			m_gachaID			= gachaID;

			NADebug.Log("play_m_gachaID:" + m_gachaID);

			m_type				= type;
			m_fileMng			= fileMng;

			// レイアウトがスリープしないように
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
		}

		public override void Load( byte count )
		{
			// Count 0 picks a layout by character pair, for example ID 2 or 3 gives play_dialog01
			// and unlisted IDs give the plain play_dialog. Count 1 loads the start entry's header.
			switch( count )
			{
			case 0:
				 m_layout = new PrileLin.NALayOut();
				if( m_characterID == 1 || m_characterID == 6 )
				{
					m_layout.FileLoad( "ui/play_dialog/play_dialog00" , OnButton , false );
				}
				else if( m_characterID == 2 || m_characterID == 3 )
				{
					m_layout.FileLoad( "ui/play_dialog/play_dialog01" , OnButton , false );
				}
				else if( m_characterID == 4 || m_characterID == 5 )
				{
					m_layout.FileLoad( "ui/play_dialog/play_dialog02" , OnButton , false );
				}
				else if( m_characterID == 7 || m_characterID == 8 )
				{
					m_layout.FileLoad( "ui/play_dialog/play_dialog03" , OnButton , false );
				}
				else
				{
					m_layout.FileLoad( "ui/play_dialog/play_dialog" , OnButton , false );
				}
				break;
			case 1:
				m_header = new HeaderLoad();
				// An entry "x" gives the path "cd/header/x.dat"; `m_startIndex` must be a key of
				// the play list or the indexer throws.
				m_header.LoadFile( HeaderLoad.Type.CD , "cd/header/" + m_voicePlayList[m_startIndex] + ".dat" , false );
				break;
		
			}
		}

		public override bool IsDone( byte count )
		{
			switch( count )
			{
			case 0:
				if( m_layout.FileWait() )
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 1:
				m_header.Proc();
				// The header loader advances only through these `Proc` calls, so loading finishes
				// only while `IsDone(1)` keeps being polled.
				return m_header.EndFlg();
			}
			return false;
		}
			
        public override void Init()
        {
			// `Init` does nothing until the load count is at least 1.
			if (m_scene.GetLoadCount() < 1)
				return;

			PrileLin.CommonBGM.Inst().Stop();

			m_parent = new GameObject ();
			m_parent.name = "parent";
			m_parent.layer = 15;
			m_layout.SetParent( m_parent , 0f );

			m_playButton = m_layout.GetButton( (int)layOut_play_dialog.btn_play );
			m_stopButton = m_layout.GetButton( (int)layOut_play_dialog.btn_stop );
		
			// Previous/next bounds come from the list size, and playback starts at the entry given
			// by the caller.
			m_playMax				= m_voicePlayList.Count;
			m_currentPlayIndex		= m_startIndex;

			//キャラ画像指定
			{
				m_chara = m_layout.GetMesh((int)layOut_play_dialog.chara);

				Rect uv ;
				uv = m_chara.UV();
				int uvXPos;
				uvXPos = 0;
				// Only the X offset changes; width and height are kept, so character 4, for
				// example, shows the region starting at X 512.
				if( m_characterID == 2 || m_characterID == 4 || m_characterID == 6 || m_characterID == 7 )
					uvXPos = 512;
				
				//iPhone5 だとUVがカブり違う画像が表示
				uv.Set( uvXPos , 0 , uv.width , uv.height );
				m_chara.UV( uv );
			}

			// Finds the sound type and owning character for the current entry. Every record is
			// scanned and a later match overwrites an earlier one. An ID containing both "vo" and
			// "cd" counts as voice, and an ID with neither keeps the previous type and character
			// ID.
			string currentIndex = m_voicePlayList[m_currentPlayIndex];

			if( currentIndex.Contains( "vo" ) ) 
			{
				m_soundType = emSoundType.Voice;

				System.Collections.Generic.Dictionary<int ,VoiceMst> voiceMst = DataBase.Inst().Master().Voice();
				foreach (VoiceMst currentVoiceMst  in voiceMst.Values )
				{
					System.Collections.Generic.List<VoiceList> currentVoiceList 
					= currentVoiceMst.list;
					
					for( int i = 0; i < currentVoiceList.Count ; i++ )
					{
						if( currentVoiceList[ i ].id == currentIndex )
						{
							m_characterID = currentVoiceMst.characterid;
						}
					}
				}
			}
			else if( currentIndex.Contains( "cd" ))
			{
				m_soundType = emSoundType.Cd;

				System.Collections.Generic.Dictionary<int ,CDMst> cdMst = DataBase.Inst().Master().CD();
				foreach( CDMst currentCDMst in cdMst.Values )
				{
					System.Collections.Generic.List<CDList> currentCDList 
					= currentCDMst.list;
					
					for( int i = 0; i < currentCDList.Count ; i++ )
					{
						if( currentCDList[ i ].id == currentIndex )
						{
							m_characterID = currentCDMst.characterid;
						}
					}
				}
			}

			m_isPlaying				= false;
			m_isFixKill				= false;
			m_isDownLoad			= false;

			//ダルメシチャンなどの一個しか無い場合の矢印非表示
			if( m_playMax <= 1 )
			{
				// With at most one entry, `SetValid(true)` is applied to both arrow buttons.
				m_layout.GetButton((int)layOut_play_dialog.btn_playback).SetValid(true);
				m_layout.GetButton((int)layOut_play_dialog.btn_playnext).SetValid(true);
			}

			if( m_fileMng == null )
			{
				m_fileMng = new PrileLin.NAFileMng();
			}

			// Selects the current index, registers the header's file and starts loading;
			// `fileLoad` then polls until it ends.
			m_fileMng.SetSelect( m_currentPlayIndex );
			m_fileMng.Add( m_header.CD().file );
			m_fileMng.LoadStart( true , m_currentPlayIndex );

			setTitle( m_voicePlayList[m_currentPlayIndex] );

			m_mainFunc = fileLoad;
        }

        public override void Release()
        {
			if( m_sound != null )
			{
				m_sound.Release();
				m_sound = null;
			}
			
			if( m_layout != null )
			{
				m_layout.Release();
				m_layout = null;
			}
			
			if( m_parent != null )
			{
				GameObject.Destroy( m_parent );
				m_parent = null;
			}

			if( m_header != null )
			{
				m_header.Release();
				m_header = null;
			}

			// When switching to the download scene, the file manager and play list are left intact
			// for it.
			if( !m_isFixKill )
			{
				if( m_fileMng != null )
				{
					m_fileMng.Release();
					m_fileMng = null;
				}
				m_voicePlayList.Clear();
			}

			if( m_titleTextMesh != null )
			{
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}

			//スリープ復活
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

		private void	FadeIn()
		{
			// Reached only after `fileLoad` reports that the audio has loaded.
			m_fade.FadeIn( 0 , true );
			m_mainFunc = FadeInWait;
		}
        private void	FadeInWait()
        {
            // Moves on to `Updata` when `EndFlg` returns false.
            if( m_fade.EndFlg() == false )
            {
                m_mainFunc = Updata;
            }
        }

		//曲が終わるまでの待機と処理
		private void	Updata()
		{
			if( m_layout != null )
			{
				m_layout.Proc();
			}

			// Detects that playback stopped while flagged as playing. This covers both a track
			// ending and the stop button, since `Change` only stops the sound and leaves this step
			// to restore the play button.
			if( m_isPlaying && m_sound.IsPlaying() == false )
			{
				//曲終了のタイミング
				m_sound.Stop();
				playEnd();
			}
		}

       
		//フェードとシーン
        private void	FadeOut()
        {
            m_fade.FadeOut( 0 );
            m_mainFunc = FadeOutWait;
        }
        private void	FadeOutWait()
        {
            if( m_fade.EndFlg() == false )
            {
                // The download scene gets the current index rather than the start index, so it
                // resumes at the entry that was missing.
                if( m_isDownLoad )
                {
					NAUtil.Orientation( ScreenOrientation.LandscapeLeft );

					m_scene.ChangeScene( new SceneVoiceDownLoad( m_scene ,m_characterID ,m_currentPlayIndex , m_voicePlayList , m_gachaID , m_type ,	m_currentPage , m_fileMng ,true  ));
                }
                else
                {
                    m_mainFunc = Change;
                }
            }
        }

        public void	Change()
        {
            // Play, stop and refused navigation return to `Updata`. A successful step hands
            // control to `checkFile` and returns early so that step is not overwritten. Back and
            // default change scenes.
            switch( m_id )
            {
            case( (int)layOut_play_dialog.btn_back ) :
                {
					NAUtil.Orientation( ScreenOrientation.LandscapeLeft );
                    // A CD entry sends the collection menu `Other`, a voice entry sends `Voice`.
                    if( m_type == emReturnType.Collection ) 
                    {
                        CollectionMenu.emMenuType sendKeyValue = CollectionMenu.emMenuType.Voice;
                        
                        if( m_soundType == emSoundType.Cd )
                        {
                            sendKeyValue = CollectionMenu.emMenuType.Other;
                        }

                        m_scene.ChangeScene( new SceneCollectionBase( m_scene , sendKeyValue , m_currentPage , m_characterID , true ) );
                    }
                    else	// ガチャ結果へ
                    {
						m_scene.ChangeScene( new SceneGachaResult( m_scene ,m_gachaID , true , (int)NAConstant.GACHA_RESULT_CHARACTERRYOKO_TEXT_TYPE.REALLY_GET_FIRST ,null )  );
                    }
                }
                return;
				
            case( (int)layOut_play_dialog.btn_play) :
				
				playSound();
                break;
				
            case( (int)layOut_play_dialog.btn_stop ) :

				if( m_sound != null )
				{
					m_sound.Stop();
				}
                break;
				
            case( (int)layOut_play_dialog.btn_playback ) :
				
				// At index 0, previous does nothing; with `m_playMax` 3, next at index 2 likewise
				// does nothing.
				if( m_currentPlayIndex - 1 < 0 )
				{
					m_mainFunc = Updata;
					return;
				}
				else
				{
					--m_currentPlayIndex;

					checkFile();
					return;
				}
				
            case( (int)layOut_play_dialog.btn_playnext ) :
				if( m_currentPlayIndex + 1 >= m_playMax )
				{
					m_mainFunc = Updata;
					return;
				}
				else
				{

                    ++m_currentPlayIndex;
                    
                    checkFile();
                    return;

				}

            default :
				NAUtil.Orientation( ScreenOrientation.LandscapeLeft );
                // Any unmatched ID, including the initial -1, leaves to the top menu.
                m_scene.ChangeScene( new SceneMenuTop( m_scene ) );
                break;
            }
            m_mainFunc = Updata;
        }

        //常に記載
        public override void	Proc()
        {
            if( m_mainFunc != null)
            {
                m_mainFunc();
            }
        }

		//そのまま使用
		private void	OnButton( NAButton button )
		{
			// Back plays a sound effect and fades out first; every other button runs `Change` on
			// the next `Proc`.
			m_id = (int)button.GetVarInt();
			
			//戻るだけ
			if( m_id == (int)layOut_play_dialog.btn_back )
			{
				//再生終了処理 ボイス確認メニュー戻るでは音を残さない
				CommonSE.Inst().Play( CommonSE.SE_TYPE.SE003 );
				m_mainFunc = FadeOut;
			}
			else
			{
				m_mainFunc = Change;
			}
		}

		//そのまま使用
		private void	fileLoad()
		{
			m_fileMng.Proc();
			if( m_fileMng.EndFlg() )
			{
				m_mainFunc = FadeIn;
			}
		}


		private void waitSoundFadeOut()
		{
			if( m_sound != null )
			{
				// Waits for the sound's end flag, then restores the buttons and returns to the
				// update step.
				if( m_sound.EndFlg() )
				{
					playEnd();
					m_mainFunc = Updata;
				}	
			}
		}
		
		private	void	checkFile()
		{

			// Stops the current track and clears the flag first, so `Updata` does not treat this
			// stop as a track end while the next one loads.
			if( m_sound != null && m_sound.IsPlaying() )
			{
				m_isPlaying = false;
				m_sound.Stop();
			}

			// fileが無ければとりあえず音声ダウンロード
			if( !m_fileMng.CheckFile( "cd/header/" + m_voicePlayList[m_currentPlayIndex] , 4 ) )
			{
				m_isDownLoad = true;
			}
			
			if( m_isDownLoad )
			{
				//見つからなかった場合はDL
				m_isFixKill = true;
				// Fading out with `m_isDownLoad` set makes `FadeOutWait` open the download scene.
				m_mainFunc = FadeOut;
			}
			else
			{
				m_header.LoadFile( HeaderLoad.Type.CD , "cd/header/" + m_voicePlayList[m_currentPlayIndex] + ".dat" , false );
				
				string currentIndex = m_voicePlayList[m_currentPlayIndex];
				
				// Repeats the lookup from `Init` so the title and back target follow the new
				// entry.
				if( currentIndex.Contains( "vo" ) ) 
				{
					m_soundType = emSoundType.Voice;
					
					System.Collections.Generic.Dictionary<int ,VoiceMst> voiceMst = DataBase.Inst().Master().Voice();
					foreach (VoiceMst currentVoiceMst  in voiceMst.Values )
					{
						System.Collections.Generic.List<VoiceList> currentVoiceList = currentVoiceMst.list;
						
						for( int i = 0; i < currentVoiceList.Count ; i++ )
						{
							if( currentVoiceList[ i ].id == currentIndex )
							{
								m_characterID = currentVoiceMst.characterid;
							}
						}
					}
					
				}
				else if( currentIndex.Contains( "cd" ))
				{
					m_soundType = emSoundType.Cd;
					
					System.Collections.Generic.Dictionary<int ,CDMst> cdMst = DataBase.Inst().Master().CD();
					foreach( CDMst currentCDMst in cdMst.Values )
					{
						System.Collections.Generic.List<CDList> currentCDList = currentCDMst.list;
						
						for( int i = 0; i < currentCDList.Count ; i++ )
						{
							if( currentCDList[ i ].id == currentIndex )
							{
								m_characterID = currentCDMst.characterid;
							}
						}
					}
				}
				
				setTitle( m_voicePlayList[m_currentPlayIndex] );
				m_mainFunc = waitLoatHeaderFile;
			}
		}
		private void waitLoatHeaderFile()
		{
			m_header.Proc();
			if( m_header.EndFlg() )
			{
				// The header's file is only known after the header loads, so the audio load starts
				// here.
				m_fileMng.SetSelect( m_currentPlayIndex );
				m_fileMng.Add( m_header.CD().file );
				m_fileMng.LoadStart( true , m_currentPlayIndex );
				m_mainFunc = waitLoadSoundData;
			}
		}
		private void waitLoadSoundData()
		{
			m_fileMng.Proc();
			if( m_fileMng.EndFlg() )
			{
				// After the previous or next step the new track plays automatically.
				playSound();
				m_mainFunc = Updata;
			}
		}

		//ボイス再生
		private void playSound()
		{
			//再生
			if( m_sound == null )
			{
				m_sound = new NASound();
			}

			// Selecting the current index before `GetAudio` makes the clip match the displayed
			// entry. The same `NASound` is reused and reinitialized for each track.
			m_fileMng.SetSelect( m_currentPlayIndex );
			m_sound.Initialize();
			m_sound.SetAudioClip( m_fileMng.GetAudio() );
			m_sound.Volume(1.0f);
			m_sound.Play();

			m_playButton.Visible( false );
			m_stopButton.Visible( true );
			m_isPlaying				= true;
		}

		//ボイス再生終了
		private void playEnd()
		{
			// Swaps back to the play button; `playSound` does the reverse.
			m_playButton.Visible( true );
			m_stopButton.Visible( false );
			
			m_isPlaying				= false;
		}

		//タイトルメッシュを追加しています
		private void	setTitle( string voiceID )
		{
			NADebug.Log( "s_type:" + m_soundType );
			NADebug.Log( "item_id:" + voiceID );
			NADebug.Log( "m_characterID:" + m_characterID );

			if( m_soundType == emSoundType.Cd )
			{
				setTitleCD( voiceID );
				return;
			}

			System.Collections.Generic.Dictionary<int ,VoiceMst> voiceMst = DataBase.Inst().Master().Voice();
			
			// The dictionary indexer throws when `m_characterID` has no voice record, so the
			// character lookup must have matched or the ID must already be valid.
			System.Collections.Generic.List<VoiceList> currentVoiceList = voiceMst[m_characterID].list;
			
			//新規作成
			if( m_titleTextMesh == null )
			{
				m_titleTextMesh = new PrileLin.NATextMesh();

				m_titleTextMesh.SetPositionToNAMesh( m_layout.GetMesh((int)layOut_play_dialog.txtbox_title) , PrileLin.NATextMesh.AnchorType.LEFT_UP , true );
				m_titleTextMesh.ColorNo( (int)NATextMesh.ColorType.BLACK );
				m_titleTextMesh.FontSize( 13f );
			}

			// Draws the first matching name; if none matches, the previous title stays on screen.
			for( int i = 0 ; i < currentVoiceList.Count ; i++ )
			{
				if( currentVoiceList[ i ].id == voiceID )
				{
					m_titleTextMesh.Draw( currentVoiceList[i].name );
					break;
				}
			}
		}

		//タイトルメッシュを追加しています
		private void	setTitleCD( string voiceID )
		{
			System.Collections.Generic.Dictionary<int ,CDMst> cdMst = DataBase.Inst().Master().CD();
			
			// As with voices, this throws if `m_characterID` has no CD record.
			System.Collections.Generic.List<CDList> currenCDtList = cdMst[m_characterID].list;
			
			//新規作成
			if( m_titleTextMesh == null )
			{
				m_titleTextMesh = new PrileLin.NATextMesh();
				
				m_titleTextMesh.SetPositionToNAMesh( m_layout.GetMesh((int)layOut_play_dialog.txtbox_title) , PrileLin.NATextMesh.AnchorType.LEFT_UP , true );
				m_titleTextMesh.ColorNo( (int)NATextMesh.ColorType.BLACK  );
				m_titleTextMesh.FontSize( 13f );
			}
			
			for( int i = 0 ; i < currenCDtList.Count ; i++ )
			{
				if( currenCDtList[ i ].id == voiceID )
				{
					m_titleTextMesh.Draw( currenCDtList[i].name );
					break;
				}
			}
		}

	}
}
