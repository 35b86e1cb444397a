/*
 * Shows the gacha banners of one gacha type as a paged list with four slots per page, and opens
 * the chosen gacha's scene. Load and IsDone bring in the layout, and Init takes its parts. A first
 * visit then requests gacha data, while a return reuses it and restores the saved page. Proc runs
 * whichever step m_mainFunc holds. The steps run from waitCommunicate to changeTextureLoadWait,
 * FadeIn, then Updata, where taps reach OnButton. Arrows rebuild the slots through setButtonData
 * and moveButtons. A slot tap fades out to change, which keeps the page and switches scene. Slot i
 * on page p maps to entry p*4+i of m_buttonDatas and m_seqDatas.
 */
using System;
using System.Collections.Generic;
using PrileLin;
using UnityEngine;

namespace MilaLia {
public class SceneGachaTop : Scene
{
		private const int BUTTON_COUNT = 4;
		private PrileLin.NALayOut m_layout;
    private bool m_isReturn;
    /// <summary>
    /// Compared with VOICE_COLLE to choose the layout file, title text, help page and the gacha
    /// scene opened.
    /// </summary>
    private int m_gachatype;
		private PrileLin.NAButton m_leftCursor;
		private PrileLin.NAButton m_rightCursor;

    /// <summary>
    /// Number of pages, the ceiling of m_buttonDataNum / 4, set in changeTextureLoadWait.
    /// </summary>
    private int m_pageNum;
		private int m_currentPage;
		/// <summary>
		/// Holds the slot buttons and icons, so deactivating it hides them all at once while a page
		/// is rebuilt.
		/// </summary>
		private UnityEngine.GameObject m_parent;

		private int m_buttonDataNum;
    /// <summary>
    /// Layout variable of the last tapped button, and -1 before any tap. 2 goes back to the menu,
    /// 8/10/12/14 are the four slots and 21 opens help.
    /// </summary>
    private int m_id = -1;

		private List<PrileLin.NAButton> m_buttons;
		/// <summary>
		/// Index i here matches index i in m_completeIconsID and m_newIconsID, so each slot's icons
		/// share its list position.
		/// </summary>
		private readonly int[] m_buttonsID;
		private List<PrileLin.NAMesh> m_completeIcons;
		private readonly int[] m_completeIconsID;
		private PrileLin.NATextMesh m_pageTextMesh;
		private int m_waitCount;
		/// <summary>
		/// Gacha ids open at the time setViewData ran, in dictionary order. m_seqDatas holds the
		/// master seq at the same index.
		/// </summary>
		private List<string> m_buttonDatas;
		private List<int> m_seqDatas;
		private PrileLin.NATextMesh m_titleTextMesh;
		private PrileLin.NAFileMng m_fileManager;
		private List<PrileLin.NAMesh> m_newIcons;
		private readonly int[] m_newIconsID;
		private PrileLin.NAMesh m_leftNewIcon;
		private PrileLin.NAMesh m_rightNewIcon;

		/// <summary>
		/// With isReturn true, Init restores GachaState's saved page and skips the server request.
		/// Both branches set the same ids.
		/// </summary>
		public SceneGachaTop(SceneMng scene, bool isReturn, int gachatype)
		{
				m_scene = scene;
				m_isReturn = isReturn;
        m_gachatype = gachatype;
        if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
        {
            m_buttonsID = new int[] { 
            8,
            10,
            12,
            14
        };
            m_completeIconsID = new int[] { 
            9,
            11,
            13,
            15
        };
            m_newIconsID = new int[] {
            17,
            18,
            19,
            20
        };
        }
        else
        {
            m_buttonsID = new int[] { 
            8,
            10,
            12,
            14
        };
            m_completeIconsID = new int[] { 
            9,
            11,
            13,
            15
        };
            m_newIconsID = new int[] {
            17,
            18,
            19,
            20
        };
        }
		}

