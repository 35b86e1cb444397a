/*
 * Shows the result of a gacha draw: on a fresh draw it plays a full-screen movie, then lays out
 * the drawn items six per page with thumbnails, captions and new markers, and opens a tapped
 * item's voice, mini story or anime film scene. Loading runs in four numbered steps that the scene
 * manager drives through Load and IsDone, and Init builds the view only once the load count
 * reaches 3. From then on Proc calls whatever method m_mainFunc holds, and each stage (texture
 * wait, fade in, reward dialogs, idle, paging, fade out, network retry) swaps in the next one. The
 * items come from DataBase's GachaBuy data, which updateCache copies into the shared gacha info
 * and then releases before leaving for the gacha screen or the menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PrileLin;

namespace MilaLia {
public class SceneGachaResult : Scene {
    /// <summary>
    /// Movie file name; it is fetched under movie/ into the persistent data path when it is not
    /// already there.
    /// </summary>
    private const string MOVIE1_STR = "gacha_01_640x480_c";

    /// <summary>
    /// Slots per page. Each slot uses one entry from each of the six ID arrays below, so those
    /// arrays must stay this long.
    /// </summary>
    private const int BUTTON_COUNT = 6;

    /// <summary>
    /// Downloads the draw movie when it is not on disk yet. It is separate from m_fileManager,
    /// which holds the item thumbnails.
    /// </summary>
    private NAFileMng m_fileMng;

    private string m_movie_file;

    private string m_dirPath;

    /// <summary>
    /// Set in Load step 0 so that IsDone can skip the download wait.
    /// </summary>
    private bool m_is_exists_file;

    private NALayOut m_layout;

    private string m_gachaID;

    private NAButton m_leftCursor;

    private NAButton m_rightCursor;

    /// <summary>
    /// Page count, rounded up from m_buttonDataNum / BUTTON_COUNT.
    /// </summary>
    private int m_pageNum;

    /// <summary>
    /// Zero-based page. It is restored from GameState.GACHA_RESULT_PAGE when the scene is rebuilt
    /// after an item scene.
    /// </summary>
    private int m_currentPage;

    /// <summary>
    /// Parent of every slot button and mesh, so paging can hide and show them together.
    /// </summary>
    private GameObject m_parent;

    /// <summary>
    /// Number of drawn items, refreshed by every setButtonData call.
    /// </summary>
    private int m_buttonDataNum;

    private List<NAButton> m_voiceButtons;

    /// <summary>
    /// Layout button IDs per slot. Slot k uses voice 5+3k, special 6+3k and film 7+3k, which is the
    /// grouping that change decodes.
    /// </summary>
    private readonly int[] m_voiceButtonsID;

    private List<NAButton> m_specialButtons;

    private List<NAButton> m_filmButtons;

    private readonly int[] m_specialButtonsID;

    private readonly int[] m_filmButtonsID;

    private List<NAMesh> m_newIcons;

    private readonly int[] m_newIconsID;

    private NATextMesh m_titleTextMesh;

    private int m_waitCount;

    private NATextMesh m_pageTextMesh;

    /// <summary>
    /// Variable of the last tapped layout button; -1 until the first tap.
    /// </summary>
    private int m_id = -1;

    private bool m_isReturn;

    private NATextMesh m_pointTextMesh;

    private NATextMesh m_getPointTextMesh;

    private NATextMesh m_ticketTextMesh;

    private PurchaseGameMoneyDialog m_purchaseDialog;

    private List<NAMesh> m_thumbnails;

    private readonly int[] m_thumbnailsID;

    private RewardDialog m_rewardDialog;

    /// <summary>
    /// Index in the mission list of the next reward dialog to open.
    /// </summary>
    private int m_rewardCount;

    /// <summary>
    /// Points gained by this draw; they are shown only when positive.
    /// </summary>
    private int m_get_point;

    /// <summary>
    /// Loads one thumbnail texture per drawn item in item order, so its select index equals the
    /// item index.
    /// </summary>
    private NAFileMng m_fileManager;

    private List<NAMesh> m_textBoxs;

    private readonly int[] m_textBoxsID;

    private List<NATextMesh> m_textMeshs;

    /// <summary>
    /// 1 returns to SceneGacha after a redraw and other values to SceneGacha_minicolle. 2 also
    /// copies collectlist in updateCache and sends every item to a film or a story.
    /// </summary>
    private int m_gachatype;

    private GachaInfo m_gachaInfo;

    public SceneGachaResult (SceneMng scene, string gachaID, bool isReturn, int gachatype, GachaInfo gachaInfo)
    {
        m_scene = scene;
        m_gachaID = gachaID;
        m_gachatype = gachatype;
        m_gachaInfo = gachaInfo;
        NADebug.Log ("result_m_gachaID:" + m_gachaID);
        m_isReturn = isReturn;

        // A returning visit resumes on the page that changeScene stored before leaving; a fresh
        // visit starts on page 0.
        if (m_isReturn) {
            m_currentPage = GameState.GACHA_RESULT_PAGE;
        }

        m_voiceButtons = new List<NAButton>();
        m_specialButtons = new List<NAButton>();
        m_filmButtons = new List<NAButton>();
        m_newIcons = new List<NAMesh>();
        m_thumbnails = new List<NAMesh>();
        m_textBoxs = new List<NAMesh>();
        m_textMeshs = new List<NATextMesh>();

        // The arrays pair up index by index: entry k of every array belongs to slot k.
        m_voiceButtonsID = new int[]{ 5, 8, 11, 14, 17, 20};
        m_specialButtonsID = new int[]{ 6, 9, 12, 15, 18, 21};

        m_filmButtonsID = new int[] { 7, 10, 13, 16, 19, 22};

        m_newIconsID = new int[]{23, 24, 25, 26, 27, 28};

        m_thumbnailsID = new int[] {37, 38, 39, 40, 41, 42};

        m_textBoxsID = new int[] {43, 44, 45, 46, 47, 48 };
    }

    public override void Load(byte count)
    {
        // The scene manager calls this once per count value. Each step starts work that IsDone,
        // called with the same count, then polls.
        switch(count) {
        case 0:
            // A returning visit plays no movie, so nothing is fetched.
            if(!m_isReturn)
            {
                m_movie_file = "movie/" + MOVIE1_STR;

                m_dirPath = Application.persistentDataPath + "/" + m_movie_file;

                // If the file is present the download is skipped; if it is missing, only the movie
                // is queued and loading starts.
                if(System.IO.File.Exists(m_dirPath)) {
                    m_is_exists_file = true;
                }
                else {
                    m_is_exists_file = false;
                    m_fileMng = new NAFileMng();
                    m_fileMng.Add(m_movie_file);
                    m_fileMng.LoadStart(false,0);
                }
            }

            break;
        case 1:
            m_layout = new NALayOut();
            // onButton receives every button tap in this layout.
            m_layout.FileLoad("ui/gacha/gacha_result", new NAButtonFunc(onButton), false);
            break;
        case 2:
            m_purchaseDialog = new PurchaseGameMoneyDialog(ref m_scene);
            m_purchaseDialog.Load(0);
            break;
        case 3:
            m_rewardDialog = new RewardDialog(ref m_scene);
            m_rewardDialog.Load(0);
            break;
        default:
            break;
        }
    }

    public override bool IsDone(byte count)
    {
        // Steps 0 to 2 tell the scene manager to advance with OneMoreLoad once they are done; step
        // 3 only reports completion.
        switch(count) {
        case 0:
            if(!m_isReturn)
            {
                if(m_is_exists_file) {
                    m_scene.OneMoreLoad();
                    return true;
                }
                // m_fileMng exists only when the movie was missing, so this branch runs only while
                // a download is in progress.
                if(m_fileMng != null)
                {
                m_fileMng.Proc();
                    if(m_fileMng.EndFlg()) {
                        m_scene.OneMoreLoad();
                return true;
                    }
                }
            }else{
                m_scene.OneMoreLoad();
                return true;
            }
            return false;
        case 1:
            if(m_layout.FileWait()) {
                m_scene.OneMoreLoad();
                return true;
            }
            break;
        case 2:
            if(m_purchaseDialog.IsDone(0)) {
                m_scene.OneMoreLoad();
                return true;
            }
            break;
        case 3:
            return m_rewardDialog.IsDone(0);
        default:
            break;
        }

        return false;
    }

    public override void Init()
    {
        // Init does nothing until the load count reaches 3, meaning steps 0 to 2 have advanced.
        if (m_scene.GetLoadCount() < 3) {
            return;
        }

        CommonBGM.Inst().Stop();

        Loading.Inst().OFF();

        // 動画
        if(!m_isReturn)
        {
            if (NAUtil.iosVer() >= 8)
            {
                Handheld.PlayFullScreenMovie ("file://" + m_dirPath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

            }else{
                Handheld.PlayFullScreenMovie (m_dirPath + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }

        }

        UserInfo user = DataBase.Inst().User().User();
        GachaMoney gacha = DataBase.Inst().GachaBuy().Money();
        // Without both records the view is never built and m_mainFunc stays null, so Proc does
        // nothing.
        if (user == null || gacha == null) {
            return;
        }

        // Points gained are the draw record's total minus the user's total, e.g. 1500 - 1200 =
        // 300.
        m_get_point = gacha.point - user.point;

        UserUpdate();

        CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM015);

        m_parent = new GameObject();
        m_parent.name = "SceneGachaResult::Parent";
        m_parent.layer = 15;

        m_fileManager = new NAFileMng();

        // The reward dialog must be ready before FadeInWait opens it through isComplete.
        m_rewardDialog.Init();

        m_rewardCount = 0;

        List<GachaItem> gachaItem = DataBase.Inst().GachaBuy().Item();

        // Thumbnails are queued in item order so that setButtonData can select item n's material
        // by index n.
        for(int i = 0; i < gachaItem.Count; i++) {
            m_fileManager.Add("Texture/sam/"+gachaItem[i].img);
        }

        m_fileManager.LoadStart(false, 0);

        // Rendering waits until these textures finish loading.
        m_mainFunc = changeTextureLoadWait;
    }

    public override void Release()
    {

        // Each owned resource that exists is released and nulled, so a partly built scene can be
        // released too.
        if (m_fileMng != null) {
            m_fileMng.Release();
            m_fileMng = null;
        }

        if (m_layout != null) {
            m_layout.Release();
            m_layout = null;
        }

        if (m_parent != null) {
            UnityEngine.Object.Destroy(m_parent);
            m_parent = null;
        }

        if (m_titleTextMesh != null) {
            m_titleTextMesh.Release();
            m_titleTextMesh = null;
        }

        if (m_pageTextMesh != null) {
            m_pageTextMesh.Release();
            m_pageTextMesh = null;
        }

        if(m_pointTextMesh != null) {
            m_pointTextMesh.Release();
            m_pointTextMesh = null;
        }

        if(m_getPointTextMesh != null) {
            m_getPointTextMesh.Release();
            m_getPointTextMesh = null;
        }

        if(m_ticketTextMesh != null) {
            m_ticketTextMesh.Release();
            m_ticketTextMesh = null;
        }

        if(m_purchaseDialog != null) {
            m_purchaseDialog.Release();
            m_purchaseDialog = null;
        }

        if(m_rewardDialog != null) {
            m_rewardDialog.Release();
            m_rewardDialog = null;
        }

        // Only the text meshes are released one by one; the other lists hold parts fetched from
        // m_layout, released above, and are only cleared.
        for(int i = 0; i < m_textMeshs.Count; i++) {
            m_textMeshs[i].Release();
            m_textMeshs[i] = null;
        }

        if(m_fileManager != null) {
            m_fileManager.Release();
            m_fileManager = null;
        }

        m_voiceButtons.Clear();
        m_specialButtons.Clear();
        m_filmButtons.Clear();
        m_newIcons.Clear();
        m_thumbnails.Clear();
        m_textBoxs.Clear();
        m_textMeshs.Clear();
    }

    public override void Proc()
    {
        // m_mainFunc is null before Init finishes and after a final scene change, which leaves
        // Proc idle.
        if (m_mainFunc != null) {
            m_mainFunc();
        }
    }

    private void FadeIn()
    {
        // A fresh draw fades in from white after the movie; a return uses the normal fade.
        if(!m_isReturn)
        {
            m_fade.FadeInWhite(0);
        }else{
            m_fade.FadeIn(0,true);
        }
        m_mainFunc = FadeInWait;
    }

    private void FadeInWait()
    {
        // Moves on once EndFlg returns false. If a mission reward is pending, the reward dialogs
        // run before the idle state.
        if(!m_fade.EndFlg()) {
            if(isComplete()) {
                m_mainFunc = dialogWait;
            }else{
                m_mainFunc = Updata;
            }
        }
    }

    private void Updata()
    {
        // Idle state: only the layout runs, so taps reach onButton.
        if(m_layout != null) {
            m_layout.Proc();
        }
    }

    /// <summary>
    /// Writes the gacha save data first, then starts the fade.
    /// </summary>
    private void FadeOut()
    {
        // セーブ
        NAFileSave.Inst().FileSave(NAFileSave.Type.GACHA);

        m_fade.FadeOut(0);

        m_mainFunc = FadeOutWait;
    }

    private void FadeOutWait()
    {
        // Once the fade reports done, change acts on m_id.
        if(!m_fade.EndFlg()) {
            m_mainFunc = change;
        }
    }

    private void change()
    {
        // 2 draws again through a gacha info request, 32 returns to the menu top, 31 opens the
        // purchase dialog, and the slot buttons open their item.
        switch (m_id) {
        // updateCache runs first because it moves the draw into the shared gacha info and clears
        // GachaBuy before the request goes out.
        case 2:
            updateCache();
            DataBase.Inst().GachaInfo().Command(m_gachatype);
            DataBase.Inst().Access(DataBase.Type.GachaPrice,true);
            m_mainFunc = waitCommunicate;
            return;

        case 32:
            updateCache();
            m_scene.ChangeScene(new SceneMenuTop(m_scene));
            break;

        case 31:
            m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Normal);
            m_mainFunc = purchaseDialogWait;
            return;

        // The three button kinds of one slot open the same item. For example, on page 1 tapping id
        // 14 (slot 3) opens item 3 + 1*6 = 9.
        case 5:
        case 6:
        case 7:
            changeScene(0 + m_currentPage * 6);
            break;

        case 8:
        case 9:
        case 10:
            changeScene(1 + m_currentPage * 6);
            break;

        case 11:
        case 12:
        case 13:
            changeScene(2 + m_currentPage * 6);
            break;

        case 14:
        case 15:
        case 16:
            changeScene(3 + m_currentPage * 6);
            break;

        case 17:
        case 18:
        case 19:
            changeScene(4 + m_currentPage * 6);
            break;

        case 20:
        case 21:
        case 22:
            changeScene(5 + m_currentPage * 6);
            break;

        // Any other ID opens the first item on the current page.
        default:
            changeScene(0 + m_currentPage * 6);
            break;
        }
        // The cases that return keep their own wait state; the rest have already changed scene.
        m_mainFunc = null;
    }

    private void onButton(NAButton button)
    {
        // The value is kept for change, which runs after the fade.
        m_id = button.GetVarInt();
        if(m_id == 2) {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
        }else{
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
        }

        // 31 skips the fade because the purchase dialog opens over this screen.
        if(m_id == 31) {
            m_mainFunc = change;
        }
        else if(m_id == m_leftCursor.GetVarInt() || m_id == m_rightCursor.GetVarInt()) {
            if(m_id == m_leftCursor.GetVarInt()) {
                m_currentPage--;
            }
            else {
                m_currentPage++;
            }
            m_parent.SetActiveRecursively(false);
            setButtonData(m_currentPage * 6);
            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);

            m_mainFunc = moveButtons;
        }
        else {
            // Every other button fades out and leaves through change.
            m_mainFunc = FadeOut;
        }
    }

    private void moveButtons()
    {
        // Counts Proc calls. On the fifth it shows the page, restores the cursors and page text,
        // and resets m_waitCount to 0 for the next turn.
        m_waitCount++;
        if(m_waitCount >= 5) {
            m_waitCount = 0;
            m_parent.SetActiveRecursively(true);

            m_mainFunc = Updata;

            setCursor();
            setPageText();
        }
    }

    private void changeTextureLoadWait()
    {
        m_fileManager.Proc();

        // Once all thumbnails are loaded, the view is built and filled for the current page, which
        // may be a restored page.
        if(m_fileManager.EndFlg()) {
            setViewData();
            setButtonData(m_currentPage * 6);

            // Pages are rounded up: 13 items give 13 / 6 = 2 with remainder 1, so 3 pages; 12
            // items give exactly 2.
            m_pageNum = m_buttonDataNum / BUTTON_COUNT;
            m_pageNum = (m_buttonDataNum % BUTTON_COUNT) > 0 ? m_pageNum + 1 : m_pageNum;

            setCursor();
            setPageText();
            m_mainFunc = FadeIn;
        }
    }

    private void setViewData()
    {
        // Text meshes are created on first use and only redrawn afterwards.
        if (m_titleTextMesh == null)
        {
            m_titleTextMesh = new NATextMesh();
            m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(30), NATextMesh.AnchorType.LEFT_UP,true);
            m_titleTextMesh.Anchor((int)NATextMesh.AnchorType.LEFT_UP);
            m_titleTextMesh.FontSize(15);
        }
        m_titleTextMesh.Draw("獲得品");

        // The cursors are layout buttons 3 and 4; onButton compares each tap's ID with theirs.
        m_leftCursor = m_layout.GetButton(3);
        m_rightCursor = m_layout.GetButton(4);
        m_leftCursor.Visible(false);
        m_rightCursor.Visible(false);

        // Each slot part is parented under m_parent and hidden; setButtonData decides what shows.
        for(int i = 0; i < m_voiceButtonsID.Length; i++) {
            m_voiceButtons.Add(m_layout.GetButton(m_voiceButtonsID[i]));
            m_voiceButtons[i].Parent(m_parent);
            m_voiceButtons[i].Visible(false);
        }

        for(int i = 0; i < m_specialButtonsID.Length; i++) {
            m_specialButtons.Add(m_layout.GetButton(m_specialButtonsID[i]));
            m_specialButtons[i].Parent(m_parent);
            m_specialButtons[i].Visible(false);
        }

        for(int i = 0; i < m_filmButtonsID.Length; i++) {
            m_filmButtons.Add(m_layout.GetButton(m_filmButtonsID[i]));
            m_filmButtons[i].Parent(m_parent);
            m_filmButtons[i].Visible(false);
        }

        for(int i = 0; i < m_newIconsID.Length; i++) {
            m_newIcons.Add(m_layout.GetMesh(m_newIconsID[i]));
            m_newIcons[i].Parent(m_parent);
            m_newIcons[i].Visible(false);
        }

        for(int i = 0; i < m_thumbnailsID.Length; i++) {
            m_thumbnails.Add(m_layout.GetMesh(m_thumbnailsID[i]));
            m_thumbnails[i].Parent(m_parent);
            m_thumbnails[i].Visible(false);
        }

        for(int i = 0; i < m_textBoxsID.Length; i++) {
            m_textBoxs.Add(m_layout.GetMesh(m_textBoxsID[i]));
            m_textBoxs[i].Parent(m_parent);
            m_textBoxs[i].Visible(false);

            // Each caption text mesh sits at the center of its slot's text box.
            NATextMesh textMesh = new NATextMesh();
            textMesh.SetPositionToNAMesh(m_textBoxs[i], NATextMesh.AnchorType.CENTER_MID, false);
            m_textMeshs.Add(textMesh);
            m_textMeshs[i].Visible(false);
        }

        // This runs only after Init has found a user record.
        UserInfo user = DataBase.Inst().User().User();

        // 所持ポイント表示
        if (m_pointTextMesh == null)
        {
            m_pointTextMesh = new NATextMesh();
            m_pointTextMesh.SetPositionToNAMesh(m_layout.GetMesh(34), NATextMesh.AnchorType.CENTER_MID,true);
        }
        m_pointTextMesh.Draw(user.point.ToString());

        // Hidden when the draw brought no points.
        if(m_get_point > 0)
        {
            // 獲得したポイント表示
            if(m_getPointTextMesh == null)
            {
                m_getPointTextMesh = new NATextMesh();
                m_getPointTextMesh.SetPositionToNAMesh(m_layout.GetMesh(36), NATextMesh.AnchorType.RIGHT_MID,true);
                m_getPointTextMesh.ColorNo(2);
            }
            m_getPointTextMesh.Draw(m_get_point.ToString() + "pt　獲得！！");
        }

        // 所持チケット表示
        if(m_ticketTextMesh == null)
        {
            m_ticketTextMesh = new NATextMesh();
            m_ticketTextMesh.SetPositionToNAMesh(m_layout.GetMesh(35), NATextMesh.AnchorType.CENTER_MID,true);
        }
        m_ticketTextMesh.Draw(user.ticket.ToString());

        // 追加ボタンテキスト
        m_layout.GetButton(31).TextDraw(user.silver.ToString());
    }

    private void setButtonData(int startIndex)
    {
        // Slot i on the page shows item startIndex + i. Callers pass m_currentPage * 6, which the
        // visibility test below also assumes.
        List<GachaItem> items = DataBase.Inst().GachaBuy().Item();

        m_buttonDataNum = items.Count;

        // Every part of the slot is hidden first, so slots past the end or holding an empty item
        // stay blank.
        for(int i = 0; i < m_voiceButtons.Count; i++) {
            m_voiceButtons[i].Visible(false);
            m_specialButtons[i].Visible(false);
            m_filmButtons[i].Visible(false);
            m_thumbnails[i].Visible(false);
            m_newIcons[i].Visible(false);
            m_textMeshs[i].Visible(false);

            // Items with an empty itemid leave their slot blank.
            if(items.Count > i + startIndex && items[i + startIndex].itemid.Length == 0) {
                continue;
            }

            // Only slots within the items left for this page show. With 13 items on page 2, 13 -
            // 12 = 1, so only slot 0 shows.
            if(i < m_buttonDataNum - m_currentPage * BUTTON_COUNT) {
                m_newIcons[i].Visible(false);
                m_thumbnails[i].Visible(true);
                m_textMeshs[i].Visible(true);

                if(items.Count > i + startIndex) {
                    // Type 4 shows the voice button, type 3 the film button, and any other type
                    // the special button.
                    if(items[i + startIndex].itemtype == 4) {
                        m_voiceButtons[i].Visible(true);
                    }
                    else if(items[i + startIndex].itemtype == 3) {
                        m_filmButtons[i].Visible(true);
                    } else {
                        m_specialButtons[i].Visible(true);
                    }

                    m_textMeshs[i].FontSize(9.5f);
                    m_textMeshs[i].Draw(items[i + startIndex].caption);

                    // Selects the thumbnail queued at the same index in Init; a null material
                    // leaves the mesh's current one.
                    m_fileManager.SetSelect(i + startIndex);

                    Material material = null;
                    material = m_fileManager.GetMaterial();

                    if(material != null) {
                        m_thumbnails[i].ChangeMaterial(material);
                    }

                    // New marker: the item's index is not yet in the save's gacha map and the item
                    // is not a repeat. changeScene adds the index when the item is opened.
                    if(!(NAFileSave.Inst().Menu().gacha.ContainsKey(i + startIndex)) && !items[i + startIndex].repeat) {
                        m_newIcons[i].Visible(true);
                    }
                }
            }
        }
    }

    private void setCursor()
    {
        // One page or none hides both cursors. The last page shows only the left cursor. The first
        // page shows the right one, and the left stays as setViewData or onButton hid it. Middle
        // pages show both.
        if(m_pageNum <= 1){
            m_leftCursor.Visible(false);
            m_rightCursor.Visible(false);
        }
        else if(m_currentPage == m_pageNum - 1) {
            m_leftCursor.Visible(true);
            m_rightCursor.Visible(false);
        }
        else if(m_currentPage == 0 && m_pageNum >= 1) {
            m_rightCursor.Visible(true);
        }
        else {
            m_leftCursor.Visible(true);
            m_rightCursor.Visible(true);
        }
    }

    private void setPageText()
    {
        if (m_pageTextMesh == null)
        {
            m_pageTextMesh = new NATextMesh();
            m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(29), NATextMesh.AnchorType.CENTER_MID,false);
        }
        UIUtil.SetPageText(m_pageTextMesh, m_currentPage, m_pageNum);
    }

    private bool isComplete()
    {
        // Rewards are offered only on a fresh draw.
        if (m_isReturn) {
            return false;
        }

        List<int> mission = DataBase.Inst().GachaBuy().Missiono();

        // Opens the first mission's reward and advances m_rewardCount; dialogWait opens the rest.
        if(mission != null && mission.Count > 0) {
            m_rewardDialog.Open(mission[m_rewardCount], false);
            m_rewardCount++;
            return true;
        }

        return false;
    }

    // 報酬ダイアログが終了まで待つ
    private void dialogWait()
    {
        m_rewardDialog.Proc();
        DialogBase.emResult result = m_rewardDialog.Result;
        // Only Yes moves on; any other result keeps polling on the next frame.
        switch (result)
        {
        case DialogBase.emResult.Yes:
            m_rewardDialog.Close();

            List<int> mission = DataBase.Inst().GachaBuy().Missiono();

            // Opens the next mission until all have been shown; three missions give three dialogs,
            // then the idle state.
            if(mission != null && m_rewardCount < mission.Count) {
                m_rewardDialog.Open(mission[m_rewardCount], false);
                m_rewardCount++;

                m_mainFunc = dialogWait;
            }
            else {
                m_mainFunc = Updata;
            }
            break;
        }
    }

    private void updateCache()
    {
        // Copies list, id and posscnt, and for gachatype 2 also collectlist, from GachaBuy into
        // the shared gacha info under m_gachaID. Both maps must hold that key.
        Dictionary<string, GachaInfo> cache = DataBase.Inst().GachaBuy().GachaInfo();
        Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();

        gachaInfo[m_gachaID].list.Clear ();
        // A new list is built from the cache's entries instead of sharing the cache's list object.
        gachaInfo[m_gachaID].list = new List<GachaList>(cache[m_gachaID].list);

        if(m_gachatype == 2)
        {
            if(gachaInfo[m_gachaID].collectlist != null)
            {
                gachaInfo[m_gachaID].collectlist.Clear ();
            }
            gachaInfo[m_gachaID].collectlist = new List<Collectlist>(cache[m_gachaID].collectlist);
        }

        gachaInfo[m_gachaID].id = cache[m_gachaID].id;
        gachaInfo[m_gachaID].posscnt = cache[m_gachaID].posscnt;

        UserUpdate();

        List<GachaItem> gachaItem = DataBase.Inst().GachaBuy().Item();

        for (int i = 0; i < gachaItem.Count; i++) {
            // Items of type 0 are left out of the user's item cache update.
            if(gachaItem[i].itemtype != 0)
            {
                UIUtil.UpdateUserItemCache(gachaItem[i].itemtype, gachaItem[i].itemid);
            }
        }
        // クリア
        DataBase.Inst().GachaBuy().Release();
    }

    private void UserUpdate()
    {
    }

    private void purchaseDialogWait()
    {
        m_purchaseDialog.Proc();
        DialogBase.emResult result = m_purchaseDialog.Result;
        // On Yes, the silver count on button 31 is redrawn from the user record before the dialog
        // closes.
        switch (result)
        {
        case DialogBase.emResult.Yes:

            // 追加ボタンテキスト
            UserInfo user = DataBase.Inst().User().User();
            m_layout.GetButton(31).TextDraw(user.silver.ToString());

            m_purchaseDialog.Close();

            m_mainFunc = Updata;
            break;
        }
    }

    private void changeScene(int itemIndex)
    {
        // Opens the scene for item itemIndex and stores the page to come back to.
        List<GachaItem> gachaItem = DataBase.Inst().GachaBuy().Item();
        Dictionary<int, string> voice = new Dictionary<int, string>();

        // Only items of type 4 or 5 go into the voice map, renumbered from 0 as the voice player
        // steps through it. voiceIndex is the tapped item's place among them, -1 for other items.
        int j = 0;
        int voiceIndex = -1;
        for (int i = 0; i < gachaItem.Count; i++) {
            if (gachaItem[i].itemtype == 4 || gachaItem[i].itemtype == 5) {
                if (i == itemIndex) voiceIndex = j;
                voice.Add(j, gachaItem[i].itemid);
                j++;
            }
        }

        // Marks the item as seen, which hides its new marker on later visits.
        if (!(NAFileSave.Inst().Menu().gacha.ContainsKey(itemIndex))) {
            NAFileSave.Inst().Menu().gacha.Add(itemIndex, false);
        }

        // The constructor reads this back when the scene is rebuilt with isReturn.
        GameState.GACHA_RESULT_PAGE = m_currentPage;

        // For gachatype 2, or any item that is not in the voice map, type 3 items open the anime
        // film and all other items open the mini story.
        if(m_gachatype == 2 || voiceIndex < 0)
        {
            // コレクション
            if(gachaItem[itemIndex].itemtype == 3)
            {
                changeSceneFilm(gachaItem[itemIndex].characterid,gachaItem[itemIndex].itemid);
            }
            else
            {
                changeSceneStory(itemIndex);
            }
            return;
        }

        // ガチャ

        // 選択したキャラの台詞のなにかファイルをみる
        NAFileMng file = new NAFileMng();

        // 選択したキャラクタのCDNファイルがダウンロード済みか
        bool is_download = false;

        // CheckFile with cache type 4 looks for the voice header. A miss sends the whole voice map
        // and index to the download scene.
        if(!(file.CheckFile("cd/header/" + voice[voiceIndex], 4)))
        {
            is_download = true;
        }

        if(is_download == true)
        {	// 未ダウンロードのため、ダウンロードす
            m_scene.ChangeScene (new SceneVoiceDownLoad (m_scene, -1, voiceIndex, voice, m_gachaID, SceneVoice.emReturnType.GachaResult, 0, null, false));

            file.Release();
            return;
        }

        int chara_id = 0;
        string new_voice = voice[voiceIndex];

        // The first code found in the itemid picks chara_id 1 to 10, in this order; no match gives
        // 0.
        if(new_voice.IndexOf("YMT") >=0 ){
            chara_id = 1;
        }else if(new_voice.IndexOf("YUF") >=0 ){
            chara_id = 2;
        }else if(new_voice.IndexOf("KNG") >=0 ){
            chara_id = 3;
        }else if(new_voice.IndexOf("NRK") >=0 ){
            chara_id = 4;
        }else if(new_voice.IndexOf("ZAO") >=0 ){
            chara_id = 5;
        }else if(new_voice.IndexOf("KST") >=0 ){
            chara_id = 6;
        }else if(new_voice.IndexOf("ARM") >=0 ){
            chara_id = 7;
        }else if(new_voice.IndexOf("GRO") >=0 ){
            chara_id = 8;
        }else if(new_voice.IndexOf("HAR") >=0 ){
            chara_id = 9;
        }else if(new_voice.IndexOf("SKG") >=0 ){
            chara_id = 10;
        }else{
            chara_id = 0;
        }

        m_scene.ChangeScene (new SceneVoice (m_scene, chara_id, voiceIndex, voice, m_gachaID, SceneVoice.emReturnType.GachaResult, null, 0));

        file.Release();
    }

    private void changeSceneStory(int itemIndex)
    {
        // ミニストーリー開始
        List<StoryMst> story = DataBase.Inst().Master().Story();

        // Takes the first story master of storytype 5; the lookups below need one to exist.
        StoryMst st = null;
        for (int i = 0; i < story.Count; i++) {
            if (story[i].storytype == 5) {
                st = story[i];
                break;
            }
        }

        List<GachaItem> gachaItem = DataBase.Inst().GachaBuy().Item();

        string itemID = gachaItem[itemIndex].itemid;
        string sciptName = st.storyList[itemID].scriptfile;
        // seq maps into 1..9: seq 9 gives 1, seq 10 gives 2.
        int seq = (st.storyList[itemID].seq % 9) + 1;
        // Takes the two characters before the last one, so a name ending in 125 gives 12. The
        // first three characters give the character ID.
        int scriptID = Int32.Parse(sciptName.Substring(sciptName.Length - 3,2));
        int charaID = NAUtil.GetScriptCharaID (sciptName.Substring(0,3));

        //現在のストーリーID
        GameState.ScriptFileID(itemID, (byte)(charaID), 5, (byte)seq, (byte)scriptID, 0);
        //セーブしているものをロードし、セーブデータから抜き取る
        //あとでセーブしておくため
        NAFileSave.Inst().ScriptLoad(GameState.GetScriptPlayData().label);

        // フラグ０
        NAFileSave.Inst().ScriptSave().scriptData.flg = 0;
        // 選択肢クリア
        NAFileSave.Inst().ScriptSave().param.sel.Clear();

        // ダウンロード確認
        NAFileMng file = new NAFileMng();

        // 選択したキャラクタのCDNファイルがダウンロード済みか
        bool is_download = false;

        // Looks for the mini story script under the character's folder with cache type 5; a miss
        // goes through the story download scene.
        if(!(file.CheckFile("script/" + COMMDefine.ScriptChara[charaID] + "/MIN/" + sciptName, 5)))
        {
            is_download = true;
        }

        if(is_download == true)
        {	// 未ダウンロードのため、ダウンロードす
            m_scene.ChangeScene (new SceneStoryDownLoad (m_scene, COMMDefine.StoryType.Mini, COMMDefine.StoryPurchase.VoiceOn, itemID, m_gachaInfo,true) );

            file.Release();
            return;
        }

        m_scene.ChangeScene (new ScriptStart (m_scene, m_gachaInfo,true));

        file.Release();
    }

    private void changeSceneFilm(int characterID, string filmID)
    {
        // アニメフィルムを開始する
        NAFileMng file = new NAFileMng();
        bool is_download = false;

        int cache_type = 2;		// テクスチャキャッシュ

        // A film texture missing from the type 2 cache goes through the download scene first.
        if(!(file.CheckFile("Texture/animefilm/" + filmID, cache_type))){
            is_download = true;
        }

        // The current page is also stored as the collection page.
        GameState.COLLECTION_PAGE = m_currentPage;

        // ダウンロードが完了していない場合

        if(is_download == true){
            m_scene.ChangeScene(new SceneAnimeFilmDownLoad(m_scene, characterID, filmID, m_gachaInfo,0));
            file.Release();
            return;
        }

        m_scene.ChangeScene(new SceneAnimeFilm(m_scene, characterID, filmID, m_gachaInfo,0));
        file.Release();
    }

    private void waitCommunicate()
    {
        // Polls the request started by change or errorDialogWait. m_mainFunc is cleared only after
        // a success.
        if (DataBase.Inst().IsDone(true)) {
            if (DataBase.Inst().ErrorCode() == 0) {
                // gachatype 1 returns to SceneGacha and any other type to SceneGacha_minicolle,
                // both with the refreshed entry for m_gachaID.
                if(m_gachatype == 1)
                {
                    Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
                    m_scene.ChangeScene(new SceneGacha(m_scene, gachaInfo[m_gachaID]));
                }
                else
                {
                    Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
                    m_scene.ChangeScene(new SceneGacha_minicolle(m_scene, gachaInfo[m_gachaID]));
                }
                m_mainFunc = null;
            }
            else {
                // A failure shows an OK dialog and waits for the user to retry.
                DataBase.Inst().SetErrorType(DataBase.ErrorType.DisplayOnly);
                CommonDialog.Inst().Open(CommonDialog.emType.OK,CommonDialog.emSize.Large);
                CommonDialog.Inst().SetTextDirect("エラー","通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。");
                m_mainFunc = errorDialogWait;
            }
        }
    }

    private void errorDialogWait()
    {
        CommonDialog.Inst().Proc();
        DialogBase.emResult result = CommonDialog.Inst().Result;
        switch (result)
        {
        case DialogBase.emResult.Yes:

            CommonDialog.Inst().Close();

            // Yes sends the same request again, so each failure brings the dialog back until a
            // request succeeds.
            DataBase.Inst().GachaInfo().Command(m_gachatype);
            DataBase.Inst().Access(DataBase.Type.GachaPrice,true);
            m_mainFunc = waitCommunicate;
            break;
        }
    }

}
}
