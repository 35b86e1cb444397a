/*
 * Builds a horizontal slider with m_max discrete steps: a bar mesh stretched by length, and a knob
 * mesh whose position marks step m_no. Each step is m_length / m_max wide, computed with integer
 * division, so m_max must be above 0. Proc, called each frame, reads touch 0. A touch beginning on
 * the knob's hit rect starts a drag, and each move shifts m_no by at most one step per frame and
 * draws the knob at the clamped touch x. A cancel snaps the knob back to its step.
 */
using UnityEngine;

namespace PrileLin
{
	/// <summary>
	/// スライダー用部品
	/// </summary>
	public class NASlider
	{
		private	NAMesh[]	m_mesh = new NAMesh[2];
		private	Vector2		m_pos;			//	基準位置
		private sbyte		m_no;			//	現在番号
		private	byte		m_max;			//	総数
		private Vector2		m_scale;
		private bool		m_touchFlg;
		private Vector2		m_buttonPos;
		private int			m_length;
		private Rect		m_rectOn;
		private Rect		m_rectOff;
		private Rect		m_rectHit;
		
		public NASlider( Material mat , Vector2 pos , sbyte no , byte max , int length , Rect bar , Rect on , Rect off )
		{
			m_pos = pos;
			m_no = no;
			m_max = max;
			m_length = length;
			m_scale = Vector2.one;
			m_touchFlg = false;
			m_rectOn = on;	// ON用UV
			m_rectOff = off;// OFF用UV
			m_mesh[ 0 ] = new NAMesh();
			m_mesh[ 0 ].SetMesh( mat, bar.width , bar.height );
			m_mesh[ 0 ].UV( bar );
			m_mesh[ 0 ].Pos( pos );
			m_mesh[ 0 ].PosZ( 0 );

			m_mesh[ 0 ].Scale( new Vector2( length , 1 ) );
			
			m_buttonPos.x = pos.x + off.width / 2.0f;
			m_buttonPos.y = pos.y + bar.height / 2.0f;
			
			// Integer division: a length of 200 with max 3 gives a 66-unit step and drops the
			// remainder.
			length = m_length / m_max;
			// The knob centre is m_pos.x plus no * step plus half the knob width, matching the
			// drag limits.
			pos.x = m_pos.x + m_no * length + m_rectOff.width / 2.0f;
			pos.y = m_pos.y;
			
			m_mesh[ 1 ] = new NAMesh();
			m_mesh[ 1 ].Anchor( 4 );
			m_mesh[ 1 ].SetMesh( mat , off.width , off.height );
			m_mesh[ 1 ].UV( off );
			m_mesh[ 1 ].Pos( pos );
			m_mesh[ 1 ].PosZ( 0.1f );

			// The hit rect is the off rect's size centred on the knob; for m_pos.x 100, no 2, step
			// 50 and a 30-wide knob, the centre is 215 and the rect starts at 200.
			m_rectHit = new Rect( pos.x - m_rectOff.width / 2.0f , m_pos.y - m_rectOff.height / 2.0f , m_rectOff.width , m_rectOff.height );
		}
		
		public void Release()
		{
			for( int i = 0 ; i < m_mesh.Length ; i++ )
			{
				if( m_mesh[ i ] != null )
				{
					m_mesh[ i ].Release();
					m_mesh[ i ] = null;
				}
			}
		}
		
		public void Layer( int layer )
		{
			for( int i = 0 ; i < m_mesh.Length ; i++ )
			{
				if( m_mesh[ i ] != null )
				{
					m_mesh[ i ].Layer( layer );
				}	
			}
		}
		
		public void Parent( GameObject obj )
		{
			for( int i = 0 ; i < m_mesh.Length ; i++ )
			{
				if( m_mesh[ i ] != null )
				{
					m_mesh[ i ].Parent( obj );
				}	
			}
		}
		
