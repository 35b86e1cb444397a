/*
 * Shows the login-bonus stamp card, then passes each pending reward to a RewardDialog one at a
 * time. Load and IsDone bring in the layout. Init collects the stamp and icon meshes from it and
 * hides them. Open(RewardDialog) works out the round and today's stamp from the user's login
 * count, fills in icons, character art and texts from master data, and starts a shrinking stamp
 * animation. Proc runs that animation in the Wait phase. Pressing button 2 switches to DialogWait,
 * where rewardDialogWait steps through the rewards by key until none remain and then sets the Yes
 * result.
 */
using System;
using System.Collections.Generic;

namespace PrileLin
{
	public class LoginBonusDialog : DialogBase
	{
		/// <summary>
		/// Icon cells on the texture are 88 pixels square, and Open steps between them by this size
		/// plus 2.
		/// </summary>
		const int ICON_TEXTURE_RECT_Y = 88;
		const int ICON_TEXTURE_RECT_X = 88;
		const int TEXTURE_OFFSET = 2;
	    const int ICON_COLUMN_MAX = 5;
		/// <summary>
		/// One round of the card holds 15 stamps, and Open splits the login count into a round
		/// number and a 0-based stamp index by this value.
		/// </summary>
		const int ONE_ROUND_MAX = 15;
		/// <summary>
		/// Character art cells are 223 wide by 432 high, laid out four to a row.
		/// </summary>
		const int CHARA_TEXTURE_RECT_Y = 432;
		const int CHARA_TEXTURE_RECT_X = 223;
		const int CHARA_COLUMN_MAX = 4;

		NATextMesh	m_titleTextMesh;
		NATextMesh	m_explanationTextMesh;
		NATextMesh	m_subExplanationTextMesh;
		Phase		m_type;
		List<NAMesh> m_stamps;
		/// <summary>
		/// Layout mesh ids of the 15 stamp slots, in order, so index i of m_stamps is the stamp for
		/// day i+1 of the round.
		/// </summary>
		readonly int[] m_stampsID;
		/// <summary>
		/// Set when Open starts the stamp animation; while it is true, Proc shrinks the stamp and
		/// OnButton ignores presses.
		/// </summary>
		bool m_animationFlg;
		/// <summary>
		/// Frames the stamp animation has run; at 30 the animation is forced to end.
		/// </summary>
		int m_count;
		/// <summary>
		/// 0-based index into m_stamps of the stamp earned by the current login.
		/// </summary>
		int m_bonusuIndex;
		int m_round;
		RewardDialog m_rewardDialog;
		/// <summary>
		/// Key of the next entry in the user's bonus list to show in the reward dialog; it starts
		/// at 0 and rises after each accepted reward.
		/// </summary>
		int m_rewardCount;
		List<NAMesh> m_icons;
		/// <summary>
		/// Layout mesh ids of the 15 reward icon slots, matched by position to the stamp slots.
		/// </summary>
		readonly int[] m_iconsID;
		
		enum Phase
		{
			Nothing = 0,
			Wait,
			DialogWait,
			
			Num,
		}
		
		public LoginBonusDialog()
		{
			m_stamps = new List<NAMesh>();
			m_icons = new List<NAMesh>();
			
			m_stampsID = new int[]{
				24 ,
				25 ,
				26 ,
				27 ,
				28 ,
				29 ,
				30 ,
				31 ,
				32 ,
				33 ,
				34 ,
				35 ,
				36 ,
				37 ,
				38 ,
			};
			
			m_iconsID = new int[]{
				9,
			    10,
			    11,
			    12,
			    13,
			    14,
			    15,
				16, 
				17, 
				18, 
				19, 
				20, 
				21, 
				22, 
				23,
			};
			
			m_parent.name = typeof(LoginBonusDialog).Name + "_parent";
		}
		
		/// <summary>
		/// Only the first load step creates the layout, and button presses from it are routed to
		/// OnButton.
		/// </summary>
		public override void Load (byte count)
		{
			switch ( count )
			{
			case 0 :
				m_layout = new NALayOut();
				m_layout.FileLoad("ui/dialog/dialog_login", OnButton);
				break;
			}
		}
		
