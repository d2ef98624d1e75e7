// Stand-in for the Easy Mobile ads and in-app purchase library and UnityEngine.Purchasing. No ad is
// shown and no store is reached: a rewarded ad that is shown completes at once; banners and
// interstitials are only counted, and not even that while ads are removed; the store answers
// unpaid, so every purchase fails and nothing is owned. Only a test's own call to
// IAPManager.CompletePurchase completes one.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }
}

namespace EasyMobile
{
    public enum RewardedAdNetwork { UnityAds }

    public sealed class AdLocation
    {
        public static readonly AdLocation Default = new AdLocation();
    }

    public class IAPProduct
    {
        public string Name;
        public decimal Price;
    }

    public static class EM_Settings
    {
        public static class InAppPurchasing
        {
            // The game's products, in the order of the store labels.
            public static readonly IAPProduct[] Products =
            {
                new IAPProduct { Name = "100 000 Cash", Price = 0.99m },
                new IAPProduct { Name = "200 000 Cash", Price = 1.99m },
                new IAPProduct { Name = "300 000 Cash", Price = 2.99m },
                new IAPProduct { Name = "650 000 Cash", Price = 4.99m },
                new IAPProduct { Name = "Cash Doubler", Price = 2.99m },
                new IAPProduct { Name = "Remove Ads", Price = 1.99m },
            };
        }
    }

    public static class AdManager
    {
        const string RemovedKey = "EM_REMOVE_ADS";
        static bool rewardedLoaded = true;

        public static event Action<RewardedAdNetwork, AdLocation> RewardedAdCompleted;

        public static bool bannerShowing { get; private set; }
        public static int interstitialsShown { get; private set; }

        public static bool IsRewardedAdReady() => rewardedLoaded;
        public static void LoadRewardedAd() => rewardedLoaded = true;

        public static void ShowRewardedAd()
        {
            if (!rewardedLoaded) return;
            rewardedLoaded = false;
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.UnityAds, AdLocation.Default);
        }

        public static bool IsAdRemoved() => PlayerPrefs.GetInt(RemovedKey) == 1;

        public static void RemoveAds()
        {
            PlayerPrefs.SetInt(RemovedKey, 1);
            PlayerPrefs.Save();
            bannerShowing = false;
        }

        public static void ShowBannerAd() => bannerShowing = !IsAdRemoved();
        public static void HideBannerAd() => bannerShowing = false;

        public static void ShowInterstitialAd()
        {
            if (!IsAdRemoved()) interstitialsShown++;
        }
    }

    public static class IAPManager
    {
        public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed;

        static IAPProduct Product(string name) => Array.Find(EM_Settings.InAppPurchasing.Products, p => p.Name == name);

        public static bool IsInitialized() => true;
        public static bool IsProductOwned(string productName) => false;
        public static void Purchase(string productName) => PurchaseFailed?.Invoke(Product(productName));

        public static ProductMetadata GetProductLocalizedData(string productName) =>
            Product(productName) is IAPProduct p ? new ProductMetadata { isoCurrencyCode = "USD", localizedPrice = p.Price } : null;

        /// <summary>For tests only: the store's answer to a paid purchase.</summary>
        public static void CompletePurchase(string productName) => PurchaseCompleted?.Invoke(Product(productName));
    }
}
