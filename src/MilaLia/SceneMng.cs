/*
 * Runs the app's scenes as a per-frame state machine: Proc calls the step method held in
 * m_stepFunc, and each step swaps in the next one. After Init, the steps load the shared dialog,
 * the loading display and the common sound effects. They then cycle through the orientation check,
 * scene creation, staged loading, fade-in, the scene's own Proc, fade-out and end of connection
 * before the next scene is created. Callers request changes only by setting m_next or
 * m_changeSceneNo, and the running step picks the request up. Scene errors divert to an error
 * dialog, and Escape opens an exit confirmation that suspends stepping.
 */
using PrileLin;
using System;
using System.Diagnostics;
using UnityEngine;

namespace MilaLia{

	/// <summary>
	/// シーン管理
	/// </summary>
	public class SceneMng{
		/// <summary>
		/// Scene number that was current at the last ChangeScene(emSceneNo) call. It is static, so
		/// it is shared by all managers.
		/// </summary>
		static emSceneNo m_sBeforeSceneNo = emSceneNo.Non;
		/// <summary>
		/// Non marks "no request" for m_changeSceneNo. Any number without a case in CreateScene
		/// yields a DebugScene.
		/// </summary>
		public enum emSceneNo{
			Splash,					// スプラッシュ
			App,					// アプリ起動時初期化
			Title,					// タイトル
			Script	= 10,			// スクリプト
			FileLoad= 11,			// ファイル更新

			Non		= 50,

			DebugTop= 100,			// 最終絶対シーン

			Num,
		}

		/// <summary>
		/// Holds the single active step. Proc invokes it once per frame, and each step reassigns
		/// it.
		/// </summary>
		CommonFunc	m_stepFunc	= null;

		emSceneNo	m_currentSceneNo	= emSceneNo.Non;
		/// <summary>
		/// Pending change by scene number, consumed in Rotuine_Proc; Non means none.
		/// </summary>
		emSceneNo	m_changeSceneNo		= emSceneNo.Non;
		Scene		m_now				= null;
		Scene		m_before			= null;
		Scene		m_next				= null;

		NAFade		m_fade				= null;

		/// <summary>
		/// Load pass index passed to the scene's Load and IsDone. It is incremented after each
		/// pass's Init.
		/// </summary>
		byte		m_loadcount			= 0;
		bool		m_oneMoreLoad		= false;
		/// <summary>
		/// Set by change requests so the outgoing scene ends its connection before the switch.
		/// </summary>
		bool		m_requestEndConnect	= false;

		CommonDialog	m_errorDialog	= null;

		/// <summary>
		/// While m_exitFlg is set, Proc runs the exit dialog at m_exitStep instead of the normal
		/// step.
		/// </summary>
		bool		m_exitFlg			= false;
		byte		m_exitStep			= 0;

		DateTime	m_checkTime			= new DateTime();

		GachaInfo	m_gachaInfo;
		bool		m_bFromResult;

		int			m_dbgTouchFrameCount	= 0;

		/// <summary>
		/// m_sw0 to m_sw2 total the time spent in Load, IsDone waits and Init across all scenes,
		/// since they are never reset. m_sw3 runs from construction.
		/// </summary>
		Stopwatch	m_sw0	= new Stopwatch();
		Stopwatch	m_sw1	= new Stopwatch();
		Stopwatch	m_sw2	= new Stopwatch();
		Stopwatch	m_sw3	= new Stopwatch();

		public DateTime	CheckTime{
			get{ return m_checkTime; }
			set{ m_checkTime = value; }
		}
		public NAFade Fade{ get { return m_fade; } }

		/// <summary>
		/// コンストラクト
		/// </summary>
		public SceneMng(){
			m_sw3.Start();
		}

		/// <summary>
		/// デストラクト
		/// </summary>
		~SceneMng(){
		}

		public static emSceneNo GetBeforeSceneNo(){
			return m_sBeforeSceneNo;
		}

