/*
 * Runs the startup sequence as a chain of steps. Proc calls whichever method m_mainFunc holds, and
 * each step starts a request, then swaps in a wait step that polls it and chooses the next step.
 * The path runs through platform login, a check that the stored member number still matches,
 * master data, game login with a local file check, user data, an optional save restore and banner
 * loading, then switches to SceneOpening. Failures go through Error, which may move to
 * SceneFileUpdate, reconnect with a new server URL or show a retry dialog.
 */
using System;

namespace MilaLia
{
    public class SceneAppInit : Scene
    {
        /// <summary>
        /// Key used to encrypt and decrypt the address, member number and user ID kept in the
        /// version save data.
        /// </summary>
        private const string USER_INFO_KEY = "YOUR_USER_INFO_KEY";

        public SceneAppInit(SceneMng scene)
        {
            m_scene = scene;
            // Hands the scene manager to the shared dialog by reference.
            PrileLin.CommonDialog.Inst().GetSceneMng(ref m_scene);
        }

        public override void Release()
        {
        }

        public override void Init()
        {
			// When the saved address is non-empty, it is replaced by the encrypted device MAC
			// address and the version data is saved.
			if( !string.IsNullOrEmpty(PrileLin.NAFileSave.Inst().Version().address) ){
				string mac_adress = DeviceMemory.MacAddress();
				NADebug.Log("mac_adress_before:" +	 mac_adress);
				mac_adress = PrileLin.UIUtil.EncryptString( mac_adress, USER_INFO_KEY );
				NADebug.Log("mac_adress_affter:" +	 mac_adress);
            	PrileLin.NAFileSave.Inst().Version().address = mac_adress;
            	PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Version);
			}

            // CheckSNO sets this flag when the account changes; the restarted scene then wipes all
            // saved data and reloads the defaults before logging in again.
            if( GameState.AllDeleteFlag() ){
                PrileLin.NAFileSave.Inst().AllDelete();
                PrileLin.NAFileSave.Inst().LoadInit();
            }

			PrileLin.CommonBGM.Inst().Stop();

            Hsp_Login();

        }

        public override void Proc()
        {
            if( m_mainFunc != null ){
                m_mainFunc();
            }
        }

        /// <summary>
        /// The loading indicator is turned on here and turned off only on the login failure path
        /// shown below.
        /// </summary>
        private void Hsp_Login(){
            PrileLin.Loading.Inst().ON(true,false,false);
            // Platform initialisation runs once per app run, guarded by the reinit flag; login
            // runs on every call, including retries from HspError.
            if( GameState.GetReInit() == false ){
                NAHsp.Init();//初期化処理
                GameState.SetReInit();
            }
            NAHsp.Login();//ログイン処理
            m_mainFunc = HspLoginWait;
        }

