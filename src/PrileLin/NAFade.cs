/*
 * Draws a full-screen colour overlay whose opacity is set by moving a one-texel UV window across a
 * small generated ramp texture. Init must run first: it sets the step count, the alpha bounds and
 * the colour, then builds the mesh from the texture that ColorNo made. FadeIn, FadeInWhite or
 * FadeOut pick the colour, direction and start value. Proc, called once per frame, moves m_alpha
 * by 2 until it reaches the opposite bound, then either hides the overlay or switches the loading
 * display on.
 */
using UnityEngine;

namespace PrileLin
{
	public class NAFade
	{
		public enum ColorType
		{
			BLACK,
			WHITE,
			RED,
			GREEN,
			BLUE,
			YELLOW,
			PINK,
			PURPLE,
		}
		
		private Texture2D	m_tex;
		private	NAMesh		m_texture;
		private	Color		m_col;
		private float		m_alpha;
		private	float		m_speed;
		private	float		m_alphaMin;
		private	float		m_alphaMax;
		private	int			m_frameMax;
		private int			m_type;
		private bool		m_flg;
		
		public NAFade()
		{
		
		}

		public void Init()
		{
			NADebug.Log( "NAFade::Init()" );
			m_flg = false;
			m_alpha = 0.0f;
			// Speed must come before AlphaMin, AlphaMax and ColorNo, because they read m_frameMax
			// and m_speed; with 15, m_speed is 1/15 and the bounds become 0 and 15.
			Speed( 15 );
			AlphaMin( 0.0f );
			AlphaMax( 1.0f );
			ColorNo( 0 );
			m_texture = new NAMesh();
			// On the first Init, m_texture is still null when ColorNo runs, so the texture it made
			// is handed over here instead of through ChangeTexture.
			m_texture.SetMesh( m_tex , 1.0f,1.0f,false );
			m_texture.Scale( new Vector2( NAUtil.ScreenWidth() , NAUtil.ScreenHeight() ) );
			m_texture.PosZ( 13.0f );
		}
		
		public void InitAlpha( float alpha )
		{
			m_alpha = alpha;
		}

		public void Release()
		{
			if( m_texture != null )
			{
				m_texture.Release();
				m_texture = null;
			}
			
			if( m_tex != null )
			{
				m_tex = null;
			}
		}
		
		public void ColorNo( int type )
		{
			switch( type )
			{
				case (int)ColorType.BLACK:
					m_col = Color.black;
					break;
				case (int)ColorType.WHITE:
					m_col = Color.white;
					break;
				case (int)ColorType.RED:
					m_col = Color.red;
					break;
				case (int)ColorType.GREEN:
					m_col = new Color( 0 , 0.4f , 0.2f );
					break;
				case (int)ColorType.BLUE:
					m_col = Color.blue;
					break;
				case (int)ColorType.YELLOW:
					m_col = Color.yellow;
					break;
				case (int)ColorType.PINK:
					m_col = new Color( 0.94f , 0.5f , 0.5f );
					break;
				case (int)ColorType.PURPLE:
					m_col = new Color( 0.5f , 0 , 0.5f );
					break;
			}
			
			// Fills the 8x8 texels in loop order, with opacity falling by m_speed per texel and
			// floored at 0; with m_speed at 1/15 the first 16 texels run from 1 down to 0 and the
			// remaining 48 are transparent.
			float alpha = 1.0f;
			m_tex = new Texture2D( 8,8,TextureFormat.RGBA32,false );
			for( int y = m_tex.height-1 ; y >= 0 ; y-- )
			{
				for( int x = 0 ; x < m_tex.width ; x++ )
				{
					m_tex.SetPixel( x , y , new Color( m_col.r , m_col.g , m_col.b , alpha ) );
					alpha -= m_speed;
					if( alpha <= 0.0f )
					{
						alpha = 0.0f;
					}
				}
			}
			
			m_tex.Apply();
			m_tex.filterMode = FilterMode.Point;
			m_tex.wrapMode = TextureWrapMode.Clamp;
			
			if( m_texture != null )
			{
				m_texture.ChangeTexture( m_tex );
			}
		}
		
		public void Speed( int frame )
		{
			m_frameMax = frame;
			m_speed = 1.0f / frame;
		}
		
		public void Size( Rect rect )
		{
			m_texture.Pos( new Vector2( rect.x , rect.y ) );
			m_texture.Scale( new Vector2( rect.width , rect.height ) );
		}
		
		public void AlphaMin( float alpha )
		{
			// Stored in texel-index units, not as an opacity: with m_frameMax 15, AlphaMin(0.0f)
			// gives 0 and AlphaMax(1.0f) gives 15.
			m_alphaMin = ( alpha * m_frameMax );
		}
		
		public float AlphaMin()
		{
			return m_alphaMin;
		}
		
		public void AlphaMax( float alpha )
		{
			m_alphaMax = (alpha * m_frameMax);
		}
		
		public float AlphaMax()
		{
			return m_alphaMax;
		}
		
		public void Alpha( float alpha )
		{
			m_alpha = alpha;
		}
		
		public float Alpha()
		{
			return m_alpha;
		}
		
		public void FadeIn( int type , bool flg = true)
		{
			ColorNo( 0 ); // Black Set
			m_flg = true;
			m_type = 0; // IN Set
			m_alpha = m_alphaMin;
			if(flg){
				Loading.Inst().OFF();
			}
		}
		
		public void FadeInWhite( int type )
		{
			ColorNo( 1 ); // White Set
			m_flg = true;
			m_type = 0; // IN Set
			m_alpha = m_alphaMin;
			Loading.Inst().OFF();
		}
		
		public void FadeOut( int type )
		{
			ColorNo( 0 ); // Black Set
			m_flg = true;
			m_type = 1; // OUT Set
			m_alpha = m_alphaMax;
			Visble( true );
		}
		
		public void Proc()
		{
			if( m_flg )
			{
				if( m_type == 0 )
				{
					// Each call moves two texels: from 0 toward 15 the values are 0, 2, ..., 14,
					// then 16 is clamped to 15, so a fade with the Init bounds finishes on the
					// eighth call.
					m_alpha += (1 * 2);
					if( m_alpha >= m_alphaMax )
					{
						m_alpha = m_alphaMax;
						Visble( false );
						m_flg = false;
					}
				}
				else
				{
					m_alpha -= (1 * 2);
					if( m_alpha <= m_alphaMin )
					{
						m_alpha = m_alphaMin;
						m_flg = false;
						Loading.Inst().ON(true, false);
					}
				}
				// m_alpha is split into a column and a row of the ramp texture; for example, 10
				// gives column 2 and row 1.
				float x = (byte)(m_alpha % 8);
				float y = (byte)(m_alpha / 8);
				
				m_texture.UV( new Rect( x , y , 1 , 1 ) );
			}
		}
		
		/// <summary>
		/// True while a fade is still running, false once Proc has reached a bound.
		/// </summary>
		public bool EndFlg()
		{
			return m_flg;
		}
		
		public void PosZ( float z )
		{
			m_texture.PosZ( z );
		}
		
		public void Visble( bool v )
		{
			m_texture.Visible( v );
		}
	}
}
