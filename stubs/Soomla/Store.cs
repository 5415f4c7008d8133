// Stand-in for the Soomla store, a billing service that is not rebuilt: SoomlaStore.Initialize
// registers the store assets and StoreInfo lists them. Nothing can be paid here, so
// StoreInventory.BuyItem of an item sold for money answers through StoreEvents that the purchase
// was cancelled, and nothing is credited.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public double Price;
		/// <summary>
		/// Only the price is kept; the product id here, and the amounts, target ids and category
		/// lists below, are dropped, while Soomla keeps them.
		/// </summary>
		public PurchaseWithMarket(string productId, double price) { Price = price; }
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public PurchaseWithVirtualItem(string targetItemId, int amount) { }
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory
	{
		public string Name;
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; }
	}

	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Goods = storeAssets.GetGoods().ToList();
			StoreInfo.CurrencyPacks = storeAssets.GetCurrencyPacks().ToList();
			Initialized = true;
		}
	}

	public static class StoreInfo
	{
		public static List<VirtualGood> Goods = new List<VirtualGood>();
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
	}

	public static class StoreInventory
	{
		// The market is never reached, so every purchase for money ends unpaid.
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.Goods.Cast<PurchasableVirtualItem>().Concat(StoreInfo.CurrencyPacks).FirstOrDefault(i => i.ItemId == itemId);
			// Items priced in a virtual item also get the cancelled event and no balance changes,
			// where Soomla pays them from the currency balance.
			if (item == null) throw new ArgumentException("unknown item " + itemId);
			StoreEvents.OnMarketPurchaseCancelled(item);
		}
	}
}
