/*
 * Shows one full-screen splash image for about a second, between a fade in and a fade out, then
 * switches to the App scene. Init builds the centred mesh and sets m_mainFunc, and Proc calls
 * whatever step m_mainFunc holds each frame. The steps run in the order FadeIn, FadeInWait,
 * Update, FadeOut, FadeOutWait, and each one replaces itself with the next.
 */
using UnityEngine;

namespace MilaLia {
	// スプラッシュクラス.
	public class SceneSplash : Scene {
		// NAFile型変数.
		private	PrileLin.NAFile	m_file;
		// NAMesh型変数.
		private	PrileLin.NAMesh	m_mesh;
		
		private float	m_time;
		
		private float TIME_MAX = 1.0f;

		// コンストラクタ.
		public SceneSplash(SceneMng scene)
		{
			m_scene = scene;
		}
		
		// 初期化処理.
		public override void Init()
		{
			Material	material = null;
			m_file = new PrileLin.NAFile();
			Vector2 pos;
			Vector2 size;

			// 画面幅によってマテリアル切り替え
			if(Screen.width == 960) 
			{
				// A screen width of exactly 960 picks the 960x640 image, and every other width
				// gets the 1136x640 one. The same pixel numbers then size the mesh and its UV
				// rect.
				material = m_file.LoadMaterial("Splash/iPhone_splash_h_640");
								size.x = 960;
				size.y = 640;
			}
			else 
			{
				material = m_file.LoadMaterial("Splash/iPhone_splash_h_1136");
								size.x = 1136;
				size.y = 640;
			}
			pos.x = PrileLin.NAUtil.ScreenWidth()/2f;
			pos.y = PrileLin.NAUtil.ScreenHeight()/2f;
							
				// メッシュ制御クラスNAMeshの初期化.
			m_mesh = new PrileLin.NAMesh();
			// 中心をアンカーに設定.
			m_mesh.Anchor((int)PrileLin.NAMesh.AnchorType.MIDDLE_CENTER);
			// 取得したマテリアルを代入.
			m_mesh.SetMesh(material, size.x, size.y);
			// UVを指定.
			m_mesh.UV(new Rect(0f, 0f, size.x, size.y));
			// 画面中央の座標を代入.
			m_mesh.Pos(pos);
			m_mesh.PosZ(1.0f);

			m_time = 0;
			m_mainFunc = FadeIn;
		}
		
		// 解放処理.
		public override void Release()
		{
			if(m_mesh != null){
				m_mesh.Release();
				m_mesh = null;
			}
			if(m_file != null){
				m_file.Release();
				m_file = null;
			}
				
		}
		
		// フェードイン.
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
			if(!m_fade.EndFlg())
			{
				m_mainFunc = this.Update;
				
			}
		}
		
		// 更新処理.
		private void Update()
		{
			// The image stays up until the summed frame time reaches TIME_MAX, which is 1.0
			// second. The timer is then reset and the fade out starts.
			m_time = m_time + Time.deltaTime;
			
			if(m_time >= TIME_MAX ){
				m_time = 0.0f;	
				m_mainFunc = FadeOut;
			}
		}

		// フレーム更新.
		public override void Proc()
		{
			if(m_mainFunc != null){
				m_mainFunc();
			}
		}
		
		// フェードアウト.
		private void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}
		// フェードアウト待ち.
		private void FadeOutWait()
		{
			// 終了フラグを待つ.
			if(!m_fade.EndFlg()){
				// 念のためIDを取得...
				int	id = 0;
				// After the scene change, clearing m_mainFunc makes Proc do nothing on later
				// frames.
				id = (int)SceneMng.emSceneNo.App;
				
				// チェンジシーンで強制終了かけるまで実行しない
				m_scene.ChangeScene((SceneMng.emSceneNo)id);
				
				
				
				// 処理終了.
				m_mainFunc = null;
			}
		}
	}
} // namespace MilaLia
