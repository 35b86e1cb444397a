/*
 * Keeps one shared overlay that shows a pulsing communication icon and, optionally, a save notice.
 * The caller runs Load, polls IsDone, then calls Init, which places the meshes, records the icon
 * positions and hides everything. ON shows either the DB icon or the other icon, and Proc scales
 * that icon up and down each frame. OFF hides the overlay. ON, OFF, Proc and SetPos do nothing
 * until Init has run.
 */
using UnityEngine;

namespace PrileLin
{
	public class Loading
	{
		const float OFFSET_X = 30f                           ;//移動後のX方向オフセット
		const float OFFSET_Y = 15f                           ;//画面右下からどれぐらい離すか

		private NALayOut m_layout                            ;//レイアウト
		private GameObject m_parent                          ;//親
		private bool m_is_init                               ;//初期化済みか
		private bool m_is_proc                               ;//Procを動作させるか
		private Vector2 m_defaultPos                         ;//デフォルトの位置
		private Vector2 m_movePos                            ;//移動先の位置
		private byte m_procStep                              ;
		private byte m_procCount                             ;
		private bool m_is_db                                 ;//DB通信中の場合true
		private NATextMesh m_textMesh                        ;//表示テキストメッシュ

		/// <summary>
		/// Base depth for the layout; the other meshes sit slightly above it.
		/// </summary>
		float PRIORITY                               = 20f   ;
		float m_scale                                = 1f    ;
		private Loading()
		{
			m_parent = new GameObject();
			m_parent.name = "loading_parent";
			// Layer 30 is the window layer, per the original comment.
			m_parent.layer = 30; //ウインドウ系
		}

#region "シングルトン処理"
		private static Loading m_load                        = null;

		/// <summary>
		/// Restarting from scale 1 at step 0 makes every ON begin a fresh pulse cycle.
		/// </summary>
		private void Reset()
		{
			m_procStep = 0;
			m_scale = 1;
			m_procCount = 0;
		}

		/// <summary>
		/// Created lazily on first call; every caller shares this one instance.
		/// </summary>
		public static Loading Inst()
		{
			if( m_load == null ){
				m_load                       = new Loading();
			}
			return m_load;
		}
#endregion
		
		/// <summary>
		/// 非同期ロードを動作させます。
		/// このクラスの場合、登録されているボタン構成だけの処理になります。
		/// </summary>
		public void Load()
		{
			if( m_layout == null ){
				m_layout                     = new NALayOut();
				m_layout.FileLoad( "ui/loading/loading", OnButton,true );
			}
		}

		/// <summary>
		/// レイアウトのロードが完了しているならtrue、そうでないならfalseが返ります。
		/// </summary>
		/// <returns></returns>
		public bool IsDone()
		{
			// Requires Load first, since m_layout is null before it.
			return m_layout.FileWait();
		}

		/// <summary>
		/// メッシュの配置を行います。
		/// 実行順番はLoad、 IsDone、 Initです。
		/// </summary>
		public void Init()
		{
			// Depths run from the background at 20, the notice background at 20.05 and both icons
			// at 20.1 to the notice text at 20.2.
			m_layout.SetParent( m_parent, PRIORITY );
			//背景
			m_layout.GetMesh( 0 ).PosZ( PRIORITY );
			//アイコンメッシュ
			m_layout.GetMesh( 1 ).PosZ( PRIORITY + 0.1f );//DB通信
			m_layout.GetMesh( 2 ).PosZ( PRIORITY + 0.1f );//一般通信
			//注意事項背景
			m_layout.GetMesh( 3 ).PosZ( PRIORITY + 0.05f );
			//注意テキスト
			m_layout.GetMesh( 4 ).PosZ( PRIORITY + 0.2f );

			m_is_init                        = true;

			//DB通信用アイコン
			NAMesh mesh = m_layout.GetMesh( 1 );
			m_layout.GetMesh( 1 ).Anchor( (int)NAMesh.AnchorType.MIDDLE_CENTER );
			// Switching to a centre anchor and moving by half the UV size makes the icon scale
			// about its centre in Proc.
			m_layout.GetMesh( 1 ).Pos( new Vector2( mesh.Pos().x + mesh.UV().width / 2, mesh.Pos().y + mesh.UV().height / 2 ) );

			//DB以外アイコン
			mesh = m_layout.GetMesh( 2 );
			m_layout.GetMesh( 2 ).Anchor( (int)NAMesh.AnchorType.MIDDLE_CENTER );
			m_layout.GetMesh( 2 ).Pos( new Vector2( mesh.Pos().x + mesh.UV().width / 2, mesh.Pos().y + mesh.UV().height / 2 ) );

			// Taken from the non-DB icon after recentering; SetPos moves only that icon.
			m_defaultPos = mesh.Pos();

			// For example, a screen width of 640, an icon height of 64 and the offset of 15 give
			// 640 − 64 − 15 = 561.
			float spaceHeight = NAUtil.ScreenWidth() - mesh.UV().height - OFFSET_Y;

			m_movePos = new Vector2( m_defaultPos.x - OFFSET_X, spaceHeight );

			//注意事項は常に非表示
			m_layout.GetMesh( 3 ).Visible( false );

			m_textMesh = new NATextMesh();
			m_textMesh.SetPositionToNAMesh( m_layout.GetMesh( 4 ), NATextMesh.AnchorType.LEFT_UP, true );
			m_textMesh.Align( 0 );
			m_textMesh.FontSize( 11.4f );
			string info = "セーブデータをサーバーに保存中です。\n\n";
			info += "このまましばらくお待ちください。\n\n";
			info += "完了前にアプリを落とした場合、\n\n";
			info += "セーブデータ破損の可能性があります。";
			m_textMesh.Draw( info );

			// The overlay starts hidden; ON must be called to show it.
			OFF();
		}

