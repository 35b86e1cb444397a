namespace PrileLin
{
	/// <summary>
	/// メニューセーブ(NAFileSave.Menu().menu)のキー
	/// </summary>
	public static class MenuSave
	{
		/// <summary>
		/// Each key is the id of the menu top button that opens the entry (its badge is mesh id+10).
		/// RewardDialog writes CLEAR_GET as the raw 7.
		/// </summary>
		public enum TYPE
		{
			MAIN_STORY			= 2,	// メインストーリー
			EXTRA_STORY			= 3,	// 特別編
			ANGEL_GACHA_PICKUP	= 4,	// エンジェル召喚
			ITEM_GACHA			= 5,	// アイテム召喚
			ROOM				= 6,	// 遊び方
			CLEAR_GET			= 7,	// クリア報酬
			INFORMATION			= 8,	// お知らせ
			ANGEL_BOOK			= 9,	// 天使図鑑
			OTHER				= 10,	// その他
			PURCHAES			= 11,	// 購入
		};
	}

	/// <summary>
	/// UI部品の定義
	/// </summary>
	public static class UIParts
	{
		public static class BottomMenu
		{
			/// <summary>
			/// STILL..CDMUSIC are the keys of CollectionTab.tab (SceneCollectionBase's tab ids 8..11).
			/// COLLECTION is the menu save key of the collection badge, which SceneMenuTop reads as ANGEL_BOOK.
			/// </summary>
			public enum Tab
			{
				STILL		= 8,	// スチル
				FILM		= 9,	// アニメ劇場版
				VOICE		= 10,	// ボイス
				CDMUSIC		= 11,	// CD
				COLLECTION	= (int)MenuSave.TYPE.ANGEL_BOOK,	// コレクション
			};
		}
	}
}
