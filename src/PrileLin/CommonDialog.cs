/*
 * A single shared dialog with a small or large window, yes/no, OK or close buttons, an optional
 * title and body text. Scenes reach it through Inst(), and it also reacts to DataBase error
 * handling. Load and IsDone must complete before use, because Init, run from IsDone, fetches the
 * layout elements that Open and the text setters use. A caller calls Open to pick the window and
 * buttons, SetText to fill the text, and then polls Result while calling Proc. A button press sets
 * Result or, when DataBase reports an error type, retries the request, re-enters the scene or
 * fades back to SceneAppInit. DataBase's error state can override the size, buttons and text.
 */
using UnityEngine;
using MilaLia;

namespace PrileLin {
	/// <summary>
	/// 共通で使われる汎用的なダイアログ
	/// </summary>
	public class CommonDialog : DialogBase {
		/// <summary>
		/// Small and Large choose the window and the button row height; Num is only a count.
		/// </summary>
		public enum emSize {
			Small,
			Large,
			Num,
		}
		/// <summary>
		/// YesNo shows two buttons and OK shows one; CLOSE or any other value shows the close
		/// button.
		/// </summary>
		public enum emType {
			YesNo,
			OK,
			CLOSE,
			Num,
		}
		private emSize m_size;
		private emType m_type;
		private NAMesh m_windowLarge;
		private NAMesh m_windowSmall;
		private NAButton m_yesButton;
		private NAButton m_noButton;
		private NAButton m_okButton;
		private NAButton m_closeButton;
		/// <summary>
		/// These text meshes are created by setText on first use and are not layout elements, so
		/// Release frees them separately.
		/// </summary>
		private NATextMesh m_textLarge;
		private NATextMesh m_textSmall;
		private NATextMesh m_textTitle;
		private NAMesh m_textBoxLarge;
		private NAMesh m_textBoxSmall;
		private NAMesh m_textBoxTitle;

		/// <summary>
		/// Selects what Proc does: process the layout, wait for a fade-out before changing scene,
		/// or poll a retried request.
		/// </summary>
		private enum ProcType {
			Wait,
			FadeOut,
			DBIsDone,
			Num,
		}

		/// <summary>
		/// ResetSubState puts this back to Wait.
		/// </summary>
		private ProcType m_proc_type = ProcType.Wait;

