/*
 * A dialog with three volume sliders for BGM, sound effects and voice, four message speed buttons
 * and a close button. The layout loads through Load and IsDone, and IsDone calls Init to build the
 * title and place each knob at its saved level. Each frame, Proc updates the layout and runs
 * SlidProc. Pressing a knob starts its drag, which moves the level one step per frame. Lifting the
 * finger snaps the knobs onto their levels. Levels and speed live in NAFileSave's Option data,
 * which the close button writes to file.
 */
using UnityEngine;

namespace MilaLia
{
	public class SettingDialog : PrileLin.DialogBase {

		// バーYペース.
		private const int SlidMin = 430;


		// バーYエンド.
		private const int SlidMax = 910;

		// 音量MAX
		private const int VolueMax = 10;


		private PrileLin.NATextMesh m_text;


		// Scriptへの参照.
		private CyneVia.ScriptEngin m_script;

		// スライダー動かしてるか.
		private bool[] m_slidFlg = new bool[3];

		// 初期化関数.
		// スタンドアロン(参照を持たないAC)用.
		public SettingDialog(){
			// With no script engine, BGM changes in SlidProc only reach CommonBGM; the other
			// constructor also tells the given engine about them.
			m_script = null;
		}
		
		// 初期化関数.
		// コンストラクタで参照を渡す.
		public SettingDialog(CyneVia.ScriptEngin script){
			m_script = script;
		}
			
		// 画像のロード指示.
		public override void Load(byte count){
						
			// The stage count is ignored: every call creates a new layout and starts loading the
			// setting dialog file, with OnButton as the release handler.
			m_layout = new PrileLin.NALayOut();
			m_layout.FileLoad("ui/story_menu/setting_dialog",OnButton,false);
		}
		
		// 画像の読み込みを待つ関数(1).
		// ChildSceneLayerから呼ばれる.
		public override bool IsDone(byte count){
			
			// レイアウトの更新.
			m_layout.Proc();
			// The layout is updated on each poll, and Init runs in the same poll that sees
			// FileWait report the file as loaded.
			if(m_layout.FileWait()){
				Init();
				
				return true;
			}
			return false;
		}
		
