using UnityEngine;
using System.Collections;

namespace Soomla.Store.Example {
  /// <summary>
  /// The Shop scene: starts the store with the store assets once, lists one ShopChipItem row for
  /// each good and currency pack that is sold for money, and tells the player when a purchase was
  /// not paid.
  /// </summary>
  public class ShopController : MonoBehaviour {

    public Transform contentParent;

    void Start() {
      if (!SoomlaStore.Initialized) {
        // The store assets are the IStoreAssets class beside this one.
        System.Type assets = System.Array.Find(GetType().Assembly.GetTypes(), t => typeof(IStoreAssets).IsAssignableFrom(t));
        SoomlaStore.Initialize((IStoreAssets)System.Activator.CreateInstance(assets));
      }
      StoreEvents.OnMarketPurchaseCancelled = OnMarketPurchaseCancelled;

      foreach (VirtualGood good in StoreInfo.Goods) {
        AddItem(good);
      }
      foreach (VirtualCurrencyPack pack in StoreInfo.CurrencyPacks) {
        AddItem(pack);
      }
    }

    private void AddItem(PurchasableVirtualItem item) {
      PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
      if (market == null) {
        return;
      }
      GameObject row = (GameObject)Instantiate(Resources.Load("Prefabs/ShopChipItem"));
      row.transform.SetParent(contentParent, false);
      row.GetComponent<ShopChipItem>().Init(item.ItemId, item.Name, "$" + market.Price.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    private void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
      switch (App.language) {
      case App.LANGUAGE_BAHASA:
        Toast.self.Show("Pembayaran " + item.Name + " tidak selesai");
        break;
      default:
        Toast.self.Show("Payment for " + item.Name + " was not completed");
        break;
      }
    }

    public void Back() {
      StartCoroutine(ChangeScene(App.SCENE_MENU));
    }

    IEnumerator ChangeScene(int index) {
      Loading.self.Open();
      yield return null;
      Application.LoadLevelAsync(index);
    }
  }
}