		//--------------------------
		private MilaLia.SceneMng m_scene;					//シーン

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private CommonDialog() {
			// The base constructor has already created the parent object; only its name changes
			// here.
			m_parent.name = typeof( CommonDialog ).Name + "_parent";
		}
		/// <summary>
		/// Release clears this, so the next Inst builds a new dialog that must be loaded again.
		/// </summary>
		private static CommonDialog m_dialog = null;
		/// <summary>
		/// インスタンス取得
		/// </summary>
		public static CommonDialog Inst() {
			if( m_dialog == null ) {
				m_dialog = new CommonDialog();
			}
			return m_dialog;
		}
		/// <summary>
		/// ロード
		/// </summary>
		public override void Load( byte count ) {
			switch( count ) {
			// Only pass 0 loads anything.
			case 0:		//共通ダイアログロード
				m_layout = new NALayOut();
				m_layout.FileLoad( "ui/dialog/common_dialog" , OnButton , true );
				break;
			}
		}
		/// <summary>
		/// ロード待ち
		/// </summary>
		public override bool IsDone( byte count ) {
			// Keeps the layout processed while loading. Init runs on every call that finds the
			// file loaded.
			m_layout.Proc();

			//読み込み完了
			if( m_layout.FileWait() ) {	//すべてロードが終わっていたら
				Init();
				return true;
			}
			//--------------
			return false;
		}
		/// <summary>
		/// 初期化
		/// </summary>
		private void Init() {
			//メッシュ取得
			m_windowLarge	= m_layout.GetMesh( 1 );
			// Layout indices: buttons 2 to 5 are yes, no, OK and close, matching the ids in
			// OnButton_Normal; meshes 1 and 8 are the windows, 7 and 9 the body boxes, and 6 the
			// title box.
			m_yesButton		= m_layout.GetButton( 2 );
			m_noButton		= m_layout.GetButton( 3 );
			m_okButton		= m_layout.GetButton( 4 );
			m_closeButton	= m_layout.GetButton( 5 );
			m_textBoxLarge	= m_layout.GetMesh( 7 );
			m_textBoxTitle	= m_layout.GetMesh( 6 );
			m_windowSmall	= m_layout.GetMesh( 8 );
			m_textBoxSmall	= m_layout.GetMesh( 9 );
			//ボタン初期テキストデータ
			m_yesButton.TextDraw( "はい" );
			m_yesButton.TextColor( 1 );
			m_noButton.TextDraw( "いいえ" );
			m_noButton.TextColor( 1 );
			m_okButton.TextDraw( "ＯＫ" );
			m_okButton.TextColor( 1 );
			m_closeButton.TextDraw( "とじる" );
			m_closeButton.TextColor( 1 );
			//親を指定
			m_windowLarge.Parent( m_parent );
			// Parenting everything to m_parent lets the base Open, Close and Visible toggle the
			// whole dialog through one object.
			m_yesButton.Parent( m_parent );
			m_noButton.Parent( m_parent );
			m_okButton.Parent( m_parent );
			m_closeButton.Parent( m_parent );
			m_textBoxLarge.Parent( m_parent );
			m_textBoxTitle.Parent( m_parent );
			m_windowSmall.Parent( m_parent );
			m_textBoxSmall.Parent( m_parent );

			//親設定
			m_layout.SetParent( m_parent, 10.0f );

			// The fields still hold their zero defaults here, so the first setup uses the Small
			// window and YesNo buttons.
			setWindow();
			setButtonPos();
			setDialogType();
			// Meshes 9, 6 and 7 are the small, title and large boxes. They stay hidden and serve
			// as anchors for the text meshes that setText creates.
			m_layout.GetMesh( 9 ).Visible( false );
			m_layout.GetMesh( 6 ).Visible( false );
			m_layout.GetMesh( 7 ).Visible( false );
			m_stop_se = true;

			// The dialog starts closed and shows nothing until Open.
			Close();
		}
		/// <summary>
		/// ウェイト処理
		/// </summary>
		private void WaitProc() {
			if( m_layout != null ) {	//存在している
				m_layout.Proc();	//内部処理
			}
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void Release() {
			//親を消していたらすでに存在しないので先にする
			base.Release();	

			if( m_textLarge != null ) {
				m_textLarge.Release();
				m_textLarge = null;
			}
			if( m_textSmall != null ) {
				m_textSmall.Release();
				m_textSmall = null;
			}
			if( m_textTitle != null ) {
				m_textTitle.Release();
				m_textTitle = null;
			}
			// With the singleton cleared, a later Inst returns a new instance that must go through
			// Load and IsDone again.
			if( m_dialog != null ) {
				m_dialog = null;
			}
		}

		/// <summary>
		/// シーンマネージャー取得
		/// </summary>
		/// <param name="scene"></param>
		public void GetSceneMng(ref MilaLia.SceneMng scene) {
			// ReAccess and FadeOut dereference m_scene, so this must be called before retry or
			// title errors are handled.
			m_scene = scene;
		}

		/// <summary>
		/// 処理
		/// </summary>
		public override void Proc() {
			// Callers must call Proc while polling Result, or the layout and the retry or fade
			// states never advance.
			switch( m_proc_type ) {
			case ProcType.Wait:
				WaitProc();
				break;
			case ProcType.FadeOut:
				FadeOutWait();
				break;
			case ProcType.DBIsDone:
				DBIsDone();
				break;
			}
		}

		/// <summary>
		/// テキスト流し込み
		/// </summary>
		/// <param name='title'>
		/// Title.
		/// </param>
		/// <param name='t'>
		/// T.
		/// </param>
		public void SetText(string title,string text) {
			string addText = text;
			string addTitle = title;
			
			//テキストファイルからエラーが来ていたらそちらを優先
			if( DataBase.Inst().ErrorFlag() ) {
				// With ErrorFlag set, the Retry, Title and DisplayOnly error types replace the
				// body while the given title is kept; any other type keeps the given text.
				switch( DataBase.Inst().GetErrorType() ) {
				case DataBase.ErrorType.Retry:
					addText = "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。";
					break;
				case DataBase.ErrorType.Title:
					addText = "通信エラーが発生しました。\nタイトルに戻ります。";
					break;
				case DataBase.ErrorType.DisplayOnly:
					addText = "通信に失敗しました。";
					break;
				}
			} else if( DataBase.Inst().GetErrorType() != DataBase.ErrorType.None ) {
				// Without ErrorFlag but with an error type set, code 0 gives a generic
				// unexpected-error body. Any other code gives the server message with the code
				// appended and no title: message "M" and code 3 give "M\nエラーコード:[3]".
				if( DataBase.Inst().ErrorCode() == 0 ) {
					addText = "予期せぬエラーが発生しました。";
				} else {
					addTitle = string.Empty;
					addText = DataBase.Inst().ErrorMsg() + "\nエラーコード:[" + DataBase.Inst().ErrorCode() + "]";
				}
			}
			
			// SetText clears the title, so the body goes first; a null title then stays cleared.
			SetText (addText);
			if (m_textBoxTitle != null && addTitle != null) {
				setText (m_textBoxTitle, ref m_textTitle, addTitle);
				if (m_textTitle != null) {
					m_textTitle.FontSize (16.0f);
				}
			}
		}
		
		/// <summary>
		/// テキスト流し込み
		/// </summary>
		/// <param name='title'>
		/// Title.
		/// </param>
		/// <param name='t'>
		/// T.
		/// </param>
		public void SetTextDirect(string title,string text) {
			string addText = text;
			string addTitle = title;
			
			//テキストファイルからエラーが来ていたらそちらを優先
			if( !DataBase.Inst().ErrorFlag() && DataBase.Inst().ErrorCode() != 0 ) {
				// Unlike SetText, this ignores the error type and overrides only when ErrorFlag is
				// clear and the code is nonzero.
				addTitle = string.Empty;
				addText = DataBase.Inst().ErrorMsg() +"\nエラーコード:[" + DataBase.Inst().ErrorCode() + "]";
			}
			
			SetText( addText );
			
			if( m_textBoxTitle != null && addTitle != null ) {
				setText( m_textBoxTitle , ref m_textTitle , addTitle );
				if(m_textTitle != null){
					m_textTitle.FontSize( 16.0f );
				}
			}
		}
		
		/// <summary>
		/// テキスト流し込み
		/// </summary>
		/// <param name='text'>
		/// Text.
		/// </param>
		public void SetText(string text) {
			// The title is always cleared first. A null or empty text leaves the body as Open last
			// cleared it. The body box is chosen by m_size, so Open must come before this call.
			setText( m_textBoxTitle , ref m_textTitle , string.Empty );
			
			if(!string.IsNullOrEmpty(text)) {
				if( m_size == emSize.Large ) {
					setText( m_textBoxLarge , ref m_textLarge , text );
				} else {
					setText( m_textBoxSmall , ref m_textSmall , text );
				}
			}
		}
		
		void setText( NAMesh parentMesh , ref NATextMesh textMesh , string text ) {
			// The parent is moved back to the origin while the text mesh is anchored to its box,
			// and ScreenRevision restores the offset afterwards. A mesh is anchored only when it
			// is first created and is reused after that.
			m_parent.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			
			if( textMesh == null ) {
				textMesh = new NATextMesh();
				textMesh.Align( 1 );
				textMesh.SetPositionToNAMesh( parentMesh , NATextMesh.AnchorType.CENTER_MID , false );
			}
			textMesh.Draw( text );
			
			//ずれを修正する
			m_parent.transform.localPosition = new Vector3(0.0f,0.0f,20.0f);
			ScreenRevision();
		}

		/// <summary>
		/// 画面のずれを修正
		/// </summary>
		public void ScreenRevision() {
			//サイズ
			m_layout.GetMesh(0).Scale( new Vector2( NAUtil.ScreenWidth(),NAUtil.ScreenHeight()) );
			//座標
			m_parent.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			// Mesh 0 is stretched to the full screen. With a width of exactly 1136 it sits at the
			// origin and the parent only gets depth 20. Any other width, such as 960, moves mesh 0
			// to (240,-200) and the parent to (-240,200,20).
			if( NAUtil.ScreenWidth() == 1136.0f ) {
				m_layout.GetMesh(0).Pos( new Vector2( 0.0f,0.0f ) );
				m_parent.transform.localPosition = new Vector3(0.0f,0.0f,20.0f);
			} else {
				m_layout.GetMesh(0).Pos( new Vector2( 240.0f,-200.0f ) );
				m_parent.transform.localPosition = new Vector3(-240.0f,200.0f,20.0f);
			}
		}
		/// <summary>
		/// ボタンのコールバック
		/// </summary>
		/// <param name='button'>
		/// Button.
		/// </param>
		protected override void OnButton( NAButton button ) {
			// Every press plays the sound and stores the id. The branch taken depends on
			// DataBase's current error type, not on the dialog type.
			m_id = button.GetVarInt();
			//ボタン操作音
			CommonSE.Inst().Play( CommonSE.SE_TYPE.SE005 );
			switch( DataBase.Inst().GetErrorType() ) {
			case DataBase.ErrorType.None:			//通常
				OnButton_Normal( m_id );
				break;
			case DataBase.ErrorType.Retry:			//チェックリトライ
				OnButton_ErrorRetry( m_id );
				break;
			case DataBase.ErrorType.Title:			//タイトル
				OnButton_ErrorTitle();
				break;
			case DataBase.ErrorType.DisplayOnly:	//表示のみ
				OnButton_ErrorDisPlay();
				break;
			case DataBase.ErrorType.Dl:				//アセットダウンロードできんかった
				// The new download URL is saved only when it is non-empty; the dialog then returns
				// to the title, as for a Title error.
				if( !string.IsNullOrEmpty( DataBase.Inst().FileUrl ) ) {
					NAFileSave.Inst().Version().app_url = DataBase.Inst().FileUrl;
					NAFileSave.Inst().FileSave( NAFileSave.Type.Version );								//Version情報保存
					GameState.DL_URL = NAFileSave.Inst().Version().app_url;
				}
				OnButton_ErrorTitle();
				break;
			case DataBase.ErrorType.Update:			//アプリのアップデートしていない
				// Only opens AppUrl; the dialog stays open and Result stays None.
				Application.OpenURL( DataBase.Inst().AppUrl );
				break;
			case DataBase.ErrorType.Connect:			//DBのURLを更新
				// Stores the new DB URL, switches DataBase to it, and then returns to the title.
				NAFileSave.Inst().Version().db_url = DataBase.Inst().GameUrl;
				NAFileSave.Inst().FileSave( NAFileSave.Type.Version );
				DataBase.Inst().ChangeURL( NAFileSave.Inst().Version().db_url );

				OnButton_ErrorTitle();
				break;
			}
		}

		/// <summary>
		/// エラー発生のリトライのコールバック
		/// </summary>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		void OnButton_ErrorRetry( int id ) {
			// Ids 2 and 3 are the yes and no buttons of the YesNo dialog that Open forces for
			// Retry errors.
			switch( id ) {
				// 再通信
			case 2:
				Close();
				ReAccess();
				break;
				// タイトルへ
			case 3:
				Close();
				FadeOut();
				break;

			// Any other id leaves Result at None.
			default:
				m_result = emResult.None;
				break;
			}
		}

