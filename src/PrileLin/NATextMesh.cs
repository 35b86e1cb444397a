/*
 * Wraps one TextMesh on its own GameObject, with setters for text, font size, colour, layout and
 * transform. Colours become materials fetched from ResourceManager, and the colour in use is
 * handed back to ResourceManager on Release. The object starts rotated by Euler(0, 180, 180), and
 * Rot applies on top of that base. Width and Length give estimated widths from the character
 * count; NAMsgTag relies on Length to lay runs end to end. SetPositionToNAMesh and setPosition
 * place the text at one of nine points on a rectangle and set the matching TextMesh anchor.
 */
using System;
using System.Text;
using UnityEngine;

namespace PrileLin
{
    //===================================================================
    /**
     *	TextMeshクラス
     */
    //===================================================================
    public class NATextMesh
    {
		/// <summary>
		/// The values match the order of Unity's TextAlignment (Left, Center, Right), which is what
		/// lets Align cast straight across.
		/// </summary>
		public enum AlignType
		{
			LEFT	= 0,
			CENTER	= 1,
			RIGHT	= 2,
		}
		/// <summary>
		/// The members follow the same order as Unity's TextAnchor, so Anchor and setPosition can
		/// cast the int directly.
		/// </summary>
		public enum AnchorType
		{
			LEFT_UP,	// 左上
			CENTER_UP,	// 中央上
			RIGHT_UP,	// 右上
			LEFT_MID,	// 左中央
			CENTER_MID,	// 中央中央
			RIGHT_MID,	// 右中央
			LEFT_DOWN,	// 左下
			CENTER_DOWN,// 中央下
			RIGHT_DOWN,	// 右下
		};
		/// <summary>
		/// ColorNo switches on these values, and NAMsgTag stores them as ints.
		/// </summary>
		public enum ColorType
		{
			BLACK,	// 黒色
			WHITE,	// 白色
			RED,	// 赤色
			GREEN,	// 緑色
			BLUE,	// 青色
			YELLOW,	// 黄色
			PINK,	// ピンク
			PURPLE,	// 紫色
		};

		private GameObject	m_obj;					//!< オブジェクト
		private TextMesh	m_textMesh;				//!< テキストメッシュ
		private MeshRenderer	m_meshRenderer;				//!< メッシュレンダー
		private int		m_anchor;				//!< アンカー
		private float		m_rot;					//!< 回転量
		private Vector2		m_pos = new Vector2(0, 0);		//!< 位置
		private float		m_posZ = 5.0f;				//!< Z位置
		private Vector2		m_scale = new Vector2(1, 1);	//!< スケール
		/// <summary>
		/// The starting colour equals the GREEN entry in ColorNo. No material is fetched for it
		/// until ColorChange or ColorNo runs.
		/// </summary>
		private Color		m_color = new Color(0.0f, 0.4f, 0.2f);	//!< 文字色
		private float		m_alpha = 1.0f;				//!< アルファ値

