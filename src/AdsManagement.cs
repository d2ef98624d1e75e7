using UnityEngine;
using EasyMobile;

/// <summary>
/// The one ads helper of the menus and the game; it lives from the main menu on through every scene.
/// </summary>
public class AdsManagement : MonoBehaviour
{
    public static AdsManagement Instance;

    void Awake()
    {
        // A copy made when the main menu loads again removes itself.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowHideBanner(bool _show)
    {
        if (_show)
            AdManager.ShowBannerAd();
        else
            AdManager.HideBannerAd();
    }

    public void ShowInterstitial()
    {
        AdManager.ShowInterstitialAd();
    }
}