		/// <summary>
		/// エラー発生のタイトル復帰のコールバック
		/// </summary>
		void OnButton_ErrorTitle() {
			//フェイドアウトしてタイトルにもどる
			Close();
			FadeOut();
		}

		/// <summary>
		/// エラー発生の内容表示のコールバック
		/// </summary>
		void OnButton_ErrorDisPlay() {
			// The error type is cleared before Result becomes Yes, so a caller polling Result
			// continues and later dialogs open without error overrides.
			ResetSubState();
			m_result = emResult.Yes;
			Close();
		}

		/// <summary>
		/// 通常指定のコールバック
		/// </summary>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		void OnButton_Normal( int id ) {
			// OK has the same value as Yes, and close maps to No: pressing close (id 5) gives No.
			switch( id ) {
			case 2:
				m_result = emResult.Yes;
				break;
			case 3:
				m_result = emResult.No;
				break;
			case 4:
				m_result = emResult.Yes;
				break;
			case 5:
				m_result = emResult.No;
				break;
			default:
				m_result = emResult.None;
				break;
			}
		}

		/// <summary>
		/// 各種ステートの初期化
		/// </summary>
		private void ResetSubState() {
			// Resets both the local proc state and DataBase's error type, so the next Open and
			// SetText are not overridden.
			m_proc_type = ProcType.Wait;
			DataBase.Inst().SetErrorType( DataBase.ErrorType.None );
		}

