/*
 * Shows one character's collected stills as a paged grid of six buttons and opens the still the
 * player picks. Init gathers the layout's buttons, thumbnails, new icons and text meshes under one
 * parent object and queues thumbnail textures for the stills the user owns. Proc then runs a phase
 * machine: ThumbnailsLoadWait until loading ends, Update while the player browses, MoveButtons for
 * a short pause after a page turn, and FadeOut, FadeOutWait and Change after a pick. A pick
 * records the still's list index in the saved collection data, and that record is what later hides
 * its new icon. The current page is kept in GameState.COLLECTION_PAGE so that a return can reopen
 * the same page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace MilaLia
{
	public class CollectionStory : CollectionBase
	{
		/// <summary>
		/// １ページのボタン数
		/// </summary>
		const int BUTTON_MAX = 6;
		/// <summary>
		/// Size in pixels of one button sprite frame; the off, on and NG frames are stacked
		/// vertically on the sheet, one BUTTON_H apart.
		/// </summary>
		const float BUTTON_W = 338.0f;
		const float BUTTON_H = 152.0f;
		/// <summary>
		/// Page-turn buttons (layout buttons 1 and 2), plus the meshes that flag unseen stills on
		/// the pages those buttons lead to.
		/// </summary>
		PrileLin.NAButton m_leftCursor;
		PrileLin.NAButton m_rightCursor;
		PrileLin.NAMesh m_leftNewIcon;
		PrileLin.NAMesh m_rightNewIcon;
		/// <summary>
		/// Passed unchanged to the still and download scenes.
		/// </summary>
		int m_menuPageNum;

		public CollectionStory( SceneMng scene, PrileLin.NALayOut layout, int characterID, bool is_back, int menuPageNum )
		{
			m_scene = scene;
			m_layout = layout;
			m_characterID = characterID;
			m_menuPageNum = menuPageNum;

			// is_back restores the page that changeScene saved before leaving; otherwise browsing
			// starts on the first page.
			if( is_back )
			{
				m_currentPage = GameState.COLLECTION_PAGE;
			}
			else
			{
				m_currentPage = 0;
			}
		}

		public override void Init()
		{
			// The list objects and both cursor icons are parented here, so a page turn can hide or
			// show them together.
			m_parent = new GameObject();
			m_parent.name = "parent";
			m_parent.layer = 15;

			for( int i = 0; i < m_buttonsID.Length; i++ )
			{
				m_buttons.Add( m_layout.GetButton( m_buttonsID[i] ) );
				m_buttons[i].Parent( m_parent );
				m_buttons[i].Visible( false );
			}

			for( int i = 0; i < m_thumbnailsID.Length; i++ )
			{
				m_thumbnails.Add( m_layout.GetMesh( m_thumbnailsID[i] ) );
				m_thumbnails[i].Parent( m_parent );
				m_thumbnails[i].Visible( false );
			}
			
			for( int i = 0; i < m_newIconsID.Length; i++ )
			{
				m_newIcons.Add( m_layout.GetMesh( m_newIconsID[i] ) );
				m_newIcons[i].Parent( m_parent );
				m_newIcons[i].Visible( false );
			}

			for( int i = 0; i < m_textBoxsID.Length; i++ )
			{
				m_textBoxs.Add( m_layout.GetMesh( m_textBoxsID[i] ) );
				m_textBoxs[i].Parent( m_parent );
				m_textBoxs[i].Visible( false );
				
				// Each text box gets its own text mesh, anchored at its centre, where
				// setButtonData draws a caption or an unlock condition.
				PrileLin.NATextMesh itemText = new PrileLin.NATextMesh();
				itemText.SetPositionToNAMesh( m_textBoxs[i], PrileLin.NATextMesh.AnchorType.CENTER_MID, false );
				m_textMeshs.Add( itemText );
				m_textMeshs[i].Visible( false );
			}
			
			//ボタンのスプライトをセット
			Rect normal = new Rect( 0, BUTTON_H * 0, BUTTON_W, BUTTON_H );
			Rect on     = new Rect( 0, BUTTON_H * 1, BUTTON_W, BUTTON_H );
			Rect ng     = new Rect( 0, BUTTON_H * 2, BUTTON_W, BUTTON_H );
			// The three rects pick rows at y 0, 152 and 304 of the sheet for the normal, on and NG
			// frames. The six list buttons, layout buttons 3 to 8, each get all three.
			for( int i = 0; i < BUTTON_MAX; i++ )
			{
				m_layout.GetButton( 3 + i ).ButtonOFF( normal );
				m_layout.GetButton( 3 + i ).ButtonON ( on     );
				m_layout.GetButton( 3 + i ).ButtonNG ( ng     );
			}
			
			m_leftCursor = m_layout.GetButton(1);
			m_rightCursor = m_layout.GetButton(2);
			m_leftNewIcon = m_layout.GetMesh(28);
			m_leftNewIcon.Parent( m_parent );
			m_rightNewIcon = m_layout.GetMesh(29);
			m_rightNewIcon.Parent( m_parent );
			m_leftCursor.Visible(false);
			m_rightCursor.Visible(false);
			m_leftNewIcon.Visible(false);
			m_rightNewIcon.Visible(false);

			m_cursorType = emCursorType.Nothing;

			//キャラクターに該当するスチルIDのリストを作成
			Dictionary<int, StillMst> masterStill = DataBase.Inst().Master().Still();
			List<StillList> stillList = masterStill[m_characterID].list;
			m_fileManager = new PrileLin.NAFileMng();
			// Maps each distinct thumbnail image of an owned still to its position in the load
			// queue, so stills sharing an image share one slot. For example, owned stills with
			// images A, B, A give A→0 and B→1. setButtonData later passes this position to
			// SetSelect.
			int j = 0;
			for( int i = 0; i < stillList.Count; i++ )
			{
				if( m_fileList.ContainsKey( stillList[i].image ) == false &&
				    DataBase.Inst().User().Still().ContainsKey(stillList[i].id) == true )
				{
					m_fileList.Add(stillList[i].image, j);
					j++;
				}
			}
			
			// ファイル読み込み開始
			if(0 < m_fileList.Count)
			{
				// Each image is queued under Texture/sam/ and loading advances in
				// thumbnailsLoadWait. With no owned stills there is nothing to load, so the view
				// is built at once.
				foreach(string key in m_fileList.Keys) {
					m_fileManager.Add("Texture/sam/" + key);
				}
				m_fileManager.LoadStart();
				m_phase = emPhase.ThumbnailsLoadWait;
			}
			else
			{
				setViewData();
				m_phase = emPhase.Update;
			}
		}

		public override void Release()
		{
			base.Release();

			// Destroying the parent also removes the list objects parented to it in Init. Its x
			// and y are reset first and z is kept.
			if( m_parent != null )
			{
				Vector3 pos = m_parent.transform.position;
				m_parent.transform.position = new Vector3(0.0f, 0.0f, pos.z);
				
				GameObject.Destroy( m_parent );
			}
		}

		public override void Proc()
		{
			switch( m_phase )
			{
			case emPhase.Update:
				Updata();
				break;
			case emPhase.FadeOut:
				FadeOut();
				break;
			case emPhase.FadeOutWait:
				FadeOutWait();
				break;
			case emPhase.Change:
				Change();
				break;
			case emPhase.MoveButtons:
				moveButtons();
				break;
			case emPhase.ThumbnailsLoadWait:
				thumbnailsLoadWait();
				break;
			default:
				break;
			}
		}

		private void Updata() 
		{
			// Only the Update phase lets the layout run its processing; during loading, page turns
			// and fades it is not called.
			if(m_layout != null)
			{
				m_layout.Proc();
			}
		}

		private void FadeOut()
		{
			// The save comes first so that the viewed mark added in OnButton is stored before the
			// scene is left.
			PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Collection);

			m_scene.Fade.FadeOut(0);
			m_phase = emPhase.FadeOutWait;
		}

		private void FadeOutWait()
		{
			// Moves on to Change as soon as the fade's EndFlg reports false.
			if(!m_scene.Fade.EndFlg())
			{
				m_phase = emPhase.Change;
			}
		}

		public new void Change()
		{
			// Maps the pressed list button's value (3 to 8) to an index in the full still list:
			// the slot plus the page times six. For example, value 5 on page 2 gives 2 + 12 = 14.
			// Any other value falls back to the page's first slot.
			switch(m_id)
			{
			case 3:
				changeScene(0 + m_currentPage * BUTTON_MAX);
				break;
			case 4:
				changeScene(1 + m_currentPage * BUTTON_MAX);
				break;
			case 5:
				changeScene(2 + m_currentPage * BUTTON_MAX);
				break;
			case 6:
				changeScene(3 + m_currentPage * BUTTON_MAX);
				break;
			case 7:
				changeScene(4 + m_currentPage * BUTTON_MAX);
				break;
			case 8:
				changeScene(5 + m_currentPage * BUTTON_MAX);
				break;
			default:
				changeScene(0 + m_currentPage * BUTTON_MAX);
				break;
			}
		}

		public override void OnButton( PrileLin.NAButton button )
		{
			m_id = button.GetVarInt();
			if( m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt() )
			{
				int collectionIndex = 0;

				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);

				// Uses the same slot-to-index mapping as Change; an unmatched value leaves the
				// index at 0.
				switch( m_id )
				{
				case 3:
					collectionIndex = 0 + m_currentPage * BUTTON_MAX;
					break;
				case 4:
					collectionIndex = 1 + m_currentPage * BUTTON_MAX;
					break;
				case 5:
					collectionIndex = 2 + m_currentPage * BUTTON_MAX;
					break;
				case 6:
					collectionIndex = 3 + m_currentPage * BUTTON_MAX;
					break;
				case 7:
					collectionIndex = 4 + m_currentPage * BUTTON_MAX;
					break;
				case 8:
					collectionIndex = 5 + m_currentPage * BUTTON_MAX;
					break;
				}

				// The key's presence, not its false value, marks the still as seen. setButtonData
				// and checkCursorNewIcon hide the new icon for any index that is present.
				if( !PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) )
				{
					PrileLin.NAFileSave.Inst().Menu().collection.Add( m_characterID, new PrileLin.Collection() );
				}
				if( !PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].still.ContainsKey(collectionIndex) )
				{
					PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].still.Add( collectionIndex, false );
				}
				
				m_phase = emPhase.FadeOut;
			}
			else
			{
				// The page is not bounds-checked here; setCursor hides whichever cursor would
				// leave the range.
				if( m_id == m_leftCursor.GetVarInt() )
				{
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
					m_cursorType = emCursorType.Left;
					m_currentPage--;
				}
				else
				{
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
					m_cursorType = emCursorType.Right;
					m_currentPage++;
				}
				
				// The list stays hidden while setButtonData refills the slots, and until
				// moveButtons shows it again.
				m_parent.SetActiveRecursively(false);
				setButtonData(m_currentPage * BUTTON_MAX);
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
				m_phase = emPhase.MoveButtons;
			}
		}

		private void moveButtons()
		{
			// Counts calls; on the fifth, the list reappears and the cursors and page text are
			// refreshed for the new page.
			m_waitCount++;
			if( m_waitCount >= 5 )
			{
				m_waitCount = 0;
				m_parent.SetActiveRecursively(true);
				m_cursorType = emCursorType.Nothing;
				m_phase = emPhase.Update;
				setCursor();
				setPageText();
			}
		}

		private void changeScene( int stillIndex )
		{
			Dictionary<int, StillMst> masterStill = DataBase.Inst().Master().Still();
			List<StillList> stillList = masterStill[m_characterID].list;

			PrileLin.NAFileMng fileManager = new PrileLin.NAFileMng();
			bool isDLflg = false;
			// CheckFile on the still's header picks the next scene: if the check fails the
			// download scene opens, otherwise the still scene opens directly.
			if( !fileManager.CheckFile("still/header/" + stillList[stillIndex].id, 4) )
			{
				isDLflg = true;
			}

			// Saved before the scene change so that a return with is_back reopens this page.
			GameState.COLLECTION_PAGE = m_currentPage;

			if (isDLflg)
			{
				m_scene.ChangeScene( new SceneStillDownLoad( m_scene, stillList[stillIndex], m_characterID, m_menuPageNum ) );
				fileManager.Release();
			}
			else
			{
				m_scene.ChangeScene( new SceneStill( m_scene, stillList[stillIndex], m_characterID, m_menuPageNum ) );
				fileManager.Release();
			}
		}

		private void setCursor()
		{
			// Cursor visibility follows the page count. For example, 14 stills give 3 pages: page
			// 0 shows only right, page 1 shows both, and page 2 shows only left. With one page or
			// none, both stay hidden.
			if( m_pageNum <= 1 )
			{
				m_leftCursor.Visible( false );
				m_rightCursor.Visible( false );
			}
			else if( m_currentPage == m_pageNum - 1 )
			{
				m_leftCursor.Visible( true );
				m_rightCursor.Visible( false );
			}
			else if( m_currentPage == 0 &&
			         m_pageNum >= 1 )
			{
				m_rightCursor.Visible( true );
			}
			else
			{
				m_leftCursor.Visible( true );
				m_rightCursor.Visible( true );
			}

			// Runs after visibility is set, because a new icon only shows beside a visible cursor.
			checkCursorNewIcon();
		}

		/// <summary>
		/// 左右カーソルの新着アイコンの表示チェック処理
		/// </summary>
		private void checkCursorNewIcon()
		{
			// An owned still with no viewed mark counts as new. It lights the right icon if its
			// index lies past this page and the left icon if it lies before it; on page 1, index
			// 13 lights right and index 4 lights left. With no saved entry for the character,
			// neither icon shows.
			m_leftNewIcon.Visible( false );
			m_rightNewIcon.Visible( false );
			Dictionary<int, StillMst> stillMasters = DataBase.Inst().Master().Still();
			List<StillList> stillList = stillMasters[m_characterID].list;
			Dictionary<string, StillInfo> stills = DataBase.Inst().User().Still();
			bool leftFlg = false;
			bool rightFlg = false;
			if(PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == true )
			{
				for( int i = 0; i < stillList.Count; i++ )
				{
					if(stills.ContainsKey(stillList[i].id) == true && PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].still.ContainsKey(i) == false)
					{
						if( i >= m_currentPage * BUTTON_MAX + BUTTON_MAX )
						{
							rightFlg = true;
						}
						
						if( i < m_currentPage * BUTTON_MAX )
						{
							leftFlg = true;
						}
					}
				}
			}
			if( leftFlg == true && m_leftCursor.Visible() == true )
			{
				m_leftNewIcon.Visible( true );
			}
			if( rightFlg == true && m_rightCursor.Visible() == true )
			{
				m_rightNewIcon.Visible( true );
			}
		}

		private void setButtonData(int startIndex)
		{
			//キャラクターに該当するスチルIDのリストを作成
			Dictionary<int, StillMst> masterStill = DataBase.Inst().Master().Still();
			List<StillList> stillList = masterStill[m_characterID].list;
			// Counts every still in the master list, owned or not, so locked stills also take
			// slots and pages.
			m_buttonDataNum = (int)stillList.Count;
			
			//該当IDがユーザーデータに存在するかのチェック、
			//不存在ならロックボタンを、
			//存在ならキャプションをセットする
			Dictionary<string, StillInfo> stills = DataBase.Inst().User().Still();
			for(int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Visible(false);
				m_thumbnails[i].Visible(false);
				m_newIcons[i].Visible(false);
				m_textMeshs[i].Visible( false );
				
				// Shows a slot only while entries remain from this page onward; for example, 14
				// stills on page 2 leave 14 - 12 = 2 slots.
				if(i < m_buttonDataNum - m_currentPage * BUTTON_MAX)
				{
					m_buttons[i].Visible(true);
					m_thumbnails[i].Visible(true);
					m_newIcons[i].Visible(true);
					m_textMeshs[i].Visible( true );
					
					if(stillList.Count > i + startIndex)
					{
						// m_fileList holds only owned images, so the thumbnail lookup happens only
						// in this branch.
						if( stills.ContainsKey(stillList[i + startIndex].id) == true )
						{
							m_textMeshs[i].FontSize( 9.5f );
							m_textMeshs[i].Draw( stillList[i + startIndex].caption );
							
							//サムネイルをセット
							string fileName = stillList[i + startIndex].image;
							m_fileManager.SetSelect(m_fileList[fileName]);
							Material mat = null;
							mat = m_fileManager.GetMaterial();
							if(mat != null) {
								m_thumbnails[i].ChangeMaterial( mat );
							}

							//新着アイコンを出す、出さないの処理
							if(PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == true &&
							   PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].still.ContainsKey(i + startIndex) == true )
							{
								m_newIcons[i].Visible( false );
							}
						}
						else
						{
							// Locked still: the unlock condition is drawn, the button type is set
							// to 2, and the thumbnail and icon are hidden.
							m_textMeshs[i].FontSize( 9.5f );
							m_textMeshs[i].Draw( stillList[i + startIndex].condition );
							m_buttons[i].SetValid( true );
							m_buttons[i].ButtonType( 2 );
							m_thumbnails[i].Visible( false );
							m_newIcons[i].Visible( false );
						}
					}
				}
			}
		}

		private void thumbnailsLoadWait()
		{
			// Advances loading on each call. The view is built only once loading ends, because
			// setButtonData reads materials from the loader.
			m_fileManager.Proc();
			
			// ファイル読み込み終了チェック
			if( m_fileManager.EndFlg() )
			{
				setViewData();
				m_phase = emPhase.Update;
			}
		}

		private void setViewData()
		{
			setButtonData( m_currentPage * BUTTON_MAX );
			m_pageTextBox = m_layout.GetMesh(21);
			// The page count rounds up: 13 stills give 13 / 6 = 2, plus one for the remainder, so
			// 3. Twelve stills give exactly 2, and none gives 0.
			m_pageNum = m_buttonDataNum / BUTTON_MAX;
			m_pageNum = m_buttonDataNum % BUTTON_MAX == 0 ? m_pageNum : ++m_pageNum;
			setCursor();
			setPageText();
		}
	}
}
