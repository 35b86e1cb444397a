/*
 * Lists one character's CD entries from the master data as a paged grid of six buttons, with
 * thumbnails, text, NEW marks and left/right page cursors, and opens the voice scene or its
 * download scene for the chosen entry. Owned entries show a caption and thumbnail; unowned ones
 * show their condition text. Init gathers the layout parts and queues the owned thumbnails, then
 * setViewData fills the page once they have loaded. Proc runs a phase machine: Update while
 * browsing, MoveButtons after a page turn, and FadeOut, FadeOutWait and Change after an entry is
 * picked. Seen entries are stored per character in the save data's sp table, keyed by master list
 * position, and this hides their NEW marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MilaLia
{
    public class CollectionSp : CollectionBase
    {
        /// <summary>
        /// Buttons per page; page p covers master list positions p*6 to p*6+5.
        /// </summary>
        const int BUTTON_MAX = 6;
        /// <summary>
        /// Size of one button image cell; BUTTON_W is also the X of the cells set up in Init.
        /// </summary>
        const float BUTTON_W = 338;
        const float BUTTON_H = 152;

        PrileLin.NAButton m_leftCursor;
        PrileLin.NAButton m_rightCursor;

        PrileLin.NAMesh m_leftNewIcon;
        PrileLin.NAMesh m_rightNewIcon;

        /// <summary>
        /// Not used for paging here; it is only passed on to the scene opened by changeScene.
        /// </summary>
        int m_menuPageNum;

        public CollectionSp(SceneMng scene,PrileLin.NALayOut layout, int characterID,bool is_back,int menuPageNum)
        {
            m_scene = scene;
            m_layout = layout;
            m_characterID = characterID;

            m_menuPageNum = menuPageNum;

            // Coming back from the voice scenes restores the page that changeScene stored in
            // GameState.COLLECTION_PAGE; otherwise browsing starts at page 0.
            if (is_back == true)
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
            // The grid parts and the NEW marks are parented here, so a page turn can hide and show
            // them together with SetActiveRecursively.
            m_parent = new GameObject();
            m_parent.name = "parent";
            m_parent.layer = 15;

            m_waitCount = 0;

            //オブジェクトを取得
            for (int i = 0; i < m_buttonsID.Length; i++)
            {
                // Everything starts hidden, and setButtonData decides what each slot shows. The
                // four lists are indexed by the same slot number, so each needs at least as many
                // entries as m_buttons.
                m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
                m_buttons[i].Parent(m_parent);
                m_buttons[i].Visible(false);
            }

            for (int i = 0; i < m_thumbnailsID.Length; i++)
            {
                m_thumbnails.Add(m_layout.GetMesh(m_thumbnailsID[i]));
                m_thumbnails[i].Parent(m_parent);
                m_thumbnails[i].Visible(false);
            }

            for (int i = 0; i < m_newIconsID.Length; i++)
            {
                m_newIcons.Add(m_layout.GetMesh(m_newIconsID[i]));
                m_newIcons[i].Parent(m_parent);
                m_newIcons[i].Visible(false);
            }

            for (int i = 0; i < m_textBoxsID.Length; i++)
            {
                m_textBoxs.Add(m_layout.GetMesh(m_textBoxsID[i]));
                m_textBoxs[i].Parent(m_parent);
                m_textBoxs[i].Visible(false);

                // Each text box gets a text mesh centred on it, and slot i's text is drawn into
                // m_textMeshs[i].
                PrileLin.NATextMesh textMesh = new PrileLin.NATextMesh();
                textMesh.SetPositionToNAMesh(m_textBoxs[i], PrileLin.NATextMesh.AnchorType.CENTER_MID, false);
                m_textMeshs.Add(textMesh);
                m_textMeshs[i].Visible(false);
            }

            //ボタン向けのX座標を初期化する
            Rect buttonSPRect = new Rect(BUTTON_W, 456, BUTTON_W, BUTTON_H);
            Rect buttonSPROver = new Rect(BUTTON_W, 608, BUTTON_W, BUTTON_H);
            Rect buttonSPInvalidRect = new Rect(BUTTON_W, 760, BUTTON_W, BUTTON_H);
            // Layout buttons 3 to 8 share the same three image cells: off at Y 456, on at 608 and
            // NG at 760, each 338 by 152.
            for (int i = 0; i < BUTTON_MAX; i++)
            {
                m_layout.GetButton(3 + i).ButtonOFF(buttonSPRect);
                m_layout.GetButton(3 + i).ButtonON(buttonSPROver);
                m_layout.GetButton(3 + i).ButtonNG(buttonSPInvalidRect);
            }

            // Layout buttons 1 and 2 are the page cursors, and meshes 28 and 29 are their NEW
            // marks; OnButton tells the cursors apart by their GetVarInt values.
            m_leftCursor = m_layout.GetButton(1);
            m_rightCursor = m_layout.GetButton(2);

            m_leftNewIcon = m_layout.GetMesh(28);
            m_leftNewIcon.Parent(m_parent);

            m_rightNewIcon = m_layout.GetMesh(29);
            m_rightNewIcon.Parent(m_parent);

            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);
            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);

            m_cursorType = emCursorType.Nothing;

            //サムネイル情報の紐付け
            //id,キャラクターID
            Dictionary<int, CDMst> voiceDataTable = DataBase.Inst().Master().CD();
            // The character ID must exist in the master CD table, because the dictionary indexer
            // throws on a missing key.
            List<CDList> voiceDataList = voiceDataTable[m_characterID].list;

            m_fileManager = new PrileLin.NAFileMng();
            int index = 0;
            for (int i = 0; i < voiceDataList.Count; i++)
            {
                //登録済みのデータだったら何もしない
                if (m_fileList.ContainsKey(voiceDataList[i].image) == true)
                {
                    continue;
                }

                //未所持のデータだったら何もしない
                if (DataBase.Inst().User().CD().ContainsKey(voiceDataList[i].id) == false)
                {
                    continue;
                }

                m_fileList.Add(voiceDataList[i].image, index);
                index++;
            }

            // Creates this character's save record, so the sp lookups in checkCursorNewIcon and
            // setButtonData have a table to search.
            if (PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == false)
            {
                PrileLin.NAFileSave.Inst().Menu().collection.Add(m_characterID, new PrileLin.Collection());
            }

            // With no owned entries there is nothing to load, so the page is filled at once.
            if (m_fileList.Count > 0)
            {
                //サムネイル情報を追加
                foreach (string key in m_fileList.Keys)
                {
                    // Each image is queued from Texture/sam, and setButtonData later selects it by
                    // the index stored in m_fileList.
                    m_fileManager.Add("Texture/sam/" + key);
                }

                m_fileManager.LoadStart(false);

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

            if (m_parent != null)
            {
                // The parent is moved back to x 0, y 0, keeping its z, before it is destroyed.
                Vector3 currentPos = m_parent.transform.position;
                m_parent.transform.position = new Vector3(0f, 0f, currentPos.z);
                UnityEngine.Object.Destroy(m_parent);
                m_parent = null;
            }

            // Init skips images already in m_fileList, so the map must be emptied for a later Init
            // to queue them again.
            m_fileList.Clear();
        }

        public override void Proc()
        {
            switch (m_phase)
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
            }
        }

        /// <summary>
        /// While browsing, only the layout runs; its button callback reaches OnButton here through
        /// CollectionMenu.
        /// </summary>
        void Updata()
        {
            if (m_layout != null)
            {
                m_layout.Proc();
            }
        }

        /// <summary>
        /// Runs for a single Proc call. It asks for the collection data to be saved, which now
        /// holds the seen key added in OnButton, then starts the scene fade and moves on to
        /// FadeOutWait.
        /// </summary>
        void FadeOut()
        {
            //セーブのプッシュ
            PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Collection);

            //フェードアウト開始
            m_scene.Fade.FadeOut(0);
            m_phase = emPhase.FadeOutWait;
        }

        void FadeOutWait()
        {
            // Moves on to Change in the first Proc call in which the fade's EndFlg returns false.
            if (m_scene.Fade.EndFlg() == false)
            {
                m_phase = emPhase.Change;
            }
        }

        void change()
        {
            // Buttons 3 to 8 map to slots 0 to 5, offset by six per page; for example, button 5 on
            // page 2 opens master position 2 + 12 = 14. Any other ID opens the first slot of the
            // page.
            switch (m_id)
            {
                case 3:
                    changeScene((0 + (m_currentPage * BUTTON_MAX)));
                    break;
                case 4:
                    changeScene((1 + (m_currentPage * BUTTON_MAX)));
                    break;
                case 5:
                    changeScene((2 + (m_currentPage * BUTTON_MAX)));
                    break;
                case 6:
                    changeScene((3 + (m_currentPage * BUTTON_MAX)));
                    break;
                case 7:
                    changeScene((4 + (m_currentPage * BUTTON_MAX)));
                    break;
                case 8:
                    changeScene((5 + (m_currentPage * BUTTON_MAX)));
                    break;
                default:
                    changeScene((0 + (m_currentPage * BUTTON_MAX)));
                    break;
            }
        }

        //ボタンが押された時の処理
        public override void OnButton(PrileLin.NAButton button)
        {
            // Kept so that change can turn it into a list position after the fade.
            m_id = button.GetVarInt();

            //「<」「>」以外
            if (m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt())
            {
                int saveIndex = 0;

                PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);

                // Uses the same mapping as change: the saved key is the master list position,
                // matching the index that setButtonData and checkCursorNewIcon look up.
                switch (m_id)
                {
                    case 3:
                        saveIndex = 0 + (m_currentPage * BUTTON_MAX);
                        break;
                    case 4:
                        saveIndex = 1 + (m_currentPage * BUTTON_MAX);
                        break;
                    case 5:
                        saveIndex = 2 + (m_currentPage * BUTTON_MAX);
                        break;
                    case 6:
                        saveIndex = 3 + (m_currentPage * BUTTON_MAX);
                        break;
                    case 7:
                        saveIndex = 4 + (m_currentPage * BUTTON_MAX);
                        break;
                    case 8:
                        saveIndex = 5 + (m_currentPage * BUTTON_MAX);
                        break;
                }

                if (PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) == false)
                {
                    PrileLin.NAFileSave.Inst().Menu().collection.Add(m_characterID, new PrileLin.Collection());
                }

                // Adding the key marks the entry as seen and hides its NEW marks; only the key's
                // presence is read here, not the stored false.
                if (PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].sp.ContainsKey(saveIndex) == false)
                {
                    PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].sp.Add(saveIndex, false);
                }

                m_phase = emPhase.FadeOut;
            }
            else    //「<」「>」だった
            {
                if (m_id == m_leftCursor.GetVarInt())
                {
                    PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);

                    // A page turn hides the whole grid and rebuilds it for the new page, and
                    // moveButtons shows it again a few frames later.
                    m_parent.SetActiveRecursively(false);    //非表示
                    m_cursorType = emCursorType.Left;
                    m_currentPage--;

                    setButtonData(m_currentPage * BUTTON_MAX);
                }
                else
                {
                    PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);

                    m_parent.SetActiveRecursively(false);    //非表示
                    m_cursorType = emCursorType.Right;
                    m_currentPage++;

                    setButtonData(m_currentPage * BUTTON_MAX);
                }

                // Both cursors stay hidden during the move; setCursor decides which to show again.
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);

                m_phase = emPhase.MoveButtons;
            }
        }

        //ボタン移動
        void moveButtons()
        {
            // Counts Proc calls; the grid reappears on the fifth and browsing resumes.
            m_waitCount++;

            if (m_waitCount >= 5)
            {
                m_waitCount = 0;
                m_parent.SetActiveRecursively(true);

                m_cursorType = emCursorType.Nothing;

                m_phase = emPhase.Update;

                // Cursors and page text are refreshed for the page chosen in OnButton.
                setCursor();
                setPageText();
            }
        }

        void setCursor()
        {
            // This method only turns cursors on; both were hidden before every call, so each
            // branch shows just what it names. With 3 pages, page 0 shows right, page 1 both and
            // page 2 left; with one page or none, both stay hidden.
            if (m_pageNum <= 1)
            {
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
            }
            else if (m_currentPage == m_pageNum - 1)	 //最後のページだったら
            {
                m_leftCursor.Visible(true);
            }
            else if (m_currentPage == 0 && m_pageNum >= 1)	//1ページ目だったら
            {
                m_rightCursor.Visible(true);
            }
            else
            {
                m_leftCursor.Visible(true);
                m_rightCursor.Visible(true);
            }

            // Runs last, because it shows a NEW mark only next to a visible cursor.
            checkCursorNewIcon();
        }

        void checkCursorNewIcon()
        {
            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);

            bool leftActive = false;
            bool rightActive = false;

            Dictionary<int, CDMst> voiceDataTable = DataBase.Inst().Master().CD();
            List<CDList> voiceDataList = voiceDataTable[m_characterID].list;

            Dictionary<string, CDInfo> voiceUserDataTable = DataBase.Inst().User().CD();

            if (PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID))
            {
                // Each owned entry with no seen key in sp counts for the side it lies on. Example:
                // on page 1 (positions 6 to 11), an unseen entry at 14 lights the right mark and
                // one at 3 lights the left.
                for (int i = 0; i < voiceDataList.Count; i++)
                {
                    if (voiceUserDataTable.ContainsKey(voiceDataList[i].id) == false)
                    {
                        continue;
                    }

                    if (PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].sp.ContainsKey(i) == false)
                    {
                        if (i >= (m_currentPage * BUTTON_MAX) + BUTTON_MAX)
                        {
                            rightActive = true;
                        }

                        if (i < (m_currentPage * BUTTON_MAX))
                        {
                            leftActive = true;
                        }
                    }
                }
            }

            if (leftActive == true && m_leftCursor.Visible() == true)
            {
                m_leftNewIcon.Visible(true);
            }

            if (rightActive == true && m_rightCursor.Visible() == true)
            {
                m_rightNewIcon.Visible(true);
            }
        }

        void setButtonData(int startIndex)
        {
            //サムネイル情報の紐付け
            //id,キャラクターID
            Dictionary<int, CDMst> voiceDataTable = DataBase.Inst().Master().CD();
            List<CDList> voiceDataList = voiceDataTable[m_characterID].list;

            // Counts every master entry, owned or not, so locked entries also take slots and
            // pages.
            m_buttonDataNum = voiceDataList.Count;

            Dictionary<string, CDInfo> voiceUserDataTable = DataBase.Inst().User().CD();

            for (int i = 0; i < m_buttons.Count; i++)
            {
                m_buttons[i].Visible(false);
                m_thumbnails[i].Visible(false);
                m_newIcons[i].Visible(false);
                m_textMeshs[i].Visible(false);

                // Shows only the slots that have an entry; for example, 14 entries on page 2 leave
                // 14 - 12 = 2 slots visible.
                if (i < m_buttonDataNum - (m_currentPage * BUTTON_MAX))
                {
                    m_buttons[i].Visible(true);
                    m_thumbnails[i].Visible(true);
                    m_newIcons[i].Visible(true);
                    m_textMeshs[i].Visible(true);

                    // Position in the master list, the same key used for seen marks and by
                    // changeScene.
                    int index = i + startIndex;

                    if (voiceDataList.Count > index)
                    {
                        if (voiceUserDataTable.ContainsKey(voiceDataList[index].id) == true)
                        {
                            //文字列
                            m_textMeshs[i].FontSize(9.5f);
                            m_textMeshs[i].Draw(voiceDataList[index].caption);

                            string thumbnailsName = voiceDataList[index].image;
                            // Init added every owned entry's image to m_fileList, and that index
                            // selects the loaded thumbnail.
                            m_fileManager.SetSelect(m_fileList[thumbnailsName]);

                            Material material = null;

                            material = m_fileManager.GetMaterial();
                            // If no material comes back, the slot keeps the mesh's current
                            // material.
                            if (material != null)
                            {
                                m_thumbnails[i].ChangeMaterial(material);
                            }

                            //既に記憶にあるIDだったらNEWIconを非表示にする
                            if (PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) &&
                                PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].sp.ContainsKey(index) == true)
                            {
                                m_newIcons[i].Visible(false);
                            }
                        }
                        else
                        {
                            //文字列
                            m_textMeshs[i].FontSize(9.5f);
                            // Unowned entries show their condition text in place of a caption,
                            // with button type 2 and no thumbnail or NEW mark.
                            m_textMeshs[i].Draw(voiceDataList[index].condition);

                            m_buttons[i].SetValid(true);
                            m_buttons[i].ButtonType(2);
                            m_thumbnails[i].Visible(false);
                            m_newIcons[i].Visible(false);
                        }
                    }
                }
            }
        }

        //サムネイルのロード待ち処理
        void thumbnailsLoadWait()
        {
            // Waits for all queued thumbnails, because setButtonData reads their materials.
            m_fileManager.Proc();
            if (m_fileManager.EndFlg() == true)
            {
                setViewData();

                m_phase = emPhase.Update;
            }
        }

        void setViewData()
        {
            setButtonData(m_currentPage * BUTTON_MAX);

            // Mesh 21 is stored in m_pageTextBox before setPageText runs.
            m_pageTextBox = m_layout.GetMesh(21);

            // The page count rounds up: 14 entries give 14 / 6 = 2 with remainder 2, so 3 pages;
            // 12 give exactly 2; 0 give 0, which setCursor treats like a single page.
            m_pageNum = m_buttonDataNum / BUTTON_MAX;
            m_pageNum = m_buttonDataNum % BUTTON_MAX > 0 ? m_pageNum + 1 : m_pageNum;

            setCursor();
            setPageText();
        }

        /// <summary>
        /// voiceIndex is a master list position, but the next scene takes a position counted among
        /// owned entries only.
        /// </summary>
        void changeScene(int voiceIndex)
        {
            //サムネイル情報の紐付け
            //id,キャラクターID
            Dictionary<int, CDMst> voiceDataTable = DataBase.Inst().Master().CD();
            List<CDList> voiceDataList = voiceDataTable[m_characterID].list;

            Dictionary<string, CDInfo> voiceUserDataTable = DataBase.Inst().User().CD();

            Dictionary<int, string> idList = new Dictionary<int, string>();
            int changeIndex = 0;

            int saveIndex = 0;
            for (int i = 0; i < voiceDataList.Count; i++)
            {
                if (voiceUserDataTable.ContainsKey(voiceDataList[i].id) == false)
                {
                    continue;
                }

                // Renumbers owned entries from 0; for example, owned positions 0, 2 and 4 become
                // 0, 1 and 2, so voiceIndex 4 gives changeIndex 2. If voiceIndex is not owned,
                // changeIndex stays 0.
                if (voiceIndex == i)
                {
                    changeIndex = saveIndex;
                }

                idList.Add(saveIndex, voiceDataList[i].id);
                saveIndex++;
            }

            PrileLin.NAFileMng isDLManager = new PrileLin.NAFileMng();
            bool isSampleVoice = false;

            // If the entry's header file is not present, or its name is not in the saved CD
            // version list, the download scene opens instead of the voice scene.
            if (isDLManager.CheckFile("cd/header/" + idList[changeIndex], 4) == false)
            {
                isSampleVoice = true;
            }

            int versionID = -1;
            //versionファイル調査
            for (int i = 0; i < PrileLin.NAFileSave.Inst().VersionList().cd.Count; i++)
            {
                if (PrileLin.NAFileSave.Inst().VersionList().cd[i].name.CompareTo(idList[changeIndex]) == 0)
                {
                    versionID = i;
                    break;
                }
            }

            if (versionID < 0)
            {
                isSampleVoice = true;
            }

            // Stored so that returning with is_back set reopens this page in the constructor.
            GameState.COLLECTION_PAGE = m_currentPage;

            if (isSampleVoice == true)
            {
                m_scene.ChangeScene(new SceneVoiceDownLoad( m_scene, m_characterID, changeIndex, idList, 
                                                            String.Empty, SceneVoice.emReturnType.Collection, m_menuPageNum, null, false ));
                isDLManager.Release();
            }
            else
            {
                m_scene.ChangeScene(new SceneVoice(m_scene, m_characterID, changeIndex, idList, String.Empty, SceneVoice.emReturnType.Collection, null, m_menuPageNum) );
                isDLManager.Release();
            }
        }
    }//public class CollectionSp : CollectionBase
}//namespace MilaLia
