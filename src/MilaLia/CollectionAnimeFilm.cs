/*
 * Shows one character's anime films as pages of six tiles, each either unlocked or locked, and
 * opens the chosen film. Init takes the tile controls from the layout and queues thumbnail
 * textures for the films the user owns. It then either waits for them in ThumbnailsLoadWait or
 * goes straight to setViewData, which fills the tiles, counts the pages and places the arrows.
 * Proc dispatches on m_phase each frame. OnButton either turns the page through MoveButtons or
 * marks a film as seen and runs FadeOut, FadeOutWait and Change, which opens a download or
 * playback scene. m_currentPage is shared by all these steps and is stored in
 * GameState.COLLECTION_PAGE when the screen is left.
 */
using UnityEngine;
using System.Collections;
using PrileLin;
using System.Collections.Generic;

namespace MilaLia {
    public class CollectionAnimeFilm : CollectionBase{
        /// <summary>
        /// Tiles per page; a film's list index is slot + page * BUTTON_MAX.
        /// </summary>
        private const int BUTTON_MAX = 6;
        /// <summary>
        /// Size in texture pixels of one button frame in the sprite sheet; Init uses it and
        /// BUTTON_H to cut the off, on and invalid rects.
        /// </summary>
        private const float BUTTON_W = 338.0f;
        private const float BUTTON_H = 152.0f;

        NAButton m_leftCursor;
        NAButton m_rightCursor;

        NAMesh m_leftNewIcon;
        NAMesh m_rightNewIcon;

        /// <summary>
        /// Passed on unchanged to the film or download scene in changeScene.
        /// </summary>
        int m_menuPageNum;

        // 生成
        public CollectionAnimeFilm( SceneMng scene, NALayOut layout, int characterID, bool is_back, int menuPageNum )
        {
            m_scene = scene;
            m_layout = layout;
            m_characterID = characterID;
            m_menuPageNum = menuPageNum;
            // When coming back, reopen the page that changeScene stored in
            // GameState.COLLECTION_PAGE before leaving, so the user lands on the same page.
            if (is_back){
                m_currentPage = GameState.COLLECTION_PAGE;
            }else{
                m_currentPage = 0;
            }
        }

        // 初期化
        public override void Init()
        {
            m_parent = new GameObject();
            m_parent.name = "parent";
            m_parent.layer = 15;

            // The four loops fill the base-class lists in the same slot order (slot 0 uses layout
            // IDs 3, 9, 15 and 22), so index i in every list refers to the same tile; all start
            // hidden until setButtonData decides what to show.
            for ( int i = 0; i < m_buttonsID.Length; i++ ) {
                m_buttons.Add( m_layout.GetButton( m_buttonsID[i] ) );
                m_buttons[i].Parent(m_parent);
                m_buttons[i].Visible(false);
            }

            for ( int i = 0; i < m_thumbnailsID.Length; i++ ) {
                m_thumbnails.Add( m_layout.GetMesh( m_thumbnailsID[i] ) );
                m_thumbnails[i].Parent(m_parent);
                m_thumbnails[i].Visible(false);
            }

            for ( int i = 0; i < m_newIconsID.Length; i++ ) {
                m_newIcons.Add( m_layout.GetMesh( m_newIconsID[i] ) );
                m_newIcons[i].Parent(m_parent);
                m_newIcons[i].Visible(false);
            }

            for ( int i = 0; i < m_textBoxsID.Length; i++ ) {
                m_textBoxs.Add( m_layout.GetMesh( m_textBoxsID[i] ) );
                m_textBoxs[i].Parent(m_parent);
                m_textBoxs[i].Visible(false);
                // Each text box gets its own text mesh, centred on it; these meshes are released
                // by the base Release.
                NATextMesh t = new NATextMesh();
                t.SetPositionToNAMesh( m_textBoxs[i], NATextMesh.AnchorType.CENTER_MID, false );
                m_textMeshs.Add( t );
                m_textMeshs[i].Visible(false);
            }

            // All three rects come from the third column of the sheet (x = 2 * 338 = 676) and are
            // stacked by state: off at y 0, on at y 152, invalid at y 304, each 338 by 152.
            Rect offUVRect   = new Rect(BUTTON_W*2, 0.0f,    BUTTON_W, BUTTON_H);
            Rect onUVRect    = new Rect(BUTTON_W*2, BUTTON_H,     BUTTON_W, BUTTON_H);
            Rect invalidUVRect = new Rect(BUTTON_W*2, BUTTON_H*2,     BUTTON_W, BUTTON_H);

            // Layout buttons 3 to 8 are the six tiles, the same IDs as m_buttonsID.
            for( int i = 0; i < BUTTON_MAX; i++ ){
                m_layout.GetButton(3+i).ButtonOFF( offUVRect );
                m_layout.GetButton(3+i).ButtonON( onUVRect );
                m_layout.GetButton(3+i).ButtonNG( invalidUVRect );
            }

            // Buttons 1 and 2 are the page arrows; OnButton tells them apart from tiles by
            // comparing GetVarInt values.
            m_leftCursor = m_layout.GetButton( 1 );
            m_rightCursor = m_layout.GetButton( 2 );

            m_leftNewIcon = m_layout.GetMesh( 28 );
            m_leftNewIcon.Parent(m_parent);
            m_rightNewIcon = m_layout.GetMesh( 29 );
            m_rightNewIcon.Parent(m_parent);

            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);

            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);