		// 初期化関数.
		public override void Init()
		{
			// m_parent comes from DialogBase. The title text and all layout parts are attached to
			// it, and it is placed at z 5.
			m_parent.name = typeof(SettingDialog).Name + "_parent";
			
			m_text	= new PrileLin.NATextMesh();
			
			m_text.SetPositionToNAMesh(
				m_layout.GetMesh((int)PrileLin.layOut_setting_dialog.txtarea_title),
				PrileLin.NATextMesh.AnchorType.CENTER_MID,
				true);
			
			m_text.Draw("設定");
			m_text.Parent(m_parent);	

			
			// 各スライドバー初期化.
			
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_01).Anchor(4);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_01).TapCallBack(TapButton);
			m_slidFlg[0] = false;
			
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_02).Anchor(4);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_02).TapCallBack(TapButton);
			m_slidFlg[1] = false;
			
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_03).Anchor(4);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_03).TapCallBack(TapButton);
			m_slidFlg[2] = false;
			
			
			// メッセージ速度ボタン初期化.
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_low).AnimLock(true);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_normal).AnimLock(true);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_quick).AnimLock(true);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_fast).AnimLock(true);

			// とじるボタンテキスト.
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_dialog_m0).TextDraw("とじる");
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_dialog_m0).TextColor(1);


			// レイアウトからパーツを作る
			m_layout.SetParent(m_parent, 0.0f);
			m_parent.transform.position = new Vector3(0.0f,0.0f,5.0f);

			// スライダーを現在値にセット
			float pos;
			// Knob x is 430 plus 48 per level, so a BGM level of 5 places its knob at 670. The y
			// values 210, 290 and 372 give the three rows.
			int x = (SlidMax - SlidMin) / VolueMax;
			
			// BGM音量.
			pos = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_01).SetPos(new Vector2 (pos,210));
			
			// SE音量.
			pos = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_02).SetPos(new Vector2 (pos,290));
			
			// Voice音量.
			pos = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x);
			m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_03).SetPos(new Vector2 (pos,372));
			
			// シーン跨いだら再生.
			m_stop_se = true;
			// Highlights the saved speed button so the first display matches the stored option.
			ButtonChange();
			
			// 閉じる.
			base.Close();			
		}
		
		// 解放処理.
		public override void Release(){

			
			// Releases the title text, then hands over to DialogBase.Release.
			if(m_text != null)
			{
				m_text.Release();
				m_text = null;
			}
			
			base.Release();
		}
		
		// 起動.
		public override void Open()
		{
			base.Open ();
		}
		
		// 終了.
		public override void Close()
		{
			base.Close ();
		}
		
		// 更新.
		public override void Proc()
		{
			// SlidProc runs only when a layout exists, and after the layout's own update for the
			// frame.
			if(m_layout != null){
				m_layout.Proc();
				
				SlidProc();
			}
		}
		
		// テキスト送りボタン更新.
		private void ButtonChange(){
			// Gives ButtonType(1) to the button that matches the saved speed level (0 to 3) and
			// ButtonType(0) to the other three. Any other value leaves all four unchanged.
			byte msg = PrileLin.NAFileSave.Inst().Option().msg;
			switch(msg){
			
			case 0:
				// 遅い.
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_low).ButtonType(1);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_normal).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_quick).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_fast).ButtonType(0);
				break;
			
			case 1:
				//　普通.
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_low).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_normal).ButtonType(1);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_quick).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_fast).ButtonType(0);
				
				break;
				
			case 2:
				// 早い.
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_low).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_normal).ButtonType(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_quick).ButtonType(1);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_fast).ButtonType(0);
				
				break;
				
			case 3:
				// 既読なら早く.
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_low).ButtonType	(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_normal).ButtonType	(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_quick).ButtonType	(0);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_fast).ButtonType	(1);
				
				break;
			}
		}
		
		// スライダー更新.
		void SlidProc(){
			
			Vector2 pos;
			pos = NATouch.GetPos(0);
			// x is the track width per level: (910 - 430) / 10 = 48, so level n sits at 430 + 48n.
			// For example, level 3 sits at 574 and level 10 at 910.
			int x = (SlidMax - SlidMin) / VolueMax;
			float max = 0;
			float min = 0;
			
			// スライダーの範囲内に収める.
			if(pos.x < SlidMin){
				// The finger's x is clamped to the 430 to 910 track before any slider uses it, so
				// a dragged knob stays on the track.
				pos.x = SlidMin;
			}else if(pos.x > SlidMax){
				pos.x = SlidMax;
			}
			
			// 各スライダー処理.
			
			
			// BGM.
			if(m_slidFlg[0]){
				
				// Below level 10, the later else branch sets the final window to 24 on each side
				// of the level's position. Level 3 gives 550 to 598, and level 0 gives 406 to 454.
				// At level 10 the window is 886 to 910.
				if(PrileLin.NAFileSave.Inst().Option().bgm == 0){
					min = SlidMin;
					max = SlidMin + x / 2;
				}
				
				if(PrileLin.NAFileSave.Inst().Option().bgm == VolueMax){
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x);
				}else{
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x) + x / 2;
				}
				
				// Below the window, the level drops by one, never under 0, and the BGM volume
				// follows. Only one step happens per frame, so a long drag walks through the
				// levels over several frames.
				if(pos.x < min){
					PrileLin.NAFileSave.Inst().Option().bgm--;
					if(PrileLin.NAFileSave.Inst().Option().bgm < 0){
						PrileLin.NAFileSave.Inst().Option().bgm = 0;
					}
					NADebug.Log("bgm0:" + PrileLin.NAFileSave.Inst().Option().bgm);
					PrileLin.CommonBGM.Inst().SetVolume(PrileLin.NAFileSave.Inst().Option().bgm);
				}
				
				// At or past the upper edge the level rises by one. At level 10 the clamped finger
				// at 910 equals max, so the level becomes 11 and is set back to 10 in the same
				// frame.
				if(pos.x >= max){
					PrileLin.NAFileSave.Inst().Option().bgm++;
					if(PrileLin.NAFileSave.Inst().Option().bgm > VolueMax){
						PrileLin.NAFileSave.Inst().Option().bgm = VolueMax;
					}
					NADebug.Log("bgm1:" + PrileLin.NAFileSave.Inst().Option().bgm);
					PrileLin.CommonBGM.Inst().SetVolume(PrileLin.NAFileSave.Inst().Option().bgm);
				}
				
				// When a script engine was passed in, it is told about the BGM change. While
				// dragging, the knob follows the finger rather than the level.
				if(m_script != null){
					m_script.bgmVolumeChange();
				}
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_01).SetPos(new Vector2 (pos.x,210));
			}
			
			// SE.
			if(m_slidFlg[1]){
				// Sound effects use the same window and step rules as BGM. Each step down sets the
				// effect volume and plays SE001 at the new level as a sample.
				if(PrileLin.NAFileSave.Inst().Option().se == 0){
					min = SlidMin;
					max = SlidMin + x / 2;
				}
				
				if(PrileLin.NAFileSave.Inst().Option().se == VolueMax){
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x);
				}else{
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x) + x / 2;
				}
				
				if(pos.x < min){
					PrileLin.NAFileSave.Inst().Option().se--;
					if(PrileLin.NAFileSave.Inst().Option().se < 0){
						PrileLin.NAFileSave.Inst().Option().se = 0;
					}
					NADebug.Log("se0:" + PrileLin.NAFileSave.Inst().Option().se);
					PrileLin.CommonSE.Inst().SetVolume(PrileLin.NAFileSave.Inst().Option().se);
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				}
				
				if(pos.x >= max){
					PrileLin.NAFileSave.Inst().Option().se++;
					// The preview sound plays before the clamp, for levels up to 10.
					if(PrileLin.NAFileSave.Inst().Option().se  <= VolueMax){
						PrileLin.CommonSE.Inst().SetVolume(PrileLin.NAFileSave.Inst().Option().se);
						PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
					}
					if(PrileLin.NAFileSave.Inst().Option().se > VolueMax){
						PrileLin.NAFileSave.Inst().Option().se = VolueMax;
					}
					NADebug.Log("se1:" + PrileLin.NAFileSave.Inst().Option().se);
				}
				
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_02).SetPos(new Vector2 (pos.x,290));
			}
			// Voice.
			if(m_slidFlg[2]){
				// Voice uses the same window and step rules, but it passes each new level to
				// OptionVoicePlay with SE007 instead of setting a channel volume here.
				if(PrileLin.NAFileSave.Inst().Option().voice == 0){
					min = SlidMin;
					max = SlidMin + x / 2;
				}
				
				if(PrileLin.NAFileSave.Inst().Option().voice == VolueMax){
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x);
				}else{
					min = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x) - x / 2;
					max = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x) + x / 2;
				}
				
				if(pos.x < min){
					PrileLin.NAFileSave.Inst().Option().voice--;
					if(PrileLin.NAFileSave.Inst().Option().voice < 0){
						PrileLin.NAFileSave.Inst().Option().voice = 0;
					}
					NADebug.Log("voice0:" + PrileLin.NAFileSave.Inst().Option().voice);	
					
					PrileLin.CommonSE.Inst().OptionVoicePlay(PrileLin.CommonSE.SE_TYPE.SE007, PrileLin.NAFileSave.Inst().Option().voice);
				}
				
				if(pos.x >= max){
					PrileLin.NAFileSave.Inst().Option().voice++;
					// As with effects, the voice sample plays for levels up to 10.
					if(PrileLin.NAFileSave.Inst().Option().voice <= VolueMax){
						
						PrileLin.CommonSE.Inst().OptionVoicePlay(PrileLin.CommonSE.SE_TYPE.SE007, PrileLin.NAFileSave.Inst().Option().voice);
					}
					if(PrileLin.NAFileSave.Inst().Option().voice > VolueMax){
						PrileLin.NAFileSave.Inst().Option().voice = VolueMax;
					}
					NADebug.Log("voice1:" + PrileLin.NAFileSave.Inst().Option().voice);
				}
				
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_03).SetPos(new Vector2 (pos.x,372));
			}
						
			// タップ終了.
			if(NATouch.GetAction(0) == NATouch.NAACTION_END){
				
				// Lifting the finger ends every drag. Each knob then snaps from wherever the
				// finger left it to its level's position; BGM level 4 goes to x 622.
				m_slidFlg[0] = false;
				m_slidFlg[1] = false;
				m_slidFlg[2] = false;

				// スライダー調整.
				pos.x = SlidMin + (PrileLin.NAFileSave.Inst().Option().bgm * x);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_01).SetPos(new Vector2 (pos.x,210));
				
				pos.x = SlidMin + (PrileLin.NAFileSave.Inst().Option().se * x);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_02).SetPos(new Vector2 (pos.x,290));
				
				pos.x = SlidMin + (PrileLin.NAFileSave.Inst().Option().voice * x);
				m_layout.GetButton((int)PrileLin.layOut_setting_dialog.btn_maru_03).SetPos(new Vector2 (pos.x,372));
				
				
			}
		}
		
		// ボタンがタップされた時の関数.
		private void TapButton(PrileLin.NAButton button){
			// 変数分岐.
			switch(button.GetVarInt()){
			// Fires on press and marks which knob is being dragged. The flag stays set until
			// SlidProc sees the finger lift.
			case (int)PrileLin.layOut_setting_dialog.btn_maru_01:
				m_slidFlg[0] = true;
				break;
			case (int)PrileLin.layOut_setting_dialog.btn_maru_02:
				m_slidFlg[1] = true;
				break;
			case (int)PrileLin.layOut_setting_dialog.btn_maru_03:
				m_slidFlg[2] = true;
				break;
			}
		}
		
		// ボタンが離された時に呼ばれる.
		protected override void OnButton(PrileLin.NAButton button){
			
			// 変数分岐.
			switch(button.GetVarInt())
			{
			// Close writes the Option data to file, plays SE005 and sets m_result to Yes.
			case (int)PrileLin.layOut_setting_dialog.btn_dialog_m0:
				// Optionの保存.
				PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Option);
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE005);
				m_result = PrileLin.DialogBase.emResult.Yes;
				break;
				
			// Each speed button plays SE001 and stores its level, 0 to 3. ButtonChange at the end
			// then redraws all four buttons, whichever button was released.
			case (int)PrileLin.layOut_setting_dialog.btn_low:
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				PrileLin.NAFileSave.Inst().Option().msg = 0;
				break;
			
			case (int)PrileLin.layOut_setting_dialog.btn_normal:
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				PrileLin.NAFileSave.Inst().Option().msg = 1;
				break;
				
			case (int)PrileLin.layOut_setting_dialog.btn_quick:
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				PrileLin.NAFileSave.Inst().Option().msg = 2;
				break;
				
			case (int)PrileLin.layOut_setting_dialog.btn_fast:
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				PrileLin.NAFileSave.Inst().Option().msg = 3;
				break;
			}
			
			// ボタン状態チェンジ.
			ButtonChange();
		}
}
}