		//============================================================
		/**
		* コンストラクタ
		*/
		//============================================================
        public NATextMesh()
		{
			m_obj = new GameObject("text");
			m_obj.AddComponent("TextMesh");
			m_textMesh = (TextMesh)m_obj.GetComponent(typeof(TextMesh));
			// This is the renderer Unity adds along with the TextMesh; the constructor does not
			// add one itself.
			m_meshRenderer = (MeshRenderer)m_obj.GetComponent(typeof(MeshRenderer));
			m_meshRenderer.castShadows = false;
			m_meshRenderer.receiveShadows = false;

			m_textMesh.font = NAUtil.FontData();
			// m_anchor starts at 0, which is TextAnchor.UpperLeft.
			m_textMesh.anchor = (TextAnchor)m_anchor;
			m_textMesh.characterSize = 12;
			m_textMesh.fontStyle = FontStyle.Normal;

			m_obj.transform.localPosition =  new Vector3(m_pos.x, m_pos.y, m_posZ);
			// The z value of 180 is the base that Rot subtracts from.
			m_obj.transform.localRotation = Quaternion.Euler(0, 180, 180);
			m_obj.transform.localScale = new Vector3(m_scale.x, m_scale.y, 0.5f);

			TextLine(0.5f);
		}
		//============================================================
		/**
		* オブジェクト開放
		*/
		//============================================================
		public void Release()
		{
			if(m_obj != null)
			{
				// Hands over the colour in m_color at this point: the last one set through
				// ColorChange or ColorNo, or the initial green if neither ran.
				ResourceManager.DeleteTextmaterial(m_color);
				UnityEngine.Object.Destroy(m_textMesh);
				// Destroying the GameObject also removes its renderer, which is why only the
				// renderer reference is cleared.
				UnityEngine.Object.Destroy(m_obj);
				m_meshRenderer = null;
				m_textMesh = null;
				m_obj = null;
			}
		}
		//============================================================
		/**
		 * アンカーセット
		 */
		//============================================================
		public void Anchor(int type)
		{
			m_anchor = type;

			if(m_textMesh != null)
			{
				m_textMesh.anchor = (TextAnchor)m_anchor;
			}
		}
		//============================================================
		/**
		 * アライメントセット
		 */
		//============================================================
		public void Align(int type)
		{
			if(m_textMesh != null)
			{

				// The cast maps 0, 1 and 2 to Left, Center and Right, e.g. Align(1) centres the
				// lines.
				m_textMesh.alignment = (TextAlignment)type;
			}
		}
		//============================================================
		/**
		 * レイヤー設定
		 */
		//============================================================
		public void Layer(int layer)
		{
			if(m_obj !=null)
				m_obj.layer = layer;
		}
		//============================================================
		/**
		 * 親登録
		 */
		//============================================================
		public void Parent(GameObject obj)
		{
			if(m_obj != null)
                		m_obj.transform.parent = obj.transform;
		}
		//============================================================
		/**
		 * Pos設定
		 */
		//============================================================
		public void Pos(Vector2 pos)
		{
			if(m_obj != null)
			{
				// The value is stored only when an object exists, unlike NAMesh.Pos.
				m_pos = pos;
				m_obj.transform.localPosition =  new Vector3(m_pos.x, m_pos.y, m_posZ);
			}
		}

		//============================================================
		/**
		 * Pos加算
		 */
		//============================================================
		public void Move(Vector2 move)
		{
			if(m_obj != null)
			{
				// Offsets from the stored position without updating it, so calls do not add up.
				// After Pos((10,0)), calling Move((5,0)) twice leaves the text at x 15, and Pos()
				// still returns (10,0).
				m_obj.transform.localPosition =  new Vector3(m_pos.x + move.x, m_pos.y + move.y, m_posZ);
			}
		}

		//============================================================
		/**
		 * Pos取得
		 */
		//============================================================
		public Vector2 Pos()
		{
			return m_pos;
		}
		//============================================================
		/**
		 * PosZ設定
		 */
		//============================================================
		public void PosZ(float z)
		{
			if(m_obj != null)
			{
				m_posZ = z;
				m_obj.transform.localPosition =  new Vector3(m_pos.x, m_pos.y, m_posZ);
			}
		}
		//============================================================
		/**
		 * PosZ取得
		 */
		//============================================================
		public float PosZ()
		{
			return m_posZ;
		}
		//============================================================
		/**
		 * Rot設定
		 */
		//============================================================
		public void Rot(float rot)
		{
			if(m_obj != null)
			{
				m_rot = rot ;
				// Rot(30) gives Euler(0, 180, 150).
				m_obj.transform.localRotation = Quaternion.Euler(0, 180, 180 - m_rot);
			}
		}
		//============================================================
		/**
		 * Rot取得
		 */
		//============================================================
		public float Rot()
		{
			return m_rot;
		}
		//============================================================
		/**
		 * Scale設定
		 */
		//============================================================
		public  void Scale(Vector2 scale)
		{
			if(m_obj != null)
			{
				m_scale = scale;
       	 			m_obj.transform.localScale = new Vector3(m_scale.x, m_scale.y, 0.5f);
			}
		}
		//============================================================
		/**
		 * Scale取得
		 */
		//============================================================
		public  Vector2 Scale()
		{
			return m_scale;
		}
		//============================================================
		/**
		 * フォントサイズ設定
		 */
		//============================================================
		public void FontSize(float size)
		{
			if(m_textMesh != null)
			{
				// Width and Length scale by characterSize, so changing it also changes their
				// results.
				m_textMesh.characterSize = size;
			}
		}

