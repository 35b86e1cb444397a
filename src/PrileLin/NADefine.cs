namespace PrileLin
{
	/// <summary>
	/// 表示定義
	/// </summary>
	public static class NADefine
	{
		/// <summary>
		/// Z positions (larger is nearer the camera).
		/// </summary>
		public enum Depth
		{
			DIALOG		= 5,	// ダイアログの親(SettingDialogと同じ)
			DIALOG_OBJ	= 5,	// ダイアログ内の文字(親からの位置、NATextMeshの初期値)
		};
	}

	/// <summary>
	/// 定数
	/// </summary>
	public static class NAConstant
	{
		/// <summary>
		/// Passed to SceneGachaResult as its gacha type (1 voice, 2 minicolle).
		/// </summary>
		public enum GACHA_RESULT_CHARACTERRYOKO_TEXT_TYPE
		{
			REALLY_GET_FIRST	= 1,	// ボイスガチャ結果へ戻る
		};
	}
}
