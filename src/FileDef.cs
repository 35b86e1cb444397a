namespace NDataDef
{
	/// <summary>
	/// ファイル定義
	/// </summary>
	public static class FileDef
	{
		/// <summary>
		/// Story sale types (selltype); 0..3 are StoryInfo.StorySaleType Free, VoiceOn, VoiceOff, Upgrading.
		/// </summary>
		public enum SaleType
		{
			Tryal	= 4,	// 物語券
		};
	}
}
