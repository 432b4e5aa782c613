using UnityEngine;

/// <summary>
/// Singleton kept across scenes that buys the in-app products through the store.
/// </summary>
public class Purchaser : MonoBehaviour
{
    public static Purchaser instance;

    public const string NoAdsProductID = "no_ads";

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Ads are turned off and the server told only once the store reports the product paid.
    /// </summary>
    public void buyNoAds()
    {
        Store.StoreService.BuyProduct(NoAdsProductID, (bool paid) =>
        {
            if (paid)
            {
                AdSystem.instance.noAdsPurchased();
                Api.instance.sendInAppPurchase(NoAdsProductID);
            }
        });
    }
}
