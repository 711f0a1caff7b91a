using UnityEngine;

public enum EIAPProducts
{
  NoAds
}

public class SaveDataScript : MonoBehaviour
{
  public static SaveDataScript instance
  {
    get;
    private set;
  }

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;
  }

  public bool GetIAPPurchaseItem(EIAPProducts item)
  {
    // A purchase is saved under the item's name; nothing saved means not bought.
    return PlayerPrefs.GetInt(item.ToString(), 0) == 1;
  }
}
