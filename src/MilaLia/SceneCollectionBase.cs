/*
 * Shows one character's collection screen: a layout with four tab buttons (story, anime/film,
 * voice, other) above a CollectionMenu child that lists the content for the chosen tab. Loading
 * runs in two steps, first the layout and then the child, and Init only builds the view once the
 * scene manager's load count reaches one. Proc calls whatever m_mainFunc holds, so fading, child
 * updates and tab changes run as a chain of states: FadeIn, FadeInWait, Updata, then Change
 * directly or through FadeOut and FadeOutWait. Tab marker meshes 8 to 11 are shown from the
 * character's saved collectionTab entries, and each is cleared and saved once its tab is viewed.
 */
using System.Collections.Generic;
using PrileLin;

namespace MilaLia
{
    /// <summary>
    /// ギャラリー項目（縦3項目）
    /// </summary>
    public class SceneCollectionBase : Scene
    {
        // レイアウト
        private NALayOut m_layout;

        // ギャラリー項目の子メニュー
        private CollectionMenu m_collectionChild;

        // MenuButton
        private NAButton m_storyButton;
        /// <summary>
        /// Tab buttons 3 to 6 of the layout are fetched in Init, and changeRadioButton marks the
        /// one matching m_menuType as selected.
        /// </summary>
        private NAButton m_animeFilmButton;
        private NAButton m_voiceButton;
        private NAButton m_otherButton;

        // 子メニュー表示フラグ
        private bool m_isShowDialog = false;

        // 表示項目
        private CollectionMenu.emMenuType m_menuType;

        /// <summary>
        /// This page is handed back to SceneCollectionTop when the screen is left, so the top
        /// screen reopens at the same page.
        /// </summary>
        private int m_menuPageNum;  // どのページから飛んできたか

        /// <summary>
        /// This id is the key into the saved collectionTab markers, and it is also used to look up
        /// the character's name in the master list.
        /// </summary>
        private int m_characterID; // どのキャラクターを選択したか

        /// <summary>
        /// This flag is only passed on to CollectionMenu when the child is built in Load.
        /// </summary>
        private bool m_is_back;

        /// <summary>
        /// This flag latches once the child reports IsFadeOut. After that Updata stops processing
        /// the layout, and TabUpdate(true) is not repeated.
        /// </summary>
        private bool m_is_fade;

        /// <summary>
        /// Holds the var int of the selected button: -1 until changeRadioButton sets it in Init, 2
        /// for back and 3 to 6 for the tabs. OnButton compares against it to ignore repeated
        /// presses.
        /// </summary>
        int m_id = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scene">SceneMng</param>
        /// <param name="type">emMenuType</param>
        /// <param name="pageNum">ページ数</param>
        public SceneCollectionBase(SceneMng scene, CollectionMenu.emMenuType type, int pageNum, int characterID, bool is_back)
        {
            // The constructor only stores its arguments; the layout and the child are created
            // later in Load.
            m_scene = scene;
            m_menuType = type;
			m_menuPageNum = pageNum;
			m_characterID = characterID;
            m_is_back = is_back;
            NADebug.Log("c_id:" + m_characterID);

        }

        /// <summary>
        /// This text mesh is created in Init over layout mesh 7 and released in Release.
        /// </summary>
        NATextMesh m_titleTextMesh;

