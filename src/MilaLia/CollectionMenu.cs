/*
 * Runs the collection screen. It loads one shared layout, builds one of four submenus (story,
 * anime film, voice, other) on that layout, and forwards per-frame work and layout button presses
 * to it. The owning scene calls Load and polls IsDone until the layout file is ready, then calls
 * Init, then Proc each frame, and Release at the end. Init builds the submenu of the type given to
 * the constructor, and ChangeMenu tears it down and builds another on the same layout. Each frame
 * the submenu runs first, and its dialog and fade state decide whether the layout is also
 * processed here.
 */
using System.Collections;
using UnityEngine;

namespace MilaLia
{
    public class CollectionMenu
    {
        SceneMng m_scene;

        /// <summary>
        /// Proc does nothing in Wait; Init switches to Update.
        /// </summary>
        enum emPhase
        {
            Wait,
            Update,

            Num,
        }

        public enum emMenuType
        {
            Story,
            AnimeFilm,
            Voice,
            Other,

            Num,
        }

        emPhase m_phase;

        PrileLin.NALayOut m_layout;

        emMenuType m_menuType;

        CollectionBase m_menu;

        /// <summary>
        /// Copied from the submenu's IsShowDialog on every Update frame; while true, the layout is
        /// not processed here.
        /// </summary>
        bool m_isShowChildMenuDialog = false;
        public bool IsShowChildMenuDialog { get { return m_isShowChildMenuDialog; } }

        int m_characterID;
        //前画面から来たか否かを調べるフラグ
        bool m_is_back;
        //画面推移が開始されているかを判定するフラグ
        bool m_is_fade;

        /// <summary>
        /// Passed unchanged to each submenu that createMenu builds.
        /// </summary>
        int m_menuPageNum;

        public CollectionMenu(SceneMng scene,emMenuType type, int pageNum,int characterID,bool is_back)
        {
            m_scene = scene;
            m_menuType = type;

            m_phase = emPhase.Wait;
            m_menuPageNum = pageNum;

            m_characterID = characterID;
            //前画面記憶を渡す
            m_is_back = is_back;
        }

        /// <summary>
        /// Only count 0 does anything: it creates the layout and registers OnButton as its button
        /// callback, so presses reach the current submenu.
        /// </summary>
        public void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    //レイアウトから作る
                    m_layout = new PrileLin.NALayOut();
                    m_layout.FileLoad( "ui/collection/collection_chara", OnButton, false );
                    break;
            }
        }

        /// <summary>
        /// Ignores count; each call advances the layout's loading with Proc and returns true once
        /// FileWait does.
        /// </summary>
        public bool IsDone(byte count)
        {
            m_layout.Proc();
            if (m_layout.FileWait())    return true;

            return false;
        }

        /// <summary>
        /// Must follow a finished Load/IsDone, because createMenu hands m_layout to the submenu it
        /// builds.
        /// </summary>
        public void Init()
        {
            createMenu();
            m_phase = emPhase.Update;

            m_isShowChildMenuDialog = false;
        }

        public void Release()
        {
            deleteMenu();

            if (m_layout != null)
            {
                m_layout.Release();
                m_layout = null;
            }
        }

        public void Proc()
        {
            switch (m_phase)
            {
                case emPhase.Update:
                    Updata();
                    break;
            }
        }

        public void ChangeMenu(emMenuType changeType)
        {
            //メニュー切り替え後は前画面のページを引き継がない
            m_is_back = false;

            // The old submenu is released before m_menuType changes, because deleteMenu picks its
            // cast from m_menuType.
            deleteMenu();
            m_menuType = changeType;
            createMenu();
        }

        //フェードアウト開始判定フラグを返す
        public bool IsFadeOut()
        {
            return m_is_fade;
        }

        //---------------------------------------------------------
        void Updata()
        {
            // The submenu runs first, so this frame's dialog and fade flags are known before
            // deciding whether to process the layout.
            if (m_menu != null)
            {
                m_menu.Proc();
                m_isShowChildMenuDialog = m_menu.IsShowDialog;
                if ( m_menu.IsFadeOut() )
                {
                    // Nothing in this class clears the flag, so once a fade has begun the layout
                    // is no longer processed here.
                    m_is_fade = true;        //画面推移フラグをセットする
                }
            }

            //ダイアログが出ておらず、画面推移が開始してない
            if (m_layout != null && m_isShowChildMenuDialog == false && m_is_fade == false)
            {
                m_layout.Proc();
            }
        }

        //---------------------------------------------------------
        void OnButton(PrileLin.NAButton button)
        {
            m_menu.OnButton(button);
        }

        //---------------------------------------------------------
        void createMenu()
        {
            // Any value outside the four types falls back to a story menu. Each submenu receives
            // m_is_back; for CollectionSp, true restores the page saved before leaving the screen
            // and false starts at page 0.
            switch (m_menuType)
            {
                case emMenuType.Story:
                    m_menu = new CollectionStory(m_scene,m_layout,m_characterID,m_is_back,m_menuPageNum);
                    break;
                case emMenuType.AnimeFilm:
                    m_menu = new CollectionAnimeFilm(m_scene,m_layout,m_characterID,m_is_back,m_menuPageNum);
                    break;
                case emMenuType.Voice:
                    m_menu = new CollectionVoice(m_scene,m_layout,m_characterID,m_is_back,m_menuPageNum);
                    break;
                case emMenuType.Other:
                    m_menu = new CollectionSp(m_scene, m_layout, m_characterID,m_is_back,m_menuPageNum);
                    break;
                default:
                    m_menu = new CollectionStory(m_scene, m_layout, m_characterID, m_is_back,m_menuPageNum);
                    break;
            }

            if (m_menu != null)
            {
                m_menu.Init();
            }
        }

        //---------------------------------------------------------
        void deleteMenu()
        {
            if (m_menu == null)
            {
                return;
            }

            // The type-specific Release is reached through m_menuType, so the type must still
            // match the object that createMenu built.
            switch (m_menuType)
            {
                case emMenuType.Story:
                    CollectionStory story = m_menu as CollectionStory;
                    story.Release();
                    break;
                case emMenuType.AnimeFilm:
					CollectionAnimeFilm animeFilm = m_menu as CollectionAnimeFilm;
                    animeFilm.Release();
                    break;
                case emMenuType.Voice:
                    CollectionVoice voice = m_menu as CollectionVoice;
                    voice.Release();
                    break;
                case emMenuType.Other:
                    CollectionSp sp = m_menu as CollectionSp;
                    sp.Release();
                    break;
            }

            m_menu.Release();

            m_menu = null;
        }

    }//public class CollectionMenu
}//namespace MilaLia
