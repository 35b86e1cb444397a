// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): payment, the
// store's product lookups and item delivery. Every purchase answers unpaid; only a test's own call
// (HSPPayment.TestPaid) makes the store answer paid, and then the item waits for delivery. The
// store knows the products asked for by their IDs only: it holds no prices or HSP catalogue.
using System.Collections.Generic;

public class HSPPayment
{
	public interface HSPPurchaseCB
	{
		void OnPurchase(HSPResult result);
	}

	public interface HSPProductInfosCB
	{
		void onProductInfos(List<HSPPaymentProductInfo> productInfos, HSPResult result);
	}

	public interface HSPGoogleProductInfoCB
	{
		void onProductInfos(List<GoogleProductInfo> googleProductInfoList);
	}

	public interface HSPStoreProductInfoCB
	{
	}

	public delegate void HSPRedeemCB(HSPResult result);

	// Set only by a test's own call: the store then answers purchases paid. No start or setting
	// reaches it.
	public static bool TestPaid;

	public static void Purchase(string productId, HSPPurchaseCB cb)
	{
		Purchase(productId, 0, cb);
	}

	// A gift goes to the other member's deliveries, marked with the buyer.
	public static void Purchase(string productId, long giftMemberNo, HSPPurchaseCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnPurchase(HSPMember.NotLoggedIn());
				return;
			}
			if (string.IsNullOrEmpty(productId)) {
				cb.OnPurchase(HSPResult.Fail(HSPResultCode._HSP_ERROR_INVALID_PARAMETER, "No product."));
				return;
			}
			if (!TestPaid) {
				cb.OnPurchase(HSPResult.Fail(HSPResultCode._HSP_ERROR_PAYMENT_UNPAID, "The purchase was not paid."));
				return;
			}
			long me = HSPMember.Current.m_memberNo;
			if (giftMemberNo != 0) {
				HSPItemDelivery.Add(giftMemberNo, productId, me);
			} else {
				HSPItemDelivery.Add(me, productId, 0);
			}
			cb.OnPurchase(HSPResult.Success());
		});
	}

	public static void LoadProductInfos(HSPProductInfosCB cb)
	{
		HSPAnswer.Later(() => {
			HSPResult result = HSPMember.IsLoggedIn ? HSPResult.Success() : HSPMember.NotLoggedIn();
			cb.onProductInfos(new List<HSPPaymentProductInfo>(), result);
		});
	}

	// One entry for each product ID asked; an empty ID names no product.
	public static void LoadGoogleIabProductInfos(List<string> productIds, HSPGoogleProductInfoCB cb)
	{
		HSPAnswer.Later(() => {
			List<GoogleProductInfo> infos = new List<GoogleProductInfo>();
			foreach (string productId in productIds) {
				if (!string.IsNullOrEmpty(productId)) {
					infos.Add(new GoogleProductInfo { mProductId = productId, mTitle = productId, mType = "inapp" });
				}
			}
			cb.onProductInfos(infos);
		});
	}

	// The stand-in holds no promotion codes.
	public static void Redeem(List<string> productIds, HSPRedeemCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb(HSPMember.NotLoggedIn());
				return;
			}
			cb(HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "No promotion for these products."));
		});
	}
}

public class GoogleProductInfo
{
	public string	mProductId;
	public string	mTitle;
	public string	mDescription;
	public string	mPrice;
	public string	mCurrencyCode;
	public string	mType;
	public long		mPriceAmountMicro;
}

public class StoreProductInfo
{
	public string	mProductIdentifier;
	public string	mlocalizedTitle;
	public string	mlocalizedDescription;
	public string	mPrice;
	public string	mCurrencyCode;
	public string	mPriceLocale;
}

public class HSPPaymentItemInfo
{
	string	m_itemId;
	string	m_name;
	string	m_information;
	string	m_description;
	string	m_provideType;
	int		m_quantity;
	string	m_useType;

	public string GetItemID() { return m_itemId; }
	public string GetItemName() { return m_name; }
	public string GetItemInfomation() { return m_information; }
	public string GetItemDescription() { return m_description; }
	public string GetItemProvideType() { return m_provideType; }
	public int GetItemQuantity() { return m_quantity; }
	public string GetItemUseType() { return m_useType; }
}

public class HSPPaymentProductInfo
{
	string	m_productId;
	string	m_name;
	string	m_information;
	string	m_description;
	double	m_price;
	string	m_currency;
	string	m_validStart;
	string	m_validEnd;
	List<HSPPaymentItemInfo> m_items = new List<HSPPaymentItemInfo>();

	public string GetProductID() { return m_productId; }
	public string GetProductName() { return m_name; }
	public string GetProductInformation() { return m_information; }
	public string GetProductDescription() { return m_description; }
	public double GetPrice() { return m_price; }
	public string GetCurrency() { return m_currency; }
	public string GetValidStartDate() { return m_validStart; }
	public string GetValidEndDate() { return m_validEnd; }
	public List<HSPPaymentItemInfo> GetItemInfoList() { return m_items; }

	public void Dispose()
	{
	}
}

public class HSPItemDelivery
{
	public interface HSPRequestItemDeliveryCB
	{
		void OnRequestItemDelivery(HSPResult result, long transactionId, List<HSPItemInfo> itemInfoList, string receipt);
	}

	public class HSPItemInfo
	{
		internal long	m_memberNo;
		internal string	m_itemId;
		internal long	m_seq;
		internal long	m_sentMemberNo;

		public string GetItemId() { return m_itemId; }
		public long GetItemSequence() { return m_seq; }
		public int GetQuantity() { return 1; }
		public long GetSentMemberNo() { return m_sentMemberNo; }
		public string GetStoreId() { return HSPConfiguration.MarketCode.ToString(); }
	}

	static List<HSPItemInfo>	m_pending = new List<HSPItemInfo>();
	static long		m_lastSeq;
	static long		m_lastTransactionId;

	internal static void Add(long memberNo, string itemId, long sentMemberNo)
	{
		m_pending.Add(new HSPItemInfo { m_memberNo = memberNo, m_itemId = itemId, m_seq = ++m_lastSeq, m_sentMemberNo = sentMemberNo });
	}

	// The member's items waiting for delivery, under a new transaction (0 when there are none).
	public static void RequestItemDelivery(HSPRequestItemDeliveryCB cb)
	{
		HSPAnswer.Later(() => {
			List<HSPItemInfo> items = new List<HSPItemInfo>();
			if (!HSPMember.IsLoggedIn) {
				cb.OnRequestItemDelivery(HSPMember.NotLoggedIn(), 0, items, null);
				return;
			}
			items = m_pending.FindAll(i => i.m_memberNo == HSPMember.Current.m_memberNo);
			long transactionId = items.Count > 0 ? ++m_lastTransactionId : 0;
			string receipt = string.Join(",", items.ConvertAll(i => i.m_itemId + ":" + i.m_seq).ToArray());
			cb.OnRequestItemDelivery(HSPResult.Success(), transactionId, items, receipt);
		});
	}

	// The items given to the game leave the member's deliveries.
	public static void FinishItemDelivery(long transactionId, List<long> itemSeqs)
	{
		if (transactionId != m_lastTransactionId || !HSPMember.IsLoggedIn) {
			return;
		}
		m_pending.RemoveAll(i => i.m_memberNo == HSPMember.Current.m_memberNo && itemSeqs.Contains(i.m_seq));
	}
}