        /// <summary>
        /// ロード関数
        /// </summary>
        /// <param name="count">０から順番に</param>
        public override void Load(byte count)
        {
            // Step 0 starts loading the layout file with OnButton as its button callback. Step 1
            // builds the CollectionMenu child from the stored type, page, character and back flag,
            // then starts the child's own load step 0.
            switch (count)
            {
                case 0:
                    this.m_layout = new NALayOut();
                    this.m_layout.FileLoad("ui/collection/collection_base", OnButton, false);
                    break;
                case 1:
                    this.m_collectionChild = new CollectionMenu(m_scene, this.m_menuType, this.m_menuPageNum, m_characterID, m_is_back);
                    this.m_collectionChild.Load(0);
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
            switch (count)
            {
                case 0:
                    if (this.m_layout.FileWait())
                    {
                        // After the layout file finishes, this calls OneMoreLoad on the scene
                        // manager before reporting the step done; the child is built only in Load
                        // step 1.
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 1:
                    // Step 1 is done exactly when the child's own step 0 is done.
                    return this.m_collectionChild.IsDone(0);
            }
            return false;
        }

        /// <summary>
        /// 描画の初期化
        /// </summary>
        public override void Init()
        {
            // Returns early while GetLoadCount() is below 1, because everything below uses
            // m_collectionChild, which only Load(1) creates.
            if (m_scene.GetLoadCount() < 1)
            {
                return;
            }
            // BGMの再生
            CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM008);

			this.m_collectionChild.Init();

            m_storyButton = m_layout.GetButton(3);
            m_animeFilmButton = m_layout.GetButton(4);
            m_voiceButton = m_layout.GetButton(5);
            m_otherButton = m_layout.GetButton(6);

			// All four marker meshes start hidden. The block below shows again only those whose
			// index is a key in this character's saved tab set.
			m_layout.GetMesh(8).Visible(false);
			m_layout.GetMesh(9).Visible(false);
			m_layout.GetMesh(10).Visible(false);
			m_layout.GetMesh(11).Visible(false);

			if (NAFileSave.Inst().Menu().collectionTab.ContainsKey(m_characterID))
			{
				if (NAFileSave.Inst().Menu().collectionTab[m_characterID].tab.ContainsKey(8))
					m_layout.GetMesh(8).Visible(true);
				if (NAFileSave.Inst().Menu().collectionTab[m_characterID].tab.ContainsKey(9))
					m_layout.GetMesh(9).Visible(true);
				if (NAFileSave.Inst().Menu().collectionTab[m_characterID].tab.ContainsKey(10))
					m_layout.GetMesh(10).Visible(true);
				if (NAFileSave.Inst().Menu().collectionTab[m_characterID].tab.ContainsKey(11))
					m_layout.GetMesh(11).Visible(true);
			}

            // 名前
            List<CharacterMst> charas = DataBase.Inst().Master().Chara();
            // If no master entry has this id, the name stays empty and the title is drawn blank.
            string name = string.Empty;
            for (int n = 0; n < charas.Count; n++)
            {
                if (charas[n].id == m_characterID)
                {
                    name = charas[n].name;
                    break;
                }
            }
            m_titleTextMesh = new NATextMesh();
            m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(7), NATextMesh.AnchorType.LEFT_UP, true);
            m_titleTextMesh.FontSize(18f);
            m_titleTextMesh.Draw(name);
            // Selects the tab button for the starting m_menuType and sets m_id, so a later press
            // on that same tab is ignored by OnButton.
            changeRadioButton();
            // Starts the state chain with a fade in. The dialog flag is reset so that Updata lets
            // the layout take input.
            this.m_mainFunc = this.FadeIn;
            m_isShowDialog = false;
        }

        /// <summary>
        /// 描画の開放
        /// </summary>
        public override void Release()
        {
            // The child is released first, then the layout and the title. Each is set to null, so
            // a later Release skips it.
            collectionChildRelease();
            if (this.m_layout != null)
            {
                this.m_layout.Release();
                this.m_layout = null;
            }
            if (m_titleTextMesh != null)
            {
                m_titleTextMesh.Release();
                m_titleTextMesh = null;
            }
        }

