using UnityEngine;
using PrileLin;

namespace DD
{
	/// <summary>
	/// Screen wipe of the script's fade tags: a cover of one colour over the screen that fades
	/// (FadeIn/FadeOut), slides across from the left (PlaneFadeIn/PlaneFadeOut) or closes from both
	/// sides (CurtainFadeIn/CurtainFadeOut), over the frames given, one step per Proc.
	/// FadeIn and PlaneFadeIn take the cover away and their Out covers; the curtain is named the
	/// other way round (In draws it closed), which is why ScriptFade swaps the tags for type 2.
	/// EndFlg is true when idle, unlike NAFade's.
	/// </summary>
	public class NAWipe
	{
		enum WipeType
		{
			FADE,
			PLANE,
			CURTAIN,
		}

		private const float	PRIORITY = 12.0f;	// above the message window, under the scene fade

		private NAMesh		m_mesh;			// cover (left half of the curtain)
		private NAMesh		m_mesh2;		// right half of the curtain
		private WipeType	m_type;
		private bool		m_cover;		// true: the screen ends covered
		private int			m_frame;
		private int			m_frameMax;
		private bool		m_flg;			// moving

		public NAWipe()
		{
			// One white texel; the colour comes from the vertex colour.
			Texture2D tex = new Texture2D( 1, 1, TextureFormat.RGBA32, false );
			tex.SetPixel( 0, 0, Color.white );
			tex.Apply();
			m_mesh = Cover( tex );
			m_mesh2 = Cover( tex );
			ColorNo( 0 );
			Clear();
		}

		private NAMesh Cover( Texture2D tex )
		{
			NAMesh mesh = new NAMesh();
			mesh.SetMesh( tex, 1.0f, 1.0f, true );
			mesh.PosZ( PRIORITY );
			return mesh;
		}

		public void Release()
		{
			if( m_mesh != null )
			{
				m_mesh.Release();
				m_mesh = null;
			}
			if( m_mesh2 != null )
			{
				m_mesh2.Release();
				m_mesh2 = null;
			}
		}

		// 0 black, 1 white (NAFade's colour numbers).
		public void ColorNo( byte no )
		{
			Color col = ( no == (int)NAFade.ColorType.WHITE ) ? Color.white : Color.black;
			m_mesh.ColorChange( col );
			m_mesh2.ColorChange( col );
		}

		// Stops the wipe and takes the cover away.
		public void Clear()
		{
			m_flg = false;
			m_mesh.Visible( false );
			m_mesh2.Visible( false );
		}

		public void FadeIn( byte frame )		{ Start( WipeType.FADE, false, frame ); }
		public void FadeOut( byte frame )		{ Start( WipeType.FADE, true, frame ); }
		public void PlaneFadeIn( byte frame )	{ Start( WipeType.PLANE, false, frame ); }
		public void PlaneFadeOut( byte frame )	{ Start( WipeType.PLANE, true, frame ); }
		public void CurtainFadeIn( byte frame )	{ Start( WipeType.CURTAIN, true, frame ); }
		public void CurtainFadeOut( byte frame )	{ Start( WipeType.CURTAIN, false, frame ); }

		private void Start( WipeType type, bool cover, byte frame )
		{
			m_type = type;
			m_cover = cover;
			m_frame = 0;
			m_frameMax = frame;
			m_flg = true;
			Draw();
		}

		public void Proc()
		{
			if( m_flg )
			{
				m_frame++;
				if( m_frame >= m_frameMax )
				{
					m_frame = m_frameMax;
					m_flg = false;
				}
				Draw();
			}
		}

		public bool EndFlg()
		{
			return !m_flg;
		}

		// Puts the cover where the current frame has it.
		private void Draw()
		{
			float rate = (float)m_frame / m_frameMax;
			float cover = m_cover ? rate : 1.0f - rate;		// share of the screen covered
			float w = NAUtil.ScreenWidth();
			float h = NAUtil.ScreenHeight();

			switch( m_type )
			{
				case WipeType.FADE:
					m_mesh.Pos( new Vector2( 0, 0 ) );
					m_mesh.Scale( new Vector2( w, h ) );
					m_mesh.Alpha( cover );
					break;
				case WipeType.PLANE:
					// The edge runs left to right: covering it leads, uncovering it trails.
					m_mesh.Pos( new Vector2( m_cover ? 0 : w * ( 1.0f - cover ), 0 ) );
					m_mesh.Scale( new Vector2( w * cover, h ) );
					m_mesh.Alpha( 1.0f );
					break;
				case WipeType.CURTAIN:
					m_mesh.Pos( new Vector2( 0, 0 ) );
					m_mesh.Scale( new Vector2( w / 2 * cover, h ) );
					m_mesh.Alpha( 1.0f );
					m_mesh2.Pos( new Vector2( w - w / 2 * cover, 0 ) );
					m_mesh2.Scale( new Vector2( w / 2 * cover, h ) );
					m_mesh2.Alpha( 1.0f );
					break;
			}
			m_mesh.Visible( cover > 0.0f );
			m_mesh2.Visible( m_type == WipeType.CURTAIN && cover > 0.0f );
		}
	}
}
