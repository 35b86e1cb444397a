//==============================================================================
// アイテム課金の定義
public static class NAKPDefine
{
	/// <summary>
	/// Google Play のライセンスキー。本物の鍵は置かない（HspSampleBehaviourScript と同じ仮の文字列）。
	/// </summary>
	public const string AndroidLicenseKey = "Input the LicneseKey";
}
