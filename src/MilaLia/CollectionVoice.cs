/*
 * Shows one character's collected voices as a paged grid of six buttons and opens the voice the
 * player picks. Init gathers the layout's list objects under one parent, makes sure the saved
 * collection data has an entry for the character, and queues thumbnails for owned voices. Proc
 * then steps through loading, browsing, a short pause after each page turn, and a fade before the
 * scene change. Picking a voice records its list index in the saved data, and that record later
 * hides its new icon. Before leaving, the current page is stored in GameState.COLLECTION_PAGE, and
 * the chosen voice is handed over as a position in a compact list of owned voice ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace MilaLia
{
	public class CollectionVoice : CollectionBase
	{
		/// <summary>
		/// １ページのボタン数
		/// </summary>
		const int BUTTON_MAX = 6;
		/// <summary>
		/// Size in pixels of one button sprite frame; the frames are stacked vertically on the
		/// sheet.
		/// </summary>
		const float BUTTON_W = 338.0f;
		const float BUTTON_H = 152.0f;
		/// <summary>
		/// Page-turn buttons (layout buttons 1 and 2), plus the meshes that flag unseen voices on
		/// the pages those buttons lead to.
		/// </summary>
		PrileLin.NAButton m_leftCursor;
		PrileLin.NAButton m_rightCursor;
		PrileLin.NAMesh m_leftNewIcon;
		PrileLin.NAMesh m_rightNewIcon;
		/// <summary>
		/// Passed unchanged to the voice and download scenes.
		/// </summary>
		int m_menuPageNum;

		public CollectionVoice( SceneMng scene, PrileLin.NALayOut layout, int characterID, bool is_back, int menuPageNum )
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
			
			// Starts the page-turn pause counter from zero on each Init.
			m_waitCount = 0;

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
			Rect normal = new Rect(   0, 456.0f, BUTTON_W, BUTTON_H );
			Rect on     = new Rect(   0, 608.0f, BUTTON_W, BUTTON_H );
			Rect ng     = new Rect(   0, 760.0f, BUTTON_W, BUTTON_H );
			// The rows at y 456, 608 and 760 (three, four and five BUTTON_H down the sheet) give
			// the normal, on and NG frames for the six list buttons, layout buttons 3 to 8.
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

			//キャラクターに該当するボイスIDのリストを作成
			Dictionary<int, VoiceMst> masterVoice = DataBase.Inst().Master().Voice();
			List<VoiceList> voiceList = masterVoice[m_characterID].list;
			m_fileManager = new PrileLin.NAFileMng();
			// Maps each distinct thumbnail image of an owned voice to its position in the load
			// queue, so voices sharing an image share one slot. For example, images A, B, A give
			// A→0 and B→1. setButtonData passes this position to SetSelect.
			int j = 0;
			for( int i = 0; i < voiceList.Count; i++ )
			{
				if( m_fileList.ContainsKey( voiceList[i].image ) == false &&
				    DataBase.Inst().User().Voice().ContainsKey(voiceList[i].id) == true )
				{
					m_fileList.Add( voiceList[i].image, j );
					j++;
				}
			}

			//コレクション用の領域が確保されていなければ作る
			if( !PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) )
			{
				PrileLin.NAFileSave.Inst().Menu().collection.Add( m_characterID, new PrileLin.Collection() );
			}
			
			// ファイル読み込み開始
			if(0 < m_fileList.Count)
			{
				// Each image is queued under Texture/sam/ and loading advances in
				// thumbnailsLoadWait. With no owned voices there is nothing to load, so the view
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
				m_parent = null;
			}
			
			// Emptied so that a later Init rebuilds the image-to-slot map from scratch.
			m_fileList.Clear();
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
				change();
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

		private void change()
		{
			// Maps the pressed list button's value (3 to 8) to an index in the full voice list:
			// the slot plus the page times six. For example, value 8 on page 1 gives 5 + 6 = 11.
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

				// Uses the same slot-to-index mapping as change; an unmatched value leaves the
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

				// The key's presence, not its false value, marks the voice as seen. setButtonData
				// and checkCursorNewIcon hide the new icon for any index that is present.
				if( !PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) )
				{
					PrileLin.NAFileSave.Inst().Menu().collection.Add( m_characterID, new PrileLin.Collection() );
				}
				if( !PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].voice.ContainsKey(collectionIndex) )
				{
					PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].voice.Add( collectionIndex, false );
				}

				m_phase = emPhase.FadeOut;
			}
			else
			{
				// The page is not bounds-checked here; setCursor hides whichever cursor would
				// leave the range. The list stays hidden until moveButtons shows it again.
				if( m_id == m_leftCursor.GetVarInt() )
				{
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
					m_parent.SetActiveRecursively(false);
					m_cursorType = emCursorType.Left;
					m_currentPage--;
					setButtonData(m_currentPage * BUTTON_MAX);
				}
				else
				{
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
					m_parent.SetActiveRecursively(false);
					m_cursorType = emCursorType.Right;
					m_currentPage++;
					setButtonData(m_currentPage * BUTTON_MAX);
				}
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
		
		private bool checkCapacity()
		{
			return true;
		}

		private void setCursor()
		{
			// Cursor visibility follows the page count. For example, 14 voices give 3 pages: page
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
			// An owned voice with no viewed mark counts as new. It lights the right icon if its
			// index lies past this page and the left icon if it lies before it; on page 1, index
			// 13 lights right and index 4 lights left.
			m_leftNewIcon.Visible( false );
			m_rightNewIcon.Visible( false );
			Dictionary<int, VoiceMst> voiceMasters = DataBase.Inst().Master().Voice();
			List<VoiceList> voiceList = voiceMasters[m_characterID].list;
			Dictionary<string, VoiceInfo> voices = DataBase.Inst().User().Voice();
			bool leftFlg = false;
			bool rightFlg = false;
			if(PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == true )
			{
				for( int i = 0; i < voiceList.Count; i++ )
				{
					if(voices.ContainsKey(voiceList[i].id) == true && PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].voice.ContainsKey(i) == false)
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
			//キャラクターに該当するボイスIDのリストを作成
			Dictionary<int, VoiceMst> masterVoice = DataBase.Inst().Master().Voice();
			List<VoiceList> voiceList = masterVoice[m_characterID].list;
			// Counts every voice in the master list, owned or not, so locked voices also take
			// slots and pages.
			m_buttonDataNum = (int)voiceList.Count;

			//該当IDがユーザーデータに存在するかのチェック、
			//不存在ならロックボタンを、
			//存在ならキャプションをセットする
			Dictionary<string, VoiceInfo> voices = DataBase.Inst().User().Voice();
			for(int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Visible(false);
				m_thumbnails[i].Visible(false);
				m_newIcons[i].Visible(false);
				m_textMeshs[i].Visible( false );
				
				// Shows a slot only while entries remain from this page onward; for example, 14
				// voices on page 2 leave 14 - 12 = 2 slots.
				if(i < m_buttonDataNum - m_currentPage * BUTTON_MAX)
				{
					m_buttons[i].Visible(true);
					m_thumbnails[i].Visible(true);
					m_newIcons[i].Visible(true);
					m_textMeshs[i].Visible( true );

					int index = i + startIndex;
					if(voiceList.Count > index)
					{
						if( voices.ContainsKey(voiceList[index].id) == true )
						{
							m_textMeshs[i].FontSize( 9.5f );
							m_textMeshs[i].Draw( voiceList[index].caption );
							// Resets the type to 0, since the same slot may have been set to type
							// 2 for a locked voice on another page.
							m_buttons[i].ButtonType( 0 );
							
							//サムネイルをセット
							string fileName = voiceList[index].image;
							// m_fileList holds only owned images, so the thumbnail lookup happens
							// only in this branch.
							m_fileManager.SetSelect(m_fileList[fileName]);
							Material mat = null;
							mat = m_fileManager.GetMaterial();
							if(mat != null) {
								m_thumbnails[i].ChangeMaterial( mat );
							}

							//新着アイコンを出す、出さないの処理
							if(PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == true &&
							   PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].voice.ContainsKey(index) == true )
							{
								m_newIcons[i].Visible( false );
							}
						}
						else
						{
							// Locked voice: the unlock condition is drawn, the button type is set
							// to 2, and the thumbnail and icon are hidden.
							m_textMeshs[i].FontSize( 9.5f );
							m_textMeshs[i].Draw( voiceList[index].condition );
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
			setButtonData(m_currentPage * BUTTON_MAX);
			m_pageTextBox = m_layout.GetMesh(21);
			// The page count rounds up: 13 voices give 13 / 6 = 2, plus one for the remainder, so
			// 3. Twelve voices give exactly 2, and none gives 0.
			m_pageNum = m_buttonDataNum / BUTTON_MAX;
			m_pageNum = m_buttonDataNum % BUTTON_MAX == 0 ? m_pageNum : ++m_pageNum;
			setCursor();
			setPageText();
		}
		
		private void changeScene( int voiceIndex )
		{
			//表示するIDをリストから選定
			Dictionary<int, VoiceMst> masterVoice = DataBase.Inst().Master().Voice();
			List<VoiceList> voiceList = masterVoice[m_characterID].list;

			//取得している必要なIDのリストを作る
			Dictionary<string, VoiceInfo> voices = DataBase.Inst().User().Voice();
			// Builds a compact list of owned voice ids keyed 0, 1, 2 and so on, and finds where
			// voiceIndex lands in it. For example, if owned voices sit at list positions 0, 2 and
			// 3, voiceIndex 3 gives index 2. If no owned entry matches, index stays 0.
			Dictionary<int, string> idList = new Dictionary<int, string>();
			int index = 0;
			int i = 0;
			for( int j = 0; j < voiceList.Count; j++ )
			{
				if( voices.ContainsKey(voiceList[j].id) == true )
				{
					if( voiceIndex == j )
					{
						index = i;
					}
					idList.Add( i, voiceList[j].id );
					i++;
				}
			}

			PrileLin.NAFileMng fileManager = new PrileLin.NAFileMng();
			bool isDLflg = false;
			// CheckFile on the chosen voice's header picks the next scene: if the check fails the
			// download scene opens, otherwise the voice scene opens directly.
			if( !fileManager.CheckFile("cd/header/" + idList[index], 4) )
			{
				isDLflg = true;
			}

			// Saved before the scene change so that a return with is_back reopens this page.
			GameState.COLLECTION_PAGE = m_currentPage;
			
			if (isDLflg)
			{
				// Both scenes receive the whole compact list together with the chosen position in
				// it.
				m_scene.ChangeScene( new SceneVoiceDownLoad( m_scene, m_characterID, index, idList, string.Empty, SceneVoice.emReturnType.Collection, m_menuPageNum, null, false ) );
				fileManager.Release();
			}
			else
			{
				m_scene.ChangeScene( new SceneVoice( m_scene, m_characterID, index, idList, string.Empty, SceneVoice.emReturnType.Collection, null, m_menuPageNum ) );
				fileManager.Release();
			}
		}
	}
}
