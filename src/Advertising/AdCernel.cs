/*
 * Static entry point for ad calls. Setup and banner display do nothing, and the show and most
 * readiness checks return false, so callers always see no ad. Only reward-video readiness and
 * hiding reach the Appodeal SDK.
 */
using System;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.Purchasing;

namespace Advertising
{
    public class AdCernel
    {
        public static bool IsBanner = true;
        public static event Action<AdType> AdShow;
        public static void InitAd(string key)
        {
        }
        
        public static void ShowBanner()
        {
        }
        

        /// <summary>
        /// Returns false without calling callback, so callers must not wait on it.
        /// </summary>
        public static bool ShowRewardVideoWithCallback(Action callback = null)
        {
            return false;
        }

        public static bool ShowInterstitialWithCallback(Action callback = null)
        {
            return false;
        }

        public static bool IsLoadedInterstitial()
        {
            return false;
        }
        
        public static bool IsLoadedRewardVideo()
        {
            return Appodeal.isLoaded(128);
        }
        
        public static bool IsLoadedRewardedVideoOrInterstitial()
        {
            return false;
        }
        
        public static void HideAd()
        {
            Appodeal.hide(8);
        }
    }
}