		/// <summary>
		/// Only step 0 does work: it starts loading the layout for the gacha type, with OnButton as
		/// its tap handler.
		/// </summary>
		public override void Load(byte count)
		{
				switch(count)
				{
				case 0:
						m_layout = new PrileLin.NALayOut();
            if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
            {
                m_layout.FileLoad("ui/gacha/gacha_list", new PrileLin.NAButtonFunc(OnButton), false);
            }
            else
            {
                m_layout.FileLoad("ui/gacha/gacha_list_minicolle", new PrileLin.NAButtonFunc(OnButton), false);
            }
						break;
				}
		}

		/// <summary>
		/// Reports whether the layout file has finished loading, whatever the step.
		/// </summary>
		public override bool IsDone(byte count)
		{
				return m_layout.FileWait();
		}

		/// <summary>
		/// Needs the layout from Load. A return goes straight to building the list and loading
		/// textures, while a first visit requests gacha info and price data and starts the BGM.
		/// </summary>
		public override void Init()
		{
				m_buttons = new List<PrileLin.NAButton>();
				m_buttonDatas = new List<string>();
				m_seqDatas = new List<int>();
				m_completeIcons = new List<PrileLin.NAMesh>();
				m_newIcons = new List<PrileLin.NAMesh>();
				m_parent = new UnityEngine.GameObject();
				m_parent.name = "parent";
				m_parent.layer = 15;
        if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
        {
            m_leftNewIcon = m_layout.GetMesh(5);
            m_rightNewIcon = m_layout.GetMesh(6);
        }
        else
        {
            m_leftNewIcon = m_layout.GetMesh(5);
            m_rightNewIcon = m_layout.GetMesh(6);
        }
        m_leftNewIcon.Parent(m_parent);
				m_rightNewIcon.Parent(m_parent);
				m_leftNewIcon.Visible(false);
				m_rightNewIcon.Visible(false);
				m_fileManager = new PrileLin.NAFileMng();
				// The arrows are taken here too, so a tap after a failed request finds them.
				m_leftCursor = m_layout.GetButton(3);
				m_rightCursor = m_layout.GetButton(4);
        m_currentPage = 0;
				if (m_isReturn)
				{
						m_currentPage = GameState.GACHA_TOP_PAGE;
						setViewData();
						startLoadTexture();
						m_mainFunc = new CommonFunc(changeTextureLoadWait);
						return;
				}
				DataBase.Inst().GachaInfo().Command(m_gachatype);
				DataBase.Inst().Access(DataBase.Type.GachaPrice, true);
				CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM015);
				m_mainFunc = new CommonFunc(waitCommunicate);
		}

		/// <summary>
		/// Each field is null-checked and then nulled, so a second call does nothing.
		/// </summary>
		public override void Release()
		{
        if (m_layout != null)
				{
						m_layout.Release();
						m_layout = null;
				}
				if (m_parent != null)
				{
						UnityEngine.Object.Destroy(m_parent);
						m_parent = null;
				}
				if (m_pageTextMesh != null)
				{
						m_pageTextMesh.Release();
						m_pageTextMesh = null;
				}
				if (m_titleTextMesh != null)
				{
						m_titleTextMesh.Release();
						m_titleTextMesh = null;
				}
				if (m_fileManager != null)
				{
						m_fileManager.Release();
						m_fileManager = null;
				}
				if (m_completeIcons != null)
				{
						m_completeIcons.Clear();
						m_completeIcons = null;
				}
				if (m_buttons != null)
				{
						m_buttons.Clear();
						m_buttons = null;
				}
				if (m_buttonDatas != null)
				{
						m_buttonDatas.Clear();
						m_buttonDatas = null;
				}
				if (m_seqDatas != null)
				{
						m_seqDatas.Clear();
						m_seqDatas = null;
				}
				if (m_newIcons != null)
				{
						m_newIcons.Clear();
						m_newIcons = null;
				}
		}

		private void FadeIn()
		{
				m_fade.FadeIn(0, true);
				m_mainFunc = new CommonFunc(FadeInWait);
		}

