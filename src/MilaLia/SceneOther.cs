/*
 * Drives the other-menu scene: a button layout labelled from TEXTDefine.OTHER_MENU_STR, a settings
 * dialog, web pages, and account flows through NAHsp. Loading runs in two passes, first the layout
 * and then a SettingDialog, and pass 0 asks the scene manager for one more load. After that, Proc
 * calls whatever m_mainFunc holds, and each step swaps in the next, so only one flow is active at
 * a time. OnButton starts flows from a button's integer id. Flows that log in first use
 * m_need_login to resume the right action, and leaving goes through FadeOut, with m_change_type
 * picking the next scene.
 */
namespace MilaLia
{
    using PrileLin;
    using System;
    using UnityEngine;

    public class SceneOther : Scene
    {
        /// <summary>
        /// Last pressed button id, taken from GetVarInt. It stays -1 until a button is pressed.
        /// </summary>
        private int m_id = -1;
        private NALayOut m_layout;
        /// <summary>
        /// Only FadeOutWait reads this, to choose the destination scene. It is always set before
        /// FadeOut is queued.
        /// </summary>
        private ChangeSceneType m_change_type;
        private SettingDialog m_setting;
        private NATextMesh m_titleTextMesh;
        /// <summary>
        /// Records which action to perform once a login started from OnButton completes.
        /// HspLoginWait reads it.
        /// </summary>
        private NEED_LOGIN m_need_login;
        /// <summary>
        /// Set when the code-change page is shown. If CheckSNO later finds a different member
        /// number, the value is passed to NAUtil.setSnoUpdate.
        /// </summary>
        private bool m_bMoved;
        private const int BUTTON_MAX = 9;
        private const int DEFFAULT_BUTTON_MAX = 9;

        public SceneOther(SceneMng scene)
        {
            this.m_scene = scene;
            this.m_bMoved = false;
        }

        /// <summary>
        /// Pass 0 loads the layout with OnButton as its button handler. Pass 1 creates the settings
        /// dialog and runs its own pass 1 load. Other counts do nothing.
        /// </summary>
        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    this.m_layout = new NALayOut();
                    this.m_layout.FileLoad("ui/other/other", new NAButtonFunc(this.OnButton), false);
                    break;