        /// <summary>
        /// 表示する子メニューを変更する
        /// </summary>
        public void Change()
        {
            // At this point m_menuType still holds the tab being left, so its marker is hidden and
            // its saved key removed before the switch picks the new type. For example, leaving
            // Voice hides mesh 10 and removes key 10.
            TabUpdate(false);
            switch (m_id)
            {
                // 戻るボタン
                case 2:
                    // Back opens the top screen at the stored page and sets m_mainFunc to null,
                    // and it returns before the child is changed.
                    this.m_scene.ChangeScene(new SceneCollectionTop(this.m_scene, this.m_menuPageNum));
                    m_mainFunc = null;
                    return;
                //　ストーリーボタン
                case 3:
                    this.m_menuType = CollectionMenu.emMenuType.Story;
                    break;
                // アニメ・劇場版ボタン
                case 4:
                    this.m_menuType = CollectionMenu.emMenuType.AnimeFilm;
                    break;
                // ボイスボタン
                case 5:
                    this.m_menuType = CollectionMenu.emMenuType.Voice;
                    break;
                // その他ボタン
                case 6:
                    this.m_menuType = CollectionMenu.emMenuType.Other;
                    break;
                default:
                    this.m_scene.ChangeScene(new SceneCollectionTop(this.m_scene, this.m_menuPageNum));
                    break;
            }
            // 子メニューを変更する
            this.m_collectionChild.ChangeMenu(this.m_menuType);
            // The child switches to the new tab type and the screen fades in again. For example,
            // pressing button 5 sets Voice, and FadeIn runs on the next Proc.
            this.m_mainFunc = this.FadeIn;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Proc()
        {
            // Runs the current state once per call; a null m_mainFunc, which is set after Back,
            // leaves the scene idle.
            if (this.m_mainFunc != null)
            {
                this.m_mainFunc();
            }
        }
        /// <summary>
        /// Maps m_menuType to its marker index (Story 8, AnimeFilm 9, Voice 10, Other 11) and hides
        /// that mesh only when visible is false. It then removes the index from the character's
        /// saved tab set, and saves whenever a type matched and the character has an entry, even if
        /// the index was already gone.
        /// </summary>
        void TabUpdate(bool visible)
        {
            var c_tab = NAFileSave.Inst().Menu().collectionTab;
            NADebug.Log("tab_update");
            int new_id = -1;
            if (this.m_menuType == CollectionMenu.emMenuType.Story)
            {
				if(!visible)
					m_layout.GetMesh(8).Visible(false);
                new_id = 8;
                NADebug.Log("new1");
            }
            else if (this.m_menuType == CollectionMenu.emMenuType.AnimeFilm)
            {
				if (!visible)
					m_layout.GetMesh(9).Visible(false);
                new_id = 9;
                NADebug.Log("new2");
            }
            else if (this.m_menuType == CollectionMenu.emMenuType.Voice)
            {
				if (!visible)
					m_layout.GetMesh(10).Visible(false);
                new_id = 10;
                NADebug.Log("new3");
            }
            else if(this.m_menuType == CollectionMenu.emMenuType.Other)
            {
				if (!visible)
					m_layout.GetMesh(11).Visible(false);
                new_id = 11;
                NADebug.Log("new4");
            }
            // A value of -1 means m_menuType matched none of the four types, so nothing is removed
            // or saved.
            if ((new_id != -1)&&(c_tab.ContainsKey(m_characterID)))
            {
                if (c_tab[m_characterID].tab.ContainsKey(new_id))
                {
                    c_tab[m_characterID].tab.Remove(new_id);
                }
                NAFileSave.Inst().FileSave(NAFileSave.Type.COLLECTION_TAB);
            }
        }

        /// <summary>
        /// ボタンが押された時のコールバック
        /// </summary>
        /// <param name="button"></param>
        private void OnButton(NAButton button)
        {
            // Pressing the button that is already selected does nothing, so the current tab is not
            // rebuilt.
            if (m_id == button.GetVarInt())
            {
                return;
            }
            // For a tab press, the previously selected button returns to type 0 and is unlocked. A
            // back press (2) leaves the current tab highlighted during the fade out.
            if (button.GetVarInt() != 2 && m_id != -1)
            {
                NAButton lastButton = this.m_layout.GetButton(m_id);
                lastButton.ButtonType(0);
                lastButton.AnimLock(false);
            }
            m_id = button.GetVarInt();
            // Back plays its own sound and fades out before Change runs. A tab press runs Change
            // on the next Proc and locks the new button in the selected type 1.
            if (m_id == 2)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
                this.m_mainFunc = this.FadeOut;
            }
            else
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
                this.m_mainFunc = this.Change;
                button.ButtonType(1);
                button.AnimLock(true);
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
            // This state repeats on each Proc until EndFlg returns false, then hands control to
            // Updata.
            if (!this.m_fade.EndFlg())
            {
                this.m_mainFunc = this.Updata;
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Updata()
        {
            // 子メニューが生成されているか
            if (this.m_collectionChild != null)
            {
                // The child updates first. While it shows a dialog, or once it has started fading
                // out, the layout's buttons are not processed, so tab presses cannot interfere
                // with the child.
                this.m_collectionChild.Proc();
                m_isShowDialog = this.m_collectionChild.IsShowChildMenuDialog;
				// On the first frame the child reports IsFadeOut, the current tab's saved key is
				// removed without hiding its mesh, and m_is_fade latches so this happens only
				// once.
				if (this.m_collectionChild.IsFadeOut() && !this.m_is_fade)
				{
					TabUpdate(true);
					this.m_is_fade = true;
				}
            }
            if (this.m_layout != null && !m_isShowDialog && !this.m_is_fade)
            {
                this.m_layout.Proc();
            }
        }

        /// <summary>
        /// フェードアウト開始
        /// </summary>
        private void FadeOut()
        {
            // Saves the collection data before fading out toward the top screen.
            NAFileSave.Inst().FileSave(NAFileSave.Type.Collection);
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
                // Change then sees m_id 2 and switches to SceneCollectionTop.
                this.m_mainFunc = this.Change;
            }
        }

        /// <summary>
        /// ギャラリー項目の表示を開放する
        /// </summary>
        private void collectionChildRelease()
        {
            // ギャラリー項目の開放
            if (this.m_collectionChild != null)
            {
                // The child is released and set to null, so calling this a second time does
                // nothing.
                this.m_collectionChild.Release();
                this.m_collectionChild = null;
            }
        }

        /// <summary>
        /// 画面遷移する時の色を変更する
        /// </summary>
        private void changeRadioButton()
        {
            // Any type other than the four known ones falls back to selecting the story button.
            switch (this.m_menuType)
            {
                // ストーリー
                case CollectionMenu.emMenuType.Story:
                    this.m_storyButton.ButtonType(1);
                    m_storyButton.AnimLock(true);
                    m_id = m_storyButton.GetVarInt();
                    break;
                // アニメ劇場版
                case CollectionMenu.emMenuType.AnimeFilm:
                    this.m_animeFilmButton.ButtonType(1);
                    m_animeFilmButton.AnimLock(true);
                    m_id = m_animeFilmButton.GetVarInt();
                    break;
                // ボイス
                case CollectionMenu.emMenuType.Voice:
                    this.m_voiceButton.ButtonType(1);
                    m_voiceButton.AnimLock(true);
                    m_id = m_voiceButton.GetVarInt();
                    break;
                // その他
                case CollectionMenu.emMenuType.Other:
                    this.m_otherButton.ButtonType(1);
                    m_otherButton.AnimLock(true);
                    m_id = m_otherButton.GetVarInt();
                    break;
                default:
                    this.m_storyButton.ButtonType(1);
                    m_storyButton.AnimLock(true);
                    m_id = m_storyButton.GetVarInt();
                    break;
            }
        }

    }
}