		/// <summary>
		/// ロードをしている回数
		/// </summary>
		/// <returns></returns>
		public byte GetLoadCount(){
			return m_loadcount;
		}

		/// <summary>
		/// もう一回ロードを行う
		/// </summary>
		public void OneMoreLoad(){
			m_oneMoreLoad	= true;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="sceneNo">シーン番号</param>
		public void Init( emSceneNo sceneNo ){

			// Now削除
			m_now			= null;

			// Next作成
			m_next			= CreateScene( sceneNo );

			// fade
			if( m_fade == null ){
				// The fade is created once at full alpha and is kept across later Init calls.
				m_fade = new NAFade();
				m_fade.Init();
				m_fade.InitAlpha( 1f );
			}

			// Init must run before Proc. It starts the startup chain of dialog, loading screen and
			// common sound effects, which ends in ScreenCheck and then creates the queued scene.
			m_stepFunc = createCommonDialog;
		}

		void createCommonDialog()
		{
			m_errorDialog = CommonDialog.Inst();
			m_errorDialog.Load( 0 );

			m_stepFunc = loadWaitDialog;
		}

		void loadWaitDialog()
		{
			if( m_errorDialog.IsDone( 0 ) )
			{
				m_stepFunc = LoadingLoad;
			}
		}
		
		void LoadingLoad()
		{
			m_stepFunc = LoadingIsDone;
			Loading.Inst().Load();
		}
		void LoadingIsDone()
		{
			if( Loading.Inst().IsDone() )
			{
				Loading.Inst().Init();
				m_stepFunc = LoadingCommonSE;
			}
		}
		void LoadingCommonSE()
		{
			CommonSE.Inst().Load();
			m_stepFunc = CommonSEIsDone;
		}
		void CommonSEIsDone()
		{
			if (CommonSE.Inst().IsDone())
			{
				CommonSE.Inst().Init();
				m_stepFunc = ScreenCheck;
			}
		}

		/// <summary>
		/// 開放
		/// </summary>
		public void Release( ){

			// Releases the fade, the current scene and the shared loading, sound and resource
			// singletons. The references are then nulled, so a later Init builds a new fade.
			if( m_fade != null ){
				m_fade.Release();
			}
			
			if( m_now != null ){
				m_now.Release();
			}
			
			Loading.Inst().Release();
			CommonSE.Inst().Release();
			CommonBGM.Inst().Release();
			ResourceManager.AllRelease();

			m_fade		= null;
			m_now		= null;
			m_before	= null;
			m_next		= null;
		}

		/// <summary>
		/// エラー画面の開放
		/// </summary>
		void ErrorDialogRelease()
		{
			if( m_errorDialog != null){
				m_errorDialog.Release();
			}
			m_errorDialog = null;
		}

		/// <summary>
		/// 処理
		/// </summary>
		public void Proc(){
			// A normal frame runs the step, advances the fade while EndFlg returns true, and
			// updates the loading display.
			if( m_exitFlg == false )
			{
				if( m_stepFunc != null ){
					m_stepFunc();
				}

				if( m_fade != null && m_fade.EndFlg() ){
					m_fade.Proc();
				}

				Loading.Inst().Proc();
			}
			else
			{
				switch( m_exitStep )
				{
				case 0:
					DataBase.Inst().SetErrorType( DataBase.ErrorType.None );
					CommonDialog.Inst().Open( CommonDialog.emType.YesNo, CommonDialog.emSize.Small );
					CommonDialog.Inst().SetText( "", "アプリを終了します。\nよろしいですか？" );
					m_exitStep ++;
					break;
					
				case 1:
					NATouch.Update();
					CommonDialog.Inst().Proc();
					// Any answer closes the dialog and resumes normal stepping; only Yes quits.
					if( CommonDialog.Inst().Result != DialogBase.emResult.None )
					{
						CommonDialog.Inst().Close();
						m_exitFlg = false;
						m_exitStep = 0;
						if( CommonDialog.Inst().Result == DialogBase.emResult.Yes )
						{
							Application.Quit();
						}
					}
					break;
				}
			}
			// Music is updated every frame, even during the exit dialog.
			CommonBGM.Inst().Proc();
			if( m_exitFlg == false ){
				// Escape is ignored while the error dialog is set up or shown. Delegate equality
				// compares target and method, so the new delegates match those steps.
				if( Input.GetKey( KeyCode.Escape ) == true
					&& m_stepFunc != new CommonFunc( SubRoutine_ErrorWindow_SetUp )
					&& m_stepFunc != new CommonFunc( SubRoutine_ErrorWindow_Loop ) )
				{
					m_exitFlg = true;
					m_exitStep = 0;
				}
			}
		}

		public void Gui()
		{
			// The scene's Gui is drawn only during the main step, not during loading, fades or
			// dialogs.
			if(m_stepFunc == new CommonFunc( Rotuine_Proc ) && m_now != null )
			{
				m_now.Gui();
			}
		}


		/// <summary>
		/// ガチャ情報をセットする
		/// </summary>
		public void setGachaInfo( GachaInfo gachaInfo, bool bFromResult ){
			m_gachaInfo = gachaInfo;
			m_bFromResult = bFromResult;
		}

		/// <summary>
		/// シーン変更依頼
		/// </summary>
		/// <param name="sceneNo"></param>
		public void ChangeScene( emSceneNo sceneNo ){
			// Records the outgoing number for ChangeBeforeScene. The new scene is created later,
			// in Rotuine_Proc.
			m_sBeforeSceneNo = m_currentSceneNo;
			m_changeSceneNo		= sceneNo;
			m_requestEndConnect	= true;
		}
		/// <summary>
		/// シーン変更依頼
		/// </summary>
		/// <param name="sceneNo"></param>
		public void ErrorChangeScene( emSceneNo sceneNo ){
			// Neither records the previous number nor requests an end of connection.
			m_changeSceneNo		= sceneNo;
		}
		/// <summary>
		/// シーン変更依頼
		/// </summary>
		/// <param name="scene"></param>
		public void ChangeScene( Scene scene ){
			NADebug.Log( scene );
			// m_currentSceneNo stays unchanged because CreateScene is not used.
			m_next				= scene;
			m_requestEndConnect	= true;
		}
		/// <summary>
		/// シーン変更依頼
		/// </summary>
		public void ChangeNowScene( ){
			NADebug.Log( m_now );
			// Queues the current object itself, so Routine_Create releases it and then reloads it
			// from pass 0.
			m_next				= m_now;
			m_requestEndConnect	= true;
		}

		/// <summary>
		/// シーンを過去に戻すわけではない←
		/// </summary>
		public void BeforeScene(){
			if( m_before != null ){
				m_next				= m_before;
			}
		}
		/// <summary>
		/// 一つ前のシーンにかえる
		/// </summary>
		public void ChangeBeforeScene( )
		{
			NADebug.Log( NADebug.LogUser.System, "SceneMng::ChangeBeforeScene() - BeforeSceneNo : " + m_sBeforeSceneNo );
			// ChangeScene overwrites the stored number, so repeated calls alternate. For example,
			// on Title after Script, the first call goes to Script and stores Title.
			ChangeScene( m_sBeforeSceneNo );
			m_requestEndConnect	= true;
		}

		/// <summary>
		/// Sceneクラスを継承している先を生成
		/// </summary>
		private Scene CreateScene( emSceneNo sceneNo ){
			// The number becomes current at creation, before the scene is switched in.
			m_currentSceneNo	 = sceneNo;

			switch( sceneNo ){
			case emSceneNo.Splash:		return new SceneSplash( this );
			case emSceneNo.App:			return new SceneAppInit( this );
			case emSceneNo.Title:		return new SceneTitle( this );
			case emSceneNo.Script:		return new SceneScript( this, m_gachaInfo, m_bFromResult );
			case emSceneNo.FileLoad:	return new SceneFileUpdate( this );

			case emSceneNo.DebugTop:	return new DebugScene( this );
			default:			break;
			}
			// Non, Num and any unlisted number fall back to a debug scene.
			return new DebugScene( this );
		}

		private void HspLogin()
		{
			NAHsp.Init();
			NAHsp.Login();
			
			// A failed login shows the error dialog, and its answer leads to HspReLogin because no
			// scene exists yet.
			m_stepFunc = HspLoginWait;
		}

		private void HspReLogin()
		{
			NAHsp.Login();
			m_stepFunc = HspLoginWait;
		}

		private void HspLoginWait()
		{
			if( NAHsp.LoginFlg() )
			{
				if( NAHsp.LoginSuccessFlg() == false )
				{
					NADebug.Log( "HSPエラー" );
					m_stepFunc = SubRoutine_ErrorWindow_SetUp;
				}
				else
				{
					m_stepFunc = ScreenCheck;
				}
			}
		}

		/// <summary>
		/// 翌日4時のチェック時間を取得
		/// </summary>
		public void SetCheckTime()
		{
			DateTime	nowTime = DateTime.Now;
			int			hour = nowTime.Hour;

			// Picks the next 4:00. At 2:30 the result is 4:00 the same day; at 4:00 or 23:10 it is
			// 4:00 the next day. AddDays handles month and year ends.
			if( hour < 4 )
			{
				m_checkTime = new DateTime( nowTime.Year, nowTime.Month, nowTime.Day, 4, 0, 0 );
			}
			else
			{
				nowTime = nowTime.AddDays( 1 );
				m_checkTime = new DateTime( nowTime.Year, nowTime.Month, nowTime.Day, 4, 0, 0 );
			}
		}


		/// <summary>
		/// 再描画のためのフラグを確認
		/// </summary>
		void ScreenCheck()
		{
			// After an orientation change, ScreenChenge waits for the screen to follow before the
			// scene is created.
			if( NAUtil.NowOrientation() != NAUtil.BeforeOrientation() )
			{
				NAUtil.SetOrientation();
				m_stepFunc = ScreenChenge;
			}
			else
			{
				m_stepFunc = Routine_Create;
			}
		}

		/// <summary>
		/// 再描画のための処理
		/// </summary>
		void ScreenChenge()
		{
			if( NAUtil.ChangeScreenFlg() )
			{
				NAUtil.OrientationUpdate();
				NAUtil.CameraInit();
				// Resizes the fade to cover the new screen.
				m_fade.Size( new Rect( 0.0f, 0.0f, NAUtil.ScreenWidth(), NAUtil.ScreenHeight() ) );

				m_stepFunc = Routine_Create;
			}
		}

		/// <summary>
		/// シーンの新規生成
		/// </summary>
		void Routine_Create(){
			// The outgoing scene is kept in m_before, released, and its resources and caches are
			// cleared. The load count and extra-load flag then restart at pass 0.
			if( m_now != null ){
				m_before= m_now;
				m_now.Release();
				m_now	= null;
				ResourceManager.Release();
				NAUtil.CashClear();
				ResourceManager.Initialize();
			}

			// 今回のシーンに設定
			m_now	= m_next;
			m_now.m_fade = m_fade;
			m_next	= null;
			m_loadcount = 0;
			m_oneMoreLoad		= false;

			m_stepFunc = Routine_LoadProc;
		}
		/// <summary>
		/// シーンのロード処理
		/// </summary>
		void Routine_LoadProc(){
			SceneLoad();
			if( ChangeRoutine_ErrorWindow() ){
				return;
			}
			m_stepFunc = Routine_IsDone;
		}
		/// <summary>
		/// ロード処理の終了待ち
		/// </summary>
		void Routine_IsDone(){
			// Each pass runs Load, waits for IsDone, runs Init and increments m_loadcount. Each
			// OneMoreLoad call adds a pass, so a scene calling it twice runs passes 0, 1 and 2
			// before fading in.
			if( SceneIsDone() ){
				if( ChangeRoutine_ErrorWindow() ){
					return;
				}
				SceneInitialize();
				if( ChangeRoutine_ErrorWindow() ){
					return;
				}
				m_loadcount++;

				if( m_oneMoreLoad ){
					m_oneMoreLoad = false;
					m_stepFunc = Routine_LoadProc;
				}
				else{
					DBGStopwatch();
					m_stepFunc = Routine_LoadFadeInWait;
				}
			}
		}
		/// <summary>
		/// フェードイン完了待ち
		/// </summary>
		void Routine_LoadFadeInWait(){

			bool fadeEnd = m_fade.EndFlg();

			// Moves to the main step once EndFlg returns false.
			if( fadeEnd == false ){
				m_stepFunc = Rotuine_Proc;
			}
		}
		/// <summary>
		/// Sceneに属しているメイン処理
		/// </summary>
		void Rotuine_Proc(){
			if( ChangeRoutine_ErrorWindow() ){
				return;
			}

			NATouch.Update();
			m_now.Proc();
			if( !DBGDefine.RELEASE_FLAG ) DBGTouch();

			// The requester's scene finishes this frame's Proc before the new scene is built.
			if( m_changeSceneNo != emSceneNo.Non ){
				// 次のシーンを生成
				m_next					= CreateScene( m_changeSceneNo );
				m_changeSceneNo			= emSceneNo.Non;
			}

			if( m_next != null ){
				m_stepFunc				= Routine_LoadFadeOutWait;
			}
		}
		/// <summary>
		/// フェードアウト完了待ち
		/// </summary>
		void Routine_LoadFadeOutWait(){

			bool fadeEnd = m_fade.EndFlg();
			if( fadeEnd == false ){
				m_stepFunc = Routine_EndConnect;
			}
		}
		/// <summary>
		/// 通信終了依頼
		/// </summary>
		void Routine_EndConnect(){
			// Without a pending request, the switch goes straight to ScreenCheck.
			if( m_requestEndConnect ){
				m_now.EndConnect();
				m_stepFunc = Routine_IsEndConnect;
			}
			else{
				m_stepFunc = ScreenCheck;
			}
		}
		/// <summary>
		/// 通信終了待ち
		/// </summary>
		void Routine_IsEndConnect(){

			// With no database access running there is nothing to wait for.
			if( DataBase.Inst().IsAccess()==false ){
				m_stepFunc = ScreenCheck;
				return;
			}

			if( DataBase.Inst().IsDone() ){
				m_requestEndConnect = false;
				// A non-empty error message sends the flow to the error dialog. The request flag
				// is cleared either way.
				if( string.IsNullOrEmpty( DataBase.Inst().Error() ) == false ){
					m_stepFunc = SubRoutine_ErrorWindow_SetUp;
				}
				else{
					// 成功した
					m_stepFunc = ScreenCheck;
				}
			}
		}

		/// <summary>
		/// エラー判定時の処理移行
		/// </summary>
		/// <returns>エラー状態=true</returns>
		bool ChangeRoutine_ErrorWindow(){
			// No scene, as during login, means no scene error to check.
			if( m_now == null ){
				return false;
			}
			
			if( m_now.IsError() ){
				m_stepFunc = SubRoutine_ErrorWindow_SetUp;
				return true;
			}
			return false;
		}
		/// <summary>
		/// エラー時の処理開始
		/// </summary>
		void SubRoutine_ErrorWindow_SetUp()
		{
			m_errorDialog.Open( CommonDialog.emType.OK, CommonDialog.emSize.Large );

			// エラーコードによっては別の変更を変える
			string msg = DataBase.Inst().ErrorMsg();

			// Codes -1 and 0 replace the database message with fixed text.
			if( DataBase.Inst().ErrorCode() == -1 )
			{
				msg = "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。";
			}
			else if( DataBase.Inst().ErrorCode() == 0 )
			{
				// 不明
				msg = "予期せぬエラーが発生しました。";
			}
			NADebug.Log( "code:" + DataBase.Inst().ErrorCode() );
			NADebug.Log( "msg:" + msg );
			m_errorDialog.SetText( "エラー", msg );

			m_stepFunc = SubRoutine_ErrorWindow_Loop;
		}
		/// <summary>
		/// エラー時の処理
		/// </summary>
		void SubRoutine_ErrorWindow_Loop()
		{
			NATouch.Update();
			m_errorDialog.Proc();

			// エラー表示中
			if( m_errorDialog.Result != DialogBase.emResult.None )
			{
				m_errorDialog.Close();

				if( m_now != null )
				{
					if( m_errorDialog.Result == DialogBase.emResult.Yes )
					{
						// Outside Script, Yes releases the scene and reloads it from pass 0
						// without recreating it. In Script, Yes queues FileLoad with a faster
						// fade-out.
						if( m_currentSceneNo != emSceneNo.Script )
						{
							m_loadcount = 0;
							m_now.Release( );
							m_stepFunc = Routine_LoadProc;
						}
						else
						{
							m_changeSceneNo	= emSceneNo.FileLoad;
							m_fade.Speed( 30 );
							m_fade.FadeOut(0);	// フェードアウト
							m_stepFunc = Rotuine_Proc;
						}
					}
					else
					{
						// No replaces the scene with Title, drops any numbered request and skips
						// the end of connection.
						m_next					= CreateScene( emSceneNo.Title );
						m_changeSceneNo			= emSceneNo.Non;
						m_stepFunc				= ScreenCheck;
					}
					
					// エラー情報を初期化
					m_now.SetErrorType( HKADefine.emErrorType.None,  HKADefine.emErrorProcType.None );
				}
				else
				{
					// No scene means the login failed, so it is retried.
					m_stepFunc = HspReLogin;
				}
			}
		}

		/// <summary>
		/// ロード
		/// </summary>
		void SceneLoad(){
			
			// ロード開始
			m_sw0.Start();
			m_now.Load( m_loadcount );
			m_sw0.Stop();
		}
		/// <summary>
		/// ロード完了チェック
		/// </summary>
		bool SceneIsDone(){
			// Start does nothing on a running stopwatch, so m_sw1 runs from the first check until
			// the pass completes.
			m_sw1.Start();
			if( m_now.IsDone( m_loadcount ) ){
				m_sw1.Stop();
				return true;
			}
			return false;
		}
		/// <summary>
		/// ロード後の初期化
		/// </summary>
		void SceneInitialize(){
			m_sw2.Start();
			m_now.Init( );
			m_sw2.Stop();
		}
		/// <summary>
		/// DBG:画面端の領域を押し続けると、デバッグモードに入る
		/// </summary>
		void DBGTouch(){
			Vector2 pos = NATouch.GetPos( 0 );
			// Counts consecutive frames with the first touch at 0 < y ≤ height / 16, for example
			// 80 on a 1280-high screen. Any other frame resets the count.
			if( (Screen.height >> 4) >= pos.y && pos.y > 0f ){
				m_dbgTouchFrameCount ++;
			}
			else{
				m_dbgTouchFrameCount = 0;
			}

			// DebugTop is requested at 90 frames, and again each frame while the count stays
			// there.
			if( m_dbgTouchFrameCount >= 90 ){
				ChangeScene( emSceneNo.DebugTop );
			}
		}
		/// <summary>
		/// ストップウォッチの表記
		/// </summary>
		void DBGStopwatch(){
			NAUtil.g_InitializeTime = "Time- Load:" + m_sw0.ElapsedMilliseconds + ", IsDone:" + m_sw1.ElapsedMilliseconds + ", Init:" + m_sw2.ElapsedMilliseconds + ", All:" + m_sw3.ElapsedMilliseconds;
		}
	}
}