		/// <summary>
		/// Advances the layout load on each call and returns true once FileWait reports the file
		/// ready, which Init needs before it reads meshes.
		/// </summary>
		public override bool IsDone (byte count)
		{
			m_layout.Proc();
			return	m_layout.FileWait();
		}
		
		public override void Init ()
		{
			base.Init ();
			
			m_count = 0;
			m_rewardCount = 0;

			m_layout.SetParent( m_parent , LAY_DEPTH );
			m_layout.GetButton( 2 ).TextDraw("ＯＫ");
			m_layout.GetButton( 2 ).TextColor( (int)NATextMesh.ColorType.WHITE );
			
			// Meshes are collected in id order so list positions match day positions, and they
			// stay hidden until Open decides which to show.
			for( int i = 0; i < m_stampsID.Length; ++i)
			{
				m_stamps.Add( m_layout.GetMesh(m_stampsID[i]) );
				m_stamps[i].Visible(false);
			}
			
			for( int i = 0; i < m_iconsID.Length; ++i)
			{
				m_icons.Add(m_layout.GetMesh( m_iconsID[i] ));
				m_icons[i].Visible(false);
			}

			// The dialog stays hidden after Init and is shown by Open.
			Close();
		}
		
		public override void Release ()
		{
			base.Release ();
			
			if( m_titleTextMesh != null )
			{
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}
			
		    if( m_explanationTextMesh != null )
			{
				m_explanationTextMesh.Release();
				m_explanationTextMesh = null;
			}
			
			if( m_subExplanationTextMesh != null )
			{
				m_subExplanationTextMesh.Release();
				m_subExplanationTextMesh = null;
			}
			
			// Emptying the lists lets a later Init refill them instead of appending a second set.
			m_stamps.Clear();
			
			m_icons.Clear();
		}
		
		//---------------------------------
		public override void Proc ()
		{
			base.Proc ();

			switch ( m_type)
			{
				case Phase.Wait:

					if( m_layout != null )
					{
					    m_layout.Proc();
					}
						
					// Each frame the stamp shrinks by 0.2 from the 4.0 scale set in Open, reaching
					// about 1.0 after 15 frames; the clamp below 1.0 and the 30-frame limit both
					// leave it at exactly 1.0.
					if( m_animationFlg )
					{
						if( m_count >= 30 )
						{
							m_animationFlg = false;
							m_stamps[m_bonusuIndex].Scale(new UnityEngine.Vector2( 1.0f , 1.0f ));
							break;
						}
						
						UnityEngine.Vector2 scale = m_stamps[m_bonusuIndex].Scale();
						
						scale.Set( scale.x - 0.2f , scale.y - 0.2f );
						
						if( scale.x < 1.0f )
						{
							scale.Set( 1.0f , 1.0f );
							m_animationFlg = false;
						}
						
						m_stamps[m_bonusuIndex].Scale(scale);
						m_count++;
					}
					break;
				
				case Phase.DialogWait:
					rewardDialogWait();
					break;
			}
		}

