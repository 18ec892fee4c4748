public partial class ChooseWeaponController
{
    // interstitial on opening the choose weapon panel
    public void ShowInterstitialAd1()
    {
        // Runs on every opening of the pause panel, through OnActiveChoosePanel.
        YcoolSDKManager._instance.sixInterstitial.ShowChannelAds();
    }
}