		//============================================================
		/**
		 * フォントスタイル設定（ノーマル）
		 */
		//============================================================
		public void fontStyleNormal()
		{
             		m_textMesh.fontStyle = FontStyle.Normal;
		}

		//============================================================
		/**
		 * フォントスタイル設定（太文字）
		 */
		//============================================================
		public void fontStyleBold()
		{
             		m_textMesh.fontStyle = FontStyle.Bold;
		}

		//============================================================
		/**
		 * 幅取得
		 */
		//============================================================
		public float Width()
		{
			// A flat estimate of 2.19 × characterSize per character. "abc" at size 12 gives 3 ×
			// 26.28 = 78.84.
			return m_textMesh.text.Length * (2.19f * m_textMesh.characterSize);
		}
		//============================================================
		/**
		 * 長さ取得（半角１、全角２）
		 */
		//============================================================
		public float Length()
		{
			int len = 0;
			for(int i=0; i<m_textMesh.text.Length; i++)
			{	// 文字数分オール
				// A character whose UTF-8 form is longer than one byte counts as 2; ASCII counts
				// as 1.
				int size = System.Text.Encoding.GetEncoding("UTF-8").GetByteCount(m_textMesh.text[i].ToString());
				if(size != 1)
				{	// 全角文字
					size = 2;
				}
				len += size;
			}
			// Integer halving turns the count into full-width units before scaling. At size 12,
			// "ab" plus one full-width character is 4 → 2 × 26.28 = 52.56, while "abc" is 3 → 1,
			// so the odd half-width character adds nothing.
			return (float)(len/2) * (2.19f * m_textMesh.characterSize);
		}

		//============================================================
		/**
		 * 行の間隔設定
		 */
		//============================================================
		public void TextLine(float size)
		{
			if(m_textMesh != null)
			{
				m_textMesh.lineSpacing = size;
			}
		}

		//============================================================
		/**
		 * 色設定
		 */
		//============================================================
		public void ColorChange(Color color)
		{
			if(m_meshRenderer != null)
			{
				m_color = color;
				// The material is fetched from ResourceManager by colour value.
				m_meshRenderer.sharedMaterial = ResourceManager.GetTextMaterial(m_color);
			}
		}
		//============================================================
		/**
		 * マテリアル設定
		 */
		//============================================================
		public void SetMaterial(Material mat)
		{
			if(m_meshRenderer != null)
			{
				m_meshRenderer.sharedMaterial = mat;
			}
		}
		//============================================================
		/**
		 * 色設定
		 */
		//============================================================
		public void ColorNo(int type)
		{
			// An unknown type keeps the previous m_color but still fetches the material for it
			// again.
			switch(type)
			{
			case (int)ColorType.BLACK:
				m_color = Color.black;		//　黒色
				break;
			case (int)ColorType.WHITE:
				m_color = Color.white;		//　白色
				break;
			case (int)ColorType.RED:
				m_color = Color.red;			//　赤色	
				break;
			case (int)ColorType.GREEN:
				m_color = new Color(0, 0.4f, 0.2f);	//　緑色
				break;
			case (int)ColorType.BLUE:
				m_color = Color.blue;		//　青色
				break;
			case (int)ColorType.YELLOW:
				m_color = Color.yellow;		//　黄色
				break;
			case (int)ColorType.PINK:
				m_color = new Color(0.94f, 0.5f, 0.5f);	//　ピンク
				break;
			case (int)ColorType.PURPLE:
				m_color = new Color(0.5f, 0, 0.5f);	//　紫色
				break;
			}
			if(m_meshRenderer != null)
			{	// マテリアル取得
				m_meshRenderer.sharedMaterial = ResourceManager.GetTextMaterial(m_color);
			}
		}
		//============================================================
		/**
		 * 色取得
		 */
		//============================================================
		public Color ColorChange()
		{
			return m_color;
		}
		//============================================================
		/**
		 * アルファ値設定
		 */
		//============================================================
		public void Alpha(float alpha)
		{
			if(m_meshRenderer != null)
			{
			}
		}
		//============================================================
		/**
		 * アルファ値取得
		 */
		//============================================================
		public float Alpha()
		{
			return m_alpha;
		}
		//============================================================
		/**
		 * 表示・非表示設定
		 */
		//============================================================
		public void Visible(bool flg)
		{
			if(m_meshRenderer != null)
				m_meshRenderer.enabled = flg;
		}
		//============================================================
		/**
		 * 表示・非表示取得
		 */
		//============================================================
		public bool Visible()
		{
			if(m_meshRenderer != null)
				return m_meshRenderer.enabled;
			// After Release the renderer is gone, so this reports hidden.
			return false;
		}

