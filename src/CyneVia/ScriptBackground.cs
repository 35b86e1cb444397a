/*
 * Draws a full-screen solid background colour for the scenario system. TagType handles tag 17,
 * which rebuilds a screen-sized mesh with a small texture filled with the chosen colour, and tag
 * 18, which shows or hides that mesh. The mesh starts hidden, so tag 18 must follow tag 17 before
 * the colour appears. Tag 18 needs a mesh from tag 17.
 */
using UnityEngine;

using PrileLin;

namespace CyneVia
{
	///<summary>
	///シナリオシステム
	///背景更新系
	///</summary>
	public class ScriptBackground
	{
		/// <summary>
		/// Z depth of the mesh. It is never set in this class, so it stays 0.
		/// </summary>
		private float PRIORITY;
		public enum ColorType
		{
			BLACK=0,
			WHITE,
			RED,
			GREEN,
			BLUE,
			YELLOW,
			PINK,
			PURPLE,
		}

		private Texture2D m_tex = null;
		private NAMesh m_win = null;
        
        
		/// <summary>
     	/// コンストラクタ
    	/// </summary>
		public ScriptBackground()
		{
		}

		/// <summary>
     	/// 解放処理
    	/// </summary>
		public void Release()
		{
			if(m_win != null){
				m_win.Release();
				m_win = null;
			}
			
			if(m_tex != null){
				m_tex = null;
			}

		}
		
		///<summary>
		///処理
		///</summary>
		public void TagType(int type , string[] text)
		{
			switch(type){
			case 17:			//背景色指定
				ColorNo(byte.Parse(text[1]));
				break;
			case 18:	//背景ON/OFF
				// 1 shows the mesh and any other number hides it.
				bool visible = (byte.Parse(text[1]) == 1) ? true : false;
				m_win.Visible(visible);
				break;
			}
		}
        
        ///<summary>
        ///色番号変更
        ///</summary>
        private void ColorNo(byte type)
        {
			// Drops any earlier mesh before building the new one.
			Release();
			ClorChange(type);


			Rect rect = new Rect(0 , 0 , NAUtil.ScreenWidth() , NAUtil.ScreenHeight());
			m_win = new NAMesh("背景色");
			m_win.SetMesh(m_tex , 1.0f , 1.0f , false);
			m_win.Pos(new Vector2(rect.x , rect.y));
			m_win.Scale(new Vector2(rect.width , rect.height));
			m_win.PosZ(PRIORITY);
			m_win.Visible(false);
        }

		private void ClorChange(byte type)
		{
			// A number outside ColorType leaves the colour black.
			Color color = Color.black;
			switch(type){
			case (byte)ColorType.BLACK:
				color = Color.black;
				break;
			case (byte)ColorType.WHITE:
				color = Color.white;
				break;
			case (byte)ColorType.RED:
				color = Color.red;
				break;
			case (byte)ColorType.GREEN:
				color = new Color(0.0f , 0.4f , 0.2f);
				break;
			case (byte)ColorType.BLUE:
				color = Color.blue;
				break;
			case (byte)ColorType.YELLOW:
				color = Color.yellow;
				break;
			case (byte)ColorType.PINK:
				color = new Color(0.94f , 0.5f , 0.5f);
				break;
			case (byte)ColorType.PURPLE:
				color = new Color(0.5f , 0.0f , 0.5f);
				break;
			}
			
			// Only 2x2 pixels are needed, because Scale stretches the mesh to the screen size.
			m_tex = new Texture2D(2 , 2 , TextureFormat.RGBA32 , false);
			for(int h = 0 ; h < m_tex.height ; h++){
				for(int w = 0 ; w < m_tex.width ; w++){
					m_tex.SetPixel(w , h , color);
				}
			}
			m_tex.Apply();
			m_tex.filterMode = FilterMode.Point;
			m_tex.wrapMode = TextureWrapMode.Clamp;
		}
	}
}
