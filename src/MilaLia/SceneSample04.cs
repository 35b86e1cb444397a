/*
 * Tests UI widgets: two buttons, a slider, a scroll area, a dialog and a touch readout, all drawn
 * from one common material. After the fade-in, Button drives each widget every frame. The dialog
 * starts shown and is hidden once it reports a value other than -1, and the first button shows it
 * again. The second button leaves for SceneSampleMng.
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
	public class SceneSample04 : Scene
	{
		//シーンで使用する変数はここで定義する
		NAFile		m_file;
		Material	m_mat;
		NAButton[] 	m_button = new NAButton[2];
		string[] 	ButtonName = new string[]{
			"Dialog ON",
			"back",
			};

		NASlider	m_slider;
		NAScroll	m_scroll;
		NADialog		m_dialog;
		/// <summary>
		/// True while the dialog is meant to be shown; Init sets it true, and Button clears it when
		/// the dialog reports a value.
		/// </summary>
		bool		m_dialogFlg;
		NATextMesh	m_text = null;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample04(SceneMng scene)
		{
			m_scene = scene;
		}
		/// <summary>
		/// 初期化
		/// </summary>  
		public override void Init()
		{
			m_file 	= new NAFile();
			m_mat 	= m_file.LoadMaterial("Texture/Common/common");
			
			Rect	rect1On 	= new Rect(518,88,168,66);
			Rect	rect2On 	= new Rect(518,14,168,66);
			
			for(int i=0;i<m_button.Length;i++){
				m_button[i] = new NAButton();
				// The buttons stack at y = 0 and y = 94 and share one set of texture rects; the
				// index set by SetVarInt selects the action in OnButton.
				m_button[i].NAButtonTap(ButtonName[i],m_mat,new Vector2(88,i*94),rect1On,rect2On, TapButton, OnButton);
				m_button[i].SetVarInt(i);
			}

			m_slider = new NASlider (m_mat, new Vector2 (10, 300), 5,10,300,new Rect (470,165,1,1),new Rect (382, 162, 72, 72),new Rect (382, 162, 72, 72));
			m_slider.PosZ (1);
			m_scroll = new NAScroll (m_mat, new Rect (100, 300, 400, 400), new Rect (100, 300, 400, 400),new Rect (358, 162, 14, 102),new Rect (518, 14, 20, 30), new Rect (518, 88, 20, 30) );
			m_dialog = new NADialog(m_mat,new Vector2(400,150),"エラー");
			m_dialogFlg = true;

			m_text = new NATextMesh ();
			m_text.ColorNo (3);
			m_text.Anchor ((int)NAMesh.AnchorType.RIGHT_UP);
			m_text.Pos (new Vector2 (1136, 0));
			m_text.PosZ (8);
			
			m_mainFunc = FadeIn;
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void Release()
		{	
			if(m_text!=null){
				m_text.Release();
				m_text= null;
			}

			if(m_dialog!=null){
				m_dialog.Release();
				m_dialog = null;
			}
			if(m_scroll!=null){
				m_scroll.Release();
				m_scroll= null;
			}
			if(m_slider!=null){
				m_slider.Release();
				m_slider= null;
			}
			for(int i=0;i<m_button.Length;i++){
				if(m_button[i]!=null){
					m_button[i].Release();
					m_button[i]=null;
				}
			}		
			if(m_file!=null){
				m_file.Release();
				m_file=null;
			}
		}
		// 開始
		public void FadeIn(){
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
		public void Button()
		{
			for(int i=0;i<m_button.Length;i++){
				m_button[i].Proc();
			}
			if(m_slider!=null){
				m_slider.Proc();
			}
			if(m_scroll!=null){
				m_scroll.Proc();
			}
			if(m_dialog!=null){
				m_dialog.Proc();
				// The flag check keeps Visible(false) from being called every frame once the
				// dialog is already hidden.
				if(m_dialogFlg == true){
					// Any value other than -1 hides the dialog.
					if(m_dialog.VarInt() != -1){
						m_dialogFlg = false;
						m_dialog.Visible(m_dialogFlg);
					}
				}
			}
			if (m_text != null) {
				m_text.Draw ("touch:" + NATouch.GetPos (0));
			}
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
		void TapButton(NAButton button){
		}
		void OnButton(NAButton button)
		{			
			switch(button.GetVarInt()){
			case 0:
				m_dialogFlg = true;
				// Shows the dialog again; Button hides it once it next reports a value other than
				// -1.
				m_dialog.Visible(m_dialogFlg);
				break;
			case 1:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				// Stops Button from running after the scene change request.
				m_mainFunc = null;
				break;
			}
		}
	}
}
