/*
 * Runs a paged story-selection screen for one story category. It loads a layout, a background and
 * an event dialog in numbered stages, then builds six story buttons per page from the story master
 * data and the server's purchase info. Proc calls whatever step m_mainFunc currently points to, so
 * control moves through waiting for the server, loading character textures, fading in, handling
 * input and fading out into the next scene. The current page decides which story each button slot
 * stands for (slot + page × 6). The same index picks the icon textures, the badge icons and the
 * locally saved seen flags.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using PrileLin;

namespace MilaLia
{
	/// <summary>
	/// ストーリー選択画面
	/// </summary>
	public class SceneSelectStory : Scene
	{
		/// <summary>
		/// ボタンの数
		/// </summary>
		private const   int							BUTTON_COUNT = 6;

		/// <summary>
		/// Story entries of the chosen category keyed by their seq. Init reads keys 0 up to
		/// Count-1, and the same seq values serve as the save-data keys.
		/// </summary>
		private	Dictionary<int, StoryList>			m_storyLists;

		/// <summary>
		/// Parent of all page-dependent buttons and icons, so a page switch can hide and reshow
		/// them together with SetActiveRecursively.
		/// </summary>
		private GameObject							m_parent;					// 画像纏め親

		/// <summary>
		/// Selected category. It filters the master data and picks the save dictionary and title.
		/// It is overwritten with Prologue just before the prologue scene change.
		/// </summary>
		private COMMDefine.StoryType				m_Type;
		/// <summary>
		/// レイアウトエディタ
		/// </summary>
		private NALayOut					m_layout;

		/// <summary>
		/// タイトルバック
		/// </summary>
		private NAMesh						m_bg;

		/// <summary>
		/// Page arrows. OnButton compares their GetVarInt values with the pressed button to tell
		/// paging from the other buttons.
		/// </summary>
		private	NAButton					m_leftCursor;
		private NAButton					m_rightCursor;

		/// <summary>
		/// When true, Init skips the server price request and restores the page stored in
		/// GameState.
		/// </summary>
		private bool						m_isReturn;

		/// <summary>
		/// ページ総数
		/// </summary>
		private	int							m_pageNum;

		/// <summary>
		/// 現在ページ
		/// </summary>
		private	int							m_currentPage;

		/// <summary>
		/// ボタンタグ
		/// </summary>
		private	int							m_id = -1;

		/// <summary>
		/// Slot lists filled by setLayoutInstance in ID-array order. Entry i of each list belongs
		/// to button slot i, which setButton reaches as seq % BUTTON_COUNT.
		/// </summary>
		private List<NAButton>				m_buttons;
		private List<NAMesh>				m_buyIcons;
		private List<NAMesh>				m_noVoiceIcons;
		private List<NAMesh>				m_newIcons;
		/// <summary>
		/// Layout IDs for the six slots, so each array holds BUTTON_COUNT entries. The button IDs
		/// 5–10 are the values that OnButton and change map back to slot offsets 0–5.
		/// </summary>
		private readonly int[]				m_buttonsID;
		private readonly int[]				m_buyIconsID;
		private readonly int[]				m_noVoiceIconsID;
		private readonly int[]				m_newIconsID;

		/// <summary>
		/// Mesh 31 of the layout, assigned in setData and used as the anchor when setPageText first
		/// creates m_textMesh.
		/// </summary>
		private NAMesh						m_pageTextBox;
		private NATextMesh					m_textMesh;

		/// <summary>
		/// Holds two textures per story in story order, so story k uses indices 2k and 2k+1.
		/// </summary>
		private	NAFileMng					m_charaIconsFileMng;
		/// <summary>
		/// Number of textures queued, always twice the story count, which is why it is halved to
		/// count stories.
		/// </summary>
		private int							m_charaIconCount;

		private NAFileMng					m_bgFileMng;

		/// <summary>
		/// Calls counted by moveButtons before the page contents reappear.
		/// </summary>
		private int							m_waitCount;

		private NATextMesh					m_titleMesh;

		/// <summary>
		/// Badges beside the arrows, shown by checkCursorNewIcon when unseen stories lie on another
		/// page.
		/// </summary>
		private NAMesh						m_leftNewIcon;
		private NAMesh						m_rightNewIcon;

		private Event01Dialog				m_eventdlg;// event変更ボタン

		/// <summary>
		/// Stores the scene manager, category and return flag. All loading happens later through
		/// Load, IsDone and Init.
		/// </summary>
		public SceneSelectStory(SceneMng scene, COMMDefine.StoryType type, bool isReturn)
		{
			m_scene = scene;
			m_Type = type;
			m_isReturn = isReturn;

			m_buttonsID = new int[] {5, 6, 7, 8 , 9 , 10};
			m_buyIconsID = new int[] { 19, 21, 23, 25, 27, 29 };
			m_noVoiceIconsID = new int[] { 20, 22, 24, 26, 28, 30 };
			m_newIconsID = new int[] { 11, 12, 13, 14, 15, 16 };
		}

		/// <summary>
		/// ロード
		/// </summary>
		public override void Load(byte count)
		{
			// Stage 0 loads the layout and registers OnButton as its button callback, stage 1
			// queues the menu background, and stage 2 loads the event dialog. IsDone with the same
			// count reports when each stage is ready.
			switch (count)
			{
				case 0: 
					m_layout = new NALayOut();
                    m_layout.FileLoad("ui/story/story_choice", OnButton, false);
					break; 

				case 1: 
					m_bgFileMng = new NAFileMng();
					// 背景読み込み
					{

						string fileName = "menu/bg_menu";
						// パス設定
						m_bgFileMng.Add("Texture/" + fileName);
					}
					// テクスチャ読み込んで他の画像生成してもらう
					m_bgFileMng.LoadStart(false, 0);

					break; 

				//eventダイアログ
				case 2:
					m_eventdlg = new Event01Dialog();
					m_eventdlg.Load(0);
					break;
			}     	
		}

		/// <summary>
		/// ロード待ち
		/// </summary>
		/// <returns>読み込み終わったら true</returns>
		public override bool IsDone(byte count)
		{
			switch (count)
			{
				case 0:
					// 画像readyを待ち
					if (m_layout.FileWait())
					{
						// Asks the scene manager for another load stage. Stage 2 makes no such
						// call.
						m_scene.OneMoreLoad();
						return true;
					}
					break; 
				case 1:
					// The file manager advances only while Proc is polled, so this stage is pumped
					// on every check until EndFlg.
					m_bgFileMng.Proc();
					if (m_bgFileMng.EndFlg())
					{
						m_scene.OneMoreLoad();
						return true;
					}

					break; 

				case 2:
					if(m_eventdlg.IsDone(0))
					{
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			//２回目以降は読み込みをスキップ
			if (m_scene.GetLoadCount() < 2)
			{
				// Nothing is built until the load count reaches 2, since the background manager
				// and the dialog used below come from the later stages.
				return;
			}

			m_eventdlg.Init();

			CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM019);

			// BG生成
			m_bg = new NAMesh();
			// 座標設定メッシュの生成
			{
				// UV 設定
				m_bgFileMng.SetSelect(0);
				// メッシュの生成

				m_bg.SetMesh(m_bgFileMng.GetMaterial(), 512.0f, 512.0f);
				// UV 設定
				m_bg.UV(new Rect(0.0f, 0.0f, 512.0f, 512.0f));
				// 座標設定
				m_bg.Pos(new Vector2(0f, 0f));
				// Z設定
				m_bg.Scale(new Vector2(2.22f, 2.23f));
				m_bg.PosZ(0.5f);
			}
			// parent作成
			m_parent = new GameObject();
			m_parent.name = "parent";
			m_parent.layer = 15;

			// イベントボタンの文字を変更する
			m_layout.GetButton(35).TextDraw("イベント");
			m_layout.GetButton(35).TextColor(1);

			// Button 35 is the event button. It stays visible only for Extra and for unlisted
			// categories. Epilogue, Sequel and Extra also hide button 1 and meshes 17 and 18.
			switch (m_Type)
			{
				case COMMDefine.StoryType.MainVolume:
					m_layout.GetButton(35).Visible(false);
					break;
				case COMMDefine.StoryType.Mini:
				case COMMDefine.StoryType.Sample:
					m_layout.GetButton(35).Visible(false);
					break;
				case COMMDefine.StoryType.Epilogue:
					m_layout.GetButton(1).Visible(false);
					m_layout.GetMesh(17).Visible(false);
					m_layout.GetMesh(18).Visible(false);
					m_layout.GetButton(35).Visible(false);
					break;
				case COMMDefine.StoryType.Sequel:
					m_layout.GetButton(1).Visible(false);
					m_layout.GetMesh(17).Visible(false);
					m_layout.GetMesh(18).Visible(false);
					m_layout.GetButton(35).Visible(false);
					break;
				case COMMDefine.StoryType.Extra:
					m_layout.GetButton(1).Visible(false);
					m_layout.GetMesh(17).Visible(false);
					m_layout.GetMesh(18).Visible(false);
					break;

				default:
					break;
			}


			m_leftCursor = m_layout.GetButton(3);
			m_rightCursor = m_layout.GetButton(4);

			m_leftNewIcon = m_layout.GetMesh(33);
			m_leftNewIcon.Parent(m_parent);
			m_rightNewIcon = m_layout.GetMesh(34);
			m_rightNewIcon.Parent(m_parent);

			// Must run after m_parent exists, because it parents every slot element to it. setData
			// later depends on the lists it builds.
			this.setLayoutInstance();

			m_leftCursor.Visible(false);
			m_rightCursor.Visible(false);
			m_leftNewIcon.Visible(false);
			m_rightNewIcon.Visible(false);

			// Takes the first master entry whose storytype matches the category. setData and
			// checkCursorNewIcon repeat the same lookup.
			List<StoryMst> master = DataBase.Inst().Master().Story();
			StoryMst storyMst = null;
			for (int i = 0; i < master.Count; i++)
			{
				if (master[i].storytype == (int)m_Type)
				{
					storyMst = master[i];
					break;
				}
			}

			m_charaIconsFileMng = new NAFileMng();
			m_charaIconCount = 0;

			// タイトルのウインドウ名をセット
			m_titleMesh = new NATextMesh();
			m_titleMesh.SetPositionToNAMesh(m_layout.GetMesh(32), NATextMesh.AnchorType.LEFT_UP, true);
			m_titleMesh.Align(0);
			m_titleMesh.FontSize(18.0f);
			m_titleMesh.Draw(getStoryTypeText());

			// キャラアイコン読み込み、数は偶数限定
			m_storyLists = new Dictionary<int, StoryList>();
			foreach (StoryList list in storyMst.storyList.Values)
			{
				m_storyLists.Add(list.seq, list);
			}


			// Keys are read as 0, 1, 2 and so on, so the seq values must run without gaps from 0
			// to Count-1.
			int serch = 0;
			// サーチ
			for (int i = 0; i < m_storyLists.Count; i++)
			{
				string galleryNum = string.Empty;		// ギャラリー用番号フォーマット
				string icon = m_storyLists[serch].icon;	// アイコン
				// 本編はギャラリー用を付ける
				if (m_Type == COMMDefine.StoryType.MainVolume)
				{
					// For the main volume, the second texture is the icon name with its last two
					// digits incremented; a name ending in 07 also loads the same name ending in
					// 08. Other categories add the icon itself twice.
					galleryNum = m_storyLists[serch].icon;
					int galleryVar = int.Parse(galleryNum.Substring(galleryNum.Length - 2, 2)) + 1;
					galleryNum = string.Format("{0:D2}", galleryVar);
					icon = m_storyLists[serch].icon.Substring(0, m_storyLists[serch].icon.Length - 2);
				}

				m_charaIconsFileMng.Add("Texture/" + m_storyLists[serch].icon);
				m_charaIconCount++;

				// Second texture of the pair, which setButtonTexture applies as the button's
				// change mesh.
				m_charaIconsFileMng.Add("Texture/" + icon + galleryNum);
				m_charaIconCount++;

				serch++;
			}

			// １個でもあれば
			if (m_charaIconCount > 0)
			{
				// Loading only starts here. waitCharaTextureLoad polls it until EndFlg.
				m_charaIconsFileMng.LoadStart(false, 0);
			}


			// A first visit requests purchase data from the server, starting on page 0. A return
			// visit skips the request and rebuilds the page saved by changeScene.
			if (!m_isReturn)
			{
				m_currentPage = 0;
				DataBase.Inst().StoryInfo().Command(0);
				DataBase.Inst().Access(DataBase.Type.StroyPrice, true);
				m_mainFunc = waitCommunicate;
			}
			else
			{
				m_currentPage = GameState.STORY_SELECT_PAGE;
				setData();
				if (m_charaIconCount > 0)
				{
					m_mainFunc = waitCharaTextureLoad;
				}
				else
				{
					m_mainFunc = FadeIn;
				}
			}
		}

		/// <summary>
		/// プロセス
		/// </summary>
		public override void Proc()
		{
			// m_mainFunc is the current step. It becomes null after change, which stops all
			// processing here.
			if (m_mainFunc != null)
			{
				m_mainFunc();
			}
		}

		/// <summary>
		/// 必要部品の破棄
		/// </summary>
		public override void Release()
		{
			// The slot lists below are only cleared, since their elements were taken from
			// m_layout, which is released separately.
			if (m_textMesh != null)
			{
				m_textMesh.Release();
				m_textMesh = null;
			}

			if (m_parent != null)
			{
				GameObject.Destroy(m_parent);
				m_parent = null;
			}
			// レイアウト解放
			if (m_layout != null)
			{
				m_layout.Release();
				m_layout = null;
			}

			// BG破棄
			if (m_bg != null)
			{
				m_bg.Release();
				m_bg = null;
			}

			if (m_charaIconsFileMng != null)
			{
				m_charaIconsFileMng.Release();
				m_charaIconsFileMng = null;
			}

			if (m_storyLists != null)
			{
				m_storyLists.Clear();
				m_storyLists = null;
			}

			if (m_buttons != null)
			{
				m_buttons.Clear();
				m_buttons = null;
			}

			if (m_buyIcons != null)
			{
				m_buyIcons.Clear();
				m_buyIcons = null;
			}

			if (m_noVoiceIcons != null)
			{
				m_noVoiceIcons.Clear();
				m_noVoiceIcons = null;
			}

			if (m_newIcons != null)
			{
				m_newIcons.Clear();
				m_newIcons = null;
			}

			if (m_bgFileMng != null)
			{
				m_bgFileMng.Release();
				m_bgFileMng = null;
			}

			if (m_titleMesh != null)
			{
				m_titleMesh.Release();
				m_titleMesh = null;
			}

			//event
			if(m_eventdlg != null)
			{
				m_eventdlg.Release();
				m_eventdlg = null;
			}
		}

		/// <summary>
		/// キャラのテクスチャ読み込み待ち
		/// </summary>
		private void waitCharaTextureLoad()
		{
			m_charaIconsFileMng.Proc();
			if (m_charaIconsFileMng.EndFlg())
			{
				// Textures are applied only after the whole batch has loaded, onto the page
				// setData already laid out.
				setButtonTexture(m_currentPage);
				m_mainFunc = FadeIn;
			}
		}

		/// <summary>
		/// ボタンにテクスチャをセットする
		/// </summary>
		private void setButtonTexture(int startIndex)
		{
			// ボタンテクスチャ設定
			for (int i = 0; i < m_buttons.Count; i++)
			{
				// The guard compares the story index on this page against the total number of
				// stories loaded (pairs / 2).
				if (m_charaIconCount / 2 > i + (startIndex * BUTTON_COUNT))
				{
					// The texture pair index is 2 × (slot + page × 6), so page 1 slot 2 is story 8
					// and uses textures 16 and 17. With 8 stories, page 1 fills only slots 0 and
					// 1, since 8 is not greater than 8 at slot 2.
					m_charaIconsFileMng.SetSelect((i * 2) + (startIndex * 12));
					m_buttons[i].ChangeMaterial(m_charaIconsFileMng.GetMaterial());
					m_charaIconsFileMng.SetSelect((i * 2) + 1 + (startIndex * 12));
					m_buttons[i].SetChangeMesh(m_charaIconsFileMng.GetMaterial());

				}
			}
		}

		/// <summary>
		/// フェードイン
		/// </summary>
		private void FadeIn()
		{
			m_fade.FadeIn(0, true);
			m_mainFunc = FadeInWait;
		}

		/// <summary>
		/// フェードイン待ち
		/// </summary>
		private void FadeInWait()
		{
			// Moves on to input handling as soon as the fade reports EndFlg false.
			if (m_fade.EndFlg() == false)
			{
				m_mainFunc = Update;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			if (m_layout != null)
			{
				// The layout's Proc drives button input, which arrives in OnButton.
				m_layout.Proc();
			}
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		private void FadeOut()
		{
			// Writes the seen flags that OnButton added to file before leaving, for categories
			// with a save type.
			writeNewSaveFileData();

			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}

		/// <summary>
		/// フェードアウト待ち
		/// </summary>
		private void FadeOutWait()
		{
			if (m_fade.EndFlg() == false)
			{
				m_mainFunc = change;
			}
		}

		/// <summary>
		/// シーン遷移
		/// </summary>
		private void change()
		{
			// m_id still holds the last pressed button. 0 returns to the menu top, 1 opens the
			// prologue, and 5–10 open story slot + page × 6. Any other value changes no scene.
			switch (m_id)
			{
				case 0: m_scene.ChangeScene(new SceneMenuTop(m_scene)); break;
				case 1: changeScenePrologue(); break;
				case 5: changeScene(0 + m_currentPage * BUTTON_COUNT); break;
				case 6: changeScene(1 + m_currentPage * BUTTON_COUNT); break;
				case 7: changeScene(2 + m_currentPage * BUTTON_COUNT); break;
				case 8: changeScene(3 + m_currentPage * BUTTON_COUNT); break;
				case 9: changeScene(4 + m_currentPage * BUTTON_COUNT); break;
				case 10: changeScene(5 + m_currentPage * BUTTON_COUNT); break;
			}
			// With no step left, Proc does nothing further on this scene.
			m_mainFunc = null;
		}
		/// <summary>
		/// クリックしたイベント情報取得
		/// </summary>
		private void waitcommunicateEvent()
		{
			// ステータスの通信が終わっていて
			if (DataBase.Inst().IsDone(true))
			{
				// 成功したら
				if (DataBase.Inst().ErrorCode() == 0)
				{
                    // On success the event dialog opens with the fetched event info. On failure
                    // the shared OK error dialog opens instead.
                    m_eventdlg.Open(DataBase.Inst().GetEventStatus().EventInfo());
					m_mainFunc = waitEventDialog;
				}
				else
				{
					// エラー
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					m_mainFunc = errorDialogWait;
				}
			}
		}

		/// <summary>
		/// イベントダイアログ終了待ち
		/// </summary>
		private void waitEventDialog()
		{
			if (m_eventdlg != null)
			{
				m_eventdlg.Proc();
				// Any result other than None closes the dialog and returns to normal input.
				if (m_eventdlg.Result != Event01Dialog.emResult.None)
				{
					m_eventdlg.Close();
					m_mainFunc = Update;
				}
			}
		}

		/// <summary>
		/// エラーダイアログ終了待ち
		/// </summary>
		private void errorDialogWait()
		{
			CommonDialog.Inst().Proc();

			DialogBase.emResult result =  CommonDialog.Inst().Result;
			if (result != DialogBase.emResult.None)
			{
				// Only a Yes result closes the dialog. Other non-None results leave this step
				// running.
				if (result == DialogBase.emResult.Yes)
				{
					CommonDialog.Inst().Close();
					m_mainFunc = Update;
				}
			}
		}
		/// <summary>
		/// ボタン押下時コールバック
		/// </summary>
		/// <param name="button">押下されたボタン</param> 
		private void OnButton(NAButton button)
		{
			// 変数に格納（buttonの値が引っ張られるため）
			m_id = button.GetVarInt();

			// Button 0 plays a different sound effect from every other button.
			if (m_id != 0)
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);	// 決定音
			}
			else
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
			}

			if(m_id == 35)
			{
				/// 　クリック時にmasterのstroy_idと通信する
				DataBase.Inst().GetEventStatus().Command(4);
				DataBase.Inst().Access(DataBase.Type.GetEventStatus, true);
				m_mainFunc = waitcommunicateEvent;
			}
			else
				// 左右アロー以外のボタンが押されたら
				if (m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt())
			{
				int cnt = 0;
				switch (m_id)
				{
					// Button IDs 5–10 are slots 0–5, so button 7 on page 2 gives story 2 + 12 =
					// 14.
					case 5: cnt = 0 + m_currentPage * BUTTON_COUNT; break;
					case 6: cnt = 1 + m_currentPage * BUTTON_COUNT; break;
					case 7: cnt = 2 + m_currentPage * BUTTON_COUNT; break;
					case 8: cnt = 3 + m_currentPage * BUTTON_COUNT; break;
					case 9: cnt = 4 + m_currentPage * BUTTON_COUNT; break;
					case 10: cnt = 5 + m_currentPage * BUTTON_COUNT; break;
				}

				// ボタンの選択肢のページが変更される範囲だけ保存
				if (m_id == 5 || m_id == 6 || m_id == 7 || m_id == 8 || m_id == 9 || m_id == 10)
				{
					// Dictionary.Add throws on a duplicate key, so a story is marked seen only
					// when it is not already present.
					if (!getNewSaveFileData(cnt))
					{
						addNewSaveFileData(cnt);
					}
				}
					
				// Buttons 0 and 1 also reach this point and fade out without marking anything.
				m_mainFunc = FadeOut;
			}
			else
			{
                // 左カーソルの選択ならページを戻る
                if (m_id == m_leftCursor.GetVarInt())
                {
                    // The page stays in range only because setCursor shows an arrow solely where a
                    // move in that direction exists.
                    m_currentPage--;

                }
                else
                {
                    m_currentPage++;
                }				
				
				// 親Obが消えるので画像とテキストが消える
				m_parent.SetActiveRecursively(false);
				// The slots are rebuilt for the new page while hidden. The arrows stay hidden
				// until moveButtons calls setCursor again.
				setData();
				setButtonTexture(m_currentPage);
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
				m_mainFunc = moveButtons;
				return;
			}
		}

		/// <summary>
		/// 通信中の画面のコールバック
		/// </summary>
		private void waitCommunicate()
		{
			// 通信の完了がでるまで待ちます。（エラー関係なくでるので、エラーコードも見ます）
			if (DataBase.Inst().IsDone(true))
			{
				// エラーでなかったらテクスチャ読み込んで
				if (DataBase.Inst().ErrorCode() == 0)
				{
					// ボタンのセット
					setData();
					if (m_charaIconCount > 0)
					{
						m_mainFunc = waitCharaTextureLoad;
					}
					else
					{
						m_mainFunc = FadeIn;
					}
				}
				else
				{
					// エラー
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					// On failure the dialog leads straight back to the menu top through
					// ErrorDialogProc.
					m_mainFunc = ErrorDialogProc;
				}
			}
		}

		private void ErrorDialogProc()
		{
			CommonDialog.Inst().Proc();
			if (CommonDialog.Inst().Result != DialogBase.emResult.None)
			{
				CommonDialog.Inst().Close();
				// Forces change into the menu-top branch once any result comes back, without a
				// fade out.
				m_id = 0;
				m_mainFunc = change;
			}
		}

		/// <summary>
		/// 保存してあるデーターを見て、コンプリートorNewのフラグを立てる
		/// </summary>
		private void setData()
		{
			List<StoryMst> master = DataBase.Inst().Master().Story();
			StoryMst storyMst = null;
			for (int i = 0; i < master.Count; i++)
			{
				if (master[i].storytype == (int)m_Type)
				{
					storyMst = master[i];
					break;
				}
			}

			if (storyMst != null)
			{
				// ページ数は（小数点は繰り上げで）
				m_pageNum = storyMst.storyList.Count / BUTTON_COUNT;// 割り切れない場合
				// The page count rounds up. For 13 stories, 13 / 6 gives 2, and the remainder adds
				// 1, so there are 3 pages.
				m_pageNum = storyMst.storyList.Count % BUTTON_COUNT > 0 ? m_pageNum + 1 : m_pageNum; 
				// 最大ページでなければ
				if (m_pageNum > 0 && m_currentPage < m_pageNum - 1)
				{
					m_rightCursor.Visible(true);
				}

				UserInfo userinfo = DataBase.Inst().User().User();
				// Meshes 17 and 18 are shown only for the main volume while tutorialflg is 0. Both
				// branches build the slots the same way.
				m_layout.GetMesh(17).Visible(false);
				m_layout.GetMesh(18).Visible(false);
				// チュートリアル
				if(userinfo.tutorialflg == 0)
				{
					if (m_Type == COMMDefine.StoryType.MainVolume)
					{
						m_layout.GetMesh(17).Visible(true);
						m_layout.GetMesh(18).Visible(true);
					}
					for (int i = 0; i < m_buttons.Count; i++)
					{
						// UIパーツを消しておく（ページ遷移がある為）
						m_buyIcons[i].Visible(false);
						m_noVoiceIcons[i].Visible(false);
						m_newIcons[i].Visible(false);
						// ボタン制御
						{
							// ボタン表示判定
							setButton(m_buttons[i], i + (m_currentPage * BUTTON_COUNT));
						}
					}
				}
				// 何もチェックしない
				else
				{
					for (int i = 0; i < m_buttons.Count; i++)
					{
						// UIパーツを消しておく（ページ遷移がある為）
						m_buyIcons[i].Visible(false);
						m_noVoiceIcons[i].Visible(false);
						m_newIcons[i].Visible(false);
						// ボタン表示判定
						setButton(m_buttons[i], i + (m_currentPage * BUTTON_COUNT));
					}
				}
			}
			// The page text and arrows are refreshed after the slots, so they use the m_pageNum
			// computed above.
			m_pageTextBox = m_layout.GetMesh(31);
			setPageText();

			setCursor();
		}

		/// <summary>
		/// シーン遷移
		/// </summary>
		private void changeScene(int seq)
		{
			Scene scene;
			// Saved so that re-entering this scene with isReturn set reopens the same page.
			GameState.STORY_SELECT_PAGE = m_currentPage;

			// seq comes from slot + page × 6. setButton shows a button only when this seq exists,
			// so a visible button always finds its entry.
			string id = m_storyLists[seq].id;
			StoryInfo storyInfo = DataBase.Inst().StoryInfo().StoryInfo(id);

			scene = new SceneExplainStory(m_scene, m_Type, (COMMDefine.StoryPurchase)storyInfo.possessiontype, id);

			m_scene.ChangeScene(scene);
		}

		#region ボタン等支援処理
		/// <summary>
		/// ボタンに命令を送る
		/// </summary>
		/// <param name="button"></param> 
		/// <param name="seq"></param> 
		private void setButton(NAButton button, int seq)
		{		
			// The button starts hidden. It is shown only if the story exists locally, the server
			// sent info for its id, and that info is not null; otherwise the slot stays empty.
			button.Visible(false);
			if (m_storyLists.ContainsKey(seq))
			{
				string id = m_storyLists[seq].id;
				// サーバーでももらってるので
				if(DataBase.Inst().StoryInfo().StoryInfo().ContainsKey(id))
				{
					StoryInfo storyInfo = DataBase.Inst().StoryInfo().StoryInfo(id);
					if (storyInfo != null)
					{
						// Purchase state picks the badge: None shows the buy icon, VoiceOff shows
						// the no-voice icon, and anything else shows neither. seq % BUTTON_COUNT
						// equals the slot index because seq = slot + page × 6.
						if (storyInfo.possessiontype == (int)COMMDefine.StoryPurchase.None)	// 無課金
						{
							m_buyIcons[seq % BUTTON_COUNT].Visible(true);
							m_noVoiceIcons[seq % BUTTON_COUNT].Visible(false);
						}
						else if (storyInfo.possessiontype == (int)COMMDefine.StoryPurchase.VoiceOff)	// ボイス
						{
							m_buyIcons[seq % BUTTON_COUNT].Visible(false);
							m_noVoiceIcons[seq % BUTTON_COUNT].Visible(true);
						}
						else	// 課金済み
						{
							m_buyIcons[seq % BUTTON_COUNT].Visible(false);
							m_noVoiceIcons[seq % BUTTON_COUNT].Visible(false);
						}

						// ローカルのデータと比べてNewアイコン表示
						if (m_storyLists[seq].newflg == 1 && !getNewSaveFileData(seq))
						{
							// The new badge shows when the master flags the story as new and it is
							// not yet in the local seen set.
							m_newIcons[seq % BUTTON_COUNT].Visible(true);
						}

						button.Visible(true);
					}
				}
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// ファイルから読み込んで見て新着確認
		/// </summary>
		private bool getNewSaveFileData(int seq)
		{
			// Presence of the seq key counts as seen. Categories without a save dictionary always
			// report false, so their badges depend on newflg alone.
			switch (m_Type)
			{
				case COMMDefine.StoryType.MainVolume:	return PrileLin.NAFileSave.Inst().Menu().mainStory.ContainsKey(seq);
				case COMMDefine.StoryType.Epilogue:	return PrileLin.NAFileSave.Inst().Menu().epilogue.ContainsKey(seq);
				case COMMDefine.StoryType.Sequel:		return PrileLin.NAFileSave.Inst().Menu().sequel.ContainsKey(seq);
				case COMMDefine.StoryType.Extra:		return PrileLin.NAFileSave.Inst().Menu().extra.ContainsKey(seq);
				default:
					return false;
			}
		}

		/// <summary>
		/// 新着フラグがたっているストーリータイプのファイルを書き換える
		/// </summary>
		private bool writeNewSaveFileData()
		{
			// Stays true only for categories with a save type. For any other category nothing is
			// written and false is returned.
			bool boo = true;

			switch (m_Type)
			{
				case COMMDefine.StoryType.MainVolume:
					PrileLin.NAFileSave.Inst().FileSave(NAFileSave.Type.MainStory);
					break;
				case COMMDefine.StoryType.Epilogue:
					PrileLin.NAFileSave.Inst().FileSave(NAFileSave.Type.Epilogue);
					break;
				case COMMDefine.StoryType.Sequel:
					PrileLin.NAFileSave.Inst().FileSave(NAFileSave.Type.Sequel);
					break;
				case COMMDefine.StoryType.Extra:
					PrileLin.NAFileSave.Inst().FileSave(NAFileSave.Type.Extra);
					break;
				default:
					boo = false;
					break;
			}

			return boo;
		}

		/// <summary>
		/// 既読としてセーブデータに追加
		/// </summary>
		private bool addNewSaveFileData(int seq)
		{
			bool boo = true;

			switch (m_Type)
			{
				case COMMDefine.StoryType.MainVolume:
					// The stored value is false; only the key is read back by getNewSaveFileData
					// and checkCursorNewIcon.
					PrileLin.NAFileSave.Inst().Menu().mainStory.Add(seq, false);
					break;
				case COMMDefine.StoryType.Epilogue:
					PrileLin.NAFileSave.Inst().Menu().epilogue.Add(seq, false);
					break;
				case COMMDefine.StoryType.Sequel:
					PrileLin.NAFileSave.Inst().Menu().sequel.Add(seq, false);
					break;
				case COMMDefine.StoryType.Extra:
					PrileLin.NAFileSave.Inst().Menu().extra.Add(seq, false);
					break;
				default:
					boo = false;
					break;
			}

			return boo;
		}

		/// <summary>
		/// Collects the six slot buttons and their badge meshes from the layout. Each is attached
		/// to m_parent and hidden until setData decides what to show.
		/// </summary>
		private void setLayoutInstance()
		{
			m_buttons = new List<NAButton>();
			m_buyIcons = new List<NAMesh>();
			m_noVoiceIcons = new List<NAMesh>();
			m_newIcons = new List<NAMesh>();

			for (int i = 0; i < m_buttonsID.Length; i++)
			{
				m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
				m_buttons[i].Parent(m_parent);
				m_buttons[i].Visible(false);
			}

			for (int i = 0; i < m_buyIconsID.Length; i++)
			{
				m_buyIcons.Add(m_layout.GetMesh(m_buyIconsID[i]));
				m_buyIcons[i].Parent(m_parent);
				m_buyIcons[i].Visible(false);
			}
			for (int i = 0; i < m_noVoiceIconsID.Length; i++)
			{
				m_noVoiceIcons.Add(m_layout.GetMesh(m_noVoiceIconsID[i]));
				m_noVoiceIcons[i].Parent(m_parent);
				m_noVoiceIcons[i].Visible(false);
			}
			for (int i = 0; i < m_newIconsID.Length; i++)
			{
				m_newIcons.Add(m_layout.GetMesh(m_newIconsID[i]));
				m_newIcons[i].Parent(m_parent);
				m_newIcons[i].Visible(false);
			}
		}
		/// <summary>
		/// プロローグシーン用のシーン遷移、変数が違う感じ
		/// </summary>
		private void changeScenePrologue()
		{
			List<StoryMst> master = DataBase.Inst().Master().Story();
			StoryMst storyMst = null;
			for (int i = 0; i < master.Count; i++)
			{
				// Uses the master entry with storytype 0. id ends up as the last entry enumerated
				// from its list.
				if (master[i].storytype == 0)	// プロローグ
				{
					storyMst = master[i];
					break;
				}
			}

			// リストは回りくどいけどこうしてます
			string id = string.Empty;

			// IDの設定
			foreach (StoryList list in storyMst.storyList.Values)
			{
				id = list.id;
			}

			StoryInfo storyInfo = DataBase.Inst().StoryInfo().StoryInfo(id);
			// 現状設定(ここ以外でinfoが無いこと無いので...)
			m_Type = COMMDefine.StoryType.Prologue;

			// プロローグはタイプを飛ばす必要がある
			m_scene.ChangeScene(new SceneExplainStory(m_scene, m_Type, (COMMDefine.StoryPurchase)storyInfo.possessiontype, id));
		}

		/// <summary>
		/// ページ周りの演出(ボタンが数個固まってスライドしてくる感じ)
		/// </summary>
		private void moveButtons()
		{
			m_waitCount++;
			// After 5 calls (one per Proc) the page reappears and input resumes. The arrows and
			// page text are set only then.
			if (m_waitCount >= 5)
			{
				m_waitCount = 0;
				m_parent.SetActiveRecursively(true);
				m_mainFunc = Update;
				// スライド完了時に
				this.setCursor();
				setPageText();
			}
		}

		/// <summary>
		/// 矢印のアイコン表示系(ページ切り替え演出時に親のアクティブを切るので再度セット)
		/// </summary>
		private void setCursor()
		{
			// Branch order matters: a single page takes the first branch before the last-page
			// test. The other branches only make arrows visible, so callers hide the arrows
			// beforehand, as OnButton does.
			if (m_pageNum <= 1)
			{
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
			}
			else if (m_currentPage == m_pageNum - 1)
			{
				m_leftCursor.Visible(true);
			}
			else if (m_currentPage == 0 && m_pageNum >= 1)
			{
				m_rightCursor.Visible(true);
			}
			else
			{
				m_leftCursor.Visible(true);
				m_rightCursor.Visible(true);
			}

			this.checkCursorNewIcon();
		}

		/// <summary>
		/// 矢印の先にまだ見てないボタンがあったらアイコンを表示
		/// </summary>
		private void checkCursorNewIcon()
		{
			// Both badges are reset first, so a page change clears stale ones.
			m_leftNewIcon.Visible(false);
			m_rightNewIcon.Visible(false);

			List<StoryMst> master = DataBase.Inst().Master().Story();
			StoryMst storyMst = null;
			for (int i = 0; i < master.Count; i++)
			{
				if (master[i].storytype == (int)m_Type)
				{
					storyMst = master[i];
					break;
				}
			}

			bool hasLeftNewIcon = false;
			bool hasRightNewIcon = false;

			// Each category with a save dictionary runs the same scan. An unseen index past the
			// current page's end flags the right arrow, and one before its start flags the left.
			// On page 1 (stories 6–11), unseen story 3 sets the left flag and unseen story 14 the
			// right. Other categories set neither flag.
			switch(m_Type)
			{
				case COMMDefine.StoryType.MainVolume:
					for (int i = 0; i < storyMst.storyList.Count; i++)
					{
						if (!PrileLin.NAFileSave.Inst().Menu().mainStory.ContainsKey(i) )
						{
							if ( i >= (m_currentPage + 1) * BUTTON_COUNT)
							{
								hasRightNewIcon = true;					
							}

							if ( i < m_currentPage * BUTTON_COUNT)
							{
								hasLeftNewIcon = true;
							}
						}
					}
					break;
				case COMMDefine.StoryType.Epilogue:
					for (int i = 0; i < storyMst.storyList.Count; i++)
					{
						if (!PrileLin.NAFileSave.Inst().Menu().epilogue.ContainsKey(i) )
						{
							if ( i >= (m_currentPage + 1) * BUTTON_COUNT)
							{
								hasRightNewIcon = true;					
							}

							if ( i < m_currentPage * BUTTON_COUNT)
							{
								hasLeftNewIcon = true;
							}
						}
					}
					break;
				case COMMDefine.StoryType.Sequel:
					for (int i = 0; i < storyMst.storyList.Count; i++)
					{
						if (!PrileLin.NAFileSave.Inst().Menu().sequel.ContainsKey(i) )
						{
							if ( i >= (m_currentPage + 1) * BUTTON_COUNT)
							{
								hasRightNewIcon = true;					
							}

							if ( i < m_currentPage * BUTTON_COUNT)
							{
								hasLeftNewIcon = true;
							}
						}
					}
					break;
				case COMMDefine.StoryType.Extra:
					for (int i = 0; i < storyMst.storyList.Count; i++)
					{
						if (!PrileLin.NAFileSave.Inst().Menu().extra.ContainsKey(i) )
						{
							if ( i >= (m_currentPage + 1) * BUTTON_COUNT)
							{
								hasRightNewIcon = true;					
							}

							if ( i < m_currentPage * BUTTON_COUNT)
							{
								hasLeftNewIcon = true;
							}
						}
					}
					break;
			}


			// A badge appears only next to an arrow that is currently visible.
			if (hasLeftNewIcon && m_leftCursor.Visible())
			{
				m_leftNewIcon.Visible(true);
			}
			if (hasRightNewIcon && m_rightCursor.Visible())
			{
				m_rightNewIcon.Visible(true);
			}
		}

		/// <summary>
		/// 現在ページ表示
		/// </summary>
		private void setPageText()
		{
			// Created once and anchored to m_pageTextBox, which setData must already have
			// assigned.
			if(m_textMesh == null)
			{
				m_textMesh = new NATextMesh();
				m_textMesh.SetPositionToNAMesh(m_pageTextBox, NATextMesh.AnchorType.CENTER_MID, false);
			}

			// Receives the zero-based page and the total page count.
			UIUtil.SetPageText(m_textMesh, m_currentPage, m_pageNum);
		}
		

		/// <summary>
		/// タイトルの文字列を取得
		/// </summary>
		private string getStoryTypeText()
		{
			switch (m_Type)
			{
				case COMMDefine.StoryType.MainVolume:	return "本編～恋のはじまり～";
				case COMMDefine.StoryType.Epilogue:	return "エピローグ～あの恋の結末～";
				case COMMDefine.StoryType.Sequel:		return "続編～あの恋の先は～";
				case COMMDefine.StoryType.Extra:		return "番外編";
			}
			// Fallback title for any category not listed above.
			return "本編";
		}

		#endregion
	}
}