		/// <summary>
		/// Moves to Updata on the first frame EndFlg reports false, and until then stays in this
		/// step.
		/// </summary>
		private void FadeInWait()
		{
				if (!m_fade.EndFlg())
				{
						m_mainFunc = new CommonFunc(Updata);
				}
		}

		/// <summary>
		/// Milliseconds since 1970-01-01 UTC, on the same scale as the master startdt/enddt values.
		/// For example, 00:00:01 UTC on that day gives 1000.
		/// </summary>
		private long ConvertToUnixTimestamp(DateTime targetTime)
		{
				targetTime = targetTime.ToUniversalTime();
				return (long)(targetTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		private void Updata()
		{
				if (m_layout != null)
				{
						m_layout.Proc();
				}
		}

		private void FadeOut()
		{
				// Saves the shop data first, including the seen flag OnButton just added.
				PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.SHOP);
				m_fade.FadeOut(0);
				m_mainFunc = new CommonFunc(FadeOutWait);
		}

		private void FadeOutWait()
		{
				if (!m_fade.EndFlg())
				{
						m_mainFunc = new CommonFunc(change);
				}
		}

		/// <summary>
		/// The page is kept for every target but the menu, so returning from a gacha opens the same
		/// page. The entry index is slot + page*4, so id 12 on page 1 gives 2 + 4 = 6.
		/// </summary>
		private void change()
		{
				if (m_id != 2)
				{
						GameState.GACHA_TOP_PAGE = m_currentPage;
						NADebug.Log("page:" + GameState.GACHA_TOP_PAGE);
				}
				switch (m_id)
				{
				case 2:
						m_scene.ChangeScene(new SceneMenuTop(m_scene));
						break;
				case 8:
						changeScene(0 + m_currentPage * 4);
						break;
				case 10:
						changeScene(1 + m_currentPage * 4);
						break;
				case 12:
						changeScene(2 + m_currentPage * 4);
						break;
				case 14:
						changeScene(3 + m_currentPage * 4);
						break;
				}
				// With no step left, Proc stops doing anything for this scene.
				m_mainFunc = null;
		}

		public override void Proc()
		{
				if (m_mainFunc != null)
				{
						m_mainFunc();
				}
		}

		/// <summary>
		/// Polls until the request completes. On success it builds the list and starts the banner
		/// loads, and on an error code it opens an OK dialog saying communication failed.
		/// </summary>
		private void waitCommunicate()
		{
				if (DataBase.Inst().IsDone(true))
				{
						if (DataBase.Inst().ErrorCode() == 0)
						{
								setViewData();
								startLoadTexture();
								m_mainFunc = new CommonFunc(changeTextureLoadWait);
								return;
						}
						CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
						CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
						m_mainFunc = new CommonFunc(errorDialogWait);
				}
		}

		/// <summary>
		/// Only a Yes result closes the dialog and resumes tap handling. Any other result keeps
		/// polling the dialog, and the banner list stays unbuilt.
		/// </summary>
		private void errorDialogWait()
		{
				CommonDialog.Inst().Proc();
				DialogBase.emResult result = CommonDialog.Inst().Result;
				if (result != DialogBase.emResult.No)
				{
						if (result != DialogBase.emResult.Yes)
						{
								return;
						}
						CommonDialog.Inst().Close();
						m_mainFunc = new CommonFunc(Updata);
				}
		}

		private void setViewData()
		{
				// The title mesh is created once, and later calls only redraw its text.
				if (m_titleTextMesh == null)
				{
						m_titleTextMesh = new PrileLin.NATextMesh();
						m_titleTextMesh.Anchor(0);
            if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
            {
                m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(16), PrileLin.NATextMesh.AnchorType.LEFT_MID, true);
            }
            else
            {
                m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(16), PrileLin.NATextMesh.AnchorType.LEFT_MID, true);
            }
						m_titleTextMesh.FontSize(18f);
				}
        if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
        {
            m_titleTextMesh.Draw("ボイコレ　ボイスコレクション");
        }
        else
        {
            m_titleTextMesh.Draw("ミニコレ　ミニエピソードコレクション");
        }
        if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
        {
            m_leftCursor = m_layout.GetButton(3);
            m_rightCursor = m_layout.GetButton(4);
        }
        else
        {
            m_leftCursor = m_layout.GetButton(3);
            m_rightCursor = m_layout.GetButton(4);
        }
        m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
				// Slots and icons are added in id order, so list index equals slot index for
				// setButtonData.
				for (int i = 0; i < m_buttonsID.Length; i++)
				{
						m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
						m_buttons[i].Parent(m_parent);
						m_buttons[i].Visible(false);
				}
				for (int j = 0; j < m_completeIconsID.Length; j++)
				{
						m_completeIcons.Add(m_layout.GetMesh(m_completeIconsID[j]));
						m_completeIcons[j].Parent(m_parent);
						m_completeIcons[j].Visible(false);
				}
				for (int k = 0; k < m_newIconsID.Length; k++)
				{
						m_newIcons.Add(m_layout.GetMesh(m_newIconsID[k]));
						m_newIcons[k].Parent(m_parent);
						m_newIcons[k].Visible(false);
				}
				Dictionary<string, GachaInfo> dictionary = DataBase.Inst().GachaInfo().GachaInfo();
				Dictionary<string, GachaMst> dictionary2 = DataBase.Inst().Master().Gacha();
				m_buttonDataNum = 0;
				// An entry is listed when startdt <= now <= enddt, with both ends inclusive. With
				// a window of 1000..2000, now=2000 is listed and 2001 is not.
				foreach (GachaInfo current in dictionary.Values)
				{
						long startdt = dictionary2[current.id].startdt;
						long enddt = dictionary2[current.id].enddt;
						long num = ConvertToUnixTimestamp(DateTime.Now);
						if (num < startdt || num > enddt)
						{
						}
						else
						{
								NADebug.Log("seq:" + dictionary2[current.id].seq);
								m_buttonDatas.Add(current.id);
								m_seqDatas.Add(dictionary2[current.id].seq);
								m_buttonDataNum++;
						}
				}
		}

		private void OnButton(NAButton button)
		{
				m_id = button.GetVarInt();
				if (m_id != 2)
				{
						PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
				}
				else
				{
						PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
				}
				// The help page opens in a web view, and page and state stay unchanged.
				if (m_id == 21)
				{
                if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
                {
                    NAHsp.WebView("http://static.example/games/gacha/index.html");
                }
                else
                {
                    NAHsp.WebView("http://help.example/notice/index.html?m=read&bbsid=2460&docid=7580740");
                }
                return;
				}
				// Any id that is not an arrow, the back button included, leads to a fade-out. For
				// a non-slot id, key stays int.MaxValue, which fails the Count check, so nothing
				// is marked.
				if (m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt())
				{
						int key = int.MaxValue;
						switch (m_id)
						{
						case 8:
								key = 0 + m_currentPage * 4;
								break;
						case 10:
								key = 1 + m_currentPage * 4;
								break;
						case 12:
								key = 2 + m_currentPage * 4;
								break;
						case 14:
								key = 3 + m_currentPage * 4;
								break;
						}
						// Recording the seq in the shop data marks the banner as seen, which hides
						// its new badges from then on.
						if (key < m_seqDatas.Count && !PrileLin.NAFileSave.Inst().Menu().shop.ContainsKey(m_seqDatas[key]))
						{
								PrileLin.NAFileSave.Inst().Menu().shop.Add(m_seqDatas[key], false);
						}
						m_mainFunc = new CommonFunc(FadeOut);
						return;
				}
				// Anything left is an arrow. The slots are hidden, refilled for the new page, and
				// shown again by moveButtons.
				if (m_id == m_leftCursor.GetVarInt())
				{
						m_currentPage--;
				}
				else
				{
						m_currentPage++;
				}
				m_parent.SetActiveRecursively(false);
				setButtonData(m_currentPage * 4);
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
				m_mainFunc = new CommonFunc(moveButtons);
		}

		/// <summary>
		/// Waits five Proc calls before showing the rebuilt page, then resets the counter for the
		/// next page change.
		/// </summary>
		private void moveButtons()
		{
				m_waitCount++;
				if (m_waitCount >= 5)
				{
						m_waitCount = 0;
						m_parent.SetActiveRecursively(true);
						m_mainFunc = new CommonFunc(Updata);
						setCursor();
						setPageText();
				}
		}

		/// <summary>
		/// One page or fewer shows no arrows, the last page only the left one, and the first page
		/// the right one. OnButton has already hidden the left arrow before this runs.
		/// </summary>
		private void setCursor()
		{
				if (m_pageNum <= 1)
				{
						m_leftCursor.Visible(false);
						m_rightCursor.Visible(false);
				}
				else if (m_currentPage == m_pageNum - 1)
				{
						m_leftCursor.Visible(true);
						m_rightCursor.Visible(false);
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
				checkCursorNewIcon();
		}

		/// <summary>
		/// Walks every gacha info entry in dictionary order, not only the listed ones, and tracks
		/// each one's position. An unseen entry before this page lights the left badge, and one
		/// after it lights the right badge. On page 1, positions 0-3 count left and 8 and up count
		/// right. A badge shows only beside a visible arrow.
		/// </summary>
		private void checkCursorNewIcon()
		{
				m_leftNewIcon.Visible(false);
				m_rightNewIcon.Visible(false);
				Dictionary<string, GachaInfo> dictionary = DataBase.Inst().GachaInfo().GachaInfo();
				Dictionary<string, GachaMst> dictionary2 = DataBase.Inst().Master().Gacha();
				bool flag = false;
				bool flag2 = false;
				int num = 0;
				foreach (GachaInfo current in dictionary.Values)
				{
						if (!PrileLin.NAFileSave.Inst().Menu().shop.ContainsKey(dictionary2[current.id].seq))
						{
								if (num >= m_currentPage * 4 + 4)
								{
										flag2 = true;
								}
								if (num < m_currentPage * 4)
								{
										flag = true;
								}
						}
						num++;
				}
				if (flag && m_leftCursor.Visible())
				{
						m_leftNewIcon.Visible(true);
				}
				if (flag2 && m_rightCursor.Visible())
				{
						m_rightNewIcon.Visible(true);
				}
		}

		private void setButtonData(int startIndex)
		{
				Dictionary<string, GachaInfo> dictionary = DataBase.Inst().GachaInfo().GachaInfo();
				Dictionary<string, GachaMst> dictionary2 = DataBase.Inst().Master().Gacha();
				int num = 0;
				for (int i = 0; i < m_buttons.Count; i++)
				{
						m_buttons[i].Visible(false);
						m_newIcons[i].Visible(false);
						m_completeIcons[i].Visible(false);
				}
				for (int j = 0; j < m_buttons.Count; j++)
				{
						// Limits the filled slots to the entries left from this page. With 6
						// entries on page 1, 6 - 4 = 2 slots are filled.
						if (j < m_buttonDataNum - m_currentPage * 4)
						{
								if (j >= m_buttonDatas.Count)
								{
										continue;
								}
								string key = m_buttonDatas[j + startIndex];
								if (dictionary2.ContainsKey(key))
								{
										long startdt = dictionary2[key].startdt;
										long enddt = dictionary2[key].enddt;
										long num2 = ConvertToUnixTimestamp(DateTime.Now);
										if (num2 < startdt || num2 > enddt)
										{
												continue;
										}
								}
								// num grows with j even when an entry is skipped, so each entry
								// keeps its own slot.
								m_buttons[num].Visible(true);
								// The complete icon shows when the first list item has enabled 0
								// and onsale non-zero.
								if (dictionary[key].list[0].enabled == 0 && dictionary[key].list[0].onsale != 0)
								{
										m_completeIcons[num].Visible(true);
								}
								else
								{
										m_completeIcons[num].Visible(false);
								}
								if (dictionary.Count > j + startIndex && dictionary2.ContainsKey(key))
								{
										// Picks the banner texture queued under this gacha's icon
										// name in startLoadTexture.
										m_fileManager.SetSelect(dictionary2[key].seq);
										Material material = m_fileManager.GetMaterial();
										if (material != null)
										{
												m_buttons[num].ChangeMaterial(material);
										}
										// The new badge needs newflg 1 and no seen record for the
										// seq.
										if (!PrileLin.NAFileSave.Inst().Menu().shop.ContainsKey(dictionary2[key].seq) && dictionary2[key].newflg == 1)
										{
												m_newIcons[num].Visible(true);
										}
								}
						}
						num++;
				}
		}

		private void changeTextureLoadWait()
		{
				m_fileManager.Proc();
				if (m_fileManager.EndFlg())
				{
						setButtonData(m_currentPage * 4);
						// Rounds up, so 9 entries give 9/4 = 2 plus 1 for the remainder, which
						// makes 3 pages.
						m_pageNum = m_buttonDataNum / 4;
						m_pageNum = ((m_buttonDataNum % 4 > 0) ? (m_pageNum + 1) : m_pageNum);
						setCursor();
						setPageText();
            if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
						{
								// The help page opens automatically only on the first visit for
								// each gacha type, and a saved flag stops it from opening again.
								if (!PrileLin.NAFileSave.Inst().Menu().voicegachaHelp)
								{
										PrileLin.NAFileSave.Inst().Menu().voicegachaHelp = true;
										PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.VoiceGachaHelp);
										NAHsp.WebView("http://static.example/games/gacha/index.html");
								}
						}
						else if (!PrileLin.NAFileSave.Inst().Menu().minigachaHelp)
						{
								PrileLin.NAFileSave.Inst().Menu().minigachaHelp = true;
								PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.MiniGachaHelp);
								NAHsp.WebView("http://help.example/notice/index.html?m=read&bbsid=2460&docid=7580740");
						}
						m_mainFunc = new CommonFunc(FadeIn);
				}
		}

		private void setPageText()
		{
				// Created once and anchored to layout mesh 7, and each later call only updates the
				// page numbers.
				if (m_pageTextMesh == null)
				{
						m_pageTextMesh = new PrileLin.NATextMesh();
            if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
            {
                m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(7), PrileLin.NATextMesh.AnchorType.CENTER_MID, false);
            }
            else
            {
                m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(7), PrileLin.NATextMesh.AnchorType.CENTER_MID, false);
            }
				}
				PrileLin.UIUtil.SetPageText(m_pageTextMesh, m_currentPage, m_pageNum);
		}

		/// <summary>
		/// index is an m_buttonDatas position computed in change, and it is used to fetch that
		/// gacha's info for the next scene.
		/// </summary>
		private void changeScene(int index)
		{
				Dictionary<string, GachaInfo> dictionary = DataBase.Inst().GachaInfo().GachaInfo();
				string key = m_buttonDatas[index];
				if (m_gachatype == (int)GameState.GACHA_TYPE.VOICE_COLLE)
				{
            m_scene.ChangeScene(new SceneGacha(m_scene, dictionary[key]));
				}
				else
				{
            m_scene.ChangeScene(new SceneGacha_minicolle(m_scene, dictionary[key]));
				}
		}

		/// <summary>
		/// Queues a banner for every master gacha, listed or not, then starts loading.
		/// changeTextureLoadWait polls until the load ends.
		/// </summary>
		private void startLoadTexture()
		{
				Dictionary<string, GachaMst> dictionary = DataBase.Inst().Master().Gacha();
				foreach (GachaMst current in dictionary.Values)
				{
						m_fileManager.Add("Texture/banner/" + current.icon);
				}
				m_fileManager.LoadStart(false, 0);
		}
}
}
