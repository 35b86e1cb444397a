/*
 * Builds a paged "memories" list of the replayable chapters and parts of one story, and starts the
 * one the player picks. The constructor flattens the chapters into rows of five slots: a header
 * row for each chapter, followed by its parts. The scene then shows 30 slots, or six rows, per
 * page. Proc drives a state machine through m_mainFunc: fade in, lay out the current page, then
 * run the layout until OnButton reports a page change, a cancel or a part, and finally fade out
 * and switch scene. For a part, changeScene maps the pressed slot back to its list entry, fills
 * the script play data, and opens the script directly, or the download scene when a file, the
 * version entry or the voices are missing.
 */
using System.Collections.Generic;

using PrileLin;

namespace MilaLia
{
	public class SceneMemories : Scene
	{
		private COMMDefine.StoryType     m_StoryType     = COMMDefine.StoryType.MainVolume;
		private COMMDefine.StoryPurchase m_Type          = COMMDefine.StoryPurchase.None;

		private PrileLin.NALayOut      m_layout        = null;
		private string                   m_storyID       = string.Empty;
		private PrileLin.NAButton[]    m_startButton   = null;
		private PrileLin.NAButton      m_upButton      = null;
		private PrileLin.NAButton      m_downButton    = null;
		private PrileLin.NATextMesh    m_titleTextMesh = null;
		private PrileLin.NATextMesh[]  m_textStory     = null;

		/// <summary>
		/// Var value of the last pressed button, kept so change and changeScene can read it after
		/// the fade-out.
		/// </summary>
		private int                      m_id            = -1;
		private int m_maxStory = 0;
		private int m_maxPart = 0;
		private int m_label = 0;

		/// <summary>
		/// Slots per page: six rows of five, matching the 30 slot buttons and the six row captions.
		/// </summary>
		private int                      m_btnNum        = 30;
		/// <summary>
		/// Flat slot list in display order; entry k appears on page k/30+1, in slot k%30.
		/// </summary>
		private List<MemoriesList>       m_listMemories  = new List<MemoriesList>();
		private	int						 m_maxPage		 = 0;
		/// <summary>
		/// Current page, counted from 1.
		/// </summary>
		private int						 m_page		     = 0;

		/// <summary>
		/// One slot. part is a part number from 1, or -1 for a header slot, or -2 for the headers
		/// of story number StoryStartEndNo[2][1], which get no caption. branch is -1 for none, or
		/// the variant j, used as an index into COMMDefine.ScriptType.
		/// </summary>
		private class MemoriesList
		{
			public	int	no			= 0;
			public	int	part		= 0;
			public	int	branch		= 0;
		};
		


