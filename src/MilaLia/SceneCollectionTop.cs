/*
 * Shows the collection top screen: a paged grid of six buttons per page, one per character master
 * entry, with left and right cursors and new markers for indices still in the saved top set. Init
 * builds the layout pieces and queues each character's collection texture. If a campaign refresh
 * is flagged, it first sends a user CampaignInfo request and waits for the result. Proc runs the
 * state in m_mainFunc: wait for communication or textures, fade in, then process layout input. A
 * press either turns the page after a short pause, or fades out and opens SceneCollectionBase for
 * the chosen character. Slots, their icons and the cursor markers are parented to m_parent so
 * paging can deactivate them together.
 */
using System.Collections.Generic;
using UnityEngine;
using PrileLin;

namespace MilaLia
{
    /// <summary>
    /// ギャラリー画面
    /// </summary>
    public class SceneCollectionTop : Scene
    {
        /// <summary>
        /// Number of buttons per page: slot i on page p maps to character index p * 6 + i.
        /// </summary>
        private const int BUTTON_COUNT = 6;

        private NAButton m_leftCursor;
        private NAButton m_rightCursor;
        private NALayOut m_layout;
        private List<NAButton> m_buttons;
        private List<NAMesh> m_newIcons;

        /// <summary>
        /// Layout button ids 5 to 10 and mesh ids 11 to 16 for the six slots, listed in slot order.
        /// change() relies on the button id minus 5 being the slot.
        /// </summary>
        private readonly int[] m_buttonsID;
        private readonly int[] m_newIconsID;

        /// <summary>
        /// Var int of the last pressed button: 2 is back, 5 to 10 are slots, and the cursors carry
        /// their own ids.
        /// </summary>
        private int m_id = -1;

        private NATextMesh m_pageTextMesh;

        /// <summary>
        /// Page count, computed in setViewData by rounding characters / 6 up. It stays 0 until the
        /// textures have loaded.
        /// </summary>
        private int m_pageNum;
        /// <summary>
        /// Zero-based current page. It starts as the constructor's page and is reset to 0 in
        /// setViewData if it lies past the last page.
        /// </summary>
        private int m_currentPage;

        private NATextMesh m_titleTextMesh;

        /// <summary>
        /// Holds one collection texture per character in master order, so a select index here
        /// equals a character index.
        /// </summary>
        private NAFileMng m_charaIcons;

        private NAMesh m_leftNewIcon;
        private NAMesh m_rightNewIcon;

        /// <summary>
        /// Counts the frames moveButtons waits before showing the new page.
        /// </summary>
        private int m_waitCount;

        /// <summary>
        /// Root object for the slots and cursor markers, so paging can deactivate them all at once;
        /// it is destroyed in Release.
        /// </summary>
        private GameObject m_parent;

        //データ数
        private int m_buttonDataNum;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scene">SceneMng</param>
        public SceneCollectionTop(SceneMng scene, int page)
        {
            m_scene = scene;
            // This is the page SceneCollectionBase hands back, so returning from a character keeps
            // the same page.
            m_currentPage = page;
            m_buttonsID = new int[] { 5, 6, 7, 8, 9, 10 };
            m_newIconsID = new int[] { 11, 12, 13, 14, 15, 16 };
        }

        /// <summary>
        /// ロード関数
        /// </summary>
        /// <param name="count">０から順番に</param>
        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    this.m_layout = new NALayOut();
                    this.m_layout.FileLoad("ui/collection/collection_top", OnButton, false);

