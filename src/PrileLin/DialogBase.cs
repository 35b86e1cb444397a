using UnityEngine;
using MilaLia;

namespace PrileLin {
	public class DialogBase {
		// 結果返却用
		public enum emResult {
			/// <summary>
			/// Yes and OK share 1, so they cannot be told apart; a switch on Yes also catches OK.
			/// </summary>
			None,
			Yes = 1,
			OK = 1 ,
			No,
			Num,
		}
		protected NALayOut m_layout;
		protected int m_id = 0;
		protected emResult m_result;
		//dialog
		static private bool m_isOpen;
		protected GameObject m_parent = null;
		protected bool m_stop_se = false;
		// レイアウトの奥行き：シーン（0）より手前、上に開くダイアログ（5、CommonDialog 10）より奥
		protected const float LAY_DEPTH = 3.0f;

		//proparty--------------
		public emResult Result {
			get {
				return m_result;
			}
		}
		public bool IsOpen {
			get {
				return m_isOpen;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Init() {}
		/// <summary>
		/// 読み込み
		/// </summary>
		public virtual void Load(byte count) {}
		/// <summary>
		/// ロードが完了したか
		/// </summary>
		public virtual bool IsDone( byte count ) {
			return( true );
		}
		/// <summary>
		/// 解放
		/// </summary>
		public virtual void Release() {
			if( m_layout != null ) {
				m_layout.Release();
				m_layout = null;
			}
			
			// Destroying the parent also destroys the children, so subclasses release it first.
			if( m_parent != null ) {		//親が存在していたら削除
				GameObject.Destroy( m_parent );
				m_parent = null;
			}
		}
		/// <summary>
		/// 処理
		/// </summary>
		public virtual void Proc() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DialogBase() {
			m_isOpen = false;

			m_parent = new GameObject();		//親を作る
			m_parent.name = "parent";
			// Layer 16 is set only on the parent; children get their layer elsewhere.
			m_parent.layer = 16;
		}

		/// <summary>
		/// ダイアログの表示状態を閉じた状態へ変更する
		/// </summary>
		public virtual void Close() {
			m_isOpen = false;
			// Deactivates the parent and all children, hiding the dialog without releasing it.
			m_parent.SetActiveRecursively(false);
		}
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public virtual void Open() {
			m_isOpen = true;
			m_result = emResult.None;
			m_parent.SetActiveRecursively(true);
		}

		/// <summary>
		/// 存在するか
		/// </summary>
		/// <param name='flg'>
		/// Flg.
		/// </param>
		public virtual void Visible( bool flg ) {
			m_parent.SetActiveRecursively(flg);
		}
		/// <summary>
		/// ボタンのコールバック
		/// </summary>
		/// <param name="button">ボタン</param>
		protected virtual void OnButton( NAButton button ) {}
	}
}