		public SceneMemories(SceneMng scene, COMMDefine.StoryType storyType, COMMDefine.StoryPurchase purchaseType, string storyID)
		{
			m_scene				= scene;
			m_StoryType			= storyType;
			m_Type				= purchaseType;
			m_storyID			= storyID;
			
			// Takes the first master whose storytype matches; story stays null if none matches, so
			// the lookups below need a match.
			var listStory		= DataBase.Inst().Master().Story();
			StoryMst story		= null;

			for (int i = 0; i < listStory.Count; ++i)
			{
				if (listStory[i].storytype == (int)m_StoryType)
				{
					story		= listStory[i];
					break;
				}
			}

			string scriptName	= story.storyList[m_storyID].scriptfile;
			m_maxStory			= story.storyList[m_storyID].chaptercnt;
			m_maxPart			= story.storyList[m_storyID].partcnt;
			m_label				= story.storyList[m_storyID].label;

			// mainindex picks the row of StoryStartEndNo: 0 for other story types, 1 for main
			// volumes, 2 for a main volume with label 3.
			int mainindex		= 0;
			if (m_StoryType == COMMDefine.StoryType.MainVolume)
			{
				if (m_label == 3)
				{
					mainindex	= 2;
				}
				else
				{
					mainindex	= 1;
				}
			}
			
			int cnt				= 0;
			int sub				= -1;

			int start			= COMMDefine.StoryStartEndNo[mainindex][0];
			int end				= COMMDefine.StoryStartEndNo[mainindex][1];
			
			// Example: an ordinary chapter adds 5 header slots plus 10 parts, which is 15 slots or
			// three rows, so two such chapters fill one page.
			for ( int i=start; i<=end; ++i )
			{
				int maxpart	= GetMaxPart(i);

				sub					= -1;
				for ( int j=0; j<=4; ++j )
				{
					// For an ordinary chapter only j 0 qualifies; for the final ending each j with
					// saved memories qualifies, giving one block of parts per variant.
					if (( !iSEndingFinal(i) && j == 0 ) || ( iSEndingFinal(i) && NAFileSave.Inst().isExistMemories(j) ))
					{
						// cnt holds the last chapter that produced slots, so the five header slots
						// are added only at the chapter's first qualifying j.
						if ( cnt != i )
						{
							for ( int k=0; k<5; ++k )
							{
								MemoriesList list	= new MemoriesList();
								list.no				= i;
								list.part			= -1;
								if (i == COMMDefine.StoryStartEndNo[2][1])
								{
									list.part		= -2;
								}
								
								list.branch			= -1;
								m_listMemories.Add(list);
							}
						}
						// Each variant of story StoryStartEndNo[2][1] also gets its own header row
						// carrying branch j, so its caption names the variant.
						if ( i == COMMDefine.StoryStartEndNo[2][1] && sub != j )
						{
							for ( int k=0; k<5; ++k )
							{
								MemoriesList list	= new MemoriesList();
								list.no				= i;
								list.part			= -1;
								list.branch			= j;
								m_listMemories.Add(list);
							}
						}
						for ( int k=1; k<= maxpart; ++k)
						{
							MemoriesList list	= new MemoriesList();
							list.no				= i;
							list.part			= k;
							list.branch			= j;
							m_listMemories.Add(list);
						}
						sub				= j;
						cnt				= i;
					}
				}
			}


			m_textStory					= new NATextMesh[6];
			// Example: 45 slots gives 44/30+1 = 2 pages; an empty list gives -1/30+1 = 1, because
			// integer division truncates toward zero.
			m_maxPage					= (m_listMemories.Count - 1) / m_btnNum + 1;
			m_page						= 1;
			
		}
		
		public override void Load(byte count)
		{
			switch(count)
			{
			// Step 0 starts the layout load with OnButton as the click callback. IsDone polls
			// FileWait, and Init must come after it, because Init reads buttons and meshes from
			// this layout.
			case 0:
				// レイアウトロード開始
				m_layout		= new NALayOut();
				m_layout.FileLoad("ui/story/story_memories", OnButton, false);
				break;
			}
		}
		
		public override bool IsDone(byte count)
		{
			switch(count)
			{
			case 0:
				if(m_layout.FileWait())
					return true;
				break;
			}

			return false;
		}

		public override void Init()
		{
			base.Init();

			// BGM再生
			PrileLin.CommonBGM.Inst().Play(PrileLin.CommonBGM.BGM_TYPE.BGM019);

			// ボタンを取得する
			m_startButton		= new NAButton[m_btnNum];
			for ( int i=0; i<m_startButton.Length; ++i )
			{
				// Slot buttons are layout buttons 2 to 31; changeScene treats a pressed button's
				// var value minus 2 as its slot.
				m_startButton[i]					= m_layout.GetButton(2 + i);
			}
			m_upButton				= m_layout.GetButton(32);
			m_downButton			= m_layout.GetButton(33);

			// テキスト
			for ( int i=0; i<6; ++i )
			{
				m_textStory[i]				= new NATextMesh();
				// Six row captions on meshes 36 to 41, one per row of five slots.
				m_textStory[i].SetPositionToNAMesh( m_layout.GetMesh(36 + i), PrileLin.NATextMesh.AnchorType.CENTER_MID, true );
				m_textStory[i].ColorNo(0);
				m_textStory[i].Align(1);
				m_textStory[i].Anchor(4);
				m_textStory[i].Draw(string.Empty);
			}

			setText();
			// From here Proc fades in, and SetupPage then lays out page 1.
			m_mainFunc		= FadeIn;
		}