                    break;
            }
        }

        /// <summary>
        /// ロード処理待ち
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override bool IsDone(byte count)
        {
            return this.m_layout.FileWait();
        }

        /// <summary>
        /// 描画の初期化
        /// </summary>
        public override void Init()
        {
            // シーン全体を管理するGameObject
            m_parent = new GameObject();
            m_parent.name = "SceneCollectionTop::Parent";
            m_parent.layer = 15;

            m_leftCursor = m_layout.GetButton(3);
            m_rightCursor = m_layout.GetButton(4);

            m_leftNewIcon = m_layout.GetMesh(19);
            m_leftNewIcon.Parent(m_parent);

            m_rightNewIcon = m_layout.GetMesh(20);
            m_rightNewIcon.Parent(m_parent);

            // The cursors and their markers start hidden; setCursor shows them once the page count
            // is known.
            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);
            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);

            setLayoutInstance();
            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            this.m_pageNum = 0;
            this.m_waitCount = 0;
            m_charaIcons = new NAFileMng();
            // Textures are queued in master order. Here the first six buttons become visible;
            // setButtonData later sets the visible slots for the current page.
            for (int n = 0; n < charas.Count; n++)
            {
                m_charaIcons.Add("Texture/collection/" + charas[n].collectionimg);
                if (n < this.m_buttons.Count)
                {
                    this.m_buttons[n].Visible(true);
                }
            }
            m_charaIcons.LoadStart(false, 0);

            m_titleTextMesh = new NATextMesh();
            m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(18), NATextMesh.AnchorType.LEFT_UP, true);
            m_titleTextMesh.FontSize(18f);
            m_titleTextMesh.Draw("コレクション");
            CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM008);

            // キャンペーン情報取得後の遷移なら
            if (NAUtil.getShowCampaign())
            {
                // When the campaign flag is set, the CampaignInfo result is awaited before the
                // textures; otherwise the screen goes straight to waiting for textures.
                DataBase.Inst().User().Command(BaseRequest.emCommand.CampaignInfo);
                DataBase.Inst().Access(DataBase.Type.User, true);
                this.m_mainFunc = waitCommunicate;
            }
            else
            {
                this.m_mainFunc = waitCharaTextureLoad;
            }
        }

        /// <summary>
        /// 描画の開放
        /// </summary>
        public override void Release()
        {
            // Each owned resource is released and set to null. The button and icon lists are
            // cleared but kept.
            if (this.m_layout != null)
            {
                this.m_layout.Release();
                this.m_layout = null;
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
            if (m_charaIcons != null)
            {
                m_charaIcons.Release();
                m_charaIcons = null;
            }
            if (m_parent != null)
            {
                GameObject.Destroy(m_parent);
                m_parent = null;
            }
            m_buttons.Clear();
            m_newIcons.Clear();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Proc()
        {
            if (this.m_mainFunc != null)
            {
                this.m_mainFunc();
            }
        }

        private void waitCommunicate()
        {
            // On success the campaign flag is cleared, so the request is not sent again on the
            // next visit. On error an OK dialog is shown, and the screen still continues once the
            // dialog is closed.
            if (DataBase.Inst().IsDone(true))
            {
                if (DataBase.Inst().ErrorCode() == 0)
                {
                    NAUtil.setShowCampaign(false);

                    m_mainFunc = waitCharaTextureLoad;
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = errorDialogWait;
                }
            }
        }
        
        private void errorDialogWait()
        {
            // Pumps the dialog every frame; only a Yes result closes it and resumes with texture
            // loading.
            CommonDialog.Inst().Proc();
            PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

            if (result != PrileLin.DialogBase.emResult.None)
            {
                if (result == PrileLin.DialogBase.emResult.Yes)
                {
                    PrileLin.CommonDialog.Inst().Close();
                    m_mainFunc = waitCharaTextureLoad;
                }
            }
        }
                
        /// <summary>
        /// フェードイン開始
        /// </summary>
        private void FadeIn()
        {
            m_fade.FadeIn(0, true);
            this.m_mainFunc = this.FadeInWait;
        }

        /// <summary>
        /// フェードイン待ち
        /// </summary>
        private void FadeInWait()
        {
            if (!this.m_fade.EndFlg())
            {
                // This state repeats until EndFlg returns false, then hands control to Update.
                this.m_mainFunc = this.Update;
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            if (m_layout != null)
            {
                this.m_layout.Proc();
            }
        }

        /// <summary>
        /// フェードアウト開始
        /// </summary>
        private void FadeOut()
        {
            this.m_fade.FadeOut(0);
            this.m_mainFunc = this.FadeOutWait;
        }

        /// <summary>
        /// フェードアウト待ち
        /// </summary>
        private void FadeOutWait()
        {
            if (!this.m_fade.EndFlg())
            {
                this.m_mainFunc = this.change;
            }
        }

        /// <summary>
        /// シーン変更
        /// </summary>
        private void change()
        {
            // Turns the slot button id into a character index on the current page. For example,
            // button 7 on page 1 gives 2 + 1 * 6 = 8. Back and any other id go to the menu top,
            // and the state chain then stops.
            switch (m_id)
            {
                // 戻る
                case 2:
                    this.m_scene.ChangeScene(new SceneMenuTop(this.m_scene));
                    break;
                case 5:
                    changeScene(0 + m_currentPage * BUTTON_COUNT);
                    break;
                case 6:
                    changeScene(1 + m_currentPage * BUTTON_COUNT);
                    break;
                case 7:
                    changeScene(2 + m_currentPage * BUTTON_COUNT);
                    break;
                case 8:
                    changeScene(3 + m_currentPage * BUTTON_COUNT);
                    break;
                case 9:
                    changeScene(4 + m_currentPage * BUTTON_COUNT);
                    break;
                case 10:
                    changeScene(5 + m_currentPage * BUTTON_COUNT);
                    break;
                default:
                    this.m_scene.ChangeScene(new SceneMenuTop(this.m_scene));
                    break;
            }
            this.m_mainFunc = null;
        }

        /// <summary>
        /// ボタンが押された時のコールバック
        /// </summary>
        /// <param name="button"></param>
        private void OnButton(NAButton button)
        {
            // The back button gets its own sound, and every other press plays the default one.
            this.m_id = button.GetVarInt();
            if (m_id == 2)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
            }
            else
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
            }

            // 戻るボタンか次ボタンか
            if ((m_id != m_leftCursor.GetVarInt()) && (m_id != m_rightCursor.GetVarInt()))
            {
                // Any button other than the two cursors fades out, and change() then picks the
                // target scene.
                m_mainFunc = FadeOut;
            }
                
            else
            {
                // 左か右か
                if (m_id == m_leftCursor.GetVarInt())
                {
                    // A cursor press changes the page directly; setCursor only shows a cursor when
                    // there is a page in that direction.
                    this.m_currentPage--;
                }
                else
                {
                    this.m_currentPage++;
                }

                // The slots are deactivated and refilled for the new page, and both cursors are
                // hidden. moveButtons then waits five frames before reactivating the slots and
                // updating the cursors and page text.
                this.m_parent.SetActiveRecursively(false);
                setButtonNum();
                setButtonData(this.m_currentPage);

                this.m_leftCursor.Visible(false);
                this.m_rightCursor.Visible(false);
                this.m_mainFunc = this.moveButtons;
            }
        }

        /// <summary>
        /// 引数ボタンの初期化
        /// </summary>
        private void setLayoutInstance()
        {
            // Builds both lists in the same slot order, so m_buttons[i] and m_newIcons[i] belong
            // to the same slot; all of them start hidden under m_parent.
            this.m_buttons = new List<NAButton>();
            this.m_newIcons = new List<NAMesh>();

            for (int n = 0; n < m_buttonsID.Length; n++)
            {
                this.m_buttons.Add(this.m_layout.GetButton(this.m_buttonsID[n]));
                this.m_buttons[n].Visible(false);
                this.m_buttons[n].Parent(this.m_parent);
            }
            for (int n = 0; n < m_newIconsID.Length; n++)
            {
                this.m_newIcons.Add(this.m_layout.GetMesh(this.m_newIconsID[n]));
                this.m_newIcons[n].Visible(false);
                this.m_newIcons[n].Parent(this.m_parent);
            }
        }

        /// <summary>
        /// Removes the chosen index from the saved top set, which clears its new marker, and saves.
        /// It then opens the character's screen on the Story tab, passing the current page to
        /// return to.
        /// </summary>
        private void changeScene(int index)
        {
            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            NADebug.Log("change_index:" + index);
            if (NAFileSave.Inst().Menu().top.ContainsKey(index))
            {
				NAFileSave.Inst().Menu().top.Remove(index);
            }
            NAFileSave.Inst().FileSave(NAFileSave.Type.Top);
            m_scene.ChangeScene(new SceneCollectionBase(this.m_scene, CollectionMenu.emMenuType.Story, this.m_currentPage, charas[index].id,false));
        }

        /// <summary>
        /// Each frame advances texture loading. Once loading is done, the first page is drawn and
        /// the fade in starts.
        /// </summary>
        private void waitCharaTextureLoad()
        {
            m_charaIcons.Proc();
            if (m_charaIcons.EndFlg())
            {
                setViewData();
                m_mainFunc = FadeIn;
            }
        }
        private void moveButtons()
        {
            // Five Proc calls pass before the new page is activated.
            m_waitCount++;
            if (m_waitCount >= 5)
            {
                m_waitCount = 0;
                this.m_parent.SetActiveRecursively(true);
                this.m_mainFunc = this.Update;
                setCursor();
                setPageText();
            }
        }

        /// <summary>
        /// カーソルを設定する
        /// </summary>
        private void setCursor()
        {
            // With one page or none, both cursors are hidden. The last page shows only the left
            // cursor, the first page only the right, and middle pages both. For example, 14
            // characters make 3 pages: page 0 shows right, page 1 both, and page 2 left.
            if (this.m_pageNum <= 1)
            {
                this.m_leftCursor.Visible(false);
                this.m_rightCursor.Visible(false);
            }
            else if (this.m_currentPage == this.m_pageNum - 1)
            {
                this.m_leftCursor.Visible(true);
            }
            else if (this.m_currentPage == 0 && this.m_pageNum >= 1)
            {
                this.m_rightCursor.Visible(true);
            }
            else
            {
                this.m_leftCursor.Visible(true);
                this.m_rightCursor.Visible(true);
            }

            checkCursorNewIcon();
        }
        private void checkCursorNewIcon()
        {
            // A cursor marker shows when some index still in the saved top set lies on an earlier
            // page (left) or a later page (right), and only if that cursor is visible. For
            // example, page 1 covers indices 6 to 11, so a saved index 3 lights the left marker
            // and 12 the right.
            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);

            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            bool left = false;
            bool right = false;
            for (int i = 0; i < charas.Count; i++)
            {
				if (NAFileSave.Inst().Menu().top.ContainsKey(i))
                {
                     if (i >= (m_currentPage * BUTTON_COUNT + BUTTON_COUNT))
                        right = true;
                     if (i < (m_currentPage * BUTTON_COUNT))
                        left = true;
                }
            }
            if (left && m_leftCursor.Visible())
                m_leftNewIcon.Visible(true);
            if (right && m_rightCursor.Visible())
                m_rightNewIcon.Visible(true);
        }
        /// <summary>
        /// ページの文字を設定する
        /// </summary>
        private void setPageText()
        {
            // The page text mesh is created once over mesh 17 and redrawn on later calls with the
            // current page and the page count.
            if (this.m_pageTextMesh == null)
            {
                this.m_pageTextMesh = new NATextMesh();
                m_pageTextMesh.SetPositionToNAMesh(this.m_layout.GetMesh(17), NATextMesh.AnchorType.CENTER_MID, false);
            }
            UIUtil.SetPageText(this.m_pageTextMesh, this.m_currentPage, this.m_pageNum);
        }

        /// <summary>
        /// 最初の描画を初期化する
        /// </summary>
        private void setViewData()
        {
            setButtonNum();

            // The page count rounds up: 14 characters give 14 / 6 = 2, plus 1 for the remainder of
            // 2, so 3 pages, while 12 characters give exactly 2.
            this.m_pageNum = this.m_buttonDataNum / BUTTON_COUNT;
            this.m_pageNum = (this.m_buttonDataNum % BUTTON_COUNT) > 0 ? this.m_pageNum + 1 : this.m_pageNum;

            // A stored page past the last one falls back to page 0. With no characters, pageNum is
            // 0, so any stored page resets to 0.
            if (this.m_currentPage > this.m_pageNum - 1)
            {
                this.m_currentPage = 0;
            }

            setButtonData(this.m_currentPage);
            setCursor();
            setPageText();
        }

        private void setButtonNum()
        {
            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            this.m_buttonDataNum = charas.Count;
        }

        /// <summary>
        /// 各種ボタンを表示/非表示を設定する
        /// </summary>
        /// <param name="startIndex"></param>
        private void setButtonData(int startIndex)
        {
            // Slot i is shown while i is below the number of characters left from this page's
            // start. It then takes the texture of character startIndex * 6 + i and lights its new
            // icon if that index is in the saved top set. For example, 14 characters on page 2
            // leave 14 - 12 = 2, so slots 0 and 1 show characters 12 and 13.
            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            for (int i = 0; i < this.m_buttons.Count; i++)
            {
                this.m_buttons[i].Visible(false);
                this.m_newIcons[i].Visible(false);
                if (i < (this.m_buttonDataNum - (this.m_currentPage * BUTTON_COUNT)))
                {
                    this.m_buttons[i].Visible(true);

                    if (charas.Count > (i + (startIndex * BUTTON_COUNT)))
                    {
                        m_charaIcons.SetSelect((i + startIndex * BUTTON_COUNT));
                        Material material = m_charaIcons.GetMaterial();
                        // If no material is returned, the button keeps the material it already
                        // had.
                        if (material != null)
                        {
                            this.m_buttons[i].ChangeMaterial(material);
                        }
						if (NAFileSave.Inst().Menu().top.ContainsKey(i + startIndex * BUTTON_COUNT))
                         {
                            m_newIcons[i].Visible(true);
                         }
                    }
                }
            }
        }
    }
}
