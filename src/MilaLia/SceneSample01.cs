/*
 * Builds a test scene of two textured quads, two text readouts and two buttons under one parent
 * object, then runs a per-frame state machine through m_mainFunc. Proc redraws the touch position
 * and screen size, re-places both quads, and then calls the current step. The steps run FadeIn,
 * FadeInWait and Button, and after a press FadeOut, FadeOutWait and Change. The pressed button's
 * stored int picks the next scene in Change, and Release tears down the objects Init made.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	// シーン雛形
	// other/samplerScene

	/// <summary>
	/// sample シーン
	/// </summary>
	public class SceneSample01 : Scene
	{
		//シーンで使用する変数はここで定義する
		GameObject 	m_parent;
		NAFile 		m_file;
		Material	m_mat;
		int			m_id;
		NAMesh[] 	m_mesh = new NAMesh[2];
		NATextMesh[] m_text = new NATextMesh[2];
		NACamera 	m_camera = new NACamera ();

		NAButton[]	m_button = new NAButton[2];

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample01 (SceneMng scene)
		{
			m_scene = scene;
		}

		/// <summary>
		/// 初期化
		/// </summary>  
		public override void Init ()
		{
			m_parent = new GameObject ();
			m_parent.name = "parent";
			m_parent.layer = 1;

			// The material is loaded only while no file holder exists, so a second Init on the
			// same instance reuses the existing one.
			if(m_file == null){
				m_file = new NAFile();
				m_mat = m_file.LoadMaterial("Texture/Common/common");
			}
			
			m_mesh[0] = new NAMesh();
			m_mesh[0].SetMesh(m_mat,100,100);
			m_mesh[0].UV (new Rect(0,0,100,100));
			m_mesh[0].Pos (new Vector2 (0, 0));
			m_mesh[0].Parent (m_parent);
			
			m_mesh[1] = new NAMesh();
			// Anchored RIGHT_DOWN and placed at the screen-size point, while m_mesh[0] sits at the
			// origin with the default anchor.
			m_mesh[1].Anchor ((int)NAMesh.AnchorType.RIGHT_DOWN);
			m_mesh[1].SetMesh(m_mat,100,100);
			m_mesh[1].UV (new Rect(100,100,100,100));
			m_mesh[1].Pos (new Vector2 (NAUtil.ScreenWidth(), NAUtil.ScreenHeight()));
			m_mesh[1].Parent (m_parent);
			
			m_text[0] = new NATextMesh ();
			m_text [0].ColorNo (3);
			m_text [0].Anchor ((int)NAMesh.AnchorType.LEFT_UP);
			m_text [0].Pos (new Vector2 (150, 0));
			m_text [0].PosZ (8);
			m_text[1] = new NATextMesh ();
			m_text [1].ColorNo (3);
			m_text [1].Anchor ((int)NAMesh.AnchorType.LEFT_UP);
			m_text [1].Pos (new Vector2 (150, 30));
			m_text [1].PosZ (8);
			
			// Stays -1 until a button is pressed; OnButton then overwrites it with 0 for "change"
			// or 1 for "back".
			m_id = -1;
			m_button[0] 	= new NAButton();
			// Both buttons share size and texture rects. "change" sits 132 above the screen height
			// and "back" 66 above it, one 66-high button apart.
			m_button[0].NAButtonTap("change",m_mat,new Vector2(88,NAUtil.ScreenHeight()-132),new Rect(518,88,168,66),new Rect(518,14,168,66), null, OnButton);
			m_button[0].SetVarInt(0);
			
			m_button[1] 	= new NAButton();
			m_button[1].NAButtonTap("back",m_mat,new Vector2(88,NAUtil.ScreenHeight()-66),new Rect(518,88,168,66),new Rect(518,14,168,66), null, OnButton);
			m_button[1].SetVarInt(1);
			m_mainFunc = FadeIn;
			
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void Release ()
		{
			if(m_camera!=null){
				m_camera.Relese();
				m_camera = null;
			}
			for(int i=0;i<m_button.Length;i++){
				if(m_button[i]!=null){
					m_button[i].Release();
					m_button[i]=null;
				}
			}
			for(int i=0;i<m_text.Length;i++){
				if(m_text[i]!=null){
					m_text[i].Release();
					m_text[i]=null;
				}
			}
			for(int i=0;i<m_mesh.Length;i++){
				if(m_mesh[i]!=null){
					m_mesh[i].Release();
					m_mesh[i]=null;
				}
			}
			if (m_parent != null) {
				// Destroyed only after the meshes, texts and buttons are released; the meshes were
				// attached under it in Init.
				GameObject.Destroy (m_parent);
				m_parent = null;
			}
			if (m_file != null) {
				m_file.Release ();
				m_file = null;
			}
		}
		// 開始
		public void FadeIn(){
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}
		// 開始待ち
		public void FadeInWait(){
			// The scene moves on to taking input once EndFlg() reports false; until then this step
			// repeats each frame.
			if(!m_fade.EndFlg()){
				m_mainFunc = Button;
			}
		}
		// ボタン
		public void Button()
		{
			// Assumes Init filled both slots; Release nulls them, so this step must not run after
			// Release.
			for (int i = 0; i < m_button.Length; i++) {
				m_button[i].Proc();
			}
		}
		// 終了
		void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}
		// 終了待ち
		void FadeOutWait(){
			if(!m_fade.EndFlg()){
				m_mainFunc = Change;
			}	
		}
		// シーン切換え
		void Change()
		{
			// For example, pressing "change" stores 0, so a Portrait screen switches to
			// LandscapeRight (any other orientation to Portrait) before SceneSample00 starts.
			// "back" stores 1 and forces LandscapeRight for SceneSampleMng.
			if(m_id == 0){
				if(NAUtil.NowOrientation() == ScreenOrientation.Portrait){
					NAUtil.Orientation (ScreenOrientation.LandscapeRight);
				}else{
					NAUtil.Orientation (ScreenOrientation.Portrait);
				}
				m_scene.ChangeScene (new SceneSample00 (m_scene));
			}else{
				NAUtil.Orientation (ScreenOrientation.LandscapeRight);
				m_scene.ChangeScene (new SceneSampleMng (m_scene));
			}
			// Clearing the step stops Proc from calling Change again on later frames.
			m_mainFunc = null;
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override void Proc ()
		{
			if(m_text[0] != null){
				m_text[0].Draw("touch:" + NATouch.GetPos (0));
			}
			if(m_text[1] != null){
				m_text[1].Draw ("screen:" + NAUtil.ScreenWidth () + "/" + NAUtil.ScreenHeight ());
			}
			// Positions are reapplied every frame, so the second quad follows any change in screen
			// size.
			if (m_mesh [0] != null) {
				m_mesh [0].Pos (new Vector2 (0, 0));
			}
			if (m_mesh [1] != null) {
				m_mesh [1].Pos (new Vector2 (NAUtil.ScreenWidth (), NAUtil.ScreenHeight ()));
			}
			
			if(m_mainFunc != null){
				m_mainFunc();
			}
		}
		void OnButton(NAButton button){
			// Any press starts the fade-out; the stored int decides the target only when Change
			// runs.
			m_id = button.GetVarInt ();
			m_mainFunc = FadeOut;
		}
	}
}
