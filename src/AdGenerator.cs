using Advertising;
using YCoolSDK.ChannelAds.Common;

//Shows an ad from whichever source has one: AdCernel's rewarded video (if allowed) or interstitial,
//else the YCool SDK interstitial of the given node (1, 2, 4, 5, 6; other values: none).
public class AdGenerator
{
    public static readonly AdGenerator I = new AdGenerator();

    /// <summary>
    /// Sources are tried in order: the rewarded video only when withVideo, then the interstitial,
    /// then the node's channel ad. Returns false only when the node has no channel ad, including
    /// when there is no SDK manager.
    /// </summary>
    public bool ShowAnyAD(bool withVideo, int node)
    {
        if (withVideo && AdCernel.ShowRewardVideoWithCallback())
            return true;
        if (AdCernel.ShowInterstitialWithCallback())
            return true;

        ChannelAdsClient ad = GetChannelAd(node);
        if (ad == null)
            return false;
        ad.ShowChannelAds();
        return true;
    }

    private ChannelAdsClient GetChannelAd(int node)
    {
        YcoolSDKManager sdk = YcoolSDKManager._instance;
        if (sdk == null)
            return null;
        switch (node)
        {
            case 1: return sdk.oneInterstitial;
            case 2: return sdk.twoInterstitial;
            case 4: return sdk.fourInterstital;
            case 5: return sdk.fiveInterstitial;
            case 6: return sdk.sixInterstitial;
        }
        return null;
    }
}
