/*
 * Shows a test screen that steps through a fixed list of background paths, loads the selected one
 * into a ScriptBG, or saves a screenshot under a path built from it. Init builds four buttons and
 * a back button that share one material, then hands control to the m_mainFunc chain: FadeIn, then
 * FadeInWait, then Button, which runs each button's Proc every frame so presses reach OnButton.
 * Loading is spread over frames: OnButton only switches m_mainFunc to LoadFile, LoadFile starts
 * the load, and IsDone polls it before returning to Button. m_select indexes FileName and is
 * shared by every action and by the on-screen label.
 */
namespace MilaLia {
	using UnityEngine;

	//=============================================================================
	//SceneBGTest
	//BGファイルのテスト
	//=============================================================================
	public class SceneBGTest : Scene {

		/// <summary>
		/// Both the load and the screenshot use these paths; m_select always stays within 0 to
		/// Length-1 of this array.
		/// </summary>
		private	string[] FileName = {
			"bg/bg_0001",
			"bg/bg_0002",
			"bg/bg_0003",
			"ss/bg_ss_test01",
			"ss/bg_ss_test02",
			"ss/bg_ss_test03",
		};
		/// <summary>
		/// Each label's index becomes its button's var int, which OnButton switches on, so
		/// reordering or adding labels changes which case a button reaches; the back button gets
		/// Length, which is 4.
		/// </summary>
		private	string[] ButtonName = {
			"←",
			"→",
			"BG Load",
			"ScreenShot",
		};

		private	PrileLin.NAFile		m_file;
		private Material				m_mat;
		private	PrileLin.NAButton[]	m_button;
		private PrileLin.NATextMesh	m_text;
		/// <summary>
		/// Slot 0 holds the background loader and slot 1 the screenshot manager; each slot is
		/// released before it is replaced.
		/// </summary>
		private	PrileLin.NAFileMng[]	m_fileMng = new PrileLin.NAFileMng[2];
		private	CyneVia.ScriptBG		m_bg;

		private	int m_select;

		//=============================================================================
		//SceneBGTest
		//コンストラクタ
		//=============================================================================
		public SceneBGTest(SceneMng scene) {

			m_scene = scene;
		}
		//=============================================================================
		//Init
		//初期化
		//=============================================================================
		public override void Init() {

			//ファイルの取得
			m_file = new PrileLin.NAFile();
			m_mat = m_file.LoadMaterial("Texture/Common/common");

			m_bg = new CyneVia.ScriptBG();
			m_select = 0;

			//ボタン
			int button = ButtonName.Length;
			m_button = new  PrileLin.NAButton[button + 1];
			for (int b = 0; b < button; b++) {
				m_button[b] = new PrileLin.NAButton();
				// Two columns 180 apart and rows 66 apart: b=0 sits at (88,50), b=1 at (268,50),
				// b=2 at (88,116) and b=3 at (268,116).
				m_button[b].NAButtonRepeat(
					ButtonName[b],m_mat,
					new Vector2(88 + (float)(b%2)*180, 50+(float)(b/2)*66),
					new Rect(518, 88, 168, 66),
					new Rect(518, 14, 168, 66),
					null,
					OnButton);
				m_button[b].PosZ(2);
				m_button[b].SetVarInt(b);
			}

			//戻る
			m_button[button] = new PrileLin.NAButton();
			m_button[button].NAButtonRepeat(
				"back",m_mat,
				new Vector2(88, PrileLin.NAUtil.ScreenHeight() - 66),
				new Rect(518, 88, 168, 66),
				new Rect(518, 14, 168, 66),
				null,
				OnButton);
			m_button[button].PosZ(2);
			m_button[button].SetVarInt(button);

			m_text = new PrileLin.NATextMesh();
			m_text.ColorNo(2);
			m_text.Pos(new Vector2(0,0));
			m_text.PosZ(2);
			m_text.Draw(FileName[m_select]);

			m_mainFunc = FadeIn;
		}

