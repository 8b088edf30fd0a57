// Stand-in for the Unibill plug-in (the app store): it answers unpaid. Initialise succeeds on the
// next frame; every product asked for is a consumable the store knows, without a price; a purchase
// ends cancelled on the next frame, and nothing is paid. Only a test's own call can make one pay:
// Unibiller.PayNextPurchaseForTest(receipt) makes the next purchase complete with that receipt.
// Nothing in run/ or src/ calls it. The game-server stand-in credits only the receipts issued so.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PurchaseType
{
	Consumable
}

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public class PurchasableItem
{
	internal PurchasableItem(string id)
	{
		Id = id;
		LocalId = id;
		name = id;
	}

	public string Id { get; private set; }
	public string LocalId { get; private set; }
	public string name { get; private set; }
	public PurchaseType PurchaseType { get { return PurchaseType.Consumable; } }
	public string localizedPriceString { get { return ""; } }
	public decimal priceInLocalCurrency { get { return 0m; } }
	public string isoCurrencySymbol { get { return ""; } }
	/// <summary>The receipt of the last purchase that was paid; empty while none was.</summary>
	public string receipt { get; internal set; } = "";
}

public static class Unibiller
{
	static readonly Dictionary<string, PurchasableItem> s_Items = new Dictionary<string, PurchasableItem>();
	static string s_PaidReceipt;
	/// <summary>The receipts of the purchases that were paid; the server stand-in accepts no other (kept while the process runs).</summary>
	static readonly HashSet<string> s_Issued = new HashSet<string>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;

	public static bool Initialised { get; private set; }

	static Unibiller()
	{
		EngineHost.ApplicationEnded += () =>
		{
			onBillerReady = null;
			onPurchaseComplete = null;
			onPurchaseCancelled = null;
			Initialised = false;
			s_PaidReceipt = null;
			s_Items.Clear();
		};
	}

	public static void Initialise(IList<PurchasableItem> runtimeProducts = null)
	{
		EngineHost.Later(0f, () =>
		{
			Initialised = true;
			onBillerReady?.Invoke(UnibillState.SUCCESS);
		});
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		if (!s_Items.TryGetValue(id, out PurchasableItem item))
		{
			item = new PurchasableItem(id);
			s_Items[id] = item;
		}
		return item;
	}

	/// <summary>The store's answer comes on the next frame: cancelled, unless a test has paid this purchase.</summary>
	public static void initiatePurchase(PurchasableItem item)
	{
		string receipt = s_PaidReceipt;
		s_PaidReceipt = null;
		EngineHost.Later(0f, () =>
		{
			if (receipt == null)
			{
				onPurchaseCancelled?.Invoke(item);
				return;
			}
			lock (s_Issued)
			{
				s_Issued.Add(receipt);
			}
			item.receipt = receipt;
			onPurchaseComplete?.Invoke(item);
		});
	}

	/// <summary>Whether the store issued the receipt for a paid purchase.</summary>
	internal static bool Issued(string receipt)
	{
		lock (s_Issued)
		{
			return s_Issued.Contains(receipt);
		}
	}

	/// <summary>For tests only: the next purchase is paid and completes with this receipt.</summary>
	public static void PayNextPurchaseForTest(string receipt)
	{
		s_PaidReceipt = receipt;
	}
}
