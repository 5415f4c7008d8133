using System.Collections.Generic;
namespace Soomla.Store.Example
{
	/// <summary>
	/// This class defines our game's economy, which includes virtual goods, virtual currency packs, the
	/// virtual currency itself, etc.
	/// </summary>
	public class GoldenPokerAssets : IStoreAssets
	{
        /** Static final members **/
        // Virtual Goods // *Pokerchips are not editable anymore in market! */
        public const string GIFT_PACKAGE_PRODUCT_ID = "gift_package";
        /// <summary>
        /// Product ids must match those registered with the market. Each chips id carries half the
        /// amount its good is sold as, e.g. chips_400k is sold as 800K chips.
        /// </summary>
        public const string CHIPS_400K_PRODUCT_ID = "chips_400k";
		public const string CHIPS_3M_PRODUCT_ID = "chips_3m";
        public const string CHIPS_8M_PRODUCT_ID = "chips_8m";
        public const string CHIPS_20M_PRODUCT_ID = "chips_20m";
        public const string CHIPS_150M_PRODUCT_ID = "chips_150m";
		/// <summary>
		/// The value is "chips_351m" although the name says 350M. The matching good uses
		/// "chips_350m" as its item id, so only the market lookup uses this value.
		/// </summary>
		public const string CHIPS_350M_PRODUCT_ID = "chips_351m";

		/// <summary>
		/// Coin ids follow the same halving: coin_8 is sold as 16 coins and coin_330 as 660.
		/// </summary>
		public const string COIN_8_PRODUCT_ID = "coin_8";
        public const string COIN_30_PRODUCT_ID = "coin_30";
        public const string COIN_60_PRODUCT_ID = "coin_60";
        public const string COIN_150_PRODUCT_ID = "coin_150";
        public const string COIN_330_PRODUCT_ID = "coin_330";

		/// <summary>
		/// Packs credit and goods debit muffins through this id.
		/// </summary>
		public const string MUFFIN_CURRENCY_ITEM_ID = "currency_muffin";
		/// <summary>
		/// These three are Google Play's reserved test product ids. They return a fixed refunded,
		/// canceled or purchased result instead of a real sale.
		/// </summary>
		public const string TENMUFF_PACK_PRODUCT_ID = "android.test.refunded";
		public const string FIFTYMUFF_PACK_PRODUCT_ID = "android.test.canceled";
		public const string FOURHUNDMUFF_PACK_PRODUCT_ID = "android.test.purchased";
		public const string THOUSANDMUFF_PACK_PRODUCT_ID = "2500_pack";
		public const string MUFFINCAKE_ITEM_ID = "fruit_cake";
		public const string PAVLOVA_ITEM_ID = "pavlova";
		public const string CHOCLATECAKE_ITEM_ID = "chocolate_cake";
		public const string CREAMCUP_ITEM_ID = "cream_cup";
		public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";