		//=============================================================================
		//Release
		//解放
		//=============================================================================
		public override void Release() {
			if (m_bg != null) {
				m_bg.Release();
				m_bg = null;
			}
			for (int aNo = 0; aNo < m_button.Length; aNo++) {
				if (m_button[aNo] != null) {
					m_button[aNo].Release();
					m_button[aNo] = null;
				}
			}
			if (m_text != null) {
				m_text.Release();
				m_text = null;
			}
			for (int aNo = 0; aNo < m_fileMng.Length; aNo++) {
				if (m_fileMng[aNo] != null) {
					m_fileMng[aNo].Release();
					m_fileMng[aNo] = null;
				}
			}
			if (m_file != null) {
				m_file.Release();
				m_file = null;
			}
		}

		//=============================================================================
		//FadeIn
		//フェードインを開始する
		//=============================================================================
		public void FadeIn() {
			m_fade.FadeIn(0);
			m_mainFunc = FadeInWait;
		}
		//=============================================================================
		//FadeInWait
		//フェードインの終了待ち
		//=============================================================================
		public void FadeInWait() {

			// Moves to Button once EndFlg reports false; until then button input is not processed.
			if (!m_fade.EndFlg())
			{
				m_mainFunc = Button;
			}
		}
		//=============================================================================
		//Proc
		//処理メイン関数
		//=============================================================================
		public override void Proc() {

			if (m_mainFunc != null) {
				m_mainFunc();
			}
		}
		//=============================================================
		// Button
		//=============================================================
		private void Button() {

			for (int aNo = 0; aNo < m_button.Length; aNo++) {
				m_button[aNo].Proc();
			}
		}

		//=============================================================
		// ボタンが押された時に呼び出される
		//=============================================================
		private void	OnButton(PrileLin.NAButton button){

			//ボタンで条件判定
			switch(button.GetVarInt()) {
				case 0:
				{
					//デクリメント
					m_select--;
					// Wraps around: with six paths, stepping back from 0 gives 5.
					if (m_select < 0) {
						m_select = FileName.Length - 1;
					}
				}
					break;
				
				case 1:
				{
					//インクリメント
					m_select++;
					// Stepping forward from 5 wraps back to 0.
					if (m_select > FileName.Length - 1) {
						m_select = 0;
					}
				}
					break;
				case 2:
				{
					// The load starts on the next Proc call, not inside the button callback.
					m_mainFunc = LoadFile;
				}
					break;
				case 3:
				{
					if (m_fileMng[1] != null) {
						m_fileMng[1].Release();
						m_fileMng[1] = null;
					}
					m_fileMng[1] = new PrileLin.NAFileMng();
					// With m_select at 0, for example, the target is "shot/bg/bg_0001".
					m_fileMng[1].ScreenShot("shot/" + FileName[m_select]);
				}
					break;
				//戻るボタン
				case 4:
				{
					// Clearing m_mainFunc keeps this scene's Proc from doing anything more after
					// the change is requested.
					m_scene.ChangeScene(new SceneSampleMng(m_scene));
					m_mainFunc = null;
				}
					break;
			}

			// Runs after every case, so the label follows m_select even after a load or capture
			// press.
			m_text.Draw(FileName[m_select]);
			
		}
		//=============================================================
		// LoadFile
		//=============================================================
		private void LoadFile() {

			if (m_fileMng[0] != null) {
				m_fileMng[0].Release();
				m_fileMng[0] = null;
			}
			m_fileMng[0] = new PrileLin.NAFileMng();
			m_fileMng[0].Add(FileName[m_select]);
			// While IsDone is the state, Button is not called, so presses are ignored until
			// loading ends.
			m_fileMng[0].LoadStart(false, 0);
			m_mainFunc = IsDone;
		}
		//=============================================================
		// IsDone
		//=============================================================
		private void IsDone() {

			m_fileMng[0].Proc();
			if (m_fileMng[0].EndFlg()) {
				// On failure the previous background stays and control still returns to Button.
				if (!m_fileMng[0].ErrorFlg()) {
					m_fileMng[0].SetSelect(0);
					m_bg.Load(m_fileMng[0].GetMaterial());
				}
				else {
					Debug.Log("error");
				}

				m_mainFunc = Button;
			}
		}
	}
}
