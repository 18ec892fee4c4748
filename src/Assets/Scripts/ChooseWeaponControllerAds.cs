public partial class ChWeapCtrlN
{
    // interstitial on opening the choose weapon panel
    public void ShowInterstitialAd1()
    {
        YcoolSDKManager._instance.sixInterstitial.ShowChannelAds();
    }
}
