/*
 * Builds and animates a layered character sprite in Unity: a costume mesh, two stacked face meshes
 * used to crossfade between face cells, a cheek overlay and an emotion animation, all children of
 * one root mesh. Each load method zeroes the root's local position, creates its child at a fixed
 * offset and z layer, then puts the root back at m_pos. The visibility methods start alpha fades
 * on the children. Proc advances those fades each frame, and EndFlg reports whether any fade was
 * still running. Pos and Scale share m_posY, a height offset read from EmoTbl by height ID.
 */
using UnityEngine;
using PrileLin;

namespace CyneVia
{
	public class ScriptCharaObj
	{
		NAMesh m_parent;
		NAMesh m_cos;
		NAMesh m_cheek;
		NAMesh m_face1;
		NAMesh m_face2;
		NAAnim m_emoAnim;
		EmoTbl m_emo;
		sbyte m_charaID;
		sbyte m_heightID;
		Vector3 m_pos;
		float m_posY;
		Rect[] m_emoRect;
		Vector2 IMG_COS_POS = new Vector2(0.0f, 0.0f);
		/// <summary>
		/// Face anchor offsets indexed by getCharaID(). The twelve entries cover IDs 0 through 11,
		/// and the cheek position is derived from the same entry.
		/// </summary>
		Vector2[] IMG_POS = new Vector2[12]{
			new Vector2(1.0f, -553.0f),
			new Vector2(6.0f, -653.0f),
			new Vector2(6.0f, -643.0f),
			new Vector2(-14.0f, -728.0f),
			new Vector2(16.0f, -730.0f),
			new Vector2(-19.0f, -653.0f),
			new Vector2(-14.0f, -726.0f),
			new Vector2(-14.0f, -728.0f),
			new Vector2(-4.0f, -738.0f),
			new Vector2(-24.0f, -743.0f),
			new Vector2(6.0f, -713.0f),
			new Vector2(11.0f, -733.0f)
		};
		Vector2 IMG_CHEEK_POS = new Vector2(0.0f, 3.0f);
		/// <summary>
		/// Source rectangles: 0 is the costume texture, 1 is one face cell and 2 is the cheek. Each
		/// width and height is used for both the mesh size and the UV.
		/// </summary>
		Rect[] IMG_UV = new Rect[3]{
			new Rect(0.0f, 0.0f, 1024.0f, 1024.0f),
			new Rect(0.0f, 0.0f, 246.0f, 246.0f),
			new Rect(0.0f, 0.0f, 256.0f, 256.0f)
		};
		private enum Prio {
			COS, FACE, CHEEK, EMO, MAX
		}
		int m_prio;
		/// <summary>
		/// True when no fade is pending. It is cleared when setFade returns false or when Proc
		/// finds a visible mesh whose alpha has not reached its target.
		/// </summary>
		bool m_flg;