		/// <summary>
		/// Afterwards m_listMemories is null, so the scene can't be laid out again.
		/// </summary>
		public override void Release()
		{
			// ボタンの解放
			for (int i = 0; i < m_startButton.Length; ++i)
			{
				if (m_startButton[i] != null)
				{
					m_startButton[i].Release();
					m_startButton[i]								= null;
				}
			}

			if ( m_titleTextMesh != null )
			{
				m_titleTextMesh.Release();
				m_titleTextMesh				= null;
			}
			
			// レイアウトの削除
			if (m_layout != null)
			{
				m_layout.Release();
				m_layout = null;
			}

			m_listMemories.Clear();
			m_listMemories					= null;
			
			for ( int i=0; i<m_textStory.Length; ++i )
			{
				if ( m_textStory[i] != null )
				{
					m_textStory[i].Release();
					m_textStory[i]			= null;
				}
			}
		}

		public override void Proc()
		{
			if(m_mainFunc != null)
				m_mainFunc();
		}

		/// <summary>
		/// True only for a main volume with label 3 whose story number equals chaptercnt.
		/// </summary>
		private bool iSEndingFinal(int StoryNo)
		{
			if ( m_StoryType == COMMDefine.StoryType.MainVolume )
			{
				if ( StoryNo == m_maxStory && m_label == 3 )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ten parts per chapter, five for the final ending; both are multiples of five, which
		/// keeps every block aligned to rows.
		/// </summary>
		private int GetMaxPart(int StoryNo)
		{
			int maxPart			= 10;
			
			if (iSEndingFinal(StoryNo))
			{
				maxPart				= 5;
			}

			return maxPart;
		}

		//============================================
		// ページ処理
		//============================================
		private void SetupPage()
		{
			// ボタン有効化
			m_upButton.Visible(true);
			// Both arrows are reset first. Then the first page gives the up arrow the
			// ButtonType(2)/SetValid(true) pair and the last page gives it to the down arrow; a
			// single page gives it to both.
			m_upButton.SetValid(false);
			m_upButton.ButtonType(0);
			m_downButton.Visible(true);
			m_downButton.SetValid(false);
			m_downButton.ButtonType(0);

			// マックスページの時には黒くしてあげる
			if ( m_page == 1 )
			{
				m_upButton.ButtonType(2);
				m_upButton.SetValid(true);
			}
			if ( m_page == m_maxPage )
			{
				m_downButton.ButtonType(2);
				m_downButton.SetValid(true);
			}
			
			// テキスト設定
			int cnt				= ( m_page - 1 ) * m_btnNum;
			for ( int i=0; i<6; ++i )
			{
				m_textStory[i].Draw(string.Empty);
			}
			
			for ( int i=0; i<m_startButton.Length; ++i )
			{
				if ( cnt < m_listMemories.Count )
				{
					m_startButton[i].     Visible(true);
					// Part slots show "パート n" and stay visible. Header slots are hidden, and only
					// the first slot of a row (i%5 == 0) writes the chapter caption to row i/5.
					if ( m_listMemories[cnt].part >= 1 )
					{
						string	str1	= string.Format("パート{0}" , m_listMemories[cnt].part);
						m_startButton[i].TextDraw(str1);
						m_startButton[i].ButtonType(0);
						m_startButton[i].SetValid(false);
					}
					else
					{
						// Headers marked -2 skip this and leave their row caption empty.
						if ( m_listMemories[cnt].part >= -1 )
						{
							string	str0	= string.Format("第{0}話", m_listMemories[cnt].no);
							if ( m_listMemories[cnt].branch >= 0 )
							{
								str0	+= COMMDefine.ScriptType[m_listMemories[cnt].branch];
							}
							if ( i%5 == 0 )
							{
								m_textStory[i/5].Draw(str0);
							}
						}
						m_startButton[i].     Visible(false);
						m_startButton[i].     SetValid(true);
					}
					m_startButton[i].           TextColor(1);
				}
				else
				{
					// Slots past the end of the list, which occur only on the last page, are
					// hidden.
					m_startButton[i].          Visible(false);
					m_startButton[i].          SetValid(true);
				}
				cnt++;
			}
			
			//----------------------
			// メイン処理を切り替え
			//----------------------
			m_mainFunc				= Update;
		}

		private void FadeIn()
		{
			m_fade.FadeIn(0, true);
			m_mainFunc			= FadeInWait;
		}
		private void FadeInWait()
		{
			// Moves on once EndFlg returns false; FadeOutWait uses the same check.
			if(!m_fade.EndFlg())
			{
				m_mainFunc				= SetupPage;
			}
		}

		private void Update()
		{
			if(m_layout != null)
				m_layout.Proc();
		}

		private void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc			= FadeOutWait;
		}
		private void FadeOutWait()
		{
			if(!m_fade.EndFlg())
			{
				m_mainFunc				= change;
			}
		}

		private void change()
		{
			// m_id 1 (cancel) returns to SceneExplainStory; any other id that reaches here is a
			// slot and goes to changeScene. Setting m_mainFunc to null stops Proc.
			switch(m_id)
			{
			case 1:
				m_scene.ChangeScene(new SceneExplainStory(m_scene, m_StoryType, m_Type, m_storyID));
				break;
			default:
				changeScene();
				break;
			}

			m_mainFunc = null;
		}

		private void OnButton(NAButton button)
		{
			m_id = button.GetVarInt();
			
			if(m_id == 1)
			{
				// SE再生(キャンセル)
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
			}
			else
			{
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				// Ids 32 and 33 change the page and redo the layout without a fade; any other id
				// other than cancel falls through to the fade-out.
				if ( m_id == 32 )
				{
					m_page--;
					m_mainFunc			= SetupPage;
					return;
				}
				else if ( m_id == 33 )
				{
					m_page++;
					m_mainFunc			= SetupPage;
					return;
				}
			}
			
			m_mainFunc = FadeOut;
		}

		private void setText()
		{
			var listStory				= DataBase.Inst().Master().Story();
			StoryMst story				= null;

			for (int i = 0; i < listStory.Count; ++i)
			{
				if (listStory[i].storytype == (int)m_StoryType)
				{
					story				= listStory[i];
					break;
				}
			}


			m_titleTextMesh				= new NATextMesh();
			m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(35), PrileLin.NATextMesh.AnchorType.LEFT_UP, true);
			m_titleTextMesh.Align(0);
			m_titleTextMesh.FontSize(17);
			// A full-width space separates the label from the title.
			m_titleTextMesh.Draw("思い出\u3000" + story.storyList[m_storyID].title);
		}

