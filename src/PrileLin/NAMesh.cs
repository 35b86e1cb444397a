/*
 * Builds one textured quad: a GameObject with a MeshFilter and MeshRenderer, whose four corners,
 * UVs and vertex colours are kept in small arrays and pushed to a Mesh. SetMesh must run before
 * any geometry exists. Until then Anchor, UV, ColorChange and Alpha only store their values, and
 * BaseMesh reads them later. Position, rotation and scale are kept in fields and put back on the
 * transform whenever the vertices are rebuilt. A fade works by setting a target alpha and calling
 * Proc repeatedly; each call moves the alpha 0.1 and the renderer is hidden at zero. A static
 * counter shared by all instances gives each object a default name and a rising Z.
 */
using UnityEngine;

namespace PrileLin
{
	//===================================================================
	/**
	 *	Meshクラス
	 */
	//===================================================================
	public class NAMesh
	{
		public enum AnchorType
		{
			LEFT_UP		= 0,	// 左上
			LEFT_DOWN	= 1,	// 左下
			RIGHT_UP	= 2,	// 右上
			RIGHT_DOWN	= 3,	// 右下
			MIDDLE_CENTER	= 4,	// 中心中央
			MIDDLE_DOWN	= 5,	// 中央下
		};
		private GameObject	m_obj;					//!< オブジェクト
		private Mesh		m_mesh;					//!< メッシュ
		private MeshFilter	m_meshFilter;			//!< メッシュフィルタ
		private MeshRenderer	m_meshRenderer;				//!< メッシュレンダー
		private Material	m_material;				//!< マテリアル
		/// <summary>
		/// Holds an AnchorType value as an int. Vertices uses it to choose which corner or edge of
		/// the quad sits on the object's origin.
		/// </summary>
		private int		m_anchor;				//!< アンカー
		/// <summary>
		/// BaseObj sets it from the creation counter. Pos, PosZ and Vertices write it into
		/// localPosition.
		/// </summary>
		private float		m_posZ;					//!< Pos Z
		private float		m_rot;					//!< 回転量
		private float		m_alpha;				//!< アルファ値
		/// <summary>
		/// The target for Proc. While it differs from m_alpha, each Proc call moves m_alpha 0.1
		/// closer to it.
		/// </summary>
		private float		m_NewAlpha;				//!< 目標アルファ値
		/// <summary>
		/// In the quad's local space the corner order is top-left, top-right, bottom-left,
		/// bottom-right. The UV order in UV and the triangle list in BaseMesh follow the same
		/// order.
		/// </summary>
		private Vector3[]	m_vertices = new Vector3[4];		//!< 頂点
		private Vector2[]	m_UVs = new Vector2[4];			//!< テクスチャー位置
		private Color[]	m_Cls = new Color[4];			//!< 頂点カラー
		private Vector2	m_pos = new Vector2(0, 0);			//!< バックメッシュの位置
		private Vector2	m_scale = new Vector2(1, 1);		//!< バックメッシュの大きさ
		/// <summary>
		/// Has two roles. Its x and y are the pixel origin of the texture region. Its width and
		/// height are both the region size in pixels and the quad size used by Vertices, so one
		/// texel spans one local unit unless Size overrides it.
		/// </summary>
		private Rect		m_uv = new Rect(0, 0, 0, 0);		//!< テクスチャーの範囲
		/// <summary>
		/// Starts as opaque white. ColorChange, Alpha and AlphaForce overwrite its alpha with
		/// m_alpha.
		/// </summary>
		private Color		m_color = Color.white;			//!< 色
		//============================================================
		/**
		* コンストラクタ
		*/
		//============================================================
        public NAMesh()
		{
			// Default names come from the shared counter: with two instances alive, the next one
			// is named "obj2". Names can repeat after Release lowers the counter.
			BaseObj("obj" + m_texCnt);
		}
        public NAMesh(string name)
		{
			BaseObj(name);
		}
		/// <summary>
		/// Counts instances created minus those released. BaseObj also uses it to derive each
		/// object's starting Z.
		/// </summary>
		private static int m_texCnt = 0;	// 作成数
		//============================================================
		/**
		* オブジェクト作成
		*/
		//============================================================
        private void BaseObj(string name)
		{
			m_obj = new GameObject(name);
			m_obj.AddComponent("MeshFilter");
			m_obj.AddComponent("MeshRenderer");
			m_meshFilter = (MeshFilter)m_obj.GetComponent(typeof(MeshFilter));
			m_meshRenderer = (MeshRenderer)m_obj.GetComponent(typeof(MeshRenderer));
			m_meshRenderer.castShadows = false;
			m_meshRenderer.receiveShadows = false;

			// Integer product, then float division. The first object gets (0+1)*2/100 = 0.02 and
			// the second 0.04, so each newer quad sits 0.02 further along Z. This must run before
			// the increment below.
			m_posZ = (m_texCnt+1)*2/100.0f;
			m_texCnt++;
		}
		//============================================================
		/**
		* オブジェクト開放
		*/
		//============================================================
		public void Release()
		{
			// The m_obj guard makes a second Release call do nothing, since the fields are nulled
			// on the first.
			if(m_obj != null)
			{
				// Lowering the counter gives the next BaseObj a smaller Z and name index again.
				// The clamp keeps it from going below zero.
				m_texCnt--;
				if(m_texCnt <= 0)
					m_texCnt = 0;

				// Only SetMaterial (the texture overload of SetMesh) fills m_material. Materials
				// passed to the other SetMesh overload or to ChangeMaterial are not held here, so
				// this does not destroy them.
				if(m_material != null)
				{
					Object.Destroy(m_material);
					m_material = null;
				}

				Object.Destroy(m_mesh);
				Object.Destroy(m_meshRenderer);
				Object.Destroy(m_meshFilter);
				Object.Destroy(m_obj);

				m_meshRenderer = null;
				m_meshFilter = null;
				m_mesh = null;
				m_obj = null;
			}
		}
		//============================================================
		/**
		* GameObject
		*/
		//============================================================
		public GameObject Obj()
		{
			return m_obj;
		}
		//============================================================
		/**
		* テクスチャー変更
		*/
		//============================================================
		public void ChangeTexture(Texture2D tex)
		{
		    	// Edits the shared material itself, so every renderer sharing it shows the new
		    	// texture too. A material must already be assigned.
		    	m_meshRenderer.sharedMaterial.mainTexture = tex;
		    	m_meshRenderer.sharedMaterial = m_meshRenderer.sharedMaterial;
		}
		//============================================================
		/**
		* マテリアル変更
		*/
		//============================================================
		public void ChangeMaterial(Material mat)
		{
			m_meshRenderer.sharedMaterial = mat;
		}
		//============================================================
		/**
		* シェーダー変更
		*/
		//============================================================
		public void ChangeShader(string name)
		{
		    	// Like ChangeTexture, this changes the shader on the shared material, not on a
		    	// per-renderer copy.
		    	m_meshRenderer.sharedMaterial.shader = Shader.Find(name);
		}
		//============================================================
		/**
		* メッシュ作成
		*/
		//============================================================
		public void SetMesh(Texture2D tex, float width, float height, bool bAlpha)
		{
			// The material is built first because BaseMesh's UV step reads the texture size from
			// the renderer's material.
			SetMaterial(tex, bAlpha);
			// The region starts at the texture's top-left pixel, and the quad is width by height
			// units.
			m_uv = new Rect(0, 0 , width, height);
			BaseMesh();
		}
		//============================================================
		/**
		* メッシュ作成
		*/
		//============================================================
		public void SetMesh(Material material, float width, float height)
		{
			// Assigned before BaseMesh for the same reason as above: UV reads this material's main
			// texture dimensions.
			m_meshRenderer.sharedMaterial = material;
			m_uv = new Rect(0, 0 , width, height);
			BaseMesh();
		}
		//============================================================
		/**
		 * アンカーセット（アンカー変更する度に頂点情報再設定してます。）
		 */
		//============================================================
		public void Anchor(int type)
		{
			// Rebuilds only once a mesh exists; before SetMesh the value is just stored for
			// BaseMesh. The rebuild uses m_uv's size, so a size given earlier through Size is
			// replaced.
			m_anchor = type;
			if(m_mesh != null)
				Vertices(m_uv.width, m_uv.height);
		}
		//============================================================
		/**
		 * アンカー取得
		 */
		//============================================================
		public int Anchor()
		{
			return m_anchor;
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
			// The value is stored first because Vertices puts the transform back from these fields
			// after each rebuild.
			m_pos.x = pos.x;
			m_pos.y = pos.y;
			if(m_obj != null)
				m_obj.transform.localPosition = new Vector3(m_pos.x, m_pos.y, m_posZ);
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
			m_posZ = z;
			if(m_obj != null)
				m_obj.transform.localPosition = new Vector3(m_pos.x, m_pos.y, m_posZ);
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
			m_rot = rot;
			if(m_obj != null)
				m_obj.transform.localRotation = Quaternion.Euler(0, 0, m_rot);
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
		public void Scale(Vector2 scale)
		{
			// Z scale stays 0.5, the same value Vertices applies.
			m_scale = scale; 
			if(m_obj != null)
				m_obj.transform.localScale = new Vector3(m_scale.x, m_scale.y, 0.5f);
		}
		//============================================================
		/**
		 * Scale取得
		 */
		//============================================================
		public Vector2 Scale()
		{
			return m_scale;
		}
		//============================================================
		/**
		 * UV設定
		 */
		//============================================================
		public void UV(Rect uv)
		{
			// Before SetMesh this only stores the rectangle, and BaseMesh applies it later.
			m_uv = uv;
			if(m_mesh != null)
			{
				if(m_meshRenderer.sharedMaterial != null)
				{
					// Converts the pixel rectangle, whose y counts down from the texture's top
					// edge, into Unity UVs, which count up from the bottom. For a 256×256 texture
					// and m_uv (0, 0, 64, 32): x = 0, w = 0.25, y = 1 − 32/256 = 0.875, h = 0.125.
					// That selects the top 32 rows of the left quarter.
					float tex_w = m_meshRenderer.sharedMaterial.mainTexture.width;
					float tex_h = m_meshRenderer.sharedMaterial.mainTexture.height;
					float x = m_uv.x / tex_w;
					float w = (m_uv.width) / tex_w;
					float y = 1.0f - ((m_uv.height + m_uv.y)/ tex_h);
					float h = (m_uv.height) / tex_h;

					// Corners 0 and 1 take the lower edge v = y, and corners 2 and 3 take the
					// upper edge v = y + h, in the same order as m_vertices.
					m_UVs[0] = new Vector2(x, y);
					m_UVs[1] = new Vector2(x + w, y);
					m_UVs[2] = new Vector2(x, y + h);
					m_UVs[3] = new Vector2(x + w, y + h);
					m_mesh.uv = m_UVs;
				}
			}
		}
		//============================================================
		/**
		 * UV取得
		 */
		//============================================================
		public Rect UV()
		{
			return m_uv;
		}
		//============================================================
		/**
		 * サイズ決定
		 */
		//============================================================
		public void Size(Rect rect)
		{
			// Rebuilds the corners from rect's width and height but leaves m_uv unchanged, so the
			// same texture region stretches over the new size. rect.x and rect.y are not used. A
			// mesh must already exist, so SetMesh comes first.
			Vertices(rect.width, rect.height);
			UV(m_uv);            
		}

		//============================================================
		/**
		 * 色設定
		 */
		//============================================================
		public void ColorChange(Color col)
		{
			m_color = col;
			// The given colour's alpha is discarded and m_alpha is used instead. With m_alpha 0.5,
			// ColorChange(Color.red) stores (1, 0, 0, 0.5).
			m_color.a = m_alpha;
			if(m_mesh != null)
			{
				for(int i=0; i<4; i++)
					m_Cls[i] = m_color;
				m_mesh.colors = m_Cls;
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
			// Writes only when the value changes. m_alpha starts at 0 while m_color starts opaque,
			// so Alpha(0) on a fresh quad leaves its vertex colours opaque. AlphaForce(0) does
			// write them.
			if(m_alpha != alpha)
			{
				m_alpha = alpha;
				m_color.a = m_alpha;
				if(m_mesh != null)
				{
					for(int i=0; i<4; i++)
						m_Cls[i] = m_color;
					m_mesh.colors = m_Cls;
				}
			}
		}
		//============================================================
		/**
		 * アルファ値強制設定
		 */
		//============================================================
		public void AlphaForce(float alpha)
		{
			// Unlike Alpha, this writes every time and also sets the target, so a running fade
			// stops at this value. The renderer is shown only when alpha is above zero.
			m_alpha = alpha;
			m_NewAlpha = alpha;
			m_color.a = m_alpha;
			if(m_mesh != null)
			{
				for(int i=0; i<4; i++)
					m_Cls[i] = m_color;
				m_mesh.colors = m_Cls;
			}
            		Visible((alpha > 0.0f)?true:false);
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
		 * 目標アルファ値設定
		 */
		//============================================================
		public void NewAlpha(float newAlpha)
		{
			// Only records the target. Nothing visible changes until Proc runs.
			m_NewAlpha = newAlpha;
		}
		//============================================================
		/**
		 * 目標アルファ値取得
		 */
		//============================================================
		public float NewAlpha()
		{
			return m_NewAlpha;
		}
		//============================================================
		/**
		 * フェードアルファ設定
		 */
		//============================================================
		public bool setFade(float alpha, float newAlpha)
		{
			// Returns true when the target already equals the current alpha, meaning there is
			// nothing to fade; in that case only visibility is updated. Otherwise m_alpha jumps to
			// the start value without rewriting vertex colours, and the next Proc call writes
			// them. Example: setFade(0, 1) on a quad at alpha 1 returns true and changes nothing
			// else.
			m_NewAlpha = newAlpha;
			if(m_NewAlpha == m_alpha)
			{	// 目的フェードアルファ値と同じ
				Visible((m_alpha > 0.0f)?true:false);
				return true;
			}
			
			m_alpha = alpha;
			return false;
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
			return m_meshRenderer.enabled;
		}

		//============================================================
		/**
		 * 処理
		 */
		//============================================================
		public void Proc()
		{
			// Does nothing once the target is reached. Exact equality works because the last step
			// is clamped to the target.
			if(m_NewAlpha == m_alpha)
				return;

			float alpha = m_alpha;

			// Moves in steps of 0.1 per call, clamped so a step never passes the target. From 0.25
			// towards 1 the values run about 0.35, 0.45, …, 0.95, then exactly 1.
			if(m_alpha < m_NewAlpha)
			{
				alpha = m_alpha + 0.1f;
				if(alpha > m_NewAlpha)
					alpha = m_NewAlpha;
			}
			else if(m_alpha > m_NewAlpha)
			{
				alpha = m_alpha - 0.1f;
				if(alpha < m_NewAlpha)
					alpha = m_NewAlpha;
			}

			// アルファ値セット 
			Alpha(alpha);
            		// Hides the renderer when a fade-out reaches 0, and shows it for any positive
            		// value.
            		Visible((alpha > 0.0f)?true:false);
		}

		//============================================================
		/**
		* マテリアル作成
		*/
		//============================================================
		private void SetMaterial(Texture2D tex, bool bAlpha)
		{
			// bAlpha chooses between two built-in shaders. This instance owns the new material and
			// destroys it in Release.
			if(bAlpha == true)
				m_material = new Material(Shader.Find("Particles/Alpha Blended"));
			else
				m_material = new Material(Shader.Find("Unlit/Transparent"));
	
			m_material.name = "Material";
		 	m_material.mainTexture = tex;
		    	m_material.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			m_material.mainTextureOffset = new Vector2(0, 0);
		    	m_material.mainTextureScale = new Vector2(1, 1);

		    	m_meshRenderer.sharedMaterial = m_material;
		}
		//============================================================
		/**
		 * 頂点情報
		 */
		//============================================================
		private void Vertices(float width, float height)
		{
			// The transform is reset to identity first so that TransformPoint below does not bake
			// this object's own position, rotation or scale into the corners. Only a parent's
			// transform, if there is one, ends up applied to them.
			m_obj.transform.localPosition = new Vector3(0, 0, 0);
			m_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
			m_obj.transform.localScale = new Vector3(1, 1, 0.5f);
			// Each case puts the anchor point at the local origin. For example, MIDDLE_DOWN with
			// width 100 and height 40 gives corners from (−50, 0) to (50, −40), so the origin is
			// the middle of the edge at y = 0. A value outside 0–5 matches no case and rewrites no
			// corner.
			switch(m_anchor)
			{
			case (int)AnchorType.LEFT_UP:
				m_vertices[0] = new Vector3(0, height, 0);
				m_vertices[1] = new Vector3(width, height, 0);
				m_vertices[2] = new Vector3(0, 0, 0);
				m_vertices[3] = new Vector3(width, 0, 0);
				break;
			case (int)AnchorType.LEFT_DOWN:
				m_vertices[0] = new Vector3(0, 0, 0);
				m_vertices[1] = new Vector3(width, 0, 0);
				m_vertices[2] = new Vector3(0, -height, 0);
				m_vertices[3] = new Vector3(width, -height, 0);
				break;
			case (int)AnchorType.RIGHT_UP:
			    	m_vertices[0] = new Vector3(-width, height, 0);
			    	m_vertices[1] = new Vector3(0, height, 0);
			    	m_vertices[2] = new Vector3(-width, 0, 0);
			    	m_vertices[3] = new Vector3(0, 0, 0);
				break;
			case (int)AnchorType.RIGHT_DOWN:
			    	m_vertices[0] = new Vector3(-width, 0, 0);
			    	m_vertices[1] = new Vector3(0, 0, 0);
			    	m_vertices[2] = new Vector3(-width, -height, 0);
			    	m_vertices[3] = new Vector3(0, -height, 0);
				break;
			case (int)AnchorType.MIDDLE_CENTER:
				m_vertices[0] = new Vector3(-width/2, height/2, 0);
				m_vertices[1] = new Vector3(width/2, height/2, 0);
				m_vertices[2] = new Vector3(-width/2, -height/2, 0);
				m_vertices[3] = new Vector3(width/2, -height/2, 0);
				break;
			case (int)AnchorType.MIDDLE_DOWN:
				m_vertices[0] = new Vector3(-width/2, 0, 0);
				m_vertices[1] = new Vector3(width/2, 0, 0);
				m_vertices[2] = new Vector3(-width/2, -height, 0);
				m_vertices[3] = new Vector3(width/2, -height, 0);
				break;
			default:
				break;
			}
			m_vertices[0] = m_obj.transform.TransformPoint(m_vertices[0]);
			m_vertices[1] = m_obj.transform.TransformPoint(m_vertices[1]);
			m_vertices[2] = m_obj.transform.TransformPoint(m_vertices[2]);
			m_vertices[3] = m_obj.transform.TransformPoint(m_vertices[3]);
			m_mesh.vertices = m_vertices;

			// Puts back the stored position, rotation and scale after the rebuild. Vertices is the
			// only method that re-applies all three fields together.
			m_obj.transform.localPosition = new Vector3(m_pos.x, m_pos.y, m_posZ);
			m_obj.transform.localRotation = Quaternion.Euler(0, 0, m_rot);
			m_obj.transform.localScale = new Vector3(m_scale.x, m_scale.y, 0.5f);
		}
		//============================================================
		/**
		 * メッシュ作成
		 */
		//============================================================
		private void BaseMesh()
		{
			// The two triangles, (0,3,1) and (0,2,3), split the quad along the diagonal from
			// corner 0 to corner 3.
			int[] TRIANGLES = new int[]{0,3,1, 0,2,3};
			// Vertex colours take m_color as it is at this moment, so a ColorChange made before
			// SetMesh carries into the new mesh.
			for(int i=0; i<4; i++)
			{
				m_Cls[i] = m_color;
			}

			// Each SetMesh call creates a new Mesh and assigns it to the filter.
			m_mesh = new Mesh();
			m_mesh.name = "mesh";

			// Vertices runs before UV so the mesh has its four vertices before a UV array of the
			// same length is assigned. Triangles come after both because they index those
			// vertices.
			Vertices(m_uv.width, m_uv.height);
			UV(m_uv);
			m_mesh.triangles = TRIANGLES;
			m_mesh.colors = m_Cls;
			m_meshFilter.mesh = m_mesh;
			// Bounds are recalculated only after the vertices are final.
			m_mesh.RecalculateBounds();
			m_mesh.RecalculateNormals();
			m_mesh.Optimize();
		}
	} // NAMesh
} // namespace
