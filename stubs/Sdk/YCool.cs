// Stand-in for the YCool channel SDK (ads and billing): ads load and show at once, billing answers unpaid; written from this project's callers (YcoolSDKManager).
using System;

namespace YCoolSDK.ChannelSDK.Common
{
    public class PurchaseResultEventArgs : EventArgs
    {
        public string Message;

        public PurchaseResultEventArgs(string message)
        {
            Message = message;
        }
    }

    public class ProductInfo
    {
        public string Price;
    }

    public class ChannelClient
    {
        public event EventHandler<PurchaseResultEventArgs> OnInitializeFailed;
        public event EventHandler<PurchaseResultEventArgs> OnPurchaseSuccess;
        public event EventHandler<PurchaseResultEventArgs> OnPurchaseFailed;
        public event EventHandler<PurchaseResultEventArgs> OnResumePurchase;

        // Billing answers unpaid: the store starts, and no purchase is ever made.
        public void InitStoreClient()
        {
        }

        public int ExitCount { get; private set; }

        public void OnExit()
        {
            ExitCount++;
        }
    }
}

namespace YCoolSDK.ChannelAds.Common
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;

        public AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }
    }

    // An ad node loads as soon as it is created; showing it opens, rewards and closes it at once.
    // Node ids are plain numbers, so every node counts as rewarded (only rewarded nodes listen).
    public class ChannelAdsClient
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdRewarded;

        public bool IsLoaded { get; private set; }
        public int ShowCount { get; private set; }

        public void CreateChannelAds(string nodeId)
        {
            IsLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void ShowChannelAds()
        {
            if (!IsLoaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("ad not loaded"));
                return;
            }
            ShowCount++;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace YCoolSDK.Channel
{
    public static class Utils
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}

namespace YcoolPortalSDK
{
    internal static class NamespacePlaceholder
    {
    }
}