		private void errorDialogWait()
		{
			CommonDialog.Inst().Proc();
		}

		private void changeScene()
		{
			var listStory			= DataBase.Inst().Master().Story();
			StoryMst story			= null;

			for (int i = 0; i < listStory.Count; ++i)
			{
				if (listStory[i].storytype == (int)m_StoryType)
				{
					story			= listStory[i];
					break;
				}
			}

			//----------------------
			// スクリプトIDを作成
			//----------------------
			string scriptName		= story.storyList[m_storyID].scriptfile;
			// The first three characters are the character code; the kind is five characters from
			// index 3 for Extra stories and the last three for other types.
			string scriptChara		= scriptName.Substring(0, 3);
			string scriptKind		= string.Empty;

			// 限定ストーリーだったら5文字なので。
			if (m_StoryType == COMMDefine.StoryType.Extra)
			{
				scriptKind			= scriptName.Substring(3, 5);
			}
			else
			{
				scriptKind			= scriptName.Substring(scriptName.Length - 3, 3);
			}

			int		iCharaID		= PrileLin.NAUtil.GetScriptCharaID(scriptChara);
			int		iKindID			= PrileLin.NAUtil.GetScriptKindID(scriptKind);
			int		iPart			= 0;
			
			// The code is swapped for the character name from its ID, which becomes the folder in
			// the file path checked below.
			scriptChara				= PrileLin.NAUtil.GetScriptCharaName(iCharaID);


			PrileLin.NAFileMng	fmng		= new PrileLin.NAFileMng();
			bool					upFlag		= false;									//ダウンロードフラグ

			StoryInfo	Info	= DataBase.Inst().StoryInfo().StoryInfo(m_storyID);
			GameState.GetScriptPlayData().fromMemories	= true;
			GameState.GetScriptPlayData().ticketType	= false;
			// possessiontype 2 turns the voice off and other types turn it on; the value is
			// mirrored into the saved script data.
			if ( Info.possessiontype == 2 )
			{
				GameState.GetScriptPlayData().voiceType			= false;
			}
			else
			{
				GameState.GetScriptPlayData().voiceType			= true;
			}
			PrileLin.NAFileSave.Inst().ScriptSave().scriptData.voiceType			= GameState.GetScriptPlayData().voiceType;
			// Example: page 2 and button var 7 give 30 + 5 = list index 35.
			int		no		= ( m_page - 1 ) * m_btnNum + ( m_id - 2 );
			int		main	= m_listMemories[no].no;
			int		sub		= m_listMemories[no].part;
			iPart			= m_listMemories[no].branch;


			PrileLin.NAFileSave.Inst().ScriptSave().scriptData.flg	= 0;
			PrileLin.NAFileSave.Inst().ScriptSave().param.sel.Clear();
			
			//スクリプトデータ-----------------------------------------
			GameState.ScriptFileID(m_storyID, (byte)iCharaID, (byte)iKindID, (byte)main, (byte)sub, (byte)iPart);
			// Checks the file for part 1 with 0 as the last argument, whichever part was chosen.
			string	strFileName	= GameState.CreateScriptFileName((byte)iCharaID, (byte)iKindID, (byte)main, 1, 0);
			if(!fmng.CheckFile("script/" + scriptChara + "/" + scriptKind + "/" + strFileName, 5))						upFlag	= true;	//ファイルがない
			
			//バージョンチェック---------------------------------------
			int	vindex	= -1;
			// If no version entry has this story ID, the story counts as not downloaded.
			for(int i = 0; i < NAFileSave.Inst().VersionList().story.Count; ++i)
			{
				if(NAFileSave.Inst().VersionList().story[i].name.CompareTo(m_storyID) == 0)
				{
					vindex	= i;
					break;
				}
			}
			if(vindex < 0)						upFlag	= true;	//ファイルがない

			//ボイスチェック--------------------------------------------
			if(Info.possessiontype == 3)
			{
				string	dir		= "sound/voice/" + COMMDefine.ScriptChara[iCharaID] + "/";
				dir	+= COMMDefine.ScriptKind[iKindID] + COMMDefine.ScriptVoiceFolder[m_label];
				if(!fmng.CheckDir(dir))
				{
					if(vindex >= 0)
					{
						int	ver	= System.Int32.Parse(NAFileSave.Inst().VersionList().story[vindex].ver);
						ver--;
						NAFileSave.Inst().VersionList().story[vindex].ver	= ver.ToString();
						NAFileSave.Inst().VersionListSave();
					}
					upFlag	= true;					//ファイルがない
				}
			}

			// Both branches release fmng after the scene change.
			if(upFlag)
			{
				m_scene.ChangeScene(new SceneStoryDownLoad(m_scene, m_StoryType, m_Type, m_storyID, null, false));
				fmng.Release();
			}
			else
			{
				m_scene.ChangeScene(new ScriptStart(m_scene, null, false));
				fmng.Release();
			}
		}
	}
}
