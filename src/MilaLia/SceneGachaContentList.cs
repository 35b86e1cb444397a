/*
 * Shows the item list of one gacha as pages of six entries, with two tabs that split the items
 * into voice items (item type 4) and all other items. Proc runs whichever step m_mainFunc points
 * to, so the scene advances as a chain of steps: texture loading, building the view, fade-in, then
 * the main loop. Button presses in onButton either swap tab or page and go through a five-call
 * wait in moveButtons, or fade out and leave through change. Every shown slot is filled by
 * setButtonData from the active list, and the page count and current page it uses are shared with
 * setCursor and setPageText.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

namespace MilaLia
{
    public class SceneGachaContentList : Scene
    {
        /// <summary>
        /// Slots per page; every paging calculation below divides or multiplies by this.
        /// </summary>
        private const int BUTTON_COUNT = 6;		// ボタンの数
        private PrileLin.NALayOut m_layout;
        private GachaInfo m_gachaInfo;
        /// <summary>
        /// Selects which list setButtonData reads: Voice uses m_voicelist, Special uses
        /// m_specialList.
        /// </summary>
        private enum emViewType : int
        {
            Voice = 0,
            Special,
            Num,
        }
        private PrileLin.NAButton m_leftCursor;
        private PrileLin.NAButton m_rightCursor;
        /// <summary>
        /// Value of the last pressed button; change reads it after the fade-out to decide where to
        /// go.
        /// </summary>
        private int m_id = -1;
        int m_pageNum;
        int m_currentPage;
        GameObject m_parent;
        int m_buttonDataNum;
        List<PrileLin.NAButton> m_buttons;
        List<PrileLin.NAButton> m_sp_buttons;
        /// <summary>
        /// Each of these ID arrays has six entries, matching BUTTON_COUNT, and slot j in every
        /// array belongs to the same on-screen row.
        /// </summary>
        readonly int[] m_buttonsID = { 5, 7, 9, 11, 13, 15 };
        readonly int[] m_sp_buttonsID = { 6, 8, 10, 12, 14, 16 };
        List<PrileLin.NAMesh> m_thumbnails;
        readonly int[] m_thumbnailsID = { 17, 18, 19, 20, 21, 22 };
        List<PrileLin.NAMesh> m_textBoxs;
        readonly int[] m_textBoxsID = { 24, 25, 26, 27, 28, 29 };
        List<PrileLin.NATextMesh> m_textMeshs;
        PrileLin.NATextMesh m_titleTextMesh;
        int m_waitCount;
        PrileLin.NATextMesh m_pageTextMesh;
        emViewType m_viewType;
        List<GachaItemList> m_voicelist;
        List<GachaItemList> m_specialList;
        PrileLin.NAFileMng m_fileManager;
        /// <summary>
        /// Maps a position in m_voicelist to the index of its texture in m_fileManager;
        /// m_fileSpindexList does the same for m_specialList.
        /// </summary>
        List<int> m_fileVoiceindexList;
        List<int> m_fileSpindexList;

#region GACHA_LIST

        public SceneGachaContentList(SceneMng scene, GachaInfo info)
        {
            this.m_scene = scene;
            m_gachaInfo = info;
            m_buttons = new List<PrileLin.NAButton>();
            m_sp_buttons = new List<PrileLin.NAButton>();
            m_thumbnails = new List<PrileLin.NAMesh>();
            m_textBoxs = new List<PrileLin.NAMesh>();
            m_textMeshs = new List<PrileLin.NATextMesh>();
            m_fileVoiceindexList = new List<int>();
            m_fileSpindexList = new List<int>();
            m_viewType = emViewType.Voice;
        }

        public override void Load(byte count)
        {
            // Only load step 0 does work: it reads the layout and hooks onButton as the callback
            // for its buttons.
            switch (count)
            {
                case 0: //リソースを読み込み
                    m_layout = new PrileLin.NALayOut();
                    m_layout.FileLoad("ui/gacha/gacha_subject", new PrileLin.NAButtonFunc(onButton), false);
                    break;
                default:
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            // Reports done once the layout file has finished loading.
            return m_layout.FileWait();
        }

        public override void Init()
        {
            // Every list button, thumbnail and text box is later parented to this object, so a
            // single SetActiveRecursively call shows or hides the whole list.
            m_parent = new GameObject();
            m_parent.name = "parent";
            m_parent.layer = 15;
            Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
            m_voicelist = new List<GachaItemList>();
            m_specialList = new List<GachaItemList>();

            m_fileManager = new PrileLin.NAFileMng();
            var i = 0;
            // Each item's image is added to the file manager in master order, so the counter i
            // equals that file's index. Example: item types 4, 1, 4 give voice items 0 and 2 with
            // indexes [0, 2], and special item 1 with index [1].
            for (var j = 0; j < gachaMst[m_gachaInfo.id].itemlist.Count; j++)
            {
                m_fileManager.Add("Texture/sam/" + gachaMst[m_gachaInfo.id].itemlist[j].itemImage);
                if (gachaMst[m_gachaInfo.id].itemlist[j].itemType == 4)
                {
                    m_voicelist.Add(gachaMst[m_gachaInfo.id].itemlist[j]);
                    m_fileVoiceindexList.Add(i);
                }
                else
                {
                    m_specialList.Add(gachaMst[m_gachaInfo.id].itemlist[j]);
                    m_fileSpindexList.Add(i);
                }
                i++;
            }

            // By default the voice tab (button 31) starts selected; this also covers the case
            // where both lists have items, or neither does.
            m_viewType = emViewType.Voice;
            m_layout.GetButton(31).SetValid(true);
            m_layout.GetButton(31).ButtonType(1);
            m_layout.GetButton(31).AnimLock(true);

            if (m_fileVoiceindexList.Count > 0 && m_fileSpindexList.Count <= 0)
            {
                m_viewType = emViewType.Voice;
                m_layout.GetButton(32).SetValid(true);
                m_layout.GetButton(32).ButtonType(2);
                m_layout.GetButton(31).SetValid(true);
                m_layout.GetButton(31).ButtonType(1);
                m_layout.GetButton(31).AnimLock(true);
            }
            else if (m_fileVoiceindexList.Count <= 0 && m_fileSpindexList.Count > 0)
            {
                m_viewType = emViewType.Special;
                m_layout.GetButton(31).SetValid(true);
                m_layout.GetButton(31).ButtonType(2);
                m_layout.GetButton(32).SetValid(true);
                m_layout.GetButton(32).ButtonType(1);
                m_layout.GetButton(32).AnimLock(true);
            }
            
            // Textures load in the background; changeTextureLoadWait polls until they are ready
            // before building the view.
            m_fileManager.LoadStart(false, 0);
            m_mainFunc = changeTextureLoadWait;

        }


        public override void Release()
        {
            // Each reference is nulled after it is released, so a second call skips what is
            // already gone.
            if (m_layout != null)
            {
                m_layout.Release();
                m_layout = null;
            }
            if (m_parent != null)
            {
                MonoBehaviour.Destroy(m_parent);
                m_parent = null;
            }

            if( m_pageTextMesh != null )
            {
                m_pageTextMesh.Release();
                m_pageTextMesh = null;
            }
            if (m_titleTextMesh != null)
            {
                m_titleTextMesh.Release();
                m_titleTextMesh = null;
            }
            // The text meshes are released one by one before their list is cleared further down.
            for (int i = 0; i < m_textMeshs.Count; i++)
            {
                m_textMeshs[i].Release();
                m_textMeshs[i] = null;
            }
            if (m_fileManager != null)
            {
                m_fileManager.Release();
                m_fileManager = null;
            }
            if (m_buttons != null)
            {
                m_buttons.Clear();
                m_buttons = null;
            }
            if (m_sp_buttons != null)
            {
                m_sp_buttons.Clear();
                m_sp_buttons = null;
            }
            if (m_thumbnails != null)
            {
                m_thumbnails.Clear();
                m_thumbnails = null;
            }
            if (m_textBoxs != null)
            {
                m_textBoxs.Clear();
                m_textBoxs = null;
            }
            if (m_textMeshs != null)
            {
                m_textMeshs.Clear();
                m_textMeshs = null;
            }
            if (m_voicelist != null)
            {
                m_voicelist.Clear();
                m_voicelist = null;
            }
            if (m_specialList != null)
            {
                m_specialList.Clear();
                m_specialList = null;
            }
            if (m_fileVoiceindexList != null)
            {
                m_fileVoiceindexList.Clear();
                m_fileVoiceindexList = null;
            }
            if (m_fileSpindexList != null)
            {
                m_fileSpindexList.Clear();
                m_fileSpindexList = null;
            }
        }

        public override void Proc()
        {
            // With m_mainFunc null, the scene does nothing each frame; change leaves it that way
            // after a transition.
            if (m_mainFunc != null)
            {
                m_mainFunc();
            }
        }
        private void FadeIn()
        {
            m_fade.FadeIn(0, true);
            m_mainFunc = FadeInWait;
        }
        private void FadeInWait()
        {
            // Switches to the main loop once the fade object's EndFlg returns false.
            if (m_fade.EndFlg() == false)
            {
                m_mainFunc = Updata;
            }
        }
        //メイン
        private void Updata()
        {
            // Only this step drives the layout, which is where button input reaches onButton.
            if (m_layout != null)
            {
                m_layout.Proc();
            }
        }
        private void FadeOut()
        {
            m_fade.FadeOut(0);
            m_mainFunc = FadeOutWait;
        }
        private void FadeOutWait()
        {
            // Once EndFlg returns false, control passes to change, which acts on m_id.
            if (m_fade.EndFlg() == false)
            {
                m_mainFunc = change;
            }
        }
        private void change()
        {
            //画面遷移先を決定するチェック
            switch (m_id)
            {
                // The back button (30) returns to the gacha scene for the same gacha.
                case 30:
                    m_scene.ChangeScene(new SceneGacha(m_scene,m_gachaInfo));
                    break;
                case 31:
                    m_viewType = emViewType.Voice;
                    break;
                case 32:
                    m_viewType = emViewType.Special;
                    break;
            }
            // No further step runs after this.
            m_mainFunc = null;
        }

        // 画面へのデータ設定
        void setViewData()
        {
            // The title mesh is created only once and reused on later calls.
            if (m_titleTextMesh == null)
            {
                m_titleTextMesh = new PrileLin.NATextMesh();
                m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(2), PrileLin.NATextMesh.AnchorType.LEFT_UP, true);
                m_titleTextMesh.Anchor(0);
                m_titleTextMesh.FontSize(15);
            }
            m_titleTextMesh.Draw("内容");

            // Both arrows start hidden; setCursor decides later which ones to show.
            m_leftCursor = m_layout.GetButton(3);
            m_rightCursor = m_layout.GetButton(4);
            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);

            // Both the voice and the special button sets come from the layout and start hidden;
            // setButtonData shows the set for the current tab.
            for (int i = 0; i < m_buttonsID.Length; i++)
            {
                m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
                m_buttons[i].Parent(m_parent);
                m_buttons[i].Visible(false);
            }
            for (int i = 0; i < m_sp_buttonsID.Length; i++)
            {
                m_sp_buttons.Add(m_layout.GetButton(m_sp_buttonsID[i]));
                m_sp_buttons[i].Parent(m_parent);
                m_sp_buttons[i].Visible(false);
            }
            for (int i = 0; i < m_thumbnailsID.Length; i++)
            {
                m_thumbnails.Add(m_layout.GetMesh(m_thumbnailsID[i]));
                m_thumbnails[i].Parent(m_parent);
                m_thumbnails[i].Visible(false);
            }
            // Each text box gets its own text mesh, centred on it, and slot j of m_textMeshs
            // belongs to row j.
            for (int i = 0; i < m_textBoxsID.Length; i++)
            {
                m_textBoxs.Add(m_layout.GetMesh(m_textBoxsID[i]));
                m_textBoxs[i].Parent(m_parent);
                m_textBoxs[i].Visible(false);
                var v = new PrileLin.NATextMesh();
                v.SetPositionToNAMesh(m_textBoxs[i], PrileLin.NATextMesh.AnchorType.CENTER_MID, false);
                m_textMeshs.Add(v);
                m_textMeshs[i].Visible(false);
            }

        }

        /// <summary>
        ///	ボタンが押されたときのコールバック.
        /// </summary>
        /// <param name="button">押されたボタン</param>
        private void onButton(PrileLin.NAButton button)
        {
            m_id = button.GetVarInt();
            // The back button plays a different sound effect from all other buttons.
            if (m_id == 30)
            {
                PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
            }
            else
            {
                PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
            }

            // Voice tab: marks 31 selected and 32 unselected, then jumps back to page 0.
            // m_viewType must be set before setButtonData, because that method reads it to choose
            // the list.
            if (m_id == 31)
            {
                m_layout.GetButton(31).SetValid(true);
                m_layout.GetButton(31).ButtonType(1);
                m_layout.GetButton(31).AnimLock(true);
                m_layout.GetButton(32).SetValid(false);
                m_layout.GetButton(32).ButtonType(0);
                m_layout.GetButton(32).AnimLock(false);
                m_currentPage = 0;
                // The list is hidden while its contents change and shown again by moveButtons.
                m_parent.SetActiveRecursively(false);
                m_viewType = emViewType.Voice;
                setButtonData(m_currentPage * BUTTON_COUNT);
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
                m_mainFunc = moveButtons;
            }
            else if (m_id == 32)
            {
                m_layout.GetButton(32).SetValid(true);
                m_layout.GetButton(32).ButtonType(1);
                m_layout.GetButton(32).AnimLock(true);
                m_layout.GetButton(31).SetValid(false);
                m_layout.GetButton(31).ButtonType(0);
                m_layout.GetButton(31).AnimLock(false);
                m_currentPage = 0;
                m_parent.SetActiveRecursively(false);
                m_viewType = emViewType.Special;
                setButtonData(m_currentPage * BUTTON_COUNT);
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
                m_mainFunc = moveButtons;
            }
            else if (m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt())
            {
                m_mainFunc = FadeOut;
            }
            else
            {
                // The arrows only move one page at a time, and setCursor hides the arrow that
                // would step past the first or last page.
                if (m_id == m_leftCursor.GetVarInt())
                {
                    m_currentPage--;
                }
                else
                {
                    m_currentPage++;
                }
                m_parent.SetActiveRecursively(false);
                setButtonData(m_currentPage * BUTTON_COUNT);
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
                m_mainFunc = moveButtons;
            }

        }

        private void moveButtons()
        {
            // Waits five calls with the list hidden, then shows it again and refreshes the arrows
            // and page text. m_layout.Proc is not called during this wait.
            m_waitCount++;
            if (m_waitCount >= 5)
            {
                m_waitCount = 0;
                m_parent.SetActiveRecursively(true);
                m_mainFunc = Updata;
                setCursor();
                setPageText();

            }
        }

        /// <summary>
        ///	矢印の表示非表示設定.
        /// </summary>
        private void setCursor()
        {
            // With zero or one page no arrow shows. The last page shows only the left arrow, and
            // page 0 shows only the right one; the left arrow is already hidden by every caller.
            // Example: 3 pages with current page 1 shows both.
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
        }

        /// <summary>
        /// startIndex is the index of the first item on the current page; callers pass
        /// m_currentPage * BUTTON_COUNT.
        /// </summary>
        private void setButtonData(int startIndex)
        {
            List<GachaItemList> viewList = null;
            // The voice set and its index map are the defaults, and are replaced only for the
            // special tab.
            List<PrileLin.NAButton> button = m_buttons;
            List<int> index = m_fileVoiceindexList;
            if (m_viewType == emViewType.Voice)
            {
                viewList = m_voicelist;
            }
            else
            {
                viewList = m_specialList;
                button = m_sp_buttons;
                index = m_fileSpindexList;
            }

            // Both button sets are hidden, so switching tabs never leaves the other tab's buttons
            // on screen.
            foreach (var bt in m_buttons)
            {
                bt.Visible(false);
            }
            foreach (var bt in m_sp_buttons)
            {
                bt.Visible(false);
            }
            if (null != viewList)
            {
                m_buttonDataNum = viewList.Count;
                // The page count is the item count divided by six and rounded up. Example: 13
                // items give 13 / 6 = 2, remainder 1, so 3 pages.
                m_pageNum = m_buttonDataNum / BUTTON_COUNT;
                m_pageNum = ((m_buttonDataNum % BUTTON_COUNT) > 0) ? m_pageNum + 1 : m_pageNum;

                for (int j = 0; j < button.Count; j++)
                {
                    // Thumbnails and text meshes are shared by both tabs, so every slot is cleared
                    // before it is refilled.
                    m_thumbnails[j].Visible(false);
                    m_textMeshs[j].Visible(false);

                    // Only slots that still have an item on this page are shown. Example: 13 items
                    // on page 2 leave 13 - 12 = 1, so only slot 0 shows.
                    if (j < m_buttonDataNum - (m_currentPage * BUTTON_COUNT))
                    {
                        button[j].Visible(true);
                        m_thumbnails[j].Visible(true);
                        m_textMeshs[j].Visible(true);
                        button[j].SetValid(true);
                        if (viewList.Count > (j + startIndex))
                        {
                            m_textMeshs[j].FontSize((float)9.5);
                            m_textMeshs[j].Draw(viewList[j + startIndex].caption);

                            //テクスチャの先読みして表示
                            int fileid = index[j + startIndex];
                            m_fileManager.SetSelect(fileid);
                            Material mat = null;
                            mat = m_fileManager.GetMaterial();
                            if (mat != null)
                            {
                                m_thumbnails[j].ChangeMaterial(mat);
                            }

                        }

                    }
                }

            }
        }

        private void changeTextureLoadWait()
        {
            // The file manager has to be advanced every call until EndFlg reports that loading is
            // finished.
            m_fileManager.Proc();
            if (m_fileManager.EndFlg())
            {
                // setViewData must run first, because it fills the button, thumbnail and text
                // lists that setButtonData indexes.
                setViewData();
                setButtonData(0);

                // This gives the same rounded-up page count that setButtonData has just stored.
                m_pageNum = m_buttonDataNum / BUTTON_COUNT;
                m_pageNum = ((m_buttonDataNum % BUTTON_COUNT) > 0) ? m_pageNum + 1 : m_pageNum;
                m_currentPage = 0;
                setCursor();
                setPageText();
                // Only now does the scene fade in, so the first page is already drawn when it
                // appears.
                m_mainFunc = FadeIn;
            }
        }

        // ページめくり表示
        void setPageText()
        {
            // The page indicator mesh is created once, centred on layout mesh 23.
            if (m_pageTextMesh == null)
            {
                m_pageTextMesh = new PrileLin.NATextMesh();
                m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(23), PrileLin.NATextMesh.AnchorType.CENTER_MID, false);
            }
            PrileLin.UIUtil.SetPageText(m_pageTextMesh, m_currentPage, m_pageNum);
        }
#endregion

    }
}
