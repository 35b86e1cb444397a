/*
 * Drives the title screen: it loads its dialogs, layout, textures and BGM over eight staged
 * Load/IsDone calls, then runs a per-frame state machine in which Proc calls whatever method
 * m_mainFunc holds and each state method reassigns it to pick the next. From the idle Update
 * state, layout button presses branch into separate flows. The start flow (checkFlow) walks
 * cleared-mission rewards, login bonuses, the invite bonus and notices in that order, then fades
 * out to the next scene. The account and support flows log in through NAHsp and compare member
 * numbers, and the data-refresh flow uploads story saves one request at a time before offering a
 * full re-download. Any flow that needs a restart sets m_re_init and fades out, so FadeOutWait
 * switches to SceneAppInit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MilaLia
{
    //---.----1----.----2----.----3----.----4----.----5----.----6----.----7----.----8
    public class SceneTitle : Scene
    {
        /// <summary>
        /// Records which button started an NAHsp login, so HspLoginWait knows whether to continue
        /// to the profile screen or to the support info screen.
        /// </summary>
        private enum NEED_LOGIN
        {
            HSPBUTTON = 0,
            SUPPORT,
            NUM
        }

        const float G_BUTTON_OFFSET = 88.0f;
        /// <summary>
        /// Stages of the start-button check, in the order checkFlow visits them; m_type holds the
        /// current stage and is only ever moved forward.
        /// </summary>
        private enum emCheckType
        {
            UnacquiredBonus = 0,
            LoginBonus,
            InviteBonus,
            Information,
            Num
        }

        /// <summary>
        /// Empty root GameObject created in Init and destroyed in Release.
        /// </summary>
        private GameObject m_parent = null;
        private emCheckType m_type = emCheckType.UnacquiredBonus;
        private PrileLin.NALayOut m_layout = null;
        private PrileLin.LoginBonusDialog m_bonusDialog = null;
        private PrileLin.InfoDialog m_info = null;
        private MenuInfoDialog m_menuInfoDialog = null;
        private PrileLin.RewardDialog m_rewardDialog = null;
        /// <summary>
        /// Key of the reward currently on screen. It is shared by cleared-mission rewards (keys of
        /// the Clear() dictionary) and login-bonus rewards (keys of the login list), and is reset
        /// to 0 only when login-bonus rewards start.
        /// </summary>
        private int m_rewardCount = 0;
        private PrileLin.NATextMesh m_verTextMesh = null;
        private PrileLin.NATextMesh m_idTextMesh = null;
        private PrileLin.NAFileMng m_fileMng = null;
        /// <summary>
        /// Set before fading out when the app must restart; FadeOutWait then goes to SceneAppInit
        /// instead of any normal next scene.
        /// </summary>
        private bool m_re_init = false;
        /// <summary>
        /// Set by the opening button so FadeOutWait goes to SceneOpening.
        /// </summary>
        private bool m_op_flg = false;
        private NEED_LOGIN m_need_login = NEED_LOGIN.HSPBUTTON;
        /// <summary>
        /// Story ids gathered for upload; SetStorySave reads it from the end, using
        /// m_nSaveRequestNum as the count still to process.
        /// </summary>
        List<string> m_lstStoryid = null;
        private int m_nSaveRequestNum = 0;
        //---.----1----.----2----.----3----.----4----.----5----.----6----.----7----.----8
        public SceneTitle(SceneMng scene)
        {
            m_scene = scene;

            // The loading overlay is shown only when the first load has not happened yet.
            if (GameState.GetFirstLoad() == false)
            {
                PrileLin.Loading.Inst().ON(false, false, false);
            }
        }

        /// <summary>
        /// Called with count 0 to 7, one stage at a time. Stage 2 continues the InfoDialog created
        /// in stage 1, so the stages must run in order. Stages 6 and 7 load the shared texture list
        /// and the common BGM, and are skipped once GameState reports the first load done.
        /// </summary>
        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    m_bonusDialog = new PrileLin.LoginBonusDialog();
                    m_bonusDialog.Load(0);
                    break;
                case 1:
                    m_info = new PrileLin.InfoDialog(ref m_scene);
                    m_info.Load(0);
                    break;
                case 2:
                    m_info.Load(1);
                    break;
                case 3:
                    m_menuInfoDialog = new MenuInfoDialog();
                    m_menuInfoDialog.Load(0);
                    break;
                case 4:
                    m_rewardDialog = new PrileLin.RewardDialog(ref m_scene);
                    m_rewardDialog.Load(0);
                    break;
                case 5:
                    m_layout = new PrileLin.NALayOut();
                    m_layout.FileLoad("ui/title/title", OnButton, true);
                    break;
                case 6:
                    if (GameState.GetFirstLoad()) {
                        return;
                    }
                    m_fileMng = new PrileLin.NAFileMng();
                    for( int i = 0 ; i < COMMDefine.TEX_PATH_LIST.Length; i ++) {
                        m_fileMng.Add( COMMDefine.TEX_PATH_LIST[i] );
                    }
                    m_fileMng.LoadStart( false, 0 );
                    break;
                case 7:
                    if (GameState.GetFirstLoad()) {
                        return;
                    }
                    PrileLin.CommonBGM.Inst().Load();
                    break;
            }
        }

        /// <summary>
        /// Polls the stage started by Load(count) and returns true once it has finished. Stages 0
        /// to 6 also call OneMoreLoad on success; stage 7 instead initializes the BGM. After the
        /// first load, stage 6 reports done at once (still calling OneMoreLoad) and stage 7 returns
        /// true without touching the BGM.
        /// </summary>
        public override bool IsDone(byte count)
        {
            switch (count)
            {
                case 0:
                    if (m_bonusDialog.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 1:
                    if (m_info.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 2:
                    if (m_info.IsDone( 1 ) == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 3:
                    if (m_menuInfoDialog.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 4:
                    if (m_rewardDialog.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 5:
                    if (m_layout.FileWait() == true)
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 6:
                    if (GameState.GetFirstLoad()) {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    // Advances the file manager on every poll before checking whether it has
                    // finished.
                    m_fileMng.Proc();
                    if( m_fileMng.EndFlg() == true ) {
                        m_scene.OneMoreLoad();
                        return true;
                    }
                    break;
                case 7:
                    if (GameState.GetFirstLoad()) {
                        return true;
                    }

                    if ( PrileLin.CommonBGM.Inst().IsDone() == true ) 
                    {
                        PrileLin.CommonBGM.Inst().Init();
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Does nothing until GetLoadCount() reaches 7. After that it creates the root object,
        /// initializes the four dialogs, starts BGM001 and sets FadeIn as the first state.
        /// </summary>
        public override void Init()
        {
            if (m_scene.GetLoadCount() < 7)
            {
                return;
            }
            m_parent = new GameObject();
            m_parent.name = "parent";
            m_parent.layer = 1;
            m_bonusDialog.Init();
            m_info.Init();
            m_menuInfoDialog.Init(MenuInfoDialog.Type.Invitation);
            m_rewardDialog.Init();

            // On the first load only, each texture path gets the ".unity3d" suffix and is marked
            // fixed in ResourceManager. The first-load flag is then set, so later title visits
            // skip load stages 6 and 7.
            if (!GameState.GetFirstLoad()) {
                string orginTexPath = string.Empty;
                orginTexPath = ".unity3d";
                for (int i = 0; i < COMMDefine.TEX_PATH_LIST.Length; i ++) {
                    ResourceManager.setFix(COMMDefine.TEX_PATH_LIST[i] + orginTexPath, true);
                }
                GameState.SetFirstLoad(true);
            }
            m_layout.GetButton(6).Visible( false );
            PrileLin.CommonBGM.Inst().Play( PrileLin.CommonBGM.BGM_TYPE.BGM001);
            m_mainFunc = FadeIn;

            // A fresh empty list on every Init; it is filled only by the data-refresh flow.
            m_lstStoryid = new List<string>();

            // The text meshes are created and positioned over layout meshes 10 and 11 only once; a
            // repeated Init just redraws the version and user id text.
            if (m_verTextMesh == null) {
                m_verTextMesh = new PrileLin.NATextMesh();
                m_verTextMesh.Anchor(0);
                m_verTextMesh.SetPositionToNAMesh( m_layout.GetMesh( 10 ), PrileLin.NATextMesh.AnchorType.LEFT_MID, true);
                m_verTextMesh.FontSize(10);
            }
            m_verTextMesh.Draw("Ver:" + DeviceMemory.BundleVersion());

            if (m_idTextMesh == null) {
                m_idTextMesh = new PrileLin.NATextMesh();
                m_idTextMesh.Anchor(0);
                m_idTextMesh.SetPositionToNAMesh( m_layout.GetMesh( 11 ), PrileLin.NATextMesh.AnchorType.LEFT_MID, true);
                m_idTextMesh.FontSize(10);
            }
            m_idTextMesh.Draw("ID:" + DataBase.Inst().User().User().id);
        }

        /// <summary>
        /// Each member is released only if it is set, and is then nulled, so a second call finds
        /// nothing left to release.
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

            if (m_bonusDialog != null) {
                m_bonusDialog.Release();
                m_bonusDialog = null;
            }

            if (m_info != null) {
                m_info.Release();
                m_info = null;
            }

            if (m_menuInfoDialog != null) {
                m_menuInfoDialog.Release();
                m_menuInfoDialog = null;
            }

            if (m_rewardDialog != null) {
                m_rewardDialog.Release();
                m_rewardDialog = null;
            }

            if( m_fileMng != null ) {
                m_fileMng.Release();
                m_fileMng = null;
            }

            if (m_lstStoryid != null) {
                m_lstStoryid.Clear();
                m_lstStoryid = null;
            }
        }

        void FadeIn()
        {
			// Starts the fade once and moves straight to FadeInWait, so it is not restarted on the
			// next frame.
			m_fade.FadeIn(0, true);
            m_mainFunc = FadeInWait;
        }
        void FadeInWait()
        {
            // Once m_fade.EndFlg() is no longer true, this opens the emergency info dialog if
            // master data holds urgent info, and otherwise goes idle in Update.
            if (m_fade.EndFlg() != true)
            {
                if( DataBase.Inst().Master().UrgentInfo() != null ) {
                    m_info.Open( PrileLin.InfoDialog.Info_Type.Emergency );
                    m_mainFunc = waitUrgentInfoDialog;
                    return;
                }
                m_mainFunc = Update;
            }
        }

        void Update()
        {
            // Idle state: pumps the layout, which reports button presses through OnButton.
            if (m_layout != null)
            {
                m_layout.Proc();
            }
        }

        void waitUrgentInfoDialog() {
            if (m_info != null) {
                m_info.Proc();
                // Any result from the urgent info dialog returns to the idle state.
                if (m_info.Result != PrileLin.DialogBase.emResult.None) {
                    m_mainFunc = Update;
                }
            }
        }

        void waitErrorDialog() {
            PrileLin.CommonDialog.Inst().Proc();
            PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

            // Only a Yes result closes the error dialog and returns to idle; any other result
            // keeps the dialog running.
            if (result != PrileLin.DialogBase.emResult.None) {
                //「はい」
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    PrileLin.CommonDialog.Inst().Close();
                    m_mainFunc = Update;
                }
            }
        }

        void HspLoginWait() {

            // Polls until NAHsp reports that the login has finished. On success it clears the
            // pause state and continues by m_need_login: the account button goes on to the profile
            // request, and the support button opens the info screen and then HspReturn. On failure
            // the overlay is hidden and an OK error dialog leads back to idle.
            if (NAHsp.LoginFlg() == true) {
                if (NAHsp.LoginSuccessFlg() == true) {
                    GameState.SetPause( false );

                    switch (m_need_login) {
                        case NEED_LOGIN.HSPBUTTON:
                            NAHsp.Profile();
                            m_mainFunc = HspProfileWait;
                            break;
                        case NEED_LOGIN.SUPPORT:
                            NAHsp.HspInfo();
                            m_mainFunc = HspReturn;
                            break;
                    }
                }else {
                    PrileLin.Loading.Inst().OFF();

                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
                    PrileLin.CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。");
                    m_mainFunc = waitErrorDialog;
                }
            }
        }

        void HspProfileWait() {
            // Polls until the profile request finishes and hides the overlay either way. Success
            // shows the profile and then takes the re-login path in HspReturn; failure shows an
            // error dialog and returns to idle.
            if (NAHsp.ProfileFlg() == true) {
                PrileLin.Loading.Inst().OFF();
                if (NAHsp.ProfileSuccessFlg() == true)
                {
                    NAHsp.HspProfile();
                    HspReturn();
                }else {
                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
                    PrileLin.CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。");
                    m_mainFunc = waitErrorDialog;
                }
            }
        }


        /// <summary>
        /// HSP画面から戻ってきた時の処理
        /// </summary>
        void HspReturn()
        {
            // Only schedules HspReturnLogin; nothing else happens on this frame.
            m_mainFunc = HspReturnLogin;
            return;
        }

        //ログイン
        void HspReturnLogin()
        {
            // Keeps waiting for as long as NAHsp.IS_HSP is true. It then shows the overlay and
            // logs in again, so CheckSNO can read the current member number.
            if (NAHsp.IS_HSP == false) {
                PrileLin.Loading.Inst().ON(true, true, false);
                NAHsp.Login();
                m_mainFunc = HspReturnWait;
            }
        }

        void  HspReturnWait()
        {
            // A failed re-login shows an error routed to DialogAppInit, so confirming it restarts
            // the app through SceneAppInit instead of returning to idle.
            if (NAHsp.LoginFlg() == true) {
                PrileLin.Loading.Inst().OFF();
                if (NAHsp.LoginSuccessFlg() == true)
                {
                    CheckSNO();
                }else {
                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
                    PrileLin.CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = DialogAppInit;
                }
            }
        }

        void  CheckSNO() {
            // When the stored member number differs from NAHsp's, the all-delete flag is set and a
            // restart dialog opens; DialogAppInit then restarts the app. Equal numbers return to
            // idle.
            if (GameState.GetBeforeSno() != NAHsp.GetMemberNo())
            {
                //全部消す
                GameState.SetAllDeleteFlag(true);
                //再起動ダイヤログ
                PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Small);
                PrileLin.CommonDialog.Inst().SetText("アカウントが初期化\nされました。\nアプリを再起動します");
                m_mainFunc = DialogAppInit;
                NADebug.Log( "SNO更新有り" );
            }else
            {
                m_mainFunc = Update;
                NADebug.Log( "SNO更新無し" );
            }
        }

        void DialogAppInit()
        {
            // Keeps polling until the dialog reports Yes. It then sets m_re_init and fades out, so
            // FadeOutWait restarts through SceneAppInit.
            PrileLin.CommonDialog.Inst().Proc();

            //「はい」ボタン
            if (PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.Yes)
            {
                PrileLin.CommonDialog.Inst().Close();

                m_re_init = true;
                m_mainFunc = FadeOut;
            }
        }

        /// <summary>
        /// ダウンロードリプレイスダイアログ
        /// </summary>
        void DialogRenew()
        {
            // Yes sets the all-delete flag and restarts the same way as DialogAppInit. No clears
            // the flag, hides the overlay that the story-save step may have shown, and returns to
            // idle.
            PrileLin.CommonDialog.Inst().Proc();

            //「はい」ボタン
            if (PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.Yes)
            {
                PrileLin.CommonDialog.Inst().Close();
                GameState.SetAllDeleteFlag(true);

                m_re_init = true;
                m_mainFunc = FadeOut;
                return;
            }
            
            //「いいえ」ボタン
            if (PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.No)
            {
                PrileLin.CommonDialog.Inst().Close();
                GameState.SetAllDeleteFlag(false);
                PrileLin.Loading.Inst().OFF();

                m_mainFunc = Update;
                return;
            }
        }

        void FadeOut()
        {
            // Starts the fade once and moves to FadeOutWait.
            m_fade.FadeOut(0);
            m_mainFunc = FadeOutWait;
        }
        void FadeOutWait()
        {
            // Once m_fade.EndFlg() is no longer true, this picks the next scene. A restart comes
            // first, then the opening; after that, SceneDefaultSetting when either name is
            // missing, otherwise SceneMenuTop. On the non-restart paths m_mainFunc is nulled
            // first, so Proc stops running states.
            if (m_fade.EndFlg() != true)
            {
                //ダウンロード
                if (m_re_init)
                {
                    m_scene.ChangeScene(new SceneAppInit(m_scene));
                    return;
                }

                //ここから次のSceneに行く処理入れる
                m_mainFunc = null;
                if (m_op_flg == true) {
                    m_scene.ChangeScene(new SceneOpening(m_scene));
                    return;
                }

                string firstname = DataBase.Inst().User().User().firstname;
                string lastname = DataBase.Inst().User().User().lastname;
                // A null or empty value in either the first or the last name counts as missing.
                if (firstname == null || firstname == "" || lastname == null || lastname == "")
                {
                    m_scene.ChangeScene(new SceneDefaultSetting(m_scene));
                }
                else
                {
                    m_scene.ChangeScene(new SceneMenuTop(m_scene));
                }
                return;
            }
        }

        void OnButton(PrileLin.NAButton button)
        {
            // Dispatches on the button's int value: 3 starts the check flow with a sound effect, 6
            // opens the account profile, 4 goes to the opening, 8 starts the data refresh, and 9
            // opens support. Any other value is ignored.
            if (button.GetVarInt() == 3)
            {
                PrileLin.CommonSE.Inst().Play( PrileLin.CommonSE.SE_TYPE.SE008 );
                m_mainFunc = checkFlow;
                return;
            }
            else if (button.GetVarInt() == 6) {
                // While GameState reports a pause, the login must finish first (HspLoginWait);
                // otherwise the profile is requested directly.
                if (GameState.GetPause() == true) {
                    m_need_login = NEED_LOGIN.HSPBUTTON;
                    NAHsp.Login();
                    m_mainFunc = HspLoginWait;
                    PrileLin.Loading.Inst().ON(true, false, false);
                }
                else {
                    NAHsp.Profile();
                    m_mainFunc = HspProfileWait;
                }

                return;
            }
            else if (button.GetVarInt() == 4)
            {
                m_op_flg = true;
                m_mainFunc = FadeOut;
                return;
            }
            else if (button.GetVarInt() == 8) {
                m_mainFunc = PreapreSetStorySave;
                return;
            }
            //サポートボタンが押されたとき
            else if (button.GetVarInt() == 9) {
                // Same login-first rule as button 6, but m_need_login makes HspLoginWait continue
                // to the info screen instead of the profile.
                if (GameState.GetPause() == true) {
                    m_need_login = NEED_LOGIN.SUPPORT;
                    NAHsp.Login();
                    m_mainFunc = HspLoginWait;
                    PrileLin.Loading.Inst().ON(true, true, false);
                }
                else {
                    NAHsp.HspInfo();
                    m_mainFunc = HspReturn;
                }

                return;
            }
        }

        public override void Proc()
        {
            // Runs the current state once per call; a null state, set by FadeOutWait, stops the
            // machine.
            if (m_mainFunc != null)
            {
                m_mainFunc();
            }
        }

        /// <summary>
        /// Shows an OK error that leads to DialogAppInit, so confirming it restarts the app.
        /// </summary>
        void OpenRewardError() {
            PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
            PrileLin.CommonDialog.Inst().SetText( "エラー", "エラーを修正したので\nタイトルに戻ります。"); 
            m_mainFunc = DialogAppInit;
        }

        //フローチェック
        void checkFlow() {
            // Handles one stage per call. When a stage has nothing to show, it only advances
            // m_type and leaves m_mainFunc as checkFlow, so the next stage runs on the next call.
            // For example, with no cleared missions, no new login, no pending bonus and no invite,
            // the Information stage is reached on the fourth call.
            switch (m_type) {
                case emCheckType.UnacquiredBonus:
                    Dictionary<int, ClearInfo> listClearInfo = DataBase.Inst().User().Clear();
                    if (listClearInfo != null) {
                        //未取得報酬がある時
                        if (listClearInfo.Count > 0) {

                            Dictionary<int, MissionInfo> listMissionInfo = DataBase.Inst().User().Mission();
                            // The first reward is read at key m_rewardCount, which is 0 unless an
                            // earlier pass changed it. A mission id missing from Mission()
                            // refreshes the reward dialog's cache and shows the restart error.
                            int missionid = listClearInfo[m_rewardCount].id;
                            if (!listMissionInfo.ContainsKey( missionid ) ) {
                                m_rewardDialog.updateCache( missionid );
                                OpenRewardError();
                                return;
                            }
                            m_rewardDialog.Open( missionid, false);
                            m_mainFunc = waitRewardDialog;
                        }
                        else {
                            m_type = emCheckType.LoginBonus;
                        }
                    }
                    else {
                        m_type = emCheckType.LoginBonus;
                    }
                    break;

                case emCheckType.LoginBonus:
                    // Only the first entry of the login list is used.
                    List<LoginInfo> listLoginInfo = DataBase.Inst().User().Login();
                    NADebug.Log("LoginCount:" + listLoginInfo[0].addcnt);
                    // A non-zero addcnt means a new login was counted. It is reset to 0 and the
                    // bonus dialog opens, which shows the login rewards itself; the flow then goes
                    // on to the invite bonus. Without a new login, pending rewards open here.
                    if (listLoginInfo[0].addcnt == 0) {
                        LoginBonusInfo loginBonus = null;
                        //未取得ボーナスがある時
                        if (listLoginInfo[0].list.Count > 0) {
                            // Login-bonus rewards are always shown starting from key 0.
                            m_rewardCount = 0;
                            //報酬ダイアログを開く
                            if (listLoginInfo[0].list.ContainsKey(m_rewardCount)) {
                                loginBonus = listLoginInfo[0].list[m_rewardCount];

                                m_rewardDialog.Open(loginBonus, m_rewardCount);

                                m_mainFunc = waitLoginRewardDialog;

                                return;
                            }
                        }
                        else {
                            m_type = emCheckType.InviteBonus;
                        }
                    }
                    else {
                        listLoginInfo[0].addcnt = 0;
                        m_rewardDialog.Close();
                        m_bonusDialog.Open(m_rewardDialog);
                        m_mainFunc = waitLoginBonusDialog;
                    }
                    break;

                case emCheckType.InviteBonus:
                    // A null invite list skips straight to Information; otherwise the counts come
                    // from its first entry.
                    if (DataBase.Inst().User().Invite() == null) {
                        m_type = emCheckType.Information;
                    }
                    else {
                        List<InviteInfo> listInviteInfo = DataBase.Inst().User().Invite();
                        //招待ボーナスダイアログを開く
                        m_rewardDialog.Close();
                        m_bonusDialog.Close();
                        // The byte casts keep only the low eight bits by default, so an invitecnt
                        // of 300 would be passed as 44.
                        m_menuInfoDialog.SetInvitation((byte)listInviteInfo[0].invitecnt, (byte)listInviteInfo[0].ticket,
                                                        (byte)listInviteInfo[0].possiblecnt);
                        m_menuInfoDialog.Open(MenuInfoDialog.Type.Nothing);
                        m_mainFunc = waitMenuInfoDialog;
                    }
                    break;
                case emCheckType.Information:
                    if (DataBase.Inst().Master().Info() == null) {
                        m_mainFunc = FadeOut;
                    }
                    else {
                        m_rewardDialog.Close();
                        m_bonusDialog.Close();
                        m_menuInfoDialog.Close();

                        // Users without a complete name skip the notice and fade out; FadeOutWait
                        // then sends them to SceneDefaultSetting.
                        string firstname = DataBase.Inst().User().User().firstname;
                        string lastname = DataBase.Inst().User().User().lastname;
                        if (firstname == null || firstname == "" || lastname == null || lastname == "")
                        {
                            m_mainFunc = FadeOut;
                        }
                        else
                        {
                            m_info.Open();
                            m_mainFunc = waitInfoDialog;
                        }
                    }
                    break;
            }
        }

        void waitLoginBonusDialog() {

            // The bonus dialog was opened with m_rewardDialog attached; only a Yes moves the check
            // on to the invite bonus.
            m_bonusDialog.Proc();
            PrileLin.DialogBase.emResult result = m_bonusDialog.Result;

            if (result != PrileLin.DialogBase.emResult.None) {

                //OKを押した場合通常通り進行
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    m_type = emCheckType.InviteBonus;
                    m_mainFunc = checkFlow;
                }
            }
        }

        void waitInfoDialog() {
            if (m_info != null) {
                m_info.Proc();
                // Any result from the notice dialog ends the check flow with a fade-out.
                if (m_info.Result != PrileLin.DialogBase.emResult.None) {
                    m_mainFunc = FadeOut;
                }
            }
        }

        void waitMenuInfoDialog() {

            m_menuInfoDialog.Proc();
            PrileLin.DialogBase.emResult result = m_menuInfoDialog.Result;

            // A Yes clears the invite data in DataBase before the check moves on to Information.
            if (result != PrileLin.DialogBase.emResult.None) {

                //OKを押した場合通常通り進行
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    DataBase.Inst().User().ClearInvite();
                    m_type = emCheckType.Information;
                    m_mainFunc = checkFlow;
                }
            }
        }

        void waitRewardDialog() {

            m_rewardDialog.Proc();
            PrileLin.DialogBase.emResult result = m_rewardDialog.Result;

            // After a Yes, the key advances by one and the next reward opens if that key exists.
            // Otherwise the loop scans up to the highest key for the next key that is present.
            // Example with keys 0, 2 and 5: after 0, key 1 is missing and the scan finds 2; after
            // 2, it finds 5; after 5, the key is 6 and the scan is empty, so the check moves to
            // LoginBonus.
            if (result != PrileLin.DialogBase.emResult.None) {

                //OKを押した場合通常通り進行
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    m_rewardCount++;

                    //報酬が残っていて次に描画すべきものがある
                    Dictionary<int, ClearInfo> listClearInfo = DataBase.Inst().User().Clear();
                    if (listClearInfo.Count > 0) {
                        //まだ次のものがある場合
                        if (listClearInfo.ContainsKey( m_rewardCount ) ) {
                            Dictionary<int, MissionInfo> listMissionInfo = DataBase.Inst().User().Mission();
                            int missionid = listClearInfo[m_rewardCount].id;
                            if ( !listMissionInfo.ContainsKey( missionid ) ) {
                                m_rewardDialog.updateCache( missionid );
                                OpenRewardError();
                                return;
                            }
                            m_rewardDialog.Open( missionid, false );
                            m_mainFunc = waitRewardDialog;
                            return;
                        }
                        else {
                            //改修：報酬がなくなったら機能しないので
                            //      一つずつ描画するようにしました
                            for (int i=m_rewardCount;i<=listClearInfo.Keys.Max(); i++)
                            {
                                if (listClearInfo.ContainsKey(i))
                                {
                                    m_rewardCount = i;
                                    Dictionary<int, MissionInfo> listMissionInfo = DataBase.Inst().User().Mission();
                                    int missionid = listClearInfo[m_rewardCount].id;
                                    if ( !listMissionInfo.ContainsKey(missionid))
                                    {
                                        m_rewardDialog.updateCache( missionid );
                                        OpenRewardError();
                                        return;
                                    }
                                    m_rewardDialog.Open( missionid, false );
							        m_mainFunc = waitRewardDialog;
                                    return;
                                }
                            }
                            //ここまできていればもう未描画の報酬はないはず。
                            m_type = emCheckType.LoginBonus;
                            m_mainFunc = checkFlow;
                        }
                    }
                    else {
                        m_type = emCheckType.LoginBonus;
                        m_mainFunc = checkFlow;
                    }
                }
                
            }
        }

        void waitLoginRewardDialog() {

            m_rewardDialog.Proc();
            PrileLin.DialogBase.emResult result = m_rewardDialog.Result;

            // Unlike the mission rewards, gaps end the run here: with keys 0, 1 and 3, rewards 0
            // and 1 are shown and then the check moves to InviteBonus.
            if (result != PrileLin.DialogBase.emResult.None) {

                //OKを押した場合通常通り進行
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    m_rewardCount++;

                    List<LoginInfo> listLogin = DataBase.Inst().User().Login();
                    LoginBonusInfo loginBonus = null;
                    //報酬が残っていて次に描画すべきものがある
                    if ((listLogin[0].list.Count > 0) && (listLogin[0].list.ContainsKey(m_rewardCount))) {
                        //報酬ダイアログを開く
                        loginBonus = listLogin[0].list[m_rewardCount];
                        m_rewardDialog.Open(loginBonus, m_rewardCount);
                        m_mainFunc = waitLoginRewardDialog;
                        return;
                    }
                    else {
                        m_type = emCheckType.InviteBonus;
                        m_mainFunc = checkFlow;
                    }
                }
            }
        }

        void PreapreSetStorySave() {
            // When the save-data update flag is set, this collects the id of every story entry
            // whose story type is 0 or 1, sets the count, shows the overlay and starts
            // SetStorySave. Otherwise it goes straight to the re-download prompt.
            if (PrileLin.NAUtil.getSaveDataUpdate()) {
                //シーンリスト
                List<StoryMst> listScene = DataBase.Inst().Master().Story();

                StoryMst tScene = null;
                m_lstStoryid.Clear();
                m_nSaveRequestNum = 0;

                for (int i = 0; i < listScene.Count; i++) {
                    if (listScene[i].storytype == 0 ||
                       listScene[i].storytype == 1) {

                        tScene = listScene[i];
                        foreach (StoryList storyinfo in tScene.storyList.Values) {
                            m_lstStoryid.Add(storyinfo.id);
                            ++m_nSaveRequestNum;
                        }
                    }
                }

                PrileLin.Loading.Inst().ON(true, true, true);
                m_mainFunc = SetStorySave;
            }
            else
            {
                m_mainFunc = Renew;
                PrileLin.NAUtil.setSaveDataUpdate(false);
            }
        }

        void SetStorySave() {
            if (m_nSaveRequestNum > 0) {
                // Ids are taken from the end, so the ids a, b, c are handled in the order c, b, a.
                // The count drops here only for ids with nothing to upload; uploaded ids are
                // counted down in IsSetStorySaveDone after the server reports success.
                string id = m_lstStoryid[m_nSaveRequestNum - 1];
                PrileLin.NAFileSave.Inst().setSaveDataToDB(id);
                PrileLin.NAFileSave.Inst().ScriptMemoryLoad(id);

                // An upload is sent only if the save has data, is past part 1, or is finished.
                if (PrileLin.NAFileSave.Inst().getSaveData().Length > 0 ||
                   PrileLin.NAFileSave.Inst().getSavePart() > 1 ||
                   PrileLin.NAFileSave.Inst().getFinish()) {
                    DataBase.Inst().SetStorySave().Command(id,
                                                            PrileLin.NAFileSave.Inst().getSaveNo(),
                                                            PrileLin.NAFileSave.Inst().getSavePart(),
                                                            PrileLin.NAFileSave.Inst().getSaveBranch(),
                                                            PrileLin.NAFileSave.Inst().getSaveData(),
                                                            PrileLin.NAFileSave.Inst().getFinish(),
                                                            PrileLin.NAFileSave.Inst().getMemories()
                                                            );
                    DataBase.Inst().Access(DataBase.Type.SetStorySave);

                    m_mainFunc = IsSetStorySaveDone;
                    return;
                }
                --m_nSaveRequestNum;
            }

            // Only one id is handled per call; the rest are handled on later frames.
            if (m_nSaveRequestNum > 0) {
                m_mainFunc = SetStorySave;
            }
            else {
                m_mainFunc = Renew;
            }
        }

        void IsSetStorySaveDone() {
            // Waits for the DataBase request to finish. Success moves on to the next id, or to
            // Renew after the last one. An error hides the overlay and shows a dialog that returns
            // to idle, so Renew is not reached.
            if (DataBase.Inst().IsDone()) {
                if (DataBase.Inst().ErrorCode() == 0) {
                    --m_nSaveRequestNum;

                    if (m_nSaveRequestNum > 0) {
                        m_mainFunc = SetStorySave;
                    }
                    else {
                        m_mainFunc = Renew;
                    }
                }
                else {
                    PrileLin.Loading.Inst().OFF();

                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
                    string error = DataBase.Inst().Error();
                    string msg = DataBase.Inst().ErrorMsg();
                    // One specific error text is replaced with a different message; any other
                    // error shows the server's ErrorMsg as it is.
                    if (error == "無効なURL") {
                        msg = "無効な文字列が含まれています。";
                    }
                    PrileLin.CommonDialog.Inst().SetText("エラー", msg);

                    m_mainFunc = errorDialogWait;
                }
            }
        }

        void errorDialogWait() {
            PrileLin.CommonDialog.Inst().Proc();
            PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

            if (result != PrileLin.DialogBase.emResult.None) {
                //「はい」
                if (result == PrileLin.DialogBase.emResult.Yes) {
                    PrileLin.CommonDialog.Inst().Close();
                    m_mainFunc = Update;
                }
            }
        }

        void Renew() {
            // Opens the Yes/No re-download prompt, which DialogRenew then polls. The sno-update
            // and save-data flags are set as soon as the prompt opens, whatever the user answers.
            PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.YesNo, PrileLin.CommonDialog.emSize.Large);
            PrileLin.CommonDialog.Inst().SetText("全てのダウンロードデータを消して\n再度ダウンロードを行います。\n動作が不安定な際に、ご利用ください。\nなお、プレイデータは引き継げますので\nご安心ください。\n\nデータの再取得を行いますか？\n\"はい\"を押すと再ダウンロードが始まります。\n※通信環境の良い場所で行ってください。\n");
            m_mainFunc = DialogRenew;

            PrileLin.NAUtil.setSnoUpdate(true);
            PrileLin.NAUtil.setSaveDataUpdate(false);
            NADebug.Log("全てのダウンロードデータを消して\n再度ダウンロードを行います。\n動作が不安定な際に、ご利用ください。\nなお、プレイデータは引き継げますので\nご安心ください。\n\nデータの再取得を行いますか？\n\"はい\"を押すと再ダウンロードが始まります。\n※通信環境の良い場所で行ってください。\n");

            return;
        }
    }
}
