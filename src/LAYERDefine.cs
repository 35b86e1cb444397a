/// <summary>
/// レイヤー定義
/// </summary>
public static class LAYERDefine
{
	public enum emLayerID : byte
	{
		First	= 8,
		UI		= 15,
		Dialog	= 16,
		Loading	= 30,
		MAX		= 31,

		/// <summary>
		/// Num is implicitly MAX + 1, so it equals 32.
		/// </summary>
		Num,
	};
}