		/// <summary>
		/// Face cell currently shown on m_face2, or -1 when no face is shown.
		/// </summary>
		int m_FaceId;
		/// <summary>
		/// Requested cheek state, kept so that Proc can keep the cheek alpha in step with the
		/// costume on later frames.
		/// </summary>
		bool m_cheeckvisible;
		public ScriptCharaObj ()
		{
			m_parent = new NAMesh ("キャラ");
			m_pos = Vector3.zero;
			m_pos.z = 2.0f;
			m_posY = 0;
			m_prio = 0;
			m_flg = true;
			m_FaceId = -1;
			m_cheeckvisible = false;
			m_emo = new EmoTbl ();
		}
		/// <summary>
		/// Releases every child mesh and the animation before the root, because the children are
		/// parented to the root object.
		/// </summary>
		public void Release()
		{
			if (m_emo != null) {
				m_emo = null;
			}
			if (m_emoAnim != null) {
				m_emoAnim.Release ();
				m_emoAnim = null;
			}
			if (m_face1 != null) {
				m_face1.Release ();
				m_face1 = null;
			}
			if (m_face2 != null) {
				m_face2.Release ();
				m_face2 = null;
			}
			if (m_cos != null) {
				m_cos.Release ();
				m_cos = null;
			}
			if (m_cheek != null) {
				m_cheek.Release ();
				m_cheek = null;
			}
			if (m_parent != null) {
				m_parent.Release ();
				m_parent = null;
			}
		}
		public void CharaID(sbyte id)
		{
			m_charaID = id;
		}
		public void HeightID(sbyte id)
		{
			m_heightID = id;
		}
		/// <summary>
		/// Negative IDs clamp to 0 so that lookups into IMG_POS and the EmoTbl arrays still land on
		/// the first entry.
		/// </summary>
		private sbyte getCharaID()
		{
			if (m_charaID < 0) {
				return 0;
			}
			return m_charaID;
		}
		private sbyte getHeightID()
		{
			if (m_heightID < 0) {
				return 0;
			}
			return m_heightID;
		}
		public void CosLoad(Material mat)
		{
			// The root is moved to the origin while the child is attached, and m_pos is restored
			// afterwards. The restore does not include m_posY.
			m_parent.Obj().transform.localPosition = Vector2.zero;
			if (m_cos != null) {
				m_cos.Release ();
				m_cos = null;
			}
			m_cos = new NAMesh ();
			m_cos.Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
			m_cos.SetMesh (mat, IMG_UV [0].width, IMG_UV [0].height);
			m_cos.UV (IMG_UV [0]);
			m_cos.Pos (IMG_COS_POS);
			m_cos.PosZ (0.0f);
			m_cos.Parent (m_parent.Obj());
			m_parent.Obj().transform.localPosition = m_pos;
		}
		public void FaceLoad(Material mat)
		{
			m_parent.Obj().transform.localPosition = Vector2.zero;
			if (m_face1 != null) {
				m_face1.Release ();
				m_face1 = null;
			}
			if (m_face2 != null) {
				m_face2.Release ();
				m_face2 = null;
			}
			// With a null material both face meshes stay null, and FaceVisible and FaceChannel
			// then skip them.
			if (mat != null) {
				//１つ目の口
				m_face1 = new NAMesh ();
				m_face1.Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
				m_face1.SetMesh (mat, IMG_UV [1].width, IMG_UV [1].height);
				m_face1.UV(IMG_UV[1]);
				m_face1.Pos (IMG_POS [getCharaID ()]);
				m_face1.PosZ (0.01f);
				m_face1.Parent(m_parent.Obj());
				//２つ目の口
				m_face2 = new NAMesh ();
				m_face2.Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
				m_face2.SetMesh (mat, IMG_UV [1].width, IMG_UV [1].height);
				m_face2.UV(IMG_UV[1]);
				m_face2.Pos (IMG_POS [getCharaID ()]);
				m_face2.PosZ (0.011f);
				m_face2.Parent(m_parent.Obj());
				// Forces face 1 off and hides face 2 with no fade, leaving m_FaceId at -1.
				FaceChannel (-1, 0);
			}
			m_parent.Obj().transform.localPosition = m_pos;
		}
		public void CheekLoad(Material mat)
		{
			m_parent.Obj().transform.localPosition = Vector2.zero;
			if (m_cheek != null) {
				m_cheek.Release ();
				m_cheek = null;
			}
			if (mat != null) {
				m_cheek = new NAMesh ();
				m_cheek.Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
				m_cheek.SetMesh (mat, IMG_UV [2].width, IMG_UV [2].height);
				m_cheek.UV (IMG_UV[2]);
				// The cheek sits at the character's face anchor shifted by IMG_CHEEK_POS.
				m_cheek.Pos (IMG_POS [getCharaID ()]+IMG_CHEEK_POS);
				m_cheek.PosZ (0.02f);
				m_cheek.Parent(m_parent.Obj());
			}
			m_parent.Obj().transform.localPosition = m_pos;
		}
		public void EmoLoad(Material mat)
		{
			m_parent.Obj().transform.localPosition = Vector2.zero;
			// The animation starts on the UV of emotion 0 and stays hidden until EmoVisible(true).
			m_emoAnim = new NAAnim (mat, m_emo.EmoUV [0]);
			m_emoAnim.Anchor ((int)NAMesh.AnchorType.MIDDLE_CENTER);
			m_emoAnim.Pos (m_emo.EmoPos [getHeightID ()]);
			m_emoAnim.PosZ (0.03f);
			m_emoAnim.Visible (false);
			m_emoAnim.Parent(m_parent.Obj());
			m_parent.Obj().transform.localPosition = m_pos;
		}
		public GameObject Obj()
		{
			return m_parent.Obj ();
		}
		public int getPrio()
		{
			return m_prio;
		}
		public void setPrio(int prio)
		{
			m_prio = prio;
		}
		/// <summary>
		/// The unshifted position is stored, and the applied position adds m_posY. After Scale(1),
		/// Pos(p) places the root at p plus Offset[h][1] on y.
		/// </summary>
		public void Pos(Vector3 pos)
		{
			m_pos = pos;
			pos.y += m_posY;
			m_parent.Obj ().transform.localPosition = pos;
		}
		public Vector3 Pos()
		{
			return m_pos;
		}
		public float PosY()
		{
			return m_posY;
		}
		/// <summary>
		/// Type 0 gives scale 0.6, type 1 gives 1.0 and type 2 gives 1.5, each with its own Offset
		/// column. Any other value keeps 0.6 and leaves m_posY unchanged. The z scale is always
		/// 0.5.
		/// </summary>
		public void Scale(byte type)
		{
			float scale = 0.6f;
			switch (type) {
			case 0:
				m_posY = m_emo.Offset [getHeightID ()] [0];
				scale = 0.6f;
				break;
			case 1:
				m_posY = m_emo.Offset [getHeightID ()] [1];
				scale = 1.0f;
				break;
			case 2:
				m_posY = m_emo.Offset [getHeightID ()] [2];
				scale = 1.5f;
				break;
			}
			Vector3 pos = m_pos;
			pos.y += m_posY;
			m_parent.Obj ().transform.localPosition = pos;
			m_parent.Obj ().transform.localScale = new Vector3 (scale, scale, 0.5f);
		}
		public void Visible(bool flg)
		{
			m_parent.Obj ().SetActiveRecursively (flg);
		}
		public void CosChangeShader(string name)
		{
			if (m_cos != null) {
				m_cos.ChangeShader (name);
			}
		}
		/// <summary>
		/// A false return from setFade clears m_flg, the same flag that Proc clears while a fade is
		/// running.
		/// </summary>
		public void CosVisible(bool flg)
		{
			if (m_cos != null) {
				if (flg) {
					if (m_cos.setFade (0.0f, 1.0f) == false) {
						m_flg = false;
					}
				} else {
					if (m_cos.setFade (1.0f, 0.0f) == false) {
						m_flg = false;
					}
				}
			}
		}
		/// <summary>
		/// With fade set, setFade runs an animated change. Without it, AlphaForce applies the alpha
		/// at once. An idx other than 1 or 2 is ignored.
		/// </summary>
		public void FaceVisible(int idx, bool flg, bool fade)
		{
			if (fade) {
				if (idx == 1) {
					if (m_face1 != null) {
						if (flg) {
							if (m_face1.setFade (0.0f, 1.0f) == false) {
								m_flg = false;
							}
						} else {
							if (m_face1.setFade (1.0f, 0.0f) == false) {
								m_flg = false;
							}
						}
					}
				} else if (idx == 2) {
					if (m_face2 != null) {
						if (flg) {
							if (m_face2.setFade (0.0f, 1.0f) == false) {
								m_flg = false;
							}
						} else {
							if (m_face2.setFade (1.0f, 0.0f) == false) {
								m_flg = false;
							}
						}
					}
				}
			} else {
				if (idx == 1) {
					if (m_face1 != null) {
						m_face1.AlphaForce (flg?1.0f:0.0f);
					}
				} else if (idx == 2) {
					if (m_face2 != null) {
						m_face2.AlphaForce (flg?1.0f:0.0f);
					}
				}
			}
		}
		/// <summary>
		/// When shown, the cheek copies the costume's current alpha, or 0 if the costume is hidden.
		/// With no costume loaded, showing the cheek changes nothing.
		/// </summary>
		public void CheekVisible(bool flg)
		{
			m_cheeckvisible = flg;
			if (m_cheek != null) {
				if (m_cheeckvisible) {
					if (m_cos != null) {
						if (m_cos.Visible ()) {
							m_cheek.Alpha (m_cos.Alpha ());
							m_cheek.NewAlpha (m_cos.Alpha ());
							m_cheek.Visible (true);
						} else {
							m_cheek.Alpha (0.0f);
							m_cheek.NewAlpha (0.0f);
							m_cheek.Visible (false);
						}
					}
				} else {
					m_cheek.Alpha (0.0f);
					m_cheek.NewAlpha (0.0f);
					m_cheek.Visible (false);
				}
			}
		}
		/// <summary>
		/// The face atlas is a grid 4 cells wide with a pitch of cell size plus 10 and a 5-unit
		/// inset. For id 5, column 1 and row 1 give the rect (261, 261, 246, 246).
		/// </summary>
		public void FaceChannel(int id, int fade)
		{
			float X = IMG_UV [1].x;
			float Y = IMG_UV [1].y;
			float W = (float)(IMG_UV [1].width) + 10.0f;
			float H = (float)(IMG_UV [1].height)+ 10.0f;
			// This branch handles an immediate switch or a hide. A negative id fades face 2 out
			// when fade is nonzero and forces it off otherwise, and face 1 is always forced off.
			if (fade == 0 || id < 0) {
				m_FaceId = id;
				if (id < 0) {
					FaceVisible (2, false, fade==0?false:true);
				} else {
					FaceVisible (2, true, false);
				}
				FaceVisible (1, false, false);
				if (m_face2 != null) {
					if (id >= 0) {
						m_face2.UV (new Rect (
							X+(float)(id % 4) * W + 5.0f,
							Y+(float)(id / 4) * H + 5.0f,
							W - 10.0f,
							H - 10.0f));
					}
				}
			} else {
				// Crossfade path. The old cell is copied to face 1 at full alpha, the new cell
				// goes onto face 2 at zero and then fades in over it. Requesting the current id
				// does nothing.
				if (m_FaceId != id) {
					FaceVisible (1, false, false);
					if (m_face1 != null) {
						if (m_FaceId >= 0) {
							m_face1.UV (new Rect (
								X + (float)(m_FaceId % 4) * W + 5.0f,
								Y + (float)(m_FaceId / 4) * H + 5.0f,
								W - 10.0f,
								H - 10.0f));
							FaceVisible (1, true, false);
							m_face1.Visible (true);
						}
					}
					if (m_face2 != null) {
						if (id >= 0) {
							m_face2.UV (new Rect (
								X + (float)(id % 4) * W + 5.0f,
								Y + (float)(id / 4) * H + 5.0f,
								W - 10.0f,
								H - 10.0f));
							FaceVisible (2, false, false);
							m_face2.Visible (false);
						}
					}
					FaceVisible (2, true, true);
					m_FaceId = id;
				}
			}
		}
		/// <summary>
		/// Builds two frames side by side: frame i starts at EmoUV[id].x + i * width. With x = 100
		/// and width 64, the frames start at 100 and 164.
		/// </summary>
		public void EmoChannel(byte id)
		{
			if (m_emoAnim != null) {
				m_emoRect = new Rect[2];
				for (int i = 0; i < m_emoRect.Length; i++) {
					float W = m_emo.EmoUV [id].width;
					float H = m_emo.EmoUV [id].height;
					m_emoRect [i].x = m_emo.EmoUV [id].x + i * W;
					m_emoRect [i].y = m_emo.EmoUV [id].y;
					m_emoRect [i].width = W;
					m_emoRect [i].height = H;
				}
				m_emoAnim.Pos (m_emo.EmoPos [getHeightID ()]);
				m_emoAnim.UV (m_emo.EmoUV [id]);
				m_emoAnim.AnimPattern (m_emoRect);
				m_emoAnim.AnimTime (m_emo.EmoTime[id]);
			}
		}
		public void EmoPlay()
		{
			if (m_emoAnim != null) {
				m_emoAnim.Play ();
			}
		}
		public void EmoVisible(bool flg)
		{
			if (m_emoAnim != null) {
				m_emoAnim.Visible (flg);
			}
		}
		public bool EndFlg()
		{
			return m_flg;
		}
		/// <summary>
		/// m_flg is reset every call, so EndFlg reflects this frame plus any setFade failure since.
		/// </summary>
		public void Proc()
		{
			m_flg = true;
			if (m_emoAnim != null) {
				m_emoAnim.Proc ();
			}
			if (m_cos != null) {
				// The costume's fade state is captured before its Proc, so the cheek is re-synced
				// on the frame in which the fade finishes as well.
				bool cosFade = m_cos.Visible () && m_cos.Alpha () != m_cos.NewAlpha ();
				m_cos.Proc ();
				if (m_cos.Visible () && m_cos.Alpha () != m_cos.NewAlpha ()) {
					m_flg = false;
				}
				if (!m_flg || cosFade) {
					if (m_cheek != null) {
						if (m_cheeckvisible) {
							m_cheek.Alpha (m_cos.Alpha ());
							m_cheek.NewAlpha (m_cos.Alpha ());
							m_cheek.Visible (true);
						} else {
							m_cheek.Visible (false);
						}
					}
				}
			}
			if (m_face1 != null) {
				// The faces are held hidden at alpha 0 until the costume is fully opaque, and
				// their own fades do not advance until then.
				if (m_cos == null || m_cos.Alpha () < 1.0f) {
					m_face1.Alpha (0.0f);
					m_face1.Visible (false);
				} else {
					m_face1.Proc ();
					if (m_face1.Visible () && m_face1.Alpha () != m_face1.NewAlpha ()) {
						m_flg = false;
					}
				}
			}
			if (m_face2 != null) {
				if (m_cos == null || m_cos.Alpha () < 1.0f) {
					m_face2.Alpha (0.0f);
					m_face2.Visible (false);
				} else {
					m_face2.Proc ();
					if (m_face2.Visible () && m_face2.Alpha () != m_face2.NewAlpha ()) {
						m_flg = false;
					}
				}
			}
		}
	}
}
