/*
 * Builds a vertical scroll control on the right edge of an area. It has a repeat button at the top
 * and one at the bottom, a bar mesh just below the top button, and a hit rectangle for touching
 * the bar. Layer, Parent, PosZ and Scale forward to every part still present. Proc, called each
 * frame, updates both buttons and then sets or clears m_touchFlg from touch 0; Release frees the
 * parts.
 */
using UnityEngine;

namespace PrileLin
{
	/// <summary>
	/// スクロール用部品
	/// </summary>
	public class NAScroll
	{
		private NAMesh			m_mesh;
		private NAButton[]		m_button;
		private Vector2			m_pos;
		private Vector2			m_scale;
		private bool			m_touchFlg;

		private Rect			m_rectBar;
		private Rect			m_rectHit;
		
		public NAScroll( Material mat , Rect size ,Rect area , Rect scroll , Rect on , Rect off )
		{
			m_pos = Vector2.zero;
			m_scale = Vector2.one;
			m_touchFlg = false;
			m_rectBar = scroll;
			// The hit area is the bar's size, aligned to the area's right edge and top; for area
			// (0,0,200,400) and a 20-wide bar it starts at x 180, y 0.
			m_rectHit = new Rect( area.x + area.width - scroll.width , area.y , scroll.width , scroll.height );
			
			// Index 0 is the top button; index 1 is the bottom button, placed so a bar-height box
			// ends at the area's bottom; index 2 is the bar, offset below the top button by the
			// off rect's height.
			Vector2[] botPos = new Vector2[ 3 ];
			botPos[ 0 ].x = m_rectHit.x;
			botPos[ 0 ].y = m_rectHit.y;
			botPos[ 1 ].x = m_rectHit.x;
			botPos[ 1 ].y = area.y + area.height - scroll.height;
			botPos[ 2 ].x = m_rectHit.x;
			botPos[ 2 ].y = m_rectHit.y + off.height;
			
			m_button = new NAButton[ 2 ];
			for( int i = 0 ; i < 2 ; i++ )
			{
				m_button[ i ] = new NAButton();
				m_button[ i ].NAButtonRepeat( string.Empty , mat ,
				                              botPos[ i ] ,
				                              on ,
				                              off ,
				                              new NAButtonFunc( RepeatButton) , null );
				// VarInt 0 or 1 lets the shared RepeatButton handler tell the top button from the
				// bottom one.
				m_button[ i ].SetVarInt( i );
			}
				
			m_mesh = new NAMesh();
			m_mesh.SetMesh( mat , scroll.width , scroll.height );
			m_mesh.UV( scroll );
			m_mesh.Pos( botPos[ 2 ] );
			
		}
		
		public void Release()
		{
			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].Release();
					m_button[ i ] = null;
				}
			}
			if( m_mesh != null )
			{
				m_mesh.Release();
				m_mesh = null;
			}
		}
		
		public void Layer( int layer )
		{
			if( m_mesh != null )
			{
				m_mesh.Layer( layer );
			}	
			
			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].Layer( layer );
				}	
			}
		}
		
		public void Parent( GameObject obj )
		{
			if( m_mesh != null )
			{
				m_mesh.Parent( obj );
			}		

			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].Parent( obj );
				}	
			}
		}
		
		public void PosZ( float z )
		{
			if( m_mesh != null )
			{
				m_mesh.PosZ( z );
			}		

			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].PosZ( z );
				}	
			}
		}
		
		public void Scale( Vector2 scale )
		{
			m_scale = scale;
			if( m_mesh != null )
			{
				// After scaling, the hit rect keeps its position and its size is multiplied by the
				// scale.
				m_rectHit = new Rect( m_rectHit.x , m_rectHit.y , m_rectBar.width * m_scale.x , m_rectBar.height * m_scale.y );
				m_mesh.Scale( scale );
			}		
			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].Scale( scale );
				}	
			}
		}
		
		public void Proc()
		{
			for( int i = 0 ; i < m_button.Length ; i++ )
			{
				if( m_button[ i ] != null )
				{
					m_button[ i ].Proc();
				}	
			}

			// Only touch 0 is read; m_touchFlg turns on when a touch begins inside m_rectHit,
			// turns off on cancel, and stays set across the frames in between.
			if( NATouch.GetAction( 0 ) == (byte)MOTION.TOUCH.BEGIN )
			{
				if( Colision.CollisionPointRect( NATouch.GetPos( 0 ) , m_rectHit ) )
				{
					m_touchFlg = true;
				}
			}
			else if( NATouch.GetAction( 0 ) == (byte)MOTION.TOUCH.CANCEL )
			{
				if( m_touchFlg )
				{
					m_touchFlg = false;
				}
			}
				
			if( m_touchFlg )
			{
			}
		}
		
		private void RepeatButton( NAButton button )
		{
			switch( button.GetVarInt() )
			{
				case 0:
						break;
				
				case 1:
						break;
			}
		}
	}
}
