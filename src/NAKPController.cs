using System.Collections.Generic;

/// <summary>
/// アイテム課金。ストア（HSPPayment）へ要求だけして、結果は毎フレーム GetXXXState で見る。
/// 購入できるのは購入可能確認で答えのあった商品だけ。
/// </summary>
public static class NAKPController
{
	public enum emValidationState
	{
		None,		// 未要求
		Wait,		// 答え待ち
		Success,
		Failure,
	}

	public enum emPurchaseState
	{
		None,		// 未要求
		Wait,		// 答え待ち
		Success,
		Failure,
		Cancel,
		deferred,	// 親の承認待ち
		duplicated,	// 承認申請済み
	}

	static emValidationState	m_validationState	= emValidationState.None;
	static emPurchaseState		m_purchaseState		= emPurchaseState.None;
	static List<string>	m_validProducts = new List<string>();

	// 課金の初期化
	public static void Initialize(string licenseKey)
	{
		m_validProducts.Clear();
		m_validationState = emValidationState.None;
		m_purchaseState = emPurchaseState.None;
	}

	/// <summary>
	/// Asks the store for the products; Success when it answers for every one of them.
	/// </summary>
	public static void RequestProductValidation(string[] productIDs)
	{
		m_validProducts.Clear();
		if (productIDs == null || productIDs.Length == 0) {
			m_validationState = emValidationState.Failure;
			return;
		}
		m_validationState = emValidationState.Wait;
		HSPPayment.LoadGoogleIabProductInfos(new List<string>(productIDs), new ValidationCB(productIDs));
	}

	public static emValidationState GetValidationState()
	{
		return m_validationState;
	}

	class ValidationCB : HSPPayment.HSPGoogleProductInfoCB
	{
		string[]	m_asked;

		public ValidationCB(string[] asked)
		{
			m_asked = asked;
		}

		public void onProductInfos(List<GoogleProductInfo> googleProductInfoList)
		{
			foreach (GoogleProductInfo info in googleProductInfoList) {
				m_validProducts.Add(info.mProductId);
			}
			m_validationState = emValidationState.Success;
			foreach (string id in m_asked) {
				if (!m_validProducts.Contains(id)) {
					m_validationState = emValidationState.Failure;
				}
			}
		}
	}

	/// <summary>
	/// Buys one product for the member signed in; the extra string goes with the purchase unused.
	/// </summary>
	public static void ProductPurchase(string productID, string memberNo, string extra)
	{
		if (string.IsNullOrEmpty(memberNo) || !m_validProducts.Contains(productID)) {
			m_purchaseState = emPurchaseState.Failure;
			return;
		}
		m_purchaseState = emPurchaseState.Wait;
		HSPPayment.Purchase(productID, new PurchaseCB());
	}

	public static emPurchaseState GetPurchaseState()
	{
		return m_purchaseState;
	}

	class PurchaseCB : HSPPayment.HSPPurchaseCB
	{
		public void OnPurchase(HSPResult result)
		{
			m_purchaseState = result.IsSuccess() ? emPurchaseState.Success : emPurchaseState.Failure;
		}
	}
}
