/*
 * Shop entry: Init fills the name and price labels and loads a sprite named after the item, and
 * Buy plays the main camera's sound and then purchases the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Soomla.Store.Example {
  public class ShopChipItem : MonoBehaviour {

    private string id;
    public Text name;
    public Text price;
    public Image image;
    public string imageUrl;

    /// <summary>
    /// Init must run before Buy, because Buy uses the id stored here.
    /// </summary>
    public void Init(string idInput, string nameInput, string priceInput) {
      id = idInput;
      name.text = nameInput;
      price.text = priceInput;

      StartCoroutine(DoLoadImage(nameInput));
    }

    public void SetPrice(string priceInput) {
      // Unlike Init, this adds a dollar sign before the price.
      price.text = "$" + priceInput;
    }

    public void Buy() {
      Camera.main.GetComponent<AudioSource>().Play();
      StoreInventory.BuyItem(id);
    }

    private IEnumerator DoLoadImage(string imageName) {
      try {
        var sprite = App.GetSprite("Textures/Shop/" + imageName);

        // If no sprite is found, the image keeps its current sprite.
        if (sprite != null) {
          image.overrideSprite = sprite;
        }
      }
      catch (UnityException e) {
        Debug.Log(e.ToString());
      }

      // The sprite loads synchronously above; this yield only makes the method a coroutine.
      yield return null;
    }
  }
}