		protected override void OnButton( NAButton button )
		{
			base.OnButton ( button );
			
			// Presses are ignored until the stamp animation has finished.
			if( m_animationFlg )
			{
				return;
			}
			
			m_id = button.GetVarInt();

			if( m_id == 0 )
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
			}
			else if( m_id == 2 )
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
			}
			else
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
			}
			
			// OK starts the reward sequence with the entry at key 0; with an empty list the dialog
			// just finishes with Yes.
			if( m_id == 2 )
			{
				LoginInfo info = DataBase.Inst().User().Login()[0];
				
				LoginBonusInfo login = null;
				
				if( info.list.Count > 0)
				{
					login = info.list[m_rewardCount];
				}
				
				if( login == null )
				{
					m_result = DialogBase.emResult.Yes;
					return ;
				}
				else
				{
					// This dialog hides while the reward dialog is up, and Proc then only drives
					// the reward dialog.
					Close();
					m_rewardDialog.Open( login , m_rewardCount );
					m_type = Phase.DialogWait;
				}			
			}
		}
		
		public override void Close ()
		{
			base.Close ();
		}
		
		public void Open( RewardDialog dialog )
		{
			base.Open();
			
			m_type = Phase.Wait;
			
			m_rewardDialog = dialog;
			
			LoginInfo info = DataBase.Inst().User().Login()[0];
			
			Dictionary<int,LoginBonusMst> loginMst = DataBase.Inst().Master().LoginBonus();
			
			m_count = 0;
			m_rewardCount = 0;
			
			int round = 1;
			
			NADebug.Log( "all_count:"+info.allcnt );
			
			// For example, allcnt 7 gives round 1 and index 6, and allcnt 20 gives round 2 and
			// index 4. allcnt 30 first gives round 3 and index -1, which the step below turns into
			// round 2 and index 14, the last stamp of a full round.
			if( info.allcnt <= ONE_ROUND_MAX )
			{
				m_bonusuIndex = info.allcnt - 1;
			}
			else
			{
				round = info.allcnt / ONE_ROUND_MAX + 1;
				m_bonusuIndex = info.allcnt % ONE_ROUND_MAX - 1;
				
				if( m_bonusuIndex == -1 )
				{
					round -= 1;
					m_bonusuIndex = 14;
				}
			}
			
			m_round = round;
			
			NADebug.Log( "m_round:"+m_round );
			NADebug.Log( "m_bonusuIndex:"+m_bonusuIndex );
			
			for( int i = 0; i < m_stamps.Count; ++i )
			{
				// Stamps are moved to a centred anchor and shifted by 44 on each axis, half the 88
				// cell size, so they scale around their centre. An anchor already reading 4 skips
				// the shift, so reopening does not move them again.
				if( m_stamps[i].Anchor() != 4 )
				{
					m_stamps[i].Anchor( (int)NATextMesh.AnchorType.CENTER_MID );
					
					UnityEngine.Vector2 pos = m_stamps[i].Pos();
					
					pos.Set( pos.x + 44f , pos.y + 44f );
					
					m_stamps[i].Pos( pos );
				}
				
				// Each stamp up to and including today's is shown, and later ones keep the hidden
				// state from Init.
				if( i <= m_bonusuIndex )
				{
					m_stamps[i].Visible(true);
				}
			}
			
			// Shows one icon per bonus in this round's master entry, stopping at a missing round
			// or once the bonuses run out.
			for( int i = 0; i < m_icons.Count; ++i)
			{
				if( false == loginMst.ContainsKey( round ) )
				{
					break;
				}
				
				if( loginMst[round].bounus.Count <= i )
				{
					break;
				}
				
				// stampcnt is the bonus's overall day, so subtracting the earlier rounds and 1
				// gives its slot in this round; for example, stampcnt 20 in round 2 gives slot 4.
				int stampID = loginMst[round].bounus[i].stampcnt - ONE_ROUND_MAX * (m_round - 1) - 1;

				m_icons[ stampID ].Visible(true);
				
				UnityEngine.Rect rect = m_icons[ stampID ].UV();
				int icon;

				// A non-numeric icon id falls back to cell 1.
				if( int.TryParse( loginMst[round].bounus[i].icon , out icon ) == false )
				{
					icon = 1;
				}
				
				// Picks a cell in a five-wide grid with a 90-pixel pitch: icon 7 is row 1, column
				// 2, giving offsets 180 and 90. A zero offset on either axis becomes 2.
				int icon_y = icon / ICON_COLUMN_MAX;
				
				int icon_x = icon - icon_y * ICON_COLUMN_MAX;
				
				int icon_offset_x = icon_x * (ICON_TEXTURE_RECT_X + 2 );
				
				if( icon_offset_x == 0 )
				{
					icon_offset_x += 2;
				}
				
				int icon_offset_y =icon_y * ( ICON_TEXTURE_RECT_Y + 2 );
				
				if( icon_offset_y == 0 )
				{
					icon_offset_y += 2;
				}
				
				rect.Set( icon_offset_x , icon_offset_y , rect.width , rect.height );

				m_icons[stampID].UV( rect );
			}
			
			changeCharaTexture( loginMst[round].image );

			// Today's stamp starts at four times its size so Proc can shrink it into place.
			m_stamps[ m_bonusuIndex ].Scale(new UnityEngine.Vector2( 4.0f , 4.0f ));
			
			m_titleTextMesh = new NATextMesh();
            m_layout.GetMesh(3).Visible(false);
			m_titleTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(3) , NATextMesh.AnchorType.CENTER_MID , true );
		    m_titleTextMesh.FontSize( 15 );
		    m_titleTextMesh.Draw( "ログインボーナス" );

			m_explanationTextMesh = new NATextMesh();
			m_layout.GetMesh(6).Visible(false);
			m_explanationTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(6) , NATextMesh.AnchorType.CENTER_MID , true );
			m_explanationTextMesh.FontSize( 13 );
		    m_explanationTextMesh.Draw( loginMst[round].desc );
			
			m_subExplanationTextMesh = new NATextMesh();
			m_layout.GetMesh(7).Visible(false);
			m_subExplanationTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(7) , NATextMesh.AnchorType.CENTER_MID , true );
			m_subExplanationTextMesh.FontSize( 10 );
		    m_subExplanationTextMesh.Draw( loginMst[round].campaign );
			
			m_animationFlg = true;
		}
			
		void rewardDialogWait()
		{
			m_rewardDialog.Proc();
			
			// When the current reward is accepted, this shows the next entry by key, or ends the
			// whole dialog with Yes when there is none.
			if( m_rewardDialog.Result == DialogBase.emResult.Yes )
			{
				m_rewardDialog.Close();
				
				m_rewardCount++;
				
				LoginInfo info = DataBase.Inst().User().Login()[0];
				
				LoginBonusInfo login = null;
				
				if( info.list.Count > 0 
					&& info.list.ContainsKey(m_rewardCount) == true )
				{
					login = info.list[m_rewardCount];
					m_rewardDialog.Open( login , m_rewardCount );
					m_type = Phase.DialogWait;
				}
				else
				{
					m_result = DialogBase.emResult.Yes;
					m_type = Phase.Nothing;
				}
			}
		}
		
		/// <summary>
		/// Chooses the character image by index. Values of 8 and up are drawn on mesh 5 after
		/// subtracting 8, others on mesh 4, and the other mesh is hidden. For example, "9" becomes
		/// 1 on mesh 5, at row 0, column 1, offset (223, 0); a non-numeric id counts as 1.
		/// </summary>
		void changeCharaTexture( string textureID )
		{
			bool alternative = false;
			
			UnityEngine.Rect rect = m_layout.GetMesh(4).UV();
			
			int icon;
			
			if( int.TryParse( textureID , out icon ) == false )
			{
				icon = 1;
			}
			
			if( icon >= 8 )
			{
				alternative = true;
				icon -= 8;
			}
				
			
			int icon_y = icon / CHARA_COLUMN_MAX;
			
			int icon_x = icon - icon_y * CHARA_COLUMN_MAX;
			
			int icon_offset_x = icon_x * CHARA_TEXTURE_RECT_X;
			
			int icon_offset_y =icon_y * CHARA_TEXTURE_RECT_Y;
			
			rect.Set( icon_offset_x , icon_offset_y , rect.width , rect.height );
			
			if( alternative == true )
			{
				m_layout.GetMesh(4).Visible( false );
				m_layout.GetMesh(5).Visible( true );
				m_layout.GetMesh(5).UV( rect );
			}
			else
			{
				m_layout.GetMesh(5).Visible( false );
				m_layout.GetMesh(4).Visible( true );
				m_layout.GetMesh(4).UV( rect );
			}
		}
	}
}