		/// <summary>
		/// 再通信
		/// </summary>
		void ReAccess() {
			// 同じシーンならそのままシーン再入
			if( m_scene.Fade.Alpha() == m_scene.Fade.AlphaMin() ) {
				NADebug.Log( "同じシーンに入り直します" );
				
				ResetSubState();
				m_scene.ChangeNowScene();
			} else {
				//結果待ちへ
				m_proc_type = ProcType.DBIsDone;
				// The dialog is already closed; Proc now polls the retried request through
				// DBIsDone.
				DataBase.Inst().ReAccess();
			}
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		void FadeOut() {
			// フェード中ならそのままシーン終了出来る
			if( m_scene.Fade.Alpha() == m_scene.Fade.AlphaMin() ) {
				// With the fade alpha at its minimum the scene is replaced at once. Otherwise a
				// fade-out starts and FadeOutWait changes scene once EndFlg returns false.
				ResetSubState();
				m_scene.ChangeScene( new MilaLia.SceneAppInit( m_scene ) );
			} else {
				//フェードアウトウェイトへ
				m_scene.Fade.FadeOut( 0 );
				m_proc_type = ProcType.FadeOut;
			}
			
		}
		/// <summary>
		/// フェードアウトの完了待ち
		/// </summary>
		private void FadeOutWait() {
			// フェード完了
			if( !m_scene.Fade.EndFlg() ) {
				ResetSubState();
				m_scene.ChangeScene( new MilaLia.SceneAppInit( m_scene ) );
			}
		}
		
		/// <summary>
		/// DBの通信が完了したかを監視
		/// </summary>
		void DBIsDone() {
			// 通信成功していた
			if( DataBase.Inst().IsDone( true ) ) {
				// エラーがおきていなければトップページへ
				if( DataBase.Inst().ErrorCode() == 0 ) {	//通信成功
					// Sets Yes even though the dialog is closed, so a caller polling Result moves
					// on.
					ResetSubState();
					m_result = emResult.Yes;
				}
				// またエラーが発生した
				else {
					NADebug.Log( "再エラー" );
					// Requests a Large OK dialog, but Open forces the size and buttons from the
					// error type, so a repeated Retry error gives YesNo. Open also clears the body
					// text.
					Open( emType.OK , emSize.Large );
					m_proc_type = ProcType.Wait;
				}
			}
		}

		/// <summary>
		/// ダイアログクローズ
		/// </summary>
		public override void Close() {
			base.Close();
		}

		/// <summary>
		/// ダイアログオープン
		/// </summary>
		public void Open(emType type,emSize size) {
			m_size = size;
			emType addType = type;
			
			// Any listed error type forces Large; Retry forces YesNo and the rest force OK. With
			// no error type the caller's arguments are used.
			switch( DataBase.Inst().GetErrorType() ) {
			case DataBase.ErrorType.Retry:
				m_size = emSize.Large;
				addType = emType.YesNo;
				break;
			case DataBase.ErrorType.Title:
				m_size = emSize.Large;
				addType = emType.OK;
				break;
			case DataBase.ErrorType.DisplayOnly:
				m_size = emSize.Large;
				addType = emType.OK;
				break;
			case DataBase.ErrorType.Dl:				//アセットダウンロードできんかった
				m_size = emSize.Large;
				addType = emType.OK;
				break;
			case DataBase.ErrorType.Update:			//バージョン古い！
				m_size = emSize.Large;
				addType = emType.OK;
				break;
			case DataBase.ErrorType.Connect:
				m_size = emSize.Large;
				addType = emType.OK;
				break;
			}
			// サイズ別調整
			switch( size ) {
			// Title visibility follows the size argument, not the forced m_size: a Small request
			// under a Retry error gets the large window with the title hidden.
			case emSize.Small:
				if( m_textTitle != null ) {
					m_textTitle.Visible( false );
				}
				break;
			case emSize.Large:
				if( m_textTitle != null ) {
					m_textTitle.Visible( true );
				}
				break;
			}
			//ダイアログオープン
			Open( addType );
		}
		/// <summary>
		/// ダイアログオープン
		/// </summary>
		private void Open(emType type) {
			// The base Open reactivates everything and resets Result. The body texts are then
			// emptied, so text from an earlier opening stays hidden until SetText.
			m_stop_se = true;
			base.Open();	//親オープン

			//次にサイズ調整してクリア
			if( m_textSmall != null ) {
				m_textSmall.Draw(string.Empty);
			}
			if(m_textLarge != null) {
				m_textLarge.Draw(string.Empty);
			}
			
			//--------------------
			m_type = type;
			m_result = emResult.None;
			// setWindow and setButtonPos read m_size, and setDialogType reads the m_type assigned
			// just above.
			setWindow();
			setButtonPos();
			setDialogType();
			//-----------------
			if( m_type == emType.YesNo ) {
				m_yesButton.TextColor( 1 );
				m_noButton.TextColor( 1 );
			} else if( m_type == emType.OK ) {
				m_okButton.TextColor( 1 );
			} else {
				m_closeButton.TextColor( 1 );
			}
		}
		/// <summary>
		/// Setting the type of the dialog.
		/// </summary>
		void setDialogType() {
			// All four buttons are hidden first, so only the set for the current type stays
			// visible.
			m_yesButton.Visible( false );
			m_noButton.Visible( false );
			m_okButton.Visible( false );
			m_closeButton.Visible( false );
			//
			if( m_type == emType.YesNo ) {
				m_yesButton.Visible( true );
				m_noButton.Visible( true );
			} else if( m_type == emType.OK ) {
				m_okButton.Visible( true );
			} else {
				m_closeButton.Visible( true );
			}
		}

		/// <summary>
		/// ボタン位置
		/// </summary>
		void setButtonPos() {
			//位置調整
			if( m_size == emSize.Large ) {
				// The large row sits at y 449 and the small row at 375. Yes and no are at x 309
				// and 571, either side of OK and close, which share x 440 because only one of them
				// is visible.
				m_yesButton.SetPos( new Vector2( 309.0f , 449.0f ) );
				m_noButton.SetPos( new Vector2( 571.0f , 449.0f ) );
				m_okButton.SetPos( new Vector2( 440.0f , 449.0f ) );
				m_closeButton.SetPos( new Vector2( 440.0f , 449.0f ) );
			} else {
				m_yesButton.SetPos( new Vector2( 309.0f , 375.0f ) );
				m_noButton.SetPos( new Vector2( 571.0f , 375.0f ) );
				m_okButton.SetPos( new Vector2( 440.0f , 375.0f ) );
				m_closeButton.SetPos( new Vector2( 440.0f , 375.0f ) );
			}
		}
		/// <summary>
		/// ウインドウタイプ
		/// </summary>
		void setWindow() {
			// The text boxes are hidden each time, and exactly one window is shown, chosen by
			// m_size.
			m_windowLarge.Visible( false );
			m_textBoxLarge.Visible( false );
			m_textBoxTitle.Visible( false );
			m_windowSmall.Visible( false );
			if( m_size == emSize.Large ) {
				m_windowLarge.Visible( true );
			} else {
				m_windowSmall.Visible( true );
			}
		}
	}
}