		public void PosZ( float z )
		{
			for( int i = 0 ; i < m_mesh.Length ; i++ )
			{
				if( m_mesh[ i ] != null )
				{
					// Keeps the knob 0.1 above the bar's Z, the same offset as the constructor's 0
					// and 0.1.
					m_mesh[ i ].PosZ( z + 0.1f * i );
				}	
			}
		}
		
		public void Scale( Vector2 scale )
		{
			m_scale = scale;
			m_rectHit = new Rect( m_pos.x + m_no * ( m_length / m_max ) , m_pos.y - m_rectOff.height / 2.0f , m_rectOff.width * m_scale.x , m_rectOff.height * m_scale.y );
			for( int i = 0 ; i < m_mesh.Length ; i++ )
			{
				if( m_mesh[ i ] != null )
				{
					m_mesh[ i ].Scale( i == 0 ? new Vector2( scale.x * m_length , scale.y ) : scale );
				}	
			}
		}
		public sbyte GetNo()
		{
			return m_no;	
		}
		
		public void Proc()
		{
			Vector2		pos;
			 pos =NATouch.GetPos( 0 );
			
			int rx = m_length / m_max;	
			if( NATouch.GetAction( 0 ) == (byte)MOTION.TOUCH.BEGIN )
			{
				if( Colision.CollisionPointRect( pos , m_rectHit ) )
				{
					m_touchFlg = true;
				}
			}
			else if( NATouch.GetAction( 0 ) == (byte)MOTION.TOUCH.CANCEL )
			{
				if( m_touchFlg )
				{
					m_touchFlg = false;
					// On cancel, the knob returns to its step's position using the constructor's
					// formula, and the hit rect is rebuilt there.
					pos.x = m_pos.x+m_no*rx+m_rectOff.width/2.0f;
					m_rectHit = new Rect( pos.x - m_rectOff.width / 2.0f , m_buttonPos.y - m_rectOff.height / 2.0f , m_rectOff.width , m_rectOff.height );
					m_mesh[ 1 ].Pos( new Vector2( pos.x , m_buttonPos.y ) );
				}
			}
			else if( m_touchFlg && NATouch.GetAction( 0 ) == (byte)MOTION.TOUCH.MOVE )
			{
				// The current step spans slopL to slopR; with m_pos.x 100, rx 50 and m_no 1 that
				// is 150 to 200, so a touch at 140 sets m_no to 0 and one at 260 sets it to 2, and
				// the result is then kept within 0 to m_max - 1.
				float slopL =  m_pos.x + ( m_no * rx );
				float slopR = m_pos.x + ( (m_no+1) * rx);
				if( pos.x < slopL )
				{
					m_no--;
					if( m_no < 0 )
						m_no = 0;
				}
				else if( pos.x > slopR )
				{
					m_no++; 
					if( m_no > m_max - 1 )
						m_no = (sbyte)( m_max - 1 );
				}
				
				// The touch x is held so that the knob, measured by its UV width, stays inside the
				// bar from m_pos.x to m_pos.x + m_length.
				float tempX = m_pos.x + m_mesh[1].UV().width / 2.0f;
				float tempY = m_pos.y + m_mesh[1].UV().height / 2.0f;
				float tempSX = m_pos.x + m_length - m_mesh[1].UV().width / 2.0f;
				float tempSY = m_pos.y + m_length - m_mesh[1].UV().height / 2.0f;
			
				if( pos.x < tempX )
				{
					pos.x = tempX;
				}
				else if( pos.x > tempSX )
				{
					pos.x = tempSX;
				}
				else if( pos.y < tempY )
				{
					pos.y = tempY;
				}
				else if( pos.y > tempSY )
				{
					pos.y = tempSY;
				}
			}
			if( !m_touchFlg )
			{
				m_mesh[ 1 ].UV( m_rectOff );
			}
			else
			{
				m_mesh[ 1 ].Pos( new Vector2( pos.x , m_buttonPos.y ) );
				m_mesh[ 1 ].UV( m_rectOn );
			}
				
		}
	
	}
}
