// Stand-in for the Google Play billing plugin's GoogleIAB: billing is there, but nothing can be paid on this
// machine, so every purchase answers unpaid and nothing is owned. Answers come through GoogleIABManager's
// events on the next frame, as the store's answers come later on a phone. Only a test's own call to
// TestAnswerPaid(true) makes the next purchase answer paid; no start or setting calls it.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>支払えなかったときの応答コード。</summary>
	public const int UnpaidResponse = 3;

	private static bool answerPaid;
	private static int orderCount;
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	/// <summary>テスト専用: 次の購入を支払い済みとして答える。</summary>
	public static void TestAnswerPaid(bool paid)
	{
		answerPaid = paid;
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.Answer(() =>
		{
			if (GoogleIABManager.billingSupportedEvent != null)
			{
				GoogleIABManager.billingSupportedEvent();
			}
		});
	}

	public static void unbindService()
	{
	}

	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	/// <summary>持っている購入と、問い合わせた商品の情報を答える。</summary>
	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			infos.Add(new GoogleSkuInfo { productId = sku });
			GooglePurchase purchase = Owned(sku);
			if (purchase != null)
			{
				purchases.Add(purchase);
			}
		}
		GoogleIABManager.Answer(() =>
		{
			if (GoogleIABManager.queryInventorySucceededEvent != null)
			{
				GoogleIABManager.queryInventorySucceededEvent(purchases, infos);
			}
		});
	}

	public static void purchaseProduct(string sku)
	{
		if (!answerPaid)
		{
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.purchaseFailedEvent != null)
				{
					GoogleIABManager.purchaseFailedEvent("Purchase not paid: " + sku + " (no store to pay through)", UnpaidResponse);
				}
			});
			return;
		}
		answerPaid = false;
		orderCount++;
		GooglePurchase purchase = new GooglePurchase
		{
			productId = sku,
			originalJson = "{\"orderId\":\"test-order-" + orderCount + "\",\"productId\":\"" + sku + "\"}",
			signature = string.Empty,
		};
		owned.Add(purchase);
		GoogleIABManager.Answer(() =>
		{
			if (GoogleIABManager.purchaseSucceededEvent != null)
			{
				GoogleIABManager.purchaseSucceededEvent(purchase);
			}
		});
	}

	/// <summary>持っている購入を消費する。持っていなければ失敗を答える。</summary>
	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = Owned(sku);
		if (purchase != null)
		{
			owned.Remove(purchase);
		}
		GoogleIABManager.Answer(() =>
		{
			if (purchase == null)
			{
				if (GoogleIABManager.consumePurchaseFailedEvent != null)
				{
					GoogleIABManager.consumePurchaseFailedEvent("Consume failed: " + sku + " is not owned");
				}
			}
			else if (GoogleIABManager.consumePurchaseSucceededEvent != null)
			{
				GoogleIABManager.consumePurchaseSucceededEvent(purchase);
			}
		});
	}

	private static GooglePurchase Owned(string sku)
	{
		foreach (GooglePurchase purchase in owned)
		{
			if (purchase.productId == sku)
			{
				return purchase;
			}
		}
		return null;
	}
}