            m_cursorType = emCursorType.Nothing;

            // m_fileList maps each distinct thumbnail image of a film the user owns to a load
            // index, counted in first-seen order. Films sharing an image share one entry and
            // locked films get none, so setButtonData looks images up only for owned films.
            Dictionary<int, FilmMst> filmDataList = DataBase.Inst().Master().Film();
            List<FilmList> characterList = filmDataList[m_characterID].list;

            m_fileManager = new NAFileMng();
            int count = 0;
            for( int i = 0; i < characterList.Count; i++ ){
                if( m_fileList.ContainsKey(characterList[i].image) != true  && DataBase.Inst().User().Film().ContainsKey(characterList[i].id) == true ){
                    m_fileList.Add( characterList[i].image, count );
                    count++;
                }
            }
            // When textures are queued, the view is built only after thumbnailsLoadWait sees the
            // load finish, because setButtonData reads materials from the file manager.
            if ( m_fileList.Count > 0 ) {
                foreach( string key in m_fileList.Keys ) {
                    m_fileManager.Add("Texture/sam/" + key );
                }
                m_fileManager.LoadStart(false, 0);
                m_phase = emPhase.ThumbnailsLoadWait;
            }else{
                // データが無かったらそのまま動かす
                setViewData();
                m_phase = emPhase.Update;
            }
        }

        // 開放
        public override void Release()
        {
            // Base Release frees the file manager and text meshes before the parent object is
            // destroyed.
            base.Release();

            if( m_parent != null )
            {
                // The parent's x and y are reset to zero, keeping z, before it is destroyed.
                Vector3    v = m_parent.transform.position;
                m_parent.transform.position = new Vector3(0.0f, 0.0f, v.z);
                Object.Destroy(m_parent);
                m_parent = null;
            }
        }

        public override void Proc()
        {
            // Wait and DialogWait have no case here, so Proc does nothing in those phases.
            switch( m_phase )
            {
                // 更新
            case emPhase.Update:
                Updata();
                break;
            // フェードアウト開始
            case emPhase.FadeOut:
                FadeOut();
                break;
            // フェードアウト待ち
            case emPhase.FadeOutWait:
                FadeOutWait();
                break;
            // シーン遷移
            case emPhase.Change:
                Change();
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
        /// The layout is only processed in the Update phase; the other phases leave it untouched.
        /// </summary>
        private void Updata() {
            if( m_layout != null ){
                m_layout.Proc();
            }
        }

        /// <summary>
        /// Saves collection progress, including the seen entry OnButton just added, before the fade
        /// starts.
        /// </summary>
        private void FadeOut() {
            PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Collection);
            m_scene.Fade.FadeOut(0);
            m_phase = emPhase.FadeOutWait;
        }

        private void FadeOutWait() {
            // Moves to Change once the fade reports EndFlg false; Change then runs on the next
            // Proc call.
            if( m_scene.Fade.EndFlg() == false ){
                m_phase = emPhase.Change;
            }
        }

        /// <summary>
        /// Maps tile values 3 to 8 to slots 0 to 5 and adds the page offset; for example, button 5
        /// on page 1 gives 2 + 1 * 6 = 8. Any other m_id falls back to slot 0 of the current page.
        /// </summary>
        public void Change()
        {
            switch(m_id){
                case 3:
                    changeScene( 0 + m_currentPage * BUTTON_MAX );
                break;
                case 4:
                    changeScene( 1 + m_currentPage * BUTTON_MAX );
                break;
                case 5:
                    changeScene( 2 + m_currentPage * BUTTON_MAX );
                break;
                case 6:
                    changeScene( 3 + m_currentPage * BUTTON_MAX );
                break;
                case 7:
                    changeScene( 4 + m_currentPage * BUTTON_MAX );
                break;
                case 8:
                    changeScene( 5 + m_currentPage * BUTTON_MAX );
                break;
                default:
                    changeScene( 0 + m_currentPage * BUTTON_MAX );
                break;
            }
        }

        /// <summary>
        /// m_id keeps the pressed button's value so Change can work out the film index after the
        /// fade.
        /// </summary>
        public override void OnButton( NAButton button ) {
            m_id = button.GetVarInt();
            CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
            // Tile press: computes the same list index as Change and records it in this
            // character's saved collection, which later hides that film's new icon; only whether
            // the key exists is checked, its value is false.
            if( m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt() ) {
                int index = 0;
                CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
                switch( m_id ){
                    case 3:
                        index = 0 + m_currentPage * BUTTON_MAX;
                    break;
                    case 4:
                        index = 1 + m_currentPage * BUTTON_MAX;
                    break;
                    case 5:
                        index = 2 + m_currentPage * BUTTON_MAX;
                    break;
                    case 6:
                        index = 3 + m_currentPage * BUTTON_MAX;
                    break;
                    case 7:
                        index = 4 + m_currentPage * BUTTON_MAX;
                    break;
                    case 8:
                        index = 5 + m_currentPage * BUTTON_MAX;
                    break;
                }
                // Entries are created on demand, since a first visit has no collection record for
                // this character.
                if ( !PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) ) {
                    PrileLin.NAFileSave.Inst().Menu().collection.Add( m_characterID, new Collection() );
                }
                if ( !PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].film.ContainsKey(index) ) {
                    PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].film.Add(index,false);
                }
                m_phase = emPhase.FadeOut;
            }else {
                // Arrow press: the page changes at once with no bounds check here, so the arrows
                // must only be visible where a neighbouring page exists, which setCursor ensures.
                if( m_id == m_leftCursor.GetVarInt() ){
                    CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
                    m_cursorType = emCursorType.Left;
                    m_currentPage--;
                }else{
                    CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
                    m_cursorType = emCursorType.Right;
                    m_currentPage++;
                }
                // The tiles are hidden while setButtonData refills them for the new page, and both
                // arrows are hidden so that setCursor can turn on only the ones that apply when
                // MoveButtons ends.
                m_parent.SetActiveRecursively(false);
                setButtonData( m_currentPage * m_buttonsID.Length );
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
                m_phase = emPhase.MoveButtons;
            }
        }

        // ボタン演出
        private void moveButtons() {
            // Waits five Proc calls before showing the refreshed page, then restores the arrows,
            // their new icons and the page text.
            m_waitCount++;
            if( m_waitCount >= 5 ) {
                m_waitCount = 0;
                m_parent.SetActiveRecursively(true);
                m_cursorType = emCursorType.Nothing;
                m_phase = emPhase.Update;
                setCursor();
                setPageText();
            }
        }

        // カーソル設定
        private void setCursor() {
            // Arrow rules for m_pageNum pages: with one page or none, no arrows; on the last page,
            // left only; on the first, right only; otherwise both. For 14 films there are 3 pages,
            // so page 0 shows right, page 1 both and page 2 left. Arrows are only switched on
            // here, which is why callers hide them first.
            if( m_pageNum <= 1 ){
                m_leftCursor.Visible(false);
                m_rightCursor.Visible(false);
            }
            else if( m_currentPage == m_pageNum - 1 ){
                m_leftCursor.Visible(true);
            }
            else if( m_currentPage == 0 && m_pageNum >= 1 ){
                m_rightCursor.Visible(true);
            }
            else{
                m_leftCursor.Visible(true);
                m_rightCursor.Visible(true);
            }
            checkCursorNewIcon();
        }

        /// <summary>
        /// Puts a new icon on an arrow when an owned film not yet seen lies beyond it. With page 1
        /// covering indices 6 to 11, an unseen owned film at index 13 lights the right icon and one
        /// at index 2 lights the left.
        /// </summary>
        private void checkCursorNewIcon() {
            m_leftNewIcon.Visible(false);
            m_rightNewIcon.Visible(false);

            Dictionary<int, FilmMst> filmDataList = DataBase.Inst().Master().Film();
            List<FilmList> characterList = filmDataList[m_characterID].list;
            Dictionary<string, FilmInfo> filmInfoList = DataBase.Inst().User().Film();

            bool left = false;
            bool right = false;
            // With no collection record for the character, no film counts as unseen here, so
            // neither icon appears.
            if (PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID)) {
                for( int i = 0; i < characterList.Count; i++ ) {
                    if (filmInfoList.ContainsKey( characterList[i].id ) && !PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].film.ContainsKey( i ) ) {
                        if( i >= ( ( m_currentPage * BUTTON_MAX ) + BUTTON_MAX ) ) {
                            right = true;
                        }
                        if( i < ( m_currentPage * BUTTON_MAX ) ) {
                            left = true;
                        }
                    }
                }
            }

            // An icon is only shown next to an arrow that setCursor made visible.
            if( left && m_leftCursor.Visible() == true ) {
                m_leftNewIcon.Visible(true);
            }
            if( right && m_rightCursor.Visible() == true ) {
                m_rightNewIcon.Visible(true);
            }
        }

        // ボタンデータ設定
        private void setButtonData( int startIndex ) {
            // m_buttonDataNum counts all of the character's films, owned or not, and drives both
            // tile visibility and the page count.
            Dictionary<int, FilmMst> filmDataList = DataBase.Inst().Master().Film();
            List<FilmList> characterList = filmDataList[m_characterID].list;
            m_buttonDataNum = characterList.Count;

            Dictionary<string, FilmInfo> filmInfoList = DataBase.Inst().User().Film();
            
            for( int i = 0; i < m_buttons.Count; i++ ) {
                m_buttons[i].Visible(false);
                m_thumbnails[i].Visible(false);
                m_newIcons[i].Visible(false);
                m_textMeshs[i].Visible(false);
                // A slot shows only if a film exists for it: with 14 films on page 2, 14 - 2 * 6 =
                // 2, so only slots 0 and 1 are visible.
                if( i < m_buttonDataNum - ( m_currentPage * m_buttonsID.Length ) ) {
                    m_buttons[i].Visible(true);
                    m_thumbnails[i].Visible(true);
                    m_newIcons[i].Visible(true);
                    m_textMeshs[i].Visible(true);
                    int dataIndex = i + startIndex;
                    
                    if ( characterList.Count > dataIndex ) {
                        // Owned films show their caption and thumbnail; the new icon stays unless
                        // the index is already in the saved collection.
                        if ( filmInfoList.ContainsKey(characterList[dataIndex].id) ) {
                            // 開放されてたら
                            m_textMeshs[i].FontSize( 9.50f );
                            m_textMeshs[i].Draw( characterList[dataIndex].caption );
                            string img = characterList[dataIndex].image;
                                // An owned film's image name is always a key in m_fileList,
                                // because Init added the image of every owned film.
                                m_fileManager.SetSelect( m_fileList[img] );
                                Material m = null;
                                m = m_fileManager.GetMaterial();
                                if ( m != null ) {
                                    m_thumbnails[i].ChangeMaterial( m );
                                }
                                if ( PrileLin.NAFileSave.Inst().Menu().collection.ContainsKey(m_characterID) && PrileLin.NAFileSave.Inst().Menu().collection[m_characterID].film.ContainsKey(dataIndex) ) {
                                    m_newIcons[i].Visible(false);
                                }
                        }
                        else {
                            // ロックされてたら
                            m_textMeshs[i].FontSize( 9.50f );
                            // Locked films show their unlock condition instead of the caption, set
                            // the button to type 2 and hide the thumbnail and new icon.
                            m_textMeshs[i].Draw( characterList[dataIndex].condition );
                            m_buttons[i].SetValid(true);
                            m_buttons[i].ButtonType(2);
                            m_thumbnails[i].Visible(false);
                            m_newIcons[i].Visible(false);
                        }
                    }
                }
            }
        }

        // 新規サムネイル読み込み待ち
        private void thumbnailsLoadWait() {
            // The file manager must be pumped every frame for the load to progress.
            m_fileManager.Proc();
            if( m_fileManager.EndFlg() ){
                setViewData();
                m_phase = emPhase.Update;
            }
        }

        // 初期化後に必ず設定すべき見た目回り
        private void setViewData() {
            // Runs after the thumbnails are loaded, or at once when there are none; m_pageTextBox
            // is set here before setPageText first needs it.
            setButtonData( m_currentPage * m_buttonsID.Length );

            m_pageTextBox = m_layout.GetMesh( 21 );
            // Pages are films / 6 rounded up: 14 films give 2 with remainder 2, so 3 pages; 12
            // films give exactly 2; 0 films give 0.
            m_pageNum = m_buttonDataNum / BUTTON_MAX;
            m_pageNum = ( m_buttonDataNum % BUTTON_MAX > 0 ) ?  m_pageNum + 1 : m_pageNum;
            setCursor();
            setPageText();
        }

        private void changeScene( int filmIndex ) {
            Dictionary<int, FilmMst> filmDataList = DataBase.Inst().Master().Film();
            List<FilmList> characterList = filmDataList[m_characterID].list;

            // DLリスト作っとく。
            NAFileMng m_fileManager = new NAFileMng();
            // The local file manager declared above shadows the member, so the loaded thumbnails
            // are left alone; it only checks whether this film's files exist under
            // Texture/animefilm/<id>, passing 2 as the count, and if not, the download scene is
            // chosen.
            bool isDLFile = false;
            int ScriptPos = 2;//スクリプトが存在する数
            if ( m_fileManager.CheckFile("Texture/animefilm/"+characterList[filmIndex].id,ScriptPos) != true  ){
                // ダウンロードが必要！
                isDLFile = true;
            }

            // Stored before leaving so the constructor can reopen this page when the screen is
            // built with is_back set.
            GameState.COLLECTION_PAGE = m_currentPage;
            if ( isDLFile ) {
                // ダウンロード確認シーンに遷移する
                m_scene.ChangeScene( new SceneAnimeFilmDownLoad(m_scene, m_characterID, characterList[filmIndex].id, null, m_menuPageNum) );
                m_fileManager.Release();
            }else {
                m_scene.ChangeScene( new SceneAnimeFilm(m_scene, m_characterID, characterList[filmIndex].id, null, m_menuPageNum) );
                m_fileManager.Release();
            }
        }
    }
}