		//currency
		public static VirtualCurrency MUFFIN_CURRENCY = new VirtualCurrency(
			"Muffins",			// name
			"",					// description
			MUFFIN_CURRENCY_ITEM_ID			// item id
			);
		//currency pack: 10_Muffins
		public static VirtualCurrencyPack TENMUFF_PACK = new VirtualCurrencyPack(
			"10 Muffins",						// name
			"Test refund of an item",			// description
			"muffins_10",						// item id
			10, 								// number of currencies in the pack
			MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this pack
			new PurchaseWithMarket(
                TENMUFF_PACK_PRODUCT_ID,	// item id
                0.99							// valid product
                )
			);
		//currency pack: 50_Muffins
		public static VirtualCurrencyPack FIFTYMUFF_PACK = new VirtualCurrencyPack(
			"50 Muffins",						// name
			"Test cancellation of an item",		// description
			"muffins_50",						// item id
			50, 								// number of currencies in the pack
			MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this pack
			new PurchaseWithMarket(
                FIFTYMUFF_PACK_PRODUCT_ID,	// item id
                1.99							// valid product
                )
			);
		//currency pack: 400_Muffins
		public static VirtualCurrencyPack FOURHUNDMUFF_PACK = new VirtualCurrencyPack(
			"400 Muffins",						// name
			"Test purchase of an item",			// description
			"muffins_400",						// item id
			400, 								// number of currencies in the pack
			MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this pack
			new PurchaseWithMarket(
                FOURHUNDMUFF_PACK_PRODUCT_ID,	// item id
                4.99							// valid product
                )
			);
		//currency pack: 1000_Muffins
		public static VirtualCurrencyPack THOUSANDMUFF_PACK = new VirtualCurrencyPack(
			"1000 Muffins",						// name
			"Test item unavailable",			// description
			"muffins_1000",						// item id
			1000, 								// number of currencies in the pack
			MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this pack
			new PurchaseWithMarket(
                THOUSANDMUFF_PACK_PRODUCT_ID,	// item id
                8.99							// valid product
                )
			);
		//Virtual Good: Fruit Cake
		public static VirtualGood MUFFINCAKE_GOOD = new SingleUseVG(
			"Fruit Cake",						// name
			"Customers buy a double portion on each purchase of this cake",	// description
			MUFFINCAKE_ITEM_ID,						// item id
			new PurchaseWithVirtualItem(
				MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this virtual good
				225									// the amount of currency needed to purchase this virtual good
				)
			);
		//Virtual Good: Pavlova
		public static VirtualGood PAVLOVA_GOOD = new SingleUseVG(
			"Pavlova",						// name
			"Gives customers a sugar rush and they call their friends",	// description
			PAVLOVA_ITEM_ID,						// item id
			new PurchaseWithVirtualItem(
				MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this virtual good
				175									// the amount of currency needed to purchase this virtual good
				)
			);
		//Virtual Good: Chocolate Cake
		public static VirtualGood CHOCLATECAKE_GOOD = new SingleUseVG(
			"Chocolate Cake",						// name
			"A classic cake to maximize customer satisfaction",	// description
			CHOCLATECAKE_ITEM_ID,						// item id
			new PurchaseWithVirtualItem(
				MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this virtual good
				250									// the amount of currency needed to purchase this virtual good
				)
			);
		//Virtual Good: Cream Cup
		public static VirtualGood CREAMCUP_GOOD = new SingleUseVG(
			"Cream Cup",						// name
			"Increase bakery reputation with this original pastry",	// description
			CREAMCUP_ITEM_ID,						// item id
			new PurchaseWithVirtualItem(
				MUFFIN_CURRENCY_ITEM_ID,			// the currency associated with this virtual good
				50									// the amount of currency needed to purchase this virtual good
				)
			);
		//category
		public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
			"General", new List<string>(new string[]{MUFFINCAKE_ITEM_ID, PAVLOVA_ITEM_ID, CHOCLATECAKE_ITEM_ID, CREAMCUP_ITEM_ID})
			);

