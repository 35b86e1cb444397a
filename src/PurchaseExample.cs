using UnityEngine;
using System.Collections.Generic;

public class PurchaseExample : MonoBehaviour
{
    private static System.Action<HSPResult> s;
	private Vector2 scrollPosition = Vector2.zero;

	private static string textString = string.Empty;
	private string purchaseProductId = string.Empty;
	private string purchaseForGiftProductId = string.Empty;
	private string memberNoForGift = string.Empty;
	private string storeProductId = "hsp.banana.10";
	private string googlePromoProductId = string.Empty;
	private string deliveryTxId = string.Empty;
	private string itemSeq1 = string.Empty;
	private string itemSeq2 = string.Empty;

	void Awake() {
		enabled = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
	}

	void OnGUI()
	{
		HSPGUI.PresetGUI();
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}	
		
		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
		
		GUILayout.Space(10);

		// ## Purchase
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref purchaseProductId);
		if (HSPGUI.Button("Purchase") && ! string.IsNullOrEmpty(purchaseProductId))
		{
			HSPPayment.Purchase(purchaseProductId, new CallbackPurchase());
		}
		GUILayout.EndVertical();

		// ## Purchase for gift to other member No.
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref purchaseForGiftProductId);
		HSPGUI.LabelAndTextField("Member No", ref memberNoForGift);
		if (HSPGUI.Button("Purchase\n for Gift") && ! string.IsNullOrEmpty(purchaseForGiftProductId) && ! string.IsNullOrEmpty(memberNoForGift))
		{
			HSPPayment.Purchase(
				purchaseForGiftProductId,
				System.Convert.ToInt64(memberNoForGift),
				new CallbackPurchase()
			);
		}
		GUILayout.EndVertical();

		// ## Load product info
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Request\n product info"))
		{
			HSPPayment.LoadProductInfos(new CallbackReqProductInfo());
		}
		GUILayout.EndVertical();

		// ## Load Google(Apple) product info
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref storeProductId);
		#if UNITY_ANDROID
		if (HSPGUI.Button("Request Google\n product info"))
		#elif UNITY_IPHONE || UNITY_IOS
		if (HSPGUI.Button("Request Apple\n product info"))
		#endif
		{
			List<string> productIds1 = new List<string>();
			if (!string.IsNullOrEmpty(storeProductId))
			{
				productIds1.Add(storeProductId);
			}
			if (productIds1.Count > 0)
			{
				#if UNITY_ANDROID
				HSPPayment.LoadGoogleIabProductInfos(productIds1, new CallbackGoogleProductInfo());
				#elif UNITY_IPHONE || UNITY_IOS
				HSPPayment.LoadStoreProductInfos(productIds1, new CallbackAppleProductInfo());
				#endif
			}
		}
		GUILayout.EndVertical();

		// ## Redeem with Google Promotion
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref googlePromoProductId);
		if (HSPGUI.Button("Redeem with\n Google Promotion"))
		{
			List<string> productIds2 = new List<string>();
			if (!string.IsNullOrEmpty(googlePromoProductId))
			{
				productIds2.Add(googlePromoProductId);
			}
			if (productIds2.Count > 0)
			{
				HSPPayment.Redeem(productIds2, (result) => {
					textString = HSPExampleUtil.GetDisplayHSPResult(result);
				});
			}
		}
		GUILayout.EndVertical();

		// ## Request item deliver
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Request\n item delivery"))
		{
			HSPItemDelivery.RequestItemDelivery(new CallbackReqItemDelivery());
		}
		GUILayout.EndVertical();

		// ## Finish item deliver
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Transaction ID", ref deliveryTxId);
		HSPGUI.LabelAndTextField("Item Seq 1", ref itemSeq1);
		HSPGUI.LabelAndTextField("Item Seq 2", ref itemSeq2);
		if (HSPGUI.Button("Finish\n item delivery") && ! string.IsNullOrEmpty(deliveryTxId))
		{
			List<long> itemSeqsForLong = new List<long>();
			if (!string.IsNullOrEmpty(itemSeq1))
			{
				itemSeqsForLong.Add(System.Convert.ToInt64(itemSeq1));
			}
			if (!string.IsNullOrEmpty(itemSeq2))
			{
				itemSeqsForLong.Add(System.Convert.ToInt64(itemSeq2));
			}
			if (itemSeqsForLong.Count > 0)
			{
				HSPItemDelivery.FinishItemDelivery(System.Convert.ToInt64(deliveryTxId), itemSeqsForLong);
			}
		}
		GUILayout.EndVertical();

		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		Rect rightGUIRect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
		GUI.TextArea(rightGUIRect, textString);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		HSPGUI.RestoreGUI();
	}

	public class CallbackPurchase : HSPPayment.HSPPurchaseCB
	{
		public void OnPurchase(HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	public class CallbackReqProductInfo : HSPPayment.HSPProductInfosCB
	{
		public void onProductInfos(List<HSPPaymentProductInfo> productInfos, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", productInfos.Count);
				foreach (HSPPaymentProductInfo info in productInfos)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("ID", info.GetProductID());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Name", info.GetProductName());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Info", info.GetProductInformation());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Description", info.GetProductDescription());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Price", info.GetPrice());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Currency", info.GetCurrency());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Valid date", string.Format("{0} ~ {1}", info.GetValidStartDate(), info.GetValidEndDate()));
					foreach (HSPPaymentItemInfo itemInfo in info.GetItemInfoList())
					{
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item ID", itemInfo.GetItemID(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item name", itemInfo.GetItemName(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item info", itemInfo.GetItemInfomation(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item desc", itemInfo.GetItemDescription(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Provide type", itemInfo.GetItemProvideType(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item quantity", itemInfo.GetItemQuantity(), true);
						textString += HSPExampleUtil.GetDisplayCallbackResult("Item use type", itemInfo.GetItemUseType(), true);
					}
					textString += "\n";
					info.Dispose();
				}
			}
		}
	}

	public class CallbackGoogleProductInfo : HSPPayment.HSPGoogleProductInfoCB
	{
		public void onProductInfos(List<GoogleProductInfo> googleProductInfoList)
		{
			textString = HSPExampleUtil.GetDisplayCallbackResult("Product count", googleProductInfoList.Count);
			foreach (GoogleProductInfo info in googleProductInfoList)
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Product ID", info.mProductId);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Title", info.mTitle);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Desc.", info.mDescription);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Price", info.mPrice + info.mCurrencyCode);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Type", info.mType);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Price amount(micro)", info.mPriceAmountMicro);
				textString += "\n";
			}
		}
	}

	public class CallbackAppleProductInfo : HSPPayment.HSPStoreProductInfoCB
	{
		public void onProductInfos(List<StoreProductInfo> storeProductInfoList)
		{
			textString = HSPExampleUtil.GetDisplayCallbackResult("Product count", storeProductInfoList.Count);
			foreach (StoreProductInfo info in storeProductInfoList)
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Product ID", info.mProductIdentifier);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Title", info.mlocalizedTitle);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Desc.", info.mlocalizedDescription);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Price", info.mPrice + info.mCurrencyCode);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Price locale", info.mPriceLocale);
				textString += "\n";
			}
		}
	}

	public class CallbackReqItemDelivery : HSPItemDelivery.HSPRequestItemDeliveryCB
	{
		public void OnRequestItemDelivery(HSPResult result, long transactionId, List<HSPItemDelivery.HSPItemInfo> itemInfoList, string receipt)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Delivery transaction ID", transactionId);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", itemInfoList.Count);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Receipt", receipt);
				foreach (HSPItemDelivery.HSPItemInfo itemInfo in itemInfoList)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Item ID", itemInfo.GetItemId());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Item Seq", itemInfo.GetItemSequence());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Quantity", itemInfo.GetQuantity());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Sent member No", itemInfo.GetSentMemberNo());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Store ID", itemInfo.GetStoreId());
					textString += "\n";
				}
			}
		}
	}
}
