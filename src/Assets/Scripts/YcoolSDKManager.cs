/*
 * A Unity component that survives scene loads and sets up the channel store client and a set of ad
 * clients, each bound to a numbered ad node. Start records the instance, creates and initialises
 * the store client, and hooks its purchase events. It then starts a coroutine that requests each
 * ad node two seconds apart. Every Request method replaces its field with a new ChannelAdsClient,
 * attaches logging handlers and loads the node; some of them schedule themselves again through
 * Invoke after a close or a failed load. The free-coins rewarded video passes its reward to a
 * one-shot callback that WatchFreeCoins stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YCoolSDK.ChannelAds.Common;
using YCoolSDK.ChannelSDK.Common;

public class YcoolSDKManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it stays null until this component's Start has run;
    /// a second instance would overwrite it.
    /// </summary>
    public static YcoolSDKManager _instance;

    public ChannelClient channelClient;

    public ProductInfo[] productInfos;

    public ChannelAdsClient shopFreeCoinsRewardVideo;
    
    public ChannelAdsClient banner;

    /// <summary>
    /// One-shot success handler: WatchFreeCoins sets it, and RewardVideoCallback runs and then
    /// clears it.
    /// </summary>
    public Action rewardVideoWatchSuccessCallback;

    public ChannelAdsClient completeMissionVideo;
    public ChannelAdsClient oneInterstitial;
    public ChannelAdsClient twoInterstitial;
    public ChannelAdsClient fourInterstital;
    public ChannelAdsClient fiveInterstitial;
    public ChannelAdsClient sixInterstitial;
    
    //----------------------------------充值----------------------------

    public Dictionary<string, string> priceDictionary = new Dictionary<string, string>();

    /// <summary>
    /// Forwards the event message to PaySuccess as the product ID.
    /// </summary>
    void OnPurchaseSuccess(object sender, PurchaseResultEventArgs args)
    {
        YCoolSDK.Channel.Utils.Log("购买商品成功：" + args.Message);
        PaySuccess(args.Message);
    }

    /// <summary>
    /// Handles the OnResumePurchase event by passing its message on to CheckPaySuccess as a product
    /// ID.
    /// </summary>
    void OnResumePurchase(object sender, PurchaseResultEventArgs args)
    {
        YCoolSDK.Channel.Utils.Log("检查漏单ID：" + args.Message);
        CheckPaySuccess(args.Message);
    }

    public void PaySuccess(string productID)
    {
    }

    public void CheckPaySuccess(string productID)
    {
		YCoolSDK.Channel.Utils.Log("落单查询成功：" + productID);
    }

    /// <summary>
    /// Passes the exit request to the store client, which exists only after Start has run; calling
    /// earlier throws a NullReferenceException.
    /// </summary>
    public void OnExit()
    {
        channelClient.OnExit();
    }

    void Awake()
    {
        // Keeps this component's GameObject alive across scene loads, so the SDK clients and
        // handlers created in Start persist.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        _instance = this;
        channelClient = new ChannelClient();
        channelClient.InitStoreClient();
        Debug.Log("YKSDK....初始化");
        // Initialisation and purchase failures are only logged; purchase success and resumed
        // purchases go to the handlers above.
        channelClient.OnInitializeFailed += (sender, args) => { YCoolSDK.Channel.Utils.Log("初始化支付SDK失败：" + args.Message); };
        channelClient.OnPurchaseSuccess += OnPurchaseSuccess;
        channelClient.OnPurchaseFailed += (sender, args) => { YCoolSDK.Channel.Utils.Log("购买商品失败：" + args.Message); };
        channelClient.OnResumePurchase += OnResumePurchase;

        // Ads are requested from a coroutine so the loads are spread out over time rather than all
        // issued during Start.
        StartCoroutine(LoadAdsCache());
    }
    
    public void Pay(string productID)
    {
    }
	
	public void CheckPay()
    {
    }
    //----------------------免费领取金币-------------------------

    public void RequestShopFreeCoins()
    {
        // Captured by every handler below for logging, and passed to CreateChannelAds to select
        // the ad node.
        string nodeIndex = "7";
        shopFreeCoinsRewardVideo = new ChannelAdsClient();
        shopFreeCoinsRewardVideo.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        shopFreeCoinsRewardVideo.OnAdFailedToLoad += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            // Invoke calls the method by its name string after 3 seconds, so renaming
            // RequestShopFreeCoins silently stops this retry; each retry builds a new client and
            // replaces the field.
            Invoke("RequestShopFreeCoins", 3);
        };
        shopFreeCoinsRewardVideo.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        // Closing the video also reloads after 3 seconds, so a fresh ad is ready for the next
        // WatchFreeCoins call.
        shopFreeCoinsRewardVideo.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
            //主动请求下一条广告，在返回首页的时候回首先请求下一条就的广告
            Invoke("RequestShopFreeCoins", 3);
        };
        // The reward is the only path that runs the stored callback; closing the video without a
        // reward leaves the callback in place for a later reward.
        shopFreeCoinsRewardVideo.OnAdRewarded += (sender, args) =>
        {
            //在这里给奖励
            YCoolSDK.Channel.Utils.Log("给奖励:" + nodeIndex);
            WatchFreeCoinsSuccess();
            RewardVideoCallback(true);
        };
        shopFreeCoinsRewardVideo.CreateChannelAds(nodeIndex);
    }

    public void WatchFreeCoinsSuccess()
    {
        YCoolSDK.Channel.Utils.Log("观看免费金币成功");
    }
    
    /// <summary>
    /// The callback is stored before the ad is shown; if no client exists yet, nothing is shown,
    /// and the callback waits for a later reward or is replaced by the next call.
    /// </summary>
    public void WatchFreeCoins(Action onSuccess)
    {
        rewardVideoWatchSuccessCallback = onSuccess;
        if (shopFreeCoinsRewardVideo != null)
            shopFreeCoinsRewardVideo.ShowChannelAds();
    }

    /// <summary>
    /// Runs the callback only on success but clears it either way, so each stored callback fires at
    /// most once; for example, after WatchFreeCoins(a) and one reward, a runs and the field is
    /// null, so a second reward runs nothing.
    /// </summary>
    public void RewardVideoCallback(bool isSuccess)
    {
        if (isSuccess)
        {
            if (rewardVideoWatchSuccessCallback != null)
            {
                rewardVideoWatchSuccessCallback();
            }
        }

        rewardVideoWatchSuccessCallback = null;
    }

    #region UI广告初始化
    
    /// <summary>
    /// Waits 2 seconds before each request, so the eight nodes load at 2, 4 and so on up to 16
    /// seconds after Start, in the order banner, 1, 2, 6, 4, 5, 7, 3.
    /// </summary>
    IEnumerator LoadAdsCache()
    {
        yield return new WaitForSeconds(2f);
        RequestBanner();
        yield return new WaitForSeconds(2f);
        RequestOneInterstitial();
        yield return new WaitForSeconds(2f);
        RequestTwoInterstitial();
        yield return new WaitForSeconds(2f);
        RequestSixInterstitial();
        yield return new WaitForSeconds(2f);
        RequestFourInterstitial();
        yield return new WaitForSeconds(2f);
        RequestFiveInterstitial();
        yield return new WaitForSeconds(2f);
        RequestShopFreeCoins();
        yield return new WaitForSeconds(2f);
        RequestCompleteMissionVideo();
        

    }
    #endregion

    #region 节点广告
    /// <summary>
    /// The banner is reloaded only 120 seconds after it closes; a failed load is logged and not
    /// retried.
    /// </summary>
    public void RequestBanner()
    {
        string nodeIndex = "8";
        banner = new ChannelAdsClient();
        banner.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载广告成功:" + nodeIndex); };
        banner.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        banner.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        banner.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭节点广告:" + nodeIndex);
            Invoke("RequestBanner", 120);
        };
        banner.CreateChannelAds(nodeIndex);
    }
    
    //完成所有邪恶点奖励视频
    public void RequestCompleteMissionVideo()
    {
        string nodeIndex = "3";
        completeMissionVideo = new ChannelAdsClient();
        completeMissionVideo.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        // Unlike the banner and the interstitials, this rewarded video retries 3 seconds after a
        // failed load and reloads 3 seconds after closing.
        completeMissionVideo.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); Invoke("RequestCompleteMissionVideo", 3); };
        completeMissionVideo.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        completeMissionVideo.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
            //主动请求下一条广告，在返回首页的时候回首先请求下一条就的广告
            Invoke("RequestCompleteMissionVideo", 3);
        };
        // The reward is only logged; no callback runs for this node.
        completeMissionVideo.OnAdRewarded += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("给奖励:" + nodeIndex);
        };
        completeMissionVideo.CreateChannelAds(nodeIndex);
    }
    
    /// <summary>
    /// Loads once: neither a close nor a failure schedules another request, so the field keeps its
    /// client until this method is called again.
    /// </summary>
    public void RequestOneInterstitial()
    {
        string nodeIndex = "1";
        oneInterstitial = new ChannelAdsClient(); 
        oneInterstitial.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        oneInterstitial.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        oneInterstitial.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        oneInterstitial.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
        };
        oneInterstitial.CreateChannelAds(nodeIndex);
    }
	
	 /// <summary>
	 /// Same single-load pattern as RequestOneInterstitial, for node 2.
	 /// </summary>
	 public void RequestTwoInterstitial()
    {
        string nodeIndex = "2";
        twoInterstitial = new ChannelAdsClient(); 
        twoInterstitial.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        twoInterstitial.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        twoInterstitial.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        twoInterstitial.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
        };
        twoInterstitial.CreateChannelAds(nodeIndex);
    }
	
    public void RequestSixInterstitial()
    {
        string nodeIndex = "6";
        sixInterstitial = new ChannelAdsClient();
        sixInterstitial.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        sixInterstitial.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        sixInterstitial.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        sixInterstitial.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
        };
        sixInterstitial.CreateChannelAds(nodeIndex);
    }
    
    public void RequestFourInterstitial()
    {
        string nodeIndex = "4";
        fourInterstital = new ChannelAdsClient();
        fourInterstital.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        fourInterstital.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        fourInterstital.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        fourInterstital.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
        };
        fourInterstital.CreateChannelAds(nodeIndex);
    }
    
    
    /// <summary>
    /// Like the other interstitials, node 5 reloads only when this method is called again.
    /// </summary>
    public void RequestFiveInterstitial()
    {
        string nodeIndex = "5";
        fiveInterstitial = new ChannelAdsClient();
        fiveInterstitial.OnAdLoaded += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告成功:" + nodeIndex); };
        fiveInterstitial.OnAdFailedToLoad += (sender, args) => { YCoolSDK.Channel.Utils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message); };
        fiveInterstitial.OnAdOpening += (sender, args) => { YCoolSDK.Channel.Utils.Log("显示节点广告:" + nodeIndex); };
        fiveInterstitial.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.Utils.Log("关闭广告节点:" + nodeIndex);
        };
        fiveInterstitial.CreateChannelAds(nodeIndex);
    }
    
    #endregion

}