		//============================================================
		/**
		 * 文字列描画
		 */
		//============================================================
		public void Draw(string text)
		{
			if(m_textMesh != null)
			{
				m_textMesh.text = text;
			}
		}

		public string text
		{
			// Returns whatever text the last Draw call set on the TextMesh.
			get
			{
				return m_textMesh.text;
			}
		}

		//============================================================
		/**
		 * ボタンの上に文字列を配置する
		 * 
		 * @param		parentMesh	親メッシュ
		 * @return	なし
		 */
		//============================================================
		public void SetPositionToNAMesh(NAMesh parentMesh, AnchorType type = AnchorType.CENTER_MID, bool onScale = false)
		{
			// A null parent returns before anything is changed.
			if(parentMesh == null) return;

			// The text colour is always forced to black here, replacing any colour set earlier.
			ColorNo((int)ColorType.BLACK);

			// The rectangle's corner is the mesh's stored position. Its size comes from the mesh's
			// UV width and height by default, or from its scale when onScale is true.
			if(onScale == false)
			{
				setPosition(parentMesh.Pos().x, parentMesh.Pos().y, parentMesh.UV().width, parentMesh.UV().height, type);
			}
			else
			{
				setPosition(parentMesh.Pos().x, parentMesh.Pos().y, parentMesh.Scale().x, parentMesh.Scale().y, type);
			}
			// Places the text 0.1 further along Z than the parent mesh.
			PosZ(parentMesh.PosZ()+0.1f);

			// Parenting comes last. Assigning transform.parent keeps the world position, so the
			// point computed above is not offset again by the mesh's transform.
			Parent(parentMesh.Obj());
		}

		//============================================================
		/**
		 * 位置設定
		 */
		//============================================================
		public void setPosition(float x, float y, float w, float h, AnchorType type)
		{
			float pos_x = x;
			float pos_y = y;

			// Picks the horizontal point on the rectangle, then the vertical one. With x 100, y
			// 50, w 200 and h 40, CENTER_MID gives (200, 70).
			switch(type)
			{
			case AnchorType.LEFT_UP:
			case AnchorType.LEFT_MID:
			case AnchorType.LEFT_DOWN:
				pos_x = x;
				break;
			case AnchorType.CENTER_UP:
			case AnchorType.CENTER_MID:
			case AnchorType.CENTER_DOWN:
				pos_x = x + (w/2);
				break;
			case AnchorType.RIGHT_UP:
			case AnchorType.RIGHT_MID:
			case AnchorType.RIGHT_DOWN:
				pos_x = x + w;
				break;
			}
			switch(type)
			{
			case AnchorType.LEFT_UP:
			case AnchorType.CENTER_UP:
			case AnchorType.RIGHT_UP:
				pos_y = y;
				break;
			case AnchorType.LEFT_MID:
			case AnchorType.CENTER_MID:
			case AnchorType.RIGHT_MID:
				pos_y = y + (h/2);
				break;
			case AnchorType.LEFT_DOWN:
			case AnchorType.CENTER_DOWN:
			case AnchorType.RIGHT_DOWN:
				pos_y = y + h;
				break;
			}

			Pos(new Vector2(pos_x, pos_y));
			// Setting the matching TextMesh anchor after Pos makes that point the text's own
			// centre, corner or edge, e.g. MiddleCenter for CENTER_MID.
			Anchor((int)type);
		}
    } // NATextMesh
} // namespace
