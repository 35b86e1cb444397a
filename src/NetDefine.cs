/// <summary>
/// 通信の定数
/// </summary>
public static class BaseRequest
{
	/// <summary>
	/// UserInfoInterface.Command(int) numbers.
	/// </summary>
	public static class emCommand
	{
		// キャンペーン後の取り直し(kind=0 全て)
		public const int CampaignInfo = 0;
	}
}

public static class ProductData
{
	/// <summary>
	/// ProductInterface.Command(int) numbers.
	/// </summary>
	public static class emCmd
	{
		public const int COMMON = 0;
	}
}

/// <summary>
/// DataBase.ErrorCode() values.
/// </summary>
public static class eComErrorCode
{
	public const int NONE		= 0;	// 正常(retcode 0)
	public const int FAILURE	= -1;	// 通信失敗(ErrorFlag)
}