        private void HspLoginWait(){
            // Polls until login finishes; with no member number stored yet there is nothing to
            // compare, so master data is fetched directly.
            if( NAHsp.LoginFlg() == true ){
                if( NAHsp.LoginSuccessFlg( GameState.GetReInit() ) == true ){
                    string memberNo = string.Empty;
                    if( string.IsNullOrEmpty(PrileLin.NAFileSave.Inst().Version().sno) != true ){
                        memberNo = PrileLin.UIUtil.DecryptString( PrileLin.NAFileSave.Inst().Version().sno, USER_INFO_KEY );
                    }
                    string memberNoFlash = memberNo;
                    if( string.IsNullOrEmpty(memberNoFlash) == true ){
                        m_mainFunc = MasterData;//マスターデータ取得
                    }else{
                        CheckSNO();
                    }
                }else{
                    PrileLin.Loading.Inst().OFF();//ローディング開放
                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK,PrileLin.CommonDialog.emSize.Large);
                    PrileLin.CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。");
                    m_mainFunc = HspError;
                }
            }
        }

        private void CheckSNO(){
            string memberNo = string.Empty;
            if( string.IsNullOrEmpty(PrileLin.NAFileSave.Inst().Version().sno) != true ){
                memberNo = PrileLin.UIUtil.DecryptString( PrileLin.NAFileSave.Inst().Version().sno, USER_INFO_KEY );
            }
            string memberNoFlash = memberNo;
            string memberNoAfter = NAHsp.GetMemberNo();
            // A member number different from the platform's means a different account: all data is
            // flagged for deletion and, after the dialog, the scene restarts so that Init performs
            // the wipe.
            if( memberNoFlash != memberNoAfter ){
                GameState.SetAllDeleteFlag(true);
                PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK,PrileLin.CommonDialog.emSize.Small);
                PrileLin.CommonDialog.Inst().SetText("アカウントが初期化\nされました。\nアプリを再起動します");
                m_mainFunc = DialogAppInit;
                NADebug.Log("SNO更新有り");
            }else{
                m_mainFunc = MasterData;//マスターデータ取得
                NADebug.Log("SNO更新無し");
            }
        }

        private void DialogAppInit(){
            PrileLin.CommonDialog.Inst().Proc();
            // Only a Yes answer restarts; until then the dialog keeps being processed each frame.
            if( PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.Yes ){
                PrileLin.CommonDialog.Inst().Close();
                m_scene.ChangeScene(new SceneAppInit(m_scene));
            }
        }

        private void HspError(){
            PrileLin.CommonDialog.Inst().Proc();
            if( PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.Yes ){
                PrileLin.CommonDialog.Inst().Close();
                Hsp_Login();
            }
        }

        //-----------------------------------------------------------
        // マスターデータ取得
        //-----------------------------------------------------------
        private void MasterData()
        {
            // Old master data is released before fresh data is requested; MasterDataWait treats an
            // empty error string with code 0 as success.
            DataBase.Inst().Master().Release();
            DataBase.Inst().Master().Command(0);
            DataBase.Inst().Access( DataBase.Type.Master, true );
            m_mainFunc = MasterDataWait;
        }

        private void MasterDataWait()
        {
            if ( DataBase.Inst().IsDone(true) == true ) {
                NADebug.Log("IsDone_Master");
                if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
                    m_mainFunc = GameLogin;
                }else{
                    m_mainFunc = Error;
                }
            }
        }

        //-----------------------------------------------------------
        // ゲームログイン
        //-----------------------------------------------------------
        private void GameLogin()
        {
            DataBase.Inst().Login().Release();
            DataBase.Inst().Login().Command(0);
            DataBase.Inst().Access( DataBase.Type.Login, true );
            m_mainFunc = GameLoginWait;
        }

        private void GameLoginWait()
        {
            if ( DataBase.Inst().IsDone(true) == true ) {
                NADebug.Log("IsDone_Login");
                if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
                    // サーバーのテーブル数とローカルのテーブル数を見て、データがちゃんとあるかチェック
                    PrileLin.NACheckFile.Inst().FileCheck();
                    // When the check flags a difference between server and local tables, cached
                    // materials are dropped and the app moves to SceneFileUpdate instead of
                    // fetching user data.
                    if( PrileLin.NACheckFile.Inst().Flg() ) {
                        MaterialKill();
                        m_mainFunc = FileUpdate;
                    }else{
                        // ユーザーデータの取得
                        DataBase.Inst().User().Release();
                        DataBase.Inst().User().CreateUserItems();
                        DataBase.Inst().User().Command(0);
                        DataBase.Inst().Access( DataBase.Type.User, true );
                        m_mainFunc = UserWait;
                    }
                }else{
                    m_mainFunc = Error;
                }
            }
        }

        //-----------------------------------------------------------
        // ユーザーデータ
        //-----------------------------------------------------------
        private void UserWait()
        {
            if ( DataBase.Inst().IsDone(true) == true ) {
                NADebug.Log("IsDone_User");
                if( DataBase.Inst().Error().CompareTo( string.Empty ) == 0 && DataBase.Inst().ErrorCode()==0 ){
                    // ユーザーIDが変わってる場合は保存し直す
                    string userid = string.Empty;
                    if( string.IsNullOrEmpty(PrileLin.NAFileSave.Inst().Version().uid) != true ){
                        userid = PrileLin.UIUtil.DecryptString( PrileLin.NAFileSave.Inst().Version().uid, USER_INFO_KEY );
                    }
                    if( userid != DataBase.Inst().User().User().id ){
            			userid = DataBase.Inst().User().User().id;
            			NADebug.Log("uid_before:" + userid);
            			userid = PrileLin.UIUtil.EncryptString(userid, USER_INFO_KEY);
           				NADebug.Log("uid_after:" + userid);
            			PrileLin.NAFileSave.Inst().Version().uid = userid;
                        PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Version);
                    }

                    m_scene.SetCheckTime();
                    // When the member number was updated, saved story data is fetched from the
                    // server before the banners load.
                    if( PrileLin.NAUtil.getSnoUpdate() ){
                        DataBase.Inst().GetStorySave().Command(0);
                        DataBase.Inst().Access( DataBase.Type.GetStorySave, true );
                        m_mainFunc = GetStorySaveWait;
                        PrileLin.Loading.Inst().ON(true,true,false);
                    }else{
                        m_mainFunc = BannerLoad;
                    }
                }else{
                    m_mainFunc = Error;
                }
            }
        }

        //-----------------------------------------------------------
        // セーブデータリストア
        //-----------------------------------------------------------
        private void GetStorySaveWait()
        {
            if ( DataBase.Inst().IsDone(true) == true ) {
                NADebug.Log("IsDone_GetStorySave");
                // Unlike the other waits, this one checks only the error code, not the error
                // string.
                if( DataBase.Inst().ErrorCode()==0 ){
                    m_mainFunc = BannerLoad;
                }else{
                    m_mainFunc = Error;
                }
            }
        }

        //-----------------------------------------------------------
        // バナーロード
        //-----------------------------------------------------------
        private void BannerLoad()
        {
            CommonBanner.Ins().Clear();
            CommonBanner.Ins().Load();
            m_mainFunc = BannerWait;
        }

        private void BannerWait()
        {
            CommonBanner.Ins().Proc();
            if( CommonBanner.Ins().EndFlg() ){
                if( CommonBanner.Ins().ErrorFlg() ) {
                    // A banner failure clears the database error type and reuses ErrorDialogWait,
                    // where Yes restarts from master data.
                    DataBase.Inst().SetErrorType(DataBase.ErrorType.None);
                    PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK,PrileLin.CommonDialog.emSize.Small);
                    PrileLin.CommonDialog.Inst().SetText(string.Empty, "バナーの読み込みに失敗しました。\nタイトルに戻ります。");
                    m_mainFunc = ErrorDialogWait;
                }else{
                    m_mainFunc = End;
                }
            }
        }

        //-----------------------------------------------------------
        // 終了
        //-----------------------------------------------------------
        private void End()
        {
            m_scene.ChangeScene(new SceneOpening(m_scene));
        }

        //-----------------------------------------------------------
        // エラー
        //-----------------------------------------------------------
        private void Error()
        {
            // Code 103 leads to a file update: a new download URL, if one is given, is saved and
            // copied to GameState.DL_URL before the move to SceneFileUpdate.
            if( DataBase.Inst().ErrorCode() == 103 ){
                if( string.IsNullOrEmpty(DataBase.Inst().FileUrl) != true ){
                    PrileLin.NAFileSave.Inst().Version().app_url = DataBase.Inst().FileUrl;
                    PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Version);
                    GameState.DL_URL = PrileLin.NAFileSave.Inst().Version().app_url;
                }
                MaterialKill();//マテリアル削除
                PrileLin.NAFileSave.Inst().VersionListLoad();//ローカルファイル読み込み
                m_mainFunc = FileUpdate;
            }
            else if ( DataBase.Inst().RetSubCode() == 4 )
            {
                // DBURL変更
                PrileLin.NAFileSave.Inst().Version().db_url = DataBase.Inst().GameUrl;
                // Sub code 4: the new database URL assigned above is saved and applied, and the
                // whole scene is restarted to reconnect.
                PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.Version);
                // 再度接続しに行く
                DataBase.Inst().ChangeURL(PrileLin.NAFileSave.Inst().Version().db_url);
                m_scene.ChangeScene(new SceneAppInit(m_scene));
            }
            else
            {
                m_mainFunc = ErrorDialog;
            }
        }

        private void FileUpdate()
        {
            m_scene.ChangeScene(new SceneFileUpdate(m_scene));
        }

        private void ErrorDialog()
        {
            PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK,PrileLin.CommonDialog.emSize.Large);
            string errorMsg = DataBase.Inst().ErrorMsg();
            // Code -1 replaces the server's message with the communication failure text.
            if( DataBase.Inst().ErrorCode()==-1 ){
                errorMsg = "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。";
            }
            PrileLin.CommonDialog.Inst().SetText("エラー", errorMsg);
            m_mainFunc = ErrorDialogWait;
        }

        private void ErrorDialogWait()
        {
            PrileLin.CommonDialog.Inst().Proc();
            // Any answer closes the dialog, but only Yes retries from master data.
            if( PrileLin.CommonDialog.Inst().Result != PrileLin.DialogBase.emResult.None ){
                PrileLin.CommonDialog.Inst().Close();
                if( PrileLin.CommonDialog.Inst().Result == PrileLin.DialogBase.emResult.Yes ){
                    m_mainFunc = MasterData;//マスターデータ取得
                }
            }
        }

        //マテリアル削除
        private void MaterialKill() {
            // Runs only on the first load and then clears the flag. Each TEX_PATH_LIST entry from
            // index 1 on gets the .unity3d suffix and its material deleted, index 0 is skipped,
            // and the shared BGM is released.
            if ( GameState.GetFirstLoad() ) {
                string ext = string.Empty;
                    ext = ".unity3d";
                for( int i = 1; i < COMMDefine.TEX_PATH_LIST.Length; i++ ) {
                    ResourceManager.DelMaterial( COMMDefine.TEX_PATH_LIST[i]+ext, true );
                }
                PrileLin.CommonBGM.Inst().Release();
                GameState.SetFirstLoad(false);
            }
        }
    }
}