		//game assets
		public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
			"No Ads", 							// name
			"No More Ads!",			            // description
			NO_ADS_LIFETIME_PRODUCT_ID,			// item id
			new PurchaseWithMarket(
                NO_ADS_LIFETIME_PRODUCT_ID,        // item id
                0.99								// valid product
                )
			);

        /// <summary>
        /// Single-use goods can be bought again and again, and each purchase adds to the balance.
        /// Here the item id and the market id are the same string.
        /// </summary>
        public static VirtualGood CHIPS_400KVG = new SingleUseVG(
            "Chips 800K",
            "Get additional 800K chips",
            CHIPS_400K_PRODUCT_ID,						// item id
            new PurchaseWithMarket(
                CHIPS_400K_PRODUCT_ID,        // item id
                0.99								// valid product
                )
            );

		/// <summary>
		/// 6M chips for 4.99 is about 1.2M per dollar, against about 0.8M for the 0.99 pack.
		/// </summary>
		public static VirtualGood CHIPS_3MVG = new SingleUseVG(
			"Chips 6M",
			"Get additional 6M chips",
			CHIPS_3M_PRODUCT_ID,						// item id
			new PurchaseWithMarket(
                CHIPS_3M_PRODUCT_ID,        // item id
				4.99							// valid product
				)
			);

        public static VirtualGood CHIPS_8MVG = new SingleUseVG(
            "Chips 16M",
            "Get additional 16M chips",
            CHIPS_8M_PRODUCT_ID,						// item id
            new PurchaseWithMarket(
                CHIPS_8M_PRODUCT_ID,        // item id
                9.99							// valid product
                )
            );

        public static VirtualGood CHIPS_20MVG = new SingleUseVG(
            "Chips 40M",
            "Get additional 40M chips",
            CHIPS_20M_PRODUCT_ID,						// item id
            new PurchaseWithMarket(
                CHIPS_20M_PRODUCT_ID,        // item id
                19.99							// valid product
                )
            );

        public static VirtualGood CHIPS_150MVG = new SingleUseVG(
            "Chips 300M",
            "Get additional 300M chips",
            CHIPS_150M_PRODUCT_ID,						// item id
            new PurchaseWithMarket(
                CHIPS_150M_PRODUCT_ID,        // item id
                99.99							// valid product
                )
            );

		/// <summary>
		/// Unlike the other chip goods, the item id and the market product id differ here.
		/// </summary>
		public static VirtualGood CHIPS_350MVG = new SingleUseVG(
			"Chips 700M",
			"Get additional 700M chips",
			"chips_350m",						// item id
			new PurchaseWithMarket(
                CHIPS_350M_PRODUCT_ID,        // item id
				199.99							// valid product
				)
			);

        public static VirtualGood COIN_8VG = new SingleUseVG(
            "Coin 16",
            "Get additional 16 coin",
            COIN_8_PRODUCT_ID,
            new PurchaseWithMarket(
                COIN_8_PRODUCT_ID,			// item id
                0.99							// valid product
                )
            );

        public static VirtualGood COIN_30VG = new SingleUseVG(
            "Coin 60",
            "Get additional 60 coin",
            COIN_30_PRODUCT_ID,
            new PurchaseWithMarket(
                COIN_30_PRODUCT_ID,			// item id
                3.99							// valid product
                )
            );

        public static VirtualGood COIN_60VG = new SingleUseVG(
            "Coin 120",
            "Get additional 120 coin",
            COIN_60_PRODUCT_ID,
            new PurchaseWithMarket(
                COIN_60_PRODUCT_ID,			// item id
                6.99							// valid product
                )
            );

        public static VirtualGood COIN_150VG = new SingleUseVG(
            "Coin 300",
            "Get additional 300 coin",
            COIN_150_PRODUCT_ID,
            new PurchaseWithMarket(
                COIN_150_PRODUCT_ID,			// item id
                14.99							// valid product
                )
            );

        public static VirtualGood COIN_330VG = new SingleUseVG(
            "Coin 660",
            "Get additional 660 coin",
            COIN_330_PRODUCT_ID,
            new PurchaseWithMarket(
                COIN_330_PRODUCT_ID,			// item id
                29.99							// valid product
                )
            );

		/// <summary>
		/// Priced the same as the largest chip pack.
		/// </summary>
		public static VirtualGood GIFT_PACKAGEVG = new SingleUseVG(
			"Gift Package",
			"Get many package item",
			GIFT_PACKAGE_PRODUCT_ID,						// item id
			new PurchaseWithMarket(
                GIFT_PACKAGE_PRODUCT_ID,        // item id
				199.99							// valid product
				)
			);

		/// <summary>
		/// Soomla reloads its stored catalogue when this number changes, so raise it after editing
		/// any asset in this class.
		/// </summary>
		public int GetVersion() {
            return 4;
        }
		
		public VirtualCurrency[] GetCurrencies(){
			return new VirtualCurrency[]{MUFFIN_CURRENCY};
		}
		
		/// <summary>
		/// Only what these getters return is registered with the store.
		/// </summary>
		public VirtualGood[] GetGoods(){
            return new VirtualGood[] { CHIPS_400KVG, CHIPS_3MVG, CHIPS_8MVG, CHIPS_20MVG, CHIPS_150MVG, CHIPS_350MVG, COIN_8VG, COIN_30VG, COIN_60VG, COIN_150VG, COIN_330VG, GIFT_PACKAGEVG }; 
		}
		
		/// <summary>
		/// Each pack credits MUFFIN_CURRENCY by its amount, e.g. FOURHUNDMUFF_PACK adds 400 muffins
		/// for 4.99.
		/// </summary>
		public VirtualCurrencyPack[] GetCurrencyPacks(){
			return new VirtualCurrencyPack[] {TENMUFF_PACK,FIFTYMUFF_PACK,FOURHUNDMUFF_PACK,THOUSANDMUFF_PACK};
		}
		
		public VirtualCategory[] GetCategories(){
			return new VirtualCategory[] {GENERAL_CATEGORY};
		}
	}
}
