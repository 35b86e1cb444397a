/*
 * Shows one collection still full screen, with its story script running in a message window over
 * it. The player can zoom, scroll, hide the window, save the image or go back. Loading runs in
 * counted stages through Load and IsDone, after which Init builds the scene and Proc calls
 * whatever step m_mainFunc holds. The steps go from waitLoadStillResource to FadeIn, FadeInWait
 * and Updata, and button releases go through OnButton to Change or FadeOut. m_stillScale and the
 * two ratio fields tie zoom and scroll together.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using CyneVia;

// シーンスチル.
namespace MilaLia {
	public class SceneStill : Scene
	{
		// レイアウト.
		private PrileLin.NALayOut m_layout;

		// ウィンドウ操作を無視するための親.
		private GameObject m_windowParent;
		
		// ウィンドウ表示フラグ.
		private bool m_windowVisble;

		// ウィンドウ出し入れするスチルの親
		private GameObject m_stillParent;

		// スチル.
		private PrileLin.NAMesh m_stillTop;

		// スチルの大きさ倍率
		private float m_stillScale;

		// スクロール用の比率.
		private float m_ratioY;
		/// <summary>
		/// These hold the scroll position as a fraction of the allowed range on each axis, 0 at the
		/// starting edge and 1 at the far limit. After a zoom, Change multiplies the new limits by
		/// them so the view stays at the same relative spot.
		/// </summary>
		private float m_ratioX;

		private const float STILL_SIZE_Y = 1136.0f;
		private const float STILL_SIZE_X = 1136.0f;

		private StillList m_stillData;
		
		private int m_characterID;
		
		// ボタンを押した時にウィンドウ操作を受け付けないためのフラグ.
		private bool m_isButtonTap;
		
		// ファイル管理クラス.
		private PrileLin.NAFileMng m_stillFileMng;
		
		// ヘッダー情報.
		private HeaderLoad m_header;
		
		// タイトルテキスト.
		PrileLin.NATextMesh m_titleTextMesh;
		
		// メッセージウィンドウ.
		private PrileLin.NAMesh m_messageWindow;
		
		// 名前ウィンドウ.
		private PrileLin.NAMesh m_nameWindow;
		
		// ボタン.
		private PrileLin.NAButton m_closeButton;
		
		// スクリプトファイル.
		private PrileLin.NAFile m_scriptFile;
		
		// スクリプト参照.
		private CyneVia.ScriptEngin m_script;
		
		// スライドしてるか.
		private bool m_moveFlg;
		
		// ボタン押された.
		private bool m_buttonFlg;
		
		// 保存名.
		private string m_basePath;
		
		// 押された時に使われる.
		private int m_id = -1;
		
		private int m_currentPage;

		/// <summary>
		/// Keeps the still entry, character ID and page so the back button can rebuild the
		/// collection screen at the same place. The screen is kept from sleeping until Release
		/// restores the system setting.
		/// </summary>
		public SceneStill(SceneMng scene, StillList list, int chracterID, int page){
			m_scene = scene;
			m_stillData = list;
			m_currentPage = page;
			m_characterID = chracterID;
			
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		}
		
		/// <summary>
		/// Each count starts one loading stage, which IsDone with the same count then polls. Stages
		/// 0 to 2 call m_scene.OneMoreLoad() when they finish, while stage 3 only reports that it
		/// is done.
		/// </summary>
		public override void Load(byte count){
			switch(count){
			case 0:
				m_layout = new PrileLin.NALayOut();
				m_layout.FileLoad("ui/collection/still",OnButton,false);
				break;
			case 1:
				// 各情報ロード.
				m_header = new HeaderLoad();
				// The header file is named after the still's id, so id abc reads
				// still/header/abc.dat.
				m_header.LoadFile(HeaderLoad.Type.Still, "still/header/" + m_stillData.id+ ".dat", false);
				break;
			case 2:
				m_basePath = Application.persistentDataPath + "/";
				
				string file = m_header.Still().file;
				
				// The script path is persistentDataPath plus the header's file name plus .nasb.
				// The save data's script log is replaced with an empty list before the script
				// loads.
				string path = m_basePath + file + ".nasb";
				PrileLin.NAFileSave.Inst().ScriptSave().log = new List<string>();
				
				m_scriptFile = new PrileLin.NAFile();
				m_scriptFile.LocalNet(path, file);
				break;
			case 3:
				// 読み込んだファイルが終わるまで待つぺす
				break;
			}
		}
		
		public override bool IsDone(byte count)
		{
			switch(count){
			case 0:
				if(m_layout.FileWait()){
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 1:
				m_header.Proc();
				if(m_header.EndFlg()){
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 2:
				if(m_scriptFile.ConectState()){
					// Once the script file is available, an engine is built with no references,
					// started with ScriptPlay(0) and given the file's bytes. Stage 3 then calls
					// its Proc until ScriptState returns true.
					m_script = new CyneVia.ScriptEngin(null, null);
					m_script.ScriptPlay(0);
					m_script.Load(m_scriptFile.GetByteData());
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 3:
				m_script.Proc();
				if(m_script.ScriptState()){
					return true;
				}
				break;
			}
			return false;			
		}
		
		public override void Init(){
			// Does nothing while GetLoadCount() is below 3, because the layout, header and script
			// are all used below.
			if(m_scene.GetLoadCount() < 3){
				return;
			}
			// bgm停止.
			PrileLin.CommonBGM.Inst().Stop();

			// The close, save, zoom and back buttons, both windows, the title background and the
			// title text are all parented here. One SetActiveRecursively call can then hide or
			// show the whole window UI.
			m_windowParent = new GameObject();
			m_windowParent.name = "windowParent";
			m_windowParent.layer = 15;

			// ボタンが押されているかどうか.
			m_isButtonTap = false;

			// ウィンドウボタン.
	        		// [注意]ボタン追加時は設定しておく必要がある.
	        		m_closeButton = m_layout.GetButton((int)PrileLin.layOut_still.btn_close);
				
				// メッセージウィンドウ.
				m_messageWindow = m_layout.GetMesh((int)PrileLin.layOut_still.ui_serihu);
			
				// 名前ウィンドウ.
				m_nameWindow = m_layout.GetMesh((int)PrileLin.layOut_still.ui_name);

	        		
			// 親子付け.
			m_closeButton.Parent(m_windowParent);
			m_messageWindow.Parent(m_windowParent);
			m_nameWindow.Parent(m_windowParent);
			
			// ウィンドウ表示フラグ初期化.
			m_windowVisble = true;
			
			// スライドフラグ.
			m_moveFlg = false;
			
			// ボタンフラグ.
			m_buttonFlg = false;

			// スチルの初期化.
			
			m_stillParent = new GameObject();
			// The still mesh sits under its own parent. Zoom sets this parent's localScale and
			// scrolling moves its position, so the window UI is not touched.
			m_stillParent.name = "stillParent";
			m_stillParent.layer = 15;
			m_stillTop = m_layout.GetMesh((int)PrileLin.layOut_still.still_01);
			m_stillTop.Parent(m_stillParent);
			m_stillScale = 1f;
			m_stillParent.transform.localScale = new Vector3(m_stillScale, m_stillScale, m_stillScale);

			m_ratioY = 1f;
			m_ratioX = 1f;

			m_stillFileMng = new PrileLin.NAFileMng();
            m_stillFileMng.Add(m_header.Still().img0);
			// Only the header's img0 is queued, and waitLoadStillResource puts it on the still
			// mesh once loading ends.
			m_stillFileMng.LoadStart(false,0);

			// ボタンの登録 
			m_layout.GetButton((int)PrileLin.layOut_still.btn_save).TapCallBack(TapButton);
			// TapButton runs on press for these five buttons, while OnButton, passed to FileLoad,
			// handles the release.
			m_layout.GetButton((int)PrileLin.layOut_still.btn_small).TapCallBack(TapButton);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_big).TapCallBack(TapButton);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_close).TapCallBack(TapButton);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_back).TapCallBack(TapButton);

			m_layout.GetMesh((int)PrileLin.layOut_still.title_bg).PosZ(0.05f);
			
			
			// The title text is created only if none exists yet, and it is then drawn with the
			// still's name.
			if(m_titleTextMesh == null){
				m_titleTextMesh = new PrileLin.NATextMesh();
				m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)PrileLin.layOut_still.title), PrileLin.NATextMesh.AnchorType.LEFT_UP, true);
				m_titleTextMesh.FontSize(18);
			}
			m_titleTextMesh.Draw(m_stillData.name);

			m_layout.GetButton((int)PrileLin.layOut_still.btn_save).Parent(m_windowParent);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_small).Parent(m_windowParent);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_big).Parent(m_windowParent);
			m_layout.GetButton((int)PrileLin.layOut_still.btn_back).Parent(m_windowParent);
			m_layout.GetMesh((int)PrileLin.layOut_still.title_bg).Parent(m_windowParent);
			m_titleTextMesh.Parent(m_windowParent);
			
			// ボイスの有無をチェック.
			string[] epText = m_stillData.id.Split('_');
			// The still id needs a second '_' segment of at least six characters: the first three
			// name the character and the next three the episode. For example, x_ABC012 checks
			// sound/voice/ABC/012, while x_CMN004 checks sound/voice/CMN/CMN004_01A.
			string charaName = epText[1].Substring(0,3);
			string charaEp = epText[1].Substring(3,3);
			string path = "sound/voice/";
			if(charaName.CompareTo("CMN") == 0 || charaName.CompareTo("GRP") == 0){
				path += charaName + "/" + charaName + charaEp + "_01A";
			}else{
				path += charaName + "/" + charaEp;
			}
			
			string basePath = "";
			basePath = UnityEngine.Application.persistentDataPath + "/";
			// voiceType is set to true only when that voice folder exists under
			// persistentDataPath.
			if( Directory.Exists(basePath + path) ){
				GameState.GetScriptPlayData().voiceType = true;
			}else{
				GameState.GetScriptPlayData().voiceType = false;
			}
			m_mainFunc = waitLoadStillResource;
		}
		
		public override void Release()
		{
			// ウィンドウ出しいれするスチルの親はデストロイしなければならない。終わった後もデストロイも必要。
			if(this.m_windowParent != null){
				GameObject.Destroy(this.m_windowParent);
			}
			if(this.m_stillParent != null){
				GameObject.Destroy(this.m_stillParent);
			}
			
			if(m_layout != null){
				m_layout.Release();
				m_layout = null;
			}
			
			if(m_stillFileMng != null){
				m_stillFileMng.Release();
				m_stillFileMng = null;
			}
			
			if(m_header != null){
				m_header.Release();
				m_header = null;
			}
			
			if(m_scriptFile != null){
				m_scriptFile.Release();
				m_scriptFile = null;
			}
			
			if(m_script != null){
				m_script.Release();
				m_script = null;
			}
			
			if(m_titleTextMesh != null){
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}
			
			// Clears the shared script play data and lets the screen sleep again, undoing the
			// constructor's setting.
			GameState.ScriptDataClear();
			// スクリーンスリープ機能ON.
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
		}

		private void FadeIn()
		{
			// フェードイン開始.
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}
		// フェードイン待ち.
		private void FadeInWait()
		{
			// フェードイン終了を待つ.
			if(m_fade.EndFlg() == false)
			{
				m_mainFunc = Updata;
			}
		}
		private void Updata()
		{
			// レイアウト更新.
			if(m_layout != null){
				m_layout.Proc();
			}

			// The script advances only while the window is shown, no button is held down and no
			// drag is in progress. Pressing or dragging therefore pauses the story text.
			if( m_windowVisble && !m_buttonFlg && !m_moveFlg )
			{
				// スクリプトの更新.
				m_script.Proc();
				// Script end state 3 is handled like the back button: m_id is set so that Change
				// returns to the collection after the fade out.
				if(m_script.EndFlg() == 3){
					m_id = (int)PrileLin.layOut_still.btn_back;
					m_mainFunc = FadeOut;
				}
			}
		
			// While the window is hidden, lifting a finger that neither dragged nor hit a button
			// brings back the whole window UI and the script message.
			if( !m_windowVisble && !m_isButtonTap && !m_moveFlg && NATouch.GetAction(0) == NATouch.NAACTION_END )
			{
				m_windowParent.SetActiveRecursively(true);
				m_windowVisble = true;
				m_script.MsgVisible(m_windowVisble);
			}
		
			// タップ終了.
			if(NATouch.GetAction(0) == NATouch.NAACTION_END){
				// The drag state is cleared on finger lift, after the check above. The lift that
				// ends a drag therefore does not also reopen the window.
				m_moveFlg = false;
			}
			
			// スライドしてたら.
			if(NATouch.GetAction(0) == NATouch.NAACTION_MOVE){
				
				Vector2 move =  NATouch.GetMovePos(0);
				
				// A move of more than 1.5 on either axis counts as a drag.
				if(Math.Abs(move.x) > 1.5f || Math.Abs(move.y) > 1.5f){
					m_moveFlg = true;
										
					Vector3 pos = m_stillParent.transform.position;
					if(NATouch.GetPos(0).y - NATouch.GetOldPos(0).y > 0){
						// Vertical scroll follows the finger's change since the last frame,
						// doubled and truncated to whole units; a move of 3.7 adds 7. Horizontal
						// scroll applies only when zoomed above 1.
						pos.y = pos.y + (int)(Math.Abs(NATouch.GetPos(0).y - NATouch.GetOldPos(0).y) * 2);
						
					}else{
						pos.y = pos.y - (int)(Math.Abs(NATouch.GetPos(0).y - NATouch.GetOldPos(0).y) * 2);
					}
					
					if(m_stillScale > 1.0f){
						if(NATouch.GetPos(0).x - NATouch.GetOldPos(0).x > 0){
							pos.x = pos.x + (int)(Math.Abs(NATouch.GetPos(0).x - NATouch.GetOldPos(0).x) * 2);
						}else{
							pos.x = pos.x - (int)(Math.Abs(NATouch.GetPos(0).x - NATouch.GetOldPos(0).x) * 2);
						}
					}
					
					// スチル拡大率に合わせてスクロール量変更(下限上限)
					float top = -1136 * m_stillScale + 640;
					// These are the limits for the parent's position: y stays between top and 0,
					// and x between right and 0. At scale 1, top is -1136 + 640 = -496. At scale
					// 2, top is -1632 and right is -1136.
					float right = -1136 * m_stillScale + 1136;
					
					if(pos.y > 0){
						pos.y = 0;
					}else if(pos.y < top){
						pos.y = top;
					}
					
					if(m_stillScale > 1.0f){
						if(pos.x > 0){
							pos.x = 0;
						}else if(pos.x < right){
							pos.x = right;
						}
					}	
					
					// 端にいるかいないか.
					m_ratioY = (pos.y / (top / 100)) / 100;

					// Each ratio is the position divided by its limit; y at -248 with scale 1
					// gives -248 / -496 = 0.5. When not zoomed in, m_ratioX is 0.
					if(m_stillScale > 1.0f){
						m_ratioX = (pos.x / (right / 100)) / 100;
					}else{
						m_ratioX = 0f;
					}

					// スチルを拡大率に合わせて移動させる
					m_stillParent.transform.position = pos;
				}
			}
		}

		private void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}
		// フェードアウト待ち.
		private void FadeOutWait()
		{
			if(m_fade.EndFlg() == false)
			{
				m_mainFunc = Change;
			}
		}
		
		/// <summary>
		/// Runs the action for the button id stored in m_id, then resumes Updata, or DialogProc
		/// after a save. Back instead switches scene and ends the step chain.
		/// </summary>
		public void Change()
		{
			bool sw = false;
			switch(m_id)
			{
				case (int)PrileLin.layOut_still.btn_back:
					m_scene.ChangeScene(new SceneCollectionBase(m_scene,MilaLia.CollectionMenu.emMenuType.Story, m_currentPage, m_characterID, true));
					
					m_mainFunc = null;
			
					return;
			
				case (int)PrileLin.layOut_still.btn_big:
					// スチル拡大率変更.
					m_stillScale = m_stillScale + 0.5f;
					
					// Zoom in steps by 0.5 up to a cap of 2.0. At the cap, the zoom-in button gets
					// SetValid(true) and ButtonType(2), and the zoom-out button is always reset
					// with SetValid(false) and ButtonType(0). Starting from 0.563, the steps are
					// 1.063, 1.563 and then 2.0.
					if(m_stillScale >= 2.0f){
						m_stillScale = 2.0f;
						m_layout.GetButton((int)PrileLin.layOut_still.btn_big).SetValid(true);
						m_layout.GetButton((int)PrileLin.layOut_still.btn_big).ButtonType(2);
					}
					m_layout.GetButton((int)PrileLin.layOut_still.btn_small).SetValid(false);
					m_layout.GetButton((int)PrileLin.layOut_still.btn_small).ButtonType(0);
					
					// 位置を拡大率に合わせて変更.
					Vector3 pos = m_stillParent.transform.position;
					float top = -1136 * m_stillScale + 640;
					float right = -1136 * m_stillScale + 1136;
					// The new position is each new limit times its stored ratio; going from scale
					// 1 to 1.5 with m_ratioY 0.5 gives y = -1064 * 0.5 = -532. z is multiplied by
					// the scale as well.
					m_stillParent.transform.position = new Vector3(right* m_ratioX, top * m_ratioY, pos.z * m_stillScale);
					
					m_stillParent.transform.localScale = new Vector3(m_stillScale , m_stillScale , m_stillScale);

					break;
					
				case (int)PrileLin.layOut_still.btn_small:
					m_stillScale = m_stillScale - 0.5f;
					
					// Zoom out steps by 0.5 with a floor of 0.563, so 1.0 goes to 0.5 and is
					// raised to 0.563. The button states mirror the zoom-in case.
					if(m_stillScale <= 0.563f){
						m_stillScale = 0.563f;
						m_layout.GetButton((int)PrileLin.layOut_still.btn_small).SetValid(true);
						m_layout.GetButton((int)PrileLin.layOut_still.btn_small).ButtonType(2);
					}
					m_layout.GetButton((int)PrileLin.layOut_still.btn_big).SetValid(false);
					m_layout.GetButton((int)PrileLin.layOut_still.btn_big).ButtonType(0);
					
					Vector3 pos2 = m_stillParent.transform.position;
					
					float top2 = -1136 * m_stillScale + 640;
					float right2 = -1136 * m_stillScale + 1136;
					
					if(m_stillScale <= 0.563f){
						// At the floor, x is set to 224 instead of being derived from m_ratioX.
						m_stillParent.transform.position = new Vector3(224, top2 * m_ratioY, pos2.z * m_stillScale);
					}else{
						m_stillParent.transform.position = new Vector3(right2 * m_ratioX, top2 * m_ratioY, pos2.z * m_stillScale);
					}
					
					m_stillParent.transform.localScale = new Vector3(m_stillScale , m_stillScale , m_stillScale);

					break;
					
				case (int)PrileLin.layOut_still.btn_close:
					// Close only hides the window parent and the script message. Updata brings
					// both back on the next finger lift that had no drag or button press.
					if(m_windowVisble){
						// ウィンドウ非表示
						m_windowParent.SetActiveRecursively(false);
						m_windowVisble = false;
						m_script.MsgVisible(m_windowVisble);
					}
					
					break;
					
				case (int)PrileLin.layOut_still.btn_save:
					// 今の表示スチルを読み込む.
					// 保存先を指定して保存.
					Capture();
					// A save leaves its result dialog open, so the next step is DialogProc rather
					// than Updata.
					sw = true;
					break;
				default:
					// Any other id leaves for the collection top scene, and the step chain still
					// moves on to Updata below.
					m_scene.ChangeScene(new SceneCollectionTop(m_scene,0));
					break;
			}
			// Clearing m_isButtonTap lets a finger lift reopen a hidden window again.
			m_isButtonTap = false;
			
			if(sw){
				m_mainFunc = DialogProc;
			}else{
				m_mainFunc = Updata;
			}
		}
		
		public override void Proc()
		{
			if(m_mainFunc != null){
				m_mainFunc();
			}
		}
		
		/// <summary>
		/// Copies the still's image from local data (persistentDataPath + still/&lt;id&gt;.png) to
		/// a fixed folder under DeviceMemory.StoragePath(). The copy is skipped when the target
		/// file already exists. A small OK dialog reports success, and a large error dialog appears
		/// if anything in the block throws.
		/// </summary>
		private void Capture()
		{
			DataBase.Inst().SetErrorCode(0);
			
			try{
				
				string file = "still/" + m_stillData.id + ".png";
				string local = m_basePath + file;
				string save = DeviceMemory.StoragePath() + "/防衛部/" + file;
				
			    // 存在しない時は作成.
			    if (!Directory.Exists(save)){
					string dir = Path.GetDirectoryName(save);
				   	Directory.CreateDirectory(dir);
			    }
				
				// データ有無チェック.
				if(!File.Exists(save)){
					File.Copy(local, save, true);
					DeviceMemory.StorageSave(save);
				}
				
				PrileLin.CommonDialog.Inst().Open(
					PrileLin.CommonDialog.emType.OK,
					PrileLin.CommonDialog.emSize.Small
				);
				PrileLin.CommonDialog.Inst().SetText("スチルを\n端末に保存しました");
				
			}
			catch(System.Exception){
				PrileLin.CommonDialog.Inst().Open(
					PrileLin.CommonDialog.emType.OK,
					PrileLin.CommonDialog.emSize.Large
				);
				PrileLin.CommonDialog.Inst().SetTextDirect("保存に失敗しました","データ取得に失敗しました。\n運営チームへ\nお問い合わせください。\nメニュー＞その他\n＞お問い合わせ");
				
			}
		}
		
		/// <summary>
		/// Runs the common dialog each frame and, once its result is Yes, closes it and resumes
		/// Updata. Any other result keeps waiting.
		/// </summary>
		private void DialogProc()
		{
			// ダイアログ更新.
			PrileLin.CommonDialog.Inst().Proc();
		
			// ダイアログが終了されていたら.
			switch(PrileLin.CommonDialog.Inst().Result)
			{
				case PrileLin.DialogBase.emResult.Yes:
					// ダイアログ終了.
					PrileLin.CommonDialog.Inst().Close();
					
					// 処理再開.
					m_mainFunc = Updata;
				break;
			}
		}

		/// <summary>
		/// On press, this pauses the script in Updata until OnButton clears the flag on release.
		/// </summary>
		private void TapButton(PrileLin.NAButton button){
			m_buttonFlg = true;
		}

		/// <summary>
		/// This is the layout's release handler. Back plays SE003 and fades out before Change runs,
		/// while every other button goes straight to Change on the next Proc.
		/// </summary>
		private void OnButton(PrileLin.NAButton button)
		{
			m_id = button.GetVarInt();
			
			if(m_id == (int)PrileLin.layOut_still.btn_back){
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
				m_mainFunc = FadeOut;
			}else{
				m_mainFunc = Change;
			}
			
			// m_isButtonTap blocks the window-reopen check in Updata until Change clears it.
			m_isButtonTap = true;
			m_buttonFlg = false;
		}
		
		private void setViewData(){
		}
		
		/// <summary>
		/// Polls the image loader each frame. When it is done, material 0 goes onto the still mesh,
		/// entry 1 is selected and the fade in begins.
		/// </summary>
		private void waitLoadStillResource()
		{
			m_stillFileMng.Proc();
			
			if(m_stillFileMng.EndFlg()){
				
				m_stillFileMng.SetSelect(0);
				m_stillTop.ChangeMaterial(m_stillFileMng.GetMaterial());
				
				m_stillFileMng.SetSelect(1);
				
				m_mainFunc = FadeIn;
			}
		}
	}
}
