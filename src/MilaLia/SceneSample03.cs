/*
 * Shows the scene's three-phase startup: Load begins fetching one background file, IsDone polls
 * the manager until it ends, and Init builds two quads from that material and starts a scale tween
 * on each. After a fade-in, the only input is a back button that switches to SceneSampleMng.
 * Release finishes and destroys the tweens before freeing the meshes they animate.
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
	public class SceneSample03 : Scene
	{
		//シーンで使用する変数はここで定義する
		NAFileMng 	m_fileMng;
		NAFile		m_file;
		NAButton	m_button;

		Vector2[] pos = new Vector2[2] {
			new Vector2(100,100),
			new Vector2(300,200)
		};

		Material[]	m_mat = new Material[2];
		NAMesh[]	m_mesh = new NAMesh[2];
		GoTween[] tweens = new GoTween[2];
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample03(SceneMng scene)
		{
			m_scene = scene;
		}
		/// <summary>
		/// 読み込み
		/// </summary>  
		public override void Load(byte count)
		{
			m_fileMng = new NAFileMng();
			m_fileMng.Add("bg/bg_0001_03");
			m_fileMng.LoadStart(false);
		}
		/// <summary>
		/// 読み込み終了
		/// </summary>  
		public override bool IsDone(byte count)
		{
			// The manager must be pumped here for loading to advance; once it ends, this returns
			// true whether or not an error occurred.
			m_fileMng.Proc();
			if(m_fileMng.EndFlg()){
				return true;
			}
			return false;
		}
		/// <summary>
		/// 初期化
		/// </summary>  
		public override void Init()
		{
			// Relies on IsDone having reported completion; entry 0 is the only file added in Load.
			m_fileMng.SetSelect (0);
			m_mat [0] = m_fileMng.GetMaterial ();

			for (int i = 0; i < 2; i++) {
				m_mesh [i] = new NAMesh ();
				m_mesh [i].Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
				m_mesh [i].SetMesh (m_mat [0], 100, 100);
				m_mesh [i].UV (new Rect (0, 0, 100, 100));
				m_mesh [i].Pos (pos[i]);
			}
			for (int i = 0; i < 2; i++) {
				// Each tween scales its quad's transform linearly to (3,3,0) over one second, and
				// two PingPong iterations play it forward then back. setId(i) lets the start and
				// complete handlers log which quad fired.
				tweens[i] = new GoTween(m_mesh [i].Obj().transform, 1f, new GoTweenConfig()
				                        .setEaseType(GoEaseType.Linear)
				                        .scale(new Vector3(3, 3,0))
				                        .setIterations(2, GoLoopType.PingPong)
										.setId(i)
										.onStart(StartHandler)
				                        .onComplete(CompleteEnd));
				Go.addTween(tweens[i]);
			}
			m_file 	= new NAFile();
			m_mat[1] 	= m_file.LoadMaterial("Texture/Common/common");
			
			// 戻るボタン
			m_button 	= new NAButton();
			m_button.NAButtonTap("back",m_mat[1],new Vector2(88,NAUtil.ScreenHeight()-66),new Rect(518,88,168,66),new Rect(518,14,168,66), null, OnButton);
			
			// メイン関数
			m_mainFunc = FadeIn;
		}
		/// <summary>
		/// 解放
		/// </summary>  
		public override void Release()
		{
			// ボタン解除
			if(m_button!=null){
				m_button.Release();
				m_button=null;
			}
			for (int i = 0; i < m_mesh.Length; i++) {
				// The tween is finished and destroyed before its mesh is released, since it holds
				// that mesh's transform.
				if(tweens[i]!=null){
					tweens[i].complete ();
					tweens[i].destroy ();
					tweens[i] = null;
				}
				if(m_mesh[i]!=null){
					m_mesh [i].Release ();
					m_mesh [i] = null;
				}
			}
			// ファイル解除
			if(m_file!=null){
				m_file.Release();
				m_file=null;
			}
		}
		// 開始前
		public void FadeIn()
		{
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}
		// 開始待ち
		public void FadeInWait(){
			if(!m_fade.EndFlg()){
				m_mainFunc = Button;
			}
		}
		// ボタン
		public void Button(){			
			m_button.Proc();
		}
		/// <summary>
		/// 更新
		/// </summary>  
		public override void Proc()
		{
			if(m_mainFunc!=null){
				m_mainFunc();
			}
		}
		// ボタンが押されたときの処理
		void OnButton(NAButton button){
			
			m_scene.ChangeScene(new SceneSampleMng(m_scene));
			// Clearing the step stops further button processing after the scene change request.
			m_mainFunc = null;
		}

		void StartHandler(AbstractGoTween onComplete) {
			Debug.Log("start:" + onComplete.id);
		}
		
	
		void CompleteEnd(AbstractGoTween onComplete) {
			Debug.Log("exit:" + onComplete.id);
		}
	}
}