		/// <summary>
		/// ロード画面を表示する
		/// </summary>
		/// <param name="bgFlg">背景を表示するか</param>
		/// <param name="is_db">DB通信中フラグ</param>
		public void ON( bool bgFlg, bool is_db, bool isServerSave = false )
		{
			// Before Init the layout meshes are not placed, so the call is ignored.
			if( !m_is_init ){
				return;
			}
			//パラメータのリセット
			Reset();

			m_parent.SetActiveRecursively( true );

			//DB通信用
			m_is_db                          = is_db;
			if( m_is_db ){
				m_layout.GetMesh( 1 ).Visible( true );
				m_layout.GetMesh( 2 ).Visible( false );
			} else {
				m_layout.GetMesh( 1 ).Visible( false );
				m_layout.GetMesh( 2 ).Visible( true );
			}

			//背景
			if( bgFlg ){
				m_layout.GetMesh( 0 ).Visible( true );
			} else {
				m_layout.GetMesh( 0 ).Visible( false );
			}

			// The save notice and its text are shown only for server saves and hidden otherwise.
			m_layout.GetMesh( 3 ).Visible( isServerSave );
			m_textMesh.Visible( isServerSave );

			m_is_proc = true;
		}

		/// <summary>
		/// ロード画面を非表示にする
		/// </summary>
		public void OFF()
		{
			if( !m_is_init ){
				return;
			}

			m_parent.SetActiveRecursively( false );
			m_layout.GetMesh( 3 ).Visible( false );
			m_textMesh.Visible( false );
			m_is_proc = false;
		}

		/// <summary>
		/// 毎フレーム実行する処理
		/// </summary>
		public void Proc()
		{
			// Step 0 adds 0.01 per frame for 10 frames, so the scale goes from 1.00 to 1.10; step
			// 1 then subtracts for 10 frames back to 1.00, giving a 20-frame cycle.
			if( !m_is_init || ! m_is_proc ){
				return;
			}

			if( m_procStep == 0 ){
				m_procCount++;
				m_scale += 0.01f;
				if( m_procCount >= 10 ){
					m_procStep++;
					m_procCount = 0;
				}
			} else {
				m_procCount++;
				m_scale -= 0.01f;
				if( m_procCount >= 10 ){
					m_procStep = 0;
					m_procCount = 0;
				}
			}

			// Only the icon chosen in ON is scaled.
			if( m_is_db ){
				m_layout.GetMesh( 1 ).Scale( new Vector2( m_scale, m_scale ) );
			} else {
				m_layout.GetMesh( 2 ).Scale( new Vector2( m_scale, m_scale ) );
			}
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		public void Release()
		{
			if( m_layout != null ){
				m_layout.Release();
				m_layout = null;
			}

			// Destroys the parent object and nulls the references.
			if( m_parent != null ){
				GameObject.Destroy( m_parent );
				m_parent                     = null;
			}

			if( m_textMesh != null ){
				m_textMesh.Release();
				m_textMesh = null;
			}
		}

		/// <summary>
		/// The loading layout handles no buttons; this empty method only fills FileLoad's callback
		/// argument.
		/// </summary>
		public void OnButton( NAButton button )
		{
		}

		/// <summary>
		/// ロード画像を右下から少し浮かす
		/// </summary>
		/// <param name="flg">画面され方向</param>
		public void SetPos( ScreenOrientation flg )
		{
			if( !m_is_init ){
				return;
			}

			Vector2 pos;
			// Portrait uses the raised position worked out in Init, and every other orientation
			// restores the default.
			if( flg == ScreenOrientation.Portrait ){
				pos = m_movePos;
			} else {
				pos = m_defaultPos;
			}
			m_layout.GetMesh( 2 ).Pos( pos );
		}
	}
}