                case 1:
                    this.m_setting = new SettingDialog();
                    this.m_setting.Load(1);
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            switch (count)
            {
                case 0:
                    if (this.m_layout.FileWait())
                    {
                        // The extra load pass is requested only once the layout file is ready,
                        // just before pass 0 reports done.
                        this.m_scene.OneMoreLoad();
                        return true;
                    }
                    break;

                case 1:
                    if (this.m_setting.IsDone(1))
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        public override void Init()
        {
            // The menu is built only when the load count is at least 1. Otherwise Init leaves
            // m_mainFunc unchanged, and Proc stays idle.
            if (this.m_scene.GetLoadCount() >= 1)
            {
                int num;
                // The title mesh is created once and anchored to layout mesh 12. Later Init calls
                // only redraw its text.
                if (this.m_titleTextMesh == null)
                {
                    this.m_titleTextMesh = new NATextMesh();
                    this.m_titleTextMesh.Anchor(0);
                    this.m_titleTextMesh.SetPositionToNAMesh(this.m_layout.GetMesh(12), NATextMesh.AnchorType.LEFT_MID, true);
                    this.m_titleTextMesh.FontSize(18f);
                }
                this.m_titleTextMesh.Draw("その他");
                // Menu text starts at layout button 3, so entry n goes on button n+3. For example,
                // entry 0 labels button 3 and entry 8 labels button 11.
                int num2 = 3;
                for (num = 0; num < 9; num++)
                {
                    if (num >= 9)
                    {
                        this.m_layout.GetButton(num2).Visible(false);
                        num2++;
                    }
                    else
                    {
                        this.m_layout.GetButton(num2).Visible(true);
                        string msg = string.Empty;
                        // If OTHER_MENU_STR has fewer than 9 entries the loop stops early. The
                        // button for the first missing entry has already been made visible but
                        // gets no text.
                        if (num >= TEXTDefine.OTHER_MENU_STR.Length)
                        {
                            break;
                        }
                        msg = TEXTDefine.OTHER_MENU_STR[num];
                        this.m_layout.GetButton(num2).TextDraw(msg);
                        num2++;
                    }
                }
                // The invcode master's dispflg decides whether buttons 5, 6 and 11 stay shown. A
                // missing master counts as 0 and hides all three, even though button 11 is made
                // visible just before.
                InvcodeMstr invcode = DataBase.Inst().Master().Invcode();
                int num3 = 0;
                if (invcode != null)
                {
                    num3 = invcode.dispflg;
                }
                this.m_layout.GetButton(11).Visible(true);
                if (num3 == 0)
                {
                    this.m_layout.GetButton(5).Visible(false);
                    this.m_layout.GetButton(6).Visible(false);
                    this.m_layout.GetButton(11).Visible(false);
                }
                // Waits for the layout file before fading in.
                this.m_mainFunc = new CommonFunc(this.layoutDataLoadWait);
            }
        }

        public override void Release()
        {
            if (this.m_layout != null)
            {
                this.m_layout.Release();
                this.m_layout = null;
            }
            if (this.m_setting != null)
            {
                this.m_setting.Release();
                this.m_setting = null;
            }
            if (this.m_titleTextMesh != null)
            {
                this.m_titleTextMesh.Release();
                this.m_titleTextMesh = null;
            }
        }

        private void layoutDataLoadWait()
        {
            if (this.m_layout.FileWait())
            {
                this.FadeIn();
            }
        }

        private void FadeIn()
        {
            this.m_fade.FadeIn(0, true);
            this.m_mainFunc = new CommonFunc(this.FadeInWait);
        }

        /// <summary>
        /// Moves on to Updata once the fade's EndFlg reports false. Until then this step runs again
        /// on each Proc.
        /// </summary>
        private void FadeInWait()
        {
            if (!this.m_fade.EndFlg())
            {
                this.m_mainFunc = new CommonFunc(this.Updata);
            }
        }

        /// <summary>
        /// Idle state between flows. The layout is pumped only while this step is active.
        /// </summary>
        private void Updata()
        {
            if (this.m_layout != null)
            {
                this.m_layout.Proc();
            }
        }

        /// <summary>
        /// Active while the settings dialog is open. A Yes result closes the dialog and returns to
        /// Updata, while a null m_setting leaves the scene in this step.
        /// </summary>
        private void SettingProc()
        {
            if (this.m_setting != null)
            {
                this.m_setting.Proc();
                if (this.m_setting.Result == DialogBase.emResult.Yes)
                {
                    this.m_setting.Close();
                    this.m_mainFunc = new CommonFunc(this.Updata);
                }
            }
        }

        /// <summary>
        /// Clears m_mainFunc, after which Proc does nothing.
        /// </summary>
        public void Change()
        {
            this.m_mainFunc = null;
        }

        public override void Proc()
        {
            if (this.m_mainFunc != null)
            {
                this.m_mainFunc();
            }
        }

        private void FadeOut()
        {
            this.m_fade.FadeOut(0);
            this.m_mainFunc = new CommonFunc(this.FadeOutWait);
        }

        /// <summary>
        /// Once EndFlg reports false, the scene changes by m_change_type. Back goes to
        /// SceneMenuTop, YourInfo goes to SceneYouInfo and AppInit goes to SceneAppInit.
        /// </summary>
        private void FadeOutWait()
        {
            if (!this.m_fade.EndFlg())
            {
                switch (this.m_change_type)
                {
                    case ChangeSceneType.Back:
                        this.m_scene.ChangeScene(new SceneMenuTop(this.m_scene));
                        break;

                    case ChangeSceneType.YourInfo:
                        this.m_scene.ChangeScene(new SceneYouInfo(this.m_scene));
                        break;

                    case ChangeSceneType.AppInit:
                        this.m_scene.ChangeScene(new SceneAppInit(this.m_scene));
                        break;
                }
            }
        }

        /// <summary>
        /// Queued after an external account page is opened. The account state is rechecked before
        /// the menu is used again.
        /// </summary>
        private void HspReturn()
        {
            this.m_mainFunc = new CommonFunc(this.HspReturnLogin);
        }

        /// <summary>
        /// Acts only when NAHsp.IS_HSP is false, showing the loading indicator and logging in
        /// again. While IS_HSP is true this step stays active.
        /// </summary>
        private void HspReturnLogin()
        {
            if (!NAHsp.IS_HSP)
            {
                Loading.Inst().ON(true, true, false);
                NAHsp.Login();
                this.m_mainFunc = new CommonFunc(this.HspReturnWait);
            }
        }

        /// <summary>
        /// After login finishes, success leads to the member-number check. Failure shows an error
        /// OK dialog that leads to the app-init scene.
        /// </summary>
        private void HspReturnWait()
        {
            if (NAHsp.LoginFlg())
            {
                Loading.Inst().OFF();
                if (NAHsp.LoginSuccessFlg(true))
                {
                    this.CheckSNO();
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    this.m_mainFunc = new CommonFunc(this.DialogAppInit);
                }
            }
        }

        /// <summary>
        /// A member number different from the stored one flags all data for deletion and restarts
        /// through SceneAppInit, and m_bMoved tells setSnoUpdate whether the code-change page was
        /// opened. An equal number returns to the menu.
        /// </summary>
        private void CheckSNO()
        {
            if (GameState.GetBeforeSno() != NAHsp.GetMemberNo())
            {
                GameState.SetAllDeleteFlag(true);
                CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
                CommonDialog.Inst().SetText("アカウントが初期化\nされました。\nアプリを再起動します");
                this.m_mainFunc = new CommonFunc(this.DialogAppInit);
                NAUtil.setSnoUpdate(this.m_bMoved);
                NADebug.Log("SNO更新有り");
            }
            else
            {
                this.m_mainFunc = new CommonFunc(this.Updata);
                NADebug.Log("SNO更新無し");
            }
        }

        /// <summary>
        /// Waits for a Yes result on the shared dialog, then fades out towards SceneAppInit.
        /// </summary>
        private void DialogAppInit()
        {
            CommonDialog.Inst().Proc();
            if (CommonDialog.Inst().Result == DialogBase.emResult.Yes)
            {
                CommonDialog.Inst().Close();
                this.m_change_type = ChangeSceneType.AppInit;
                this.m_mainFunc = new CommonFunc(this.FadeOut);
            }
        }

        /// <summary>
        /// Once login finishes, this clears the pause state and resumes the action recorded in
        /// m_need_login. Help, support and code change go through HspReturn so the account is
        /// rechecked afterwards, while campaign returns straight to Updata.
        /// </summary>
        private void HspLoginWait()
        {
            if (NAHsp.LoginFlg())
            {
                Loading.Inst().OFF();
                if (NAHsp.LoginSuccessFlg(true))
                {
                    GameState.SetPause(false);
                    string url;
                    switch (this.m_need_login)
                    {
                        case NEED_LOGIN.CAMPAIGN:
                            // The campaign address is built from the database base URL, the
                            // code-input path and the user id.
                            url = DataBase.Inst().Get_DB_URL() + "util/showCodeInput.nhn?uid=" + DataBase.Inst().User().User().id;
                            NADebug.Log("cam_url:" + url);
                            NAHsp.WebView(url);
                            this.m_mainFunc = new CommonFunc(this.Updata);
                            break;

                        case NEED_LOGIN.HELP:
                            NAHsp.HspHelp();
                            this.m_mainFunc = new CommonFunc(this.HspReturn);
                            break;

                        case NEED_LOGIN.SUPPORT:
                            NAHsp.HspInfo();
                            this.m_mainFunc = new CommonFunc(this.HspReturn);
                            break;

                        case NEED_LOGIN.MOVE:
                            NAHsp.DispCodeChangePage();
                            this.m_mainFunc = new CommonFunc(this.HspReturn);
                            this.m_bMoved = true;
                            break;

                        case NEED_LOGIN.RELEASE:
                            NAHsp.WebView("http://promo.example/campaign/index.nhn");
                            this.m_mainFunc = new CommonFunc(this.Updata);
                            break;
                    }
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。");
                    this.m_mainFunc = new CommonFunc(this.ErrorDialogWait);
                }
            }
        }

        /// <summary>
        /// Polls the GetCpTarget request started by button 11. Error code 0 opens the campaign page
        /// for the current user, and any other code shows an error dialog.
        /// </summary>
        private void DBIsDone()
        {
            if (DataBase.Inst().IsDone(true))
            {
                if (DataBase.Inst().ErrorCode() == 0)
                {
                    NAHsp.WebView("https://game.example/campaign/index.nhn?uid=" + DataBase.Inst().User().User().id);
                    this.m_mainFunc = new CommonFunc(this.Updata);
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    this.m_mainFunc = new CommonFunc(this.ErrorDialogWait);
                }
            }
        }

        /// <summary>
        /// Returns to the menu once the error dialog reports Yes.
        /// </summary>
        private void ErrorDialogWait()
        {
            CommonDialog.Inst().Proc();
            if (CommonDialog.Inst().Result == DialogBase.emResult.Yes)
            {
                CommonDialog.Inst().Close();
                this.m_mainFunc = new CommonFunc(this.Updata);
            }
        }

        private void OnButton(NAButton button)
        {
            // Ids come from each button's integer value in the layout. Id 2 goes back, 3 opens
            // user info, 4 settings, 5 campaign, 6 and 7 web pages, 8 support, 9 code change, 10
            // help and 11 the campaign target request. Id 2 plays SE003, and every other id plays
            // SE001.
            this.m_id = button.GetVarInt();
            if (this.m_id == 2)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
            }
            else
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
            }
            switch (this.m_id)
            {
                case 2:
                    this.m_change_type = ChangeSceneType.Back;
                    this.m_mainFunc = new CommonFunc(this.FadeOut);
                    break;

                case 3:
                    this.m_change_type = ChangeSceneType.YourInfo;
                    this.m_mainFunc = new CommonFunc(this.FadeOut);
                    break;

                case 4:
                    this.m_setting.Open();
                    this.m_mainFunc = new CommonFunc(this.SettingProc);
                    break;

                // When GameState.GetPause() is true, cases 5, 8, 9 and 10 log in first and leave
                // the action to HspLoginWait through m_need_login. Otherwise they run the action
                // directly.
                case 5:
                    NAUtil.setShowCampaign(true);
                    if (GameState.GetPause())
                    {
                        this.m_need_login = NEED_LOGIN.CAMPAIGN;
                        NAHsp.Login();
                        this.m_mainFunc = new CommonFunc(this.HspLoginWait);
                        Loading.Inst().ON(true, true, false);
                    }
                    else
                    {
                        string url = DataBase.Inst().Get_DB_URL() + "util/showCodeInput.nhn?uid=" + DataBase.Inst().User().User().id;
                        NADebug.Log("cam_url:" + url);
                        NAHsp.WebView(url);
                        this.m_mainFunc = new CommonFunc(this.HspReturn);
                    }
                    break;

                // Cases 6 and 7 open a page without changing m_mainFunc.
                case 6:
                    NAHsp.WebView("http://game.example/");
                    break;

                case 7:
                    NAHsp.WebView("http://static.example/credit/index.html");
                    break;

                case 8:
                    if (GameState.GetPause())
                    {
                        this.m_need_login = NEED_LOGIN.SUPPORT;
                        NAHsp.Login();
                        this.m_mainFunc = new CommonFunc(this.HspLoginWait);
                        Loading.Inst().ON(true, true, false);
                    }
                    else
                    {
                        NAHsp.HspInfo();
                        this.m_mainFunc = new CommonFunc(this.HspReturn);
                    }
                    break;

                case 9:
                    if (GameState.GetPause())
                    {
                        this.m_need_login = NEED_LOGIN.MOVE;
                        NAHsp.Login();
                        this.m_mainFunc = new CommonFunc(this.HspLoginWait);
                        Loading.Inst().ON(true, true, false);
                    }
                    else
                    {
                        NAHsp.DispCodeChangePage();
                        this.m_mainFunc = new CommonFunc(this.HspReturn);
                        // Recorded for CheckSNO, which passes it to NAUtil.setSnoUpdate when the
                        // member number changed.
                        this.m_bMoved = true;
                    }
                    break;

                case 10:
                    if (GameState.GetPause())
                    {
                        this.m_need_login = NEED_LOGIN.HELP;
                        NAHsp.Login();
                        this.m_mainFunc = new CommonFunc(this.HspLoginWait);
                        Loading.Inst().ON(true, true, false);
                    }
                    else
                    {
                        NAHsp.HspHelp();
                        this.m_mainFunc = new CommonFunc(this.HspReturn);
                    }
                    break;

                // Starts the GetCpTarget request with command 0, and DBIsDone then polls its
                // result.
                case 11:
                    DataBase.Inst().GetCpTarget().Command(0);
                    DataBase.Inst().Access(DataBase.Type.GetCpTarget, true);
                    this.m_mainFunc = new CommonFunc(this.DBIsDone);
                    break;
            }
        }

        /// <summary>
        /// Destinations chosen in FadeOutWait after the fade-out.
        /// </summary>
        private enum ChangeSceneType
        {
            Back,
            YourInfo,
            AppInit
        }

        private enum NEED_LOGIN
        {
            CAMPAIGN,
            SUPPORT,
            MOVE,
            HELP,
            RELEASE,
            NUM
        }
    }
}
