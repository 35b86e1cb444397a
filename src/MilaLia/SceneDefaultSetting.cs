/*
 * Runs the initial-setup screen where the player enters a family name, a given name and an
 * optional invitation code, then sends them through the DataBase singleton and moves on to
 * SceneMenuTop. Control is a chain of steps held in m_mainFunc and run by Proc: layout wait,
 * fade-in, the idle Updata loop, keyboard waits, the server wait and dialog waits, with each step
 * replacing itself with the next. OnButton is handed to the layout loader and starts the keyboard
 * and submit steps. The three entered texts live in fields shared by those steps and by the
 * request. The invitation master's dispflg decides both whether the invitation field is shown and
 * whether a notice dialog follows a successful send.
 */
using UnityEngine;
using PrileLin;
using MilaLia;

namespace MilaLia {
	//=========================================================================================
	///<summary>
	///初期設定シーン
	///</summary>
	//=========================================================================================
	public class SceneDefaultSetting : Scene {
		/// <summary>
		/// Inclusive cap on each name's length, counted in UTF-16 chars: 5 characters are accepted
		/// and 6 raise the error dialog.
		/// </summary>
		private const int NAME_LEN_MAX = 5;         //名前最大値
		/// <summary>
		/// Longer invitation codes are cut rather than rejected: a 12-character entry keeps its
		/// first 9 characters.
		/// </summary>
		private const int INVCODE_MAX = 9;         //招待コード最大値
		private NALayOut m_layout = null;                  //レイアウトデータ（共通）
		private NAButton m_shoutaiTextButton = null;                  //招待コードテキストアウト
		private NAButton m_lastNameTextButton = null;                  //名前原始テキストアウト
		private NAButton m_firstNameTextButton = null;                  //名前原始テキストアウト
		/// <summary>
		/// One keyboard is shared by whichever input step is waiting; each field tap opens a new
		/// one and replaces it.
		/// </summary>
		private TouchScreenKeyboard m_keyboard = null;				//キーボード
		/// <summary>
		/// Set by OnButton before the keyboard opens, so NameInputWait knows which of the two name
		/// fields the shared keyboard is editing.
		/// </summary>
		private InPutName m_input_name;           //名前入力用
		//--------------
		private enum InPutName {                         //名前入力用
			Last,                                 //姓
			First,                                //名
		};
		private int m_id = -1;              //ボタンID
		//-------------#
		private string m_last_name = string.Empty;            //名前保存用
		private string m_first_name = string.Empty;            //名前保存用
		/// <summary>
		/// Stays empty unless entered, and is sent as-is along with the names.
		/// </summary>
		private string m_invcode = string.Empty;            //招待コード保存用
		//-----------------------------------------------------------------------------------------
		///<summary>
		///コンストラクタ
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public SceneDefaultSetting( SceneMng scene ) {
			m_scene = scene;            //シーン管理更新
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///ローディング
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public override void Load( byte count ) {
			// Only pass 0 does any work: it starts the layout load and registers OnButton as the
			// layout's button callback.
			switch( count ){
			case 0:
				m_layout = new NALayOut();
				m_layout.FileLoad( "ui/default/default",OnButton, false );			//メニュートップ
				break;
			}
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///ローディングが終わったかを返す
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public override bool IsDone( byte count ) {
			// Reports ready once the layout file has loaded, whatever the pass count.
			return( m_layout.FileWait() );
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///初期化
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public override void Init() {
			// Init only arms the first step; all later work happens through Proc.
			m_mainFunc = layoutDataLoadWait;
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///リリース
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public override void Release() {
			if( m_layout != null ) {
				m_layout.Release();
				m_layout = null;
			}
			if( m_keyboard != null ) {
				m_keyboard = null;
			}
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///レイアウトデータのロード待ち
		/// </summary>
		//-----------------------------------------------------------------------------------------
		private void layoutDataLoadWait() {
			// Checks the load again, so this step just waits if it runs before the file is ready;
			// everything below needs the layout's buttons and meshes.
			if( m_layout.FileWait() ) {
				m_shoutaiTextButton = m_layout.GetButton(7);
				m_shoutaiTextButton.TextFontSize(14.0f);

				//招待コードマスタがあり、効果が有効の場合は表示
				InvcodeMstr invMst = DataBase.Inst().Master().Invcode();
				// A missing master is treated like dispflg 0, which hides the invitation field.
				int dispFlg = (invMst != null) ? invMst.dispflg : 0;

				if (0 == dispFlg)
				{
					// Button 7 and meshes 3 and 8 make up the invitation input and are hidden
					// together.
					m_layout.GetButton(7).Visible(false);
					m_layout.GetMesh(3).Visible(false);
					m_layout.GetMesh(8).Visible(false);
				}

				m_lastNameTextButton = m_layout.GetButton(5);
				m_lastNameTextButton.TextFontSize(14.0f);
				m_firstNameTextButton = m_layout.GetButton(6);
				m_firstNameTextButton.TextFontSize(14.0f);

			  // Button 4 is the submit button that OnButton case 4 handles.
			  m_layout.GetButton(4).TextDraw("ＯＫ");
			  m_layout.GetButton(4).TextColor(1);
				// Runs only once, because FadeIn replaces this step.
				FadeIn();		//フェードイン
			}
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///フェードイン
		/// </summary>
		//-----------------------------------------------------------------------------------------
		private void FadeIn() {
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///フェードインウェイト
		/// </summary>
		//-----------------------------------------------------------------------------------------
		private void FadeInWait() {
			// Advances once EndFlg returns false. Until then m_layout.Proc is not called.
			if( !m_fade.EndFlg() ) {				//フェード終わったか
				m_mainFunc = Updata;
			}
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///アップデート
		/// </summary>
		//-----------------------------------------------------------------------------------------
		private void Updata() {
			// Only this idle step calls m_layout.Proc. During the keyboard, server and dialog
			// steps the layout is not processed.
			if( m_layout != null ) {      //レイアウトデータ（共通）存在
				m_layout.Proc();        //レイアウトデータ処理
			}
		}
		//-----------------------------------------------------------------------------------------
		///<summary>
		///チェンジ  1ps
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public void Change() {
			// Clearing the step makes Proc do nothing until another step is assigned.
			m_mainFunc = null;      //動かさない
		}
		
		//-----------------------------------------------------------------------------------------
		///<summary>
		///処理   1ps
		/// </summary>
		//-----------------------------------------------------------------------------------------
		public override void Proc() {
			// Each call runs the current step once. A step that reassigns m_mainFunc hands over,
			// and the new step first runs on the next call.
			if( m_mainFunc != null ) {   //デリゲート登録されている
				m_mainFunc();		//デリゲート処理
			}
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		private void FadeOut() {
			m_fade.FadeOut( 0 );
			m_mainFunc = FadeOutWait;
		}

		//-----------------------------------------------------------------------------------------
		/// <summary>
		/// DBの通信が完了したかを監視
		/// </summary>
		//-----------------------------------------------------------------------------------------
		private void IsDBDone() {
			// Polls the request that OnButton started; until it finishes, this step does nothing.
			if( DataBase.Inst().IsDone( true ) )      //通信成功していた
			{
				if( DataBase.Inst().ErrorCode() == 0 ) { //通信成功
					// The cache is updated only on error code 0, with the exact strings that were
					// sent, including a possibly empty invitation code.
					UIUtil.UpdateUserInfoCache(m_last_name, m_first_name, m_invcode);	//ユーザー情報保存

					//------ 招待コード入力時のポップアプを出す
					InvcodeMstr invMst = DataBase.Inst().Master().Invcode();
					int dispFlg = (invMst != null) ? invMst.dispflg : 0;


					// Same dispflg rule as the layout setup: with 0 or no master the scene fades
					// straight out; otherwise the notice dialog must be confirmed first.
					if (0 == dispFlg) { //効果無し
						FadeOut();
					}
					else {
						CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
						CommonDialog.Inst().SetText( "プロローグ読了時に\n特典をお渡しします。" );
						m_mainFunc = endDialogWait;
					}
				}
				else
				{
					// Any nonzero code shows the large dialog. After OK the scene returns to the
					// idle step with the fields kept, so the player can edit and send again.
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					// 無効なURLは詳細を書き換える
					string error = DataBase.Inst().Error();
					string errorMsg = DataBase.Inst().ErrorMsg();
					// This one specific server error string is shown as the invalid-characters
					// message instead of the server's own detail.
					if( error == "無効なURL" ) {
						errorMsg = "無効な文字列が含まれています。";
					}
					// CommonDialog.SetText may still replace this text, depending on DataBase's
					// error state.
					CommonDialog.Inst().SetText( "エラー", errorMsg );
					m_mainFunc = errorDialogWait;
				}
			}
		}

		/// <summary>
		/// エラーダイアログ
		/// </summary>
		private void errorDialogWait() {
			// The dialog's Proc must run every step so its layout and buttons are processed.
			CommonDialog.Inst().Proc();

			DialogBase.emResult result = CommonDialog.Inst().Result;
			if( result != DialogBase.emResult.None ) {	//どれか押された
				switch( result ) {
				// emResult.OK has the same value as Yes, so the OK button ends the wait. Any other
				// non-None result leaves this step polling.
				case DialogBase.emResult.Yes:
					CommonDialog.Inst().Close();
					m_mainFunc = Updata;
					break;
				}
			}
		}

		/// <summary>
		/// ＤＢ成功→ポップアップ処理
		/// </summary>
		private void endDialogWait() {
			CommonDialog.Inst().Proc();

			DialogBase.emResult result = CommonDialog.Inst().Result;
			if( result != DialogBase.emResult.None ) { //どれか押された
				switch( result ) {
				case DialogBase.emResult.Yes:
					CommonDialog.Inst().Close();
					// The fade-out and scene change happen only after the notice is confirmed.
					FadeOut();
					break;
				}
			}
		}

		/// <summary>
		/// フェードアウトの完了待ち
		/// </summary>
		private void FadeOutWait() {
			if( !m_fade.EndFlg() ) {	//フェード完了
				m_scene.ChangeScene( new SceneMenuTop( m_scene ) );
			}
		}

		/// <summary>
		/// 1バイト文字のみで構成されているか
		/// </summary>
		private bool isOneByteChar( string str ) {
			// Compares the UTF-8 byte count with the UTF-16 char count; they match only when every
			// char is in the ASCII range. "AB1" gives 3 bytes and 3 chars, so true. "Aあ" gives 4
			// bytes for 2 chars, so false. An empty string gives true.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes( str );
			if( bytes.Length == str.Length ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 招待コードの入力待ち
		/// </summary>
		private void ShoutaiCordInputWait() {
			// Input ends when the keyboard reports done or is no longer active; setting active to
			// false then closes it in both cases.
			if(m_keyboard.done || !m_keyboard.active) {
				m_keyboard.active = false;
				
				// 文字チェック
				byte[] checkChars = System.Text.Encoding.UTF8.GetBytes( m_keyboard.text );
				
				// Either rejection keeps the previous m_invcode and switches to the error dialog
				// step.
				if( NAUtil.Is_PrintStr( checkChars ) ) {
					CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
					CommonDialog.Inst().SetText( "無効な文字列が含まれています。" );
					m_mainFunc = ShoutaiCordErrDialogWait;
					return;
				}
				if( !isOneByteChar( m_keyboard.text ) ) {
					CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
					CommonDialog.Inst().SetText( "無効な文字列が含まれています。" );
					m_mainFunc = ShoutaiCordErrDialogWait;
					return;
				}
				
				m_invcode = m_keyboard.text;
				NADebug.Log( "m_invcode:" + m_invcode );
				if(0 < m_invcode.Length) {	//招待コードの入力開始
					// The cut is silent: "ABCDEFGHIJK" (11 chars) becomes "ABCDEFGHI".
					if( INVCODE_MAX < m_invcode.Length ) {	//最大文字数を超えていたら指定の文字数以下になるように削減
						m_invcode = m_invcode.Substring( 0 , INVCODE_MAX );
					}

					m_shoutaiTextButton.TextDraw( m_invcode );
				} else {
					// An empty entry clears both the stored code and the shown text, so the code
					// becomes optional again.
					m_shoutaiTextButton.TextClear();
				}
				
				m_mainFunc = Updata;
			}
		}
		
		/// <summary>
		/// 名前の入力待ち
		/// </summary>
		private void NameInputWait() {
			if(m_keyboard.done || !m_keyboard.active) {
				m_keyboard.active = false;
				
				// The length is checked before the characters. A rejected entry keeps the previous
				// name, and the error dialog step returns to the idle step on any button.
				if( m_keyboard.text.Length > NAME_LEN_MAX ) {		//文字数制限
					CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
					CommonDialog.Inst().SetText( "5文字以上に設定できません。" );
					m_mainFunc = ShoutaiCordErrDialogWait;
				} else {
					// 文字チェック
					byte[] checkChars = System.Text.Encoding.UTF8.GetBytes( m_keyboard.text );
					
					if( NAUtil.Is_PrintStr( checkChars ) ) {
						CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
						CommonDialog.Inst().SetText( "無効な文字列が含まれています。" );
						m_mainFunc = ShoutaiCordErrDialogWait;
						return;
					}
					//-------------
					if( m_input_name == InPutName.Last ) {	//名前原始入力開始
						m_last_name = m_keyboard.text;
						NADebug.Log( "m_last_name:" + m_last_name );
						if(0 < m_last_name.Length) {
							m_lastNameTextButton.TextDraw( m_last_name );
						} else {
							// Clearing a name here makes OnButton case 4 refuse to submit until it
							// is filled again.
							m_lastNameTextButton.TextClear();
						}
					} else if(m_input_name == InPutName.First) {
						m_first_name = m_keyboard.text;
						NADebug.Log( "m_first_name:" + m_first_name );
						if(0 < m_first_name.Length) {
							m_firstNameTextButton.TextDraw( m_first_name );
						} else {
							m_firstNameTextButton.TextClear();
						}
					}
					
					m_mainFunc = Updata;
				}
			}
		}

		/// <summary>
		/// 招待コード間違いダイアログ
		/// </summary>
		private void ShoutaiCordErrDialogWait() {
			CommonDialog.Inst().Proc();
			
			DialogBase.emResult result = CommonDialog.Inst().Result;
			// Closes on any non-None result, unlike errorDialogWait, which waits for Yes. All
			// input-validation errors share this step.
			if( result != DialogBase.emResult.None ) {	//どれか押された
				//招待ダイアログ通っているのでとじる
				CommonDialog.Inst().Close();
				m_mainFunc = Updata;
			}
		}
		
		//-----------------------------------------------------------------------------------------
		///<summary>
		///ボタンをおしたときに来る
		/// </summary>
		//-----------------------------------------------------------------------------------------
		void OnButton( NAButton button ) {
			// The value from GetVarInt picks the action: 4 submits, 5 edits the family name, 6 the
			// given name and 7 the invitation code; any other value does nothing.
			m_id = button.GetVarInt();
			switch( m_id ) {
			case 4:
				// Both names are required; the invitation code is not.
				if( m_last_name == string.Empty || m_first_name== string.Empty )
				{
					CommonDialog.Inst().Open( CommonDialog.emType.OK , CommonDialog.emSize.Small );
					CommonDialog.Inst().SetText( "苗字、名前は必ず入力して下さい。" );
					m_mainFunc = ShoutaiCordErrDialogWait;
				}
				else
				{
					CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
					// Command sets the request parameters before Access sends the request;
					// IsDBDone then polls for the result.
					DataBase.Inst().SetName().Command( m_last_name, m_first_name, m_invcode );
					DataBase.Inst().Access( DataBase.Type.SetName ,true );		//エラー表示ならエラーページにいく
					m_mainFunc = IsDBDone;				//dbの通信の待機
				}
				break;
			case 7:
				// The keyboard opens prefilled with the current value, so reopening a field edits
				// it rather than starting empty.
				m_keyboard = TouchScreenKeyboard.Open(m_invcode,TouchScreenKeyboardType.Default);
				m_mainFunc = ShoutaiCordInputWait;
				break;
			case 5:	//名前原始入力
				m_input_name = InPutName.Last;
				m_keyboard = TouchScreenKeyboard.Open(m_last_name,TouchScreenKeyboardType.Default);
				m_mainFunc = NameInputWait;
				break;
			case 6:
				m_input_name = InPutName.First;
				m_keyboard = TouchScreenKeyboard.Open(m_first_name,TouchScreenKeyboardType.Default);
				m_mainFunc = NameInputWait;
				break;
			}
		}
	}
}
