/*
 * Holds the state and lifecycle shared by collection screens: the phase and cursor enums, the
 * paging counters, the lists of tile controls tied to fixed layout IDs, and the thumbnail loading
 * state. Subclasses fill the lists in Init, drive m_phase in Proc and react to presses in
 * OnButton. Release frees what was loaded and empties every list, and setPageText draws the page
 * counter from m_currentPage and m_pageNum.
 */
using UnityEngine;
using System.Collections;
using PrileLin;
using System.Collections.Generic;

namespace MilaLia {
    public class CollectionBase {

        protected const int BUTTON_COUNT = 6;

        protected enum emPhase{
            Wait = 0,
            Update,
            MoveButtons,
            FadeOut,
            FadeOutWait,
            Change,
            DialogWait,
            ThumbnailsLoadWait,
            Num,
        };

        /// <summary>
        /// Records the direction of the latest page turn; it goes back to Nothing once the page
        /// move finishes.
        /// </summary>
        protected enum emCursorType {
            Nothing,
            Left,
            Right,
            Num,
        }

        protected SceneMng  m_scene;

        protected emPhase   m_phase;
        protected emCursorType m_cursorType;

        protected int m_pageNum;
        protected int m_currentPage;

        protected GameObject	    m_parent;
        protected NALayOut 			m_layout;
        protected bool              m_isShowDialog;
        protected int               m_characterID;

        protected NAMesh m_pageTextBox;
        protected NATextMesh m_textMesh;

        /// <summary>
        /// Value of the last pressed button; -1 until the first press.
        /// </summary>
        protected int m_id = -1;

        protected List<NAButton> m_buttons;
        /// <summary>
        /// Layout IDs of the six tiles in slot order; the thumbnail, new icon and text box arrays
        /// below list the matching parts in the same order, so slot i uses index i in all four.
        /// </summary>
        protected readonly int[] m_buttonsID = 
        {
            3,4,5,
            6,7,8,
        };

        protected List<NAMesh> m_thumbnails;
        protected readonly int[] m_thumbnailsID =
        {
            9,10,11,
            12,13,14,
        };

        protected List<NAMesh> m_newIcons;
        protected readonly int[] m_newIconsID =
        {
            15,16,17,
            18,19,20,
        };

        protected List<NAMesh> m_textBoxs;
        protected readonly int[] m_textBoxsID =
        {
            22,23,24,
            25,26,27,
        };
        protected List<NATextMesh> m_textMeshs;

        protected int m_buttonDataNum;

        protected int m_waitCount;

        protected NAFileMng m_fileManager;
        protected List<NAFile> m_files;
        /// <summary>
        /// Maps a thumbnail image name to its load index in m_fileManager.
        /// </summary>
        protected Dictionary<string,int> m_fileList;

        // 生成
        public CollectionBase() {
            m_buttons = new List<NAButton>();
            m_thumbnails = new List<NAMesh>();
            m_newIcons = new List<NAMesh>();
            m_textBoxs = new List<NAMesh>();
            m_textMeshs = new List<NATextMesh>();

            m_files = new List<NAFile>();
            m_fileList = new Dictionary<string,int>();
        }

        // ショーダイアログ
        public bool IsShowDialog {
            get { return m_isShowDialog; }
        }

        // 初期化
        public virtual void Init()
        {
        }

        // 開放
        public virtual void Release()
        {
            // Only the file manager, the text meshes and the files are released here; the button
            // and mesh lists are just cleared, because their items were fetched from the layout.
            if ( m_fileManager != null ) {
                m_fileManager.Release();
                m_fileManager = null;
            }
            if ( m_textMesh != null ) {
                m_textMesh.Release();
                m_textMesh = null;
            }
            for( int i = 0; i < m_textMeshs.Count; i++ ) {
                m_textMeshs[i].Release();
                m_textMeshs[i] = null;
            }
            for( int i = 0; i < m_files.Count; i++ ){
                m_files[i].Release();
                m_files[i] = null;
            }
            m_files.Clear();
            m_textMeshs.Clear();
            m_textBoxs.Clear();
            m_buttons.Clear();
            m_thumbnails.Clear();
            m_newIcons.Clear();
            m_fileList.Clear();
        }

        public virtual void Proc()
        {
        }
        public virtual void OnButton( NAButton button ) {
        }

        //ページテキスト設定
        protected void setPageText() {
            // The page counter mesh is created on first use and placed on m_pageTextBox, so that
            // box must be set before the first call.
            if ( m_textMesh == null ) {
                m_textMesh = new NATextMesh();
                m_textMesh.SetPositionToNAMesh( m_pageTextBox, NATextMesh.AnchorType.CENTER_MID, false );
            }
            UIUtil.SetPageText(m_textMesh, m_currentPage, m_pageNum);
        }

        //フェードアウト中かどうか
        public bool IsFadeOut() {
            // True only in the FadeOut phase itself, not during FadeOutWait or Change.
            if( m_phase == emPhase.FadeOut ) {
                return true;
            }
            return false;
        }
    }
}
