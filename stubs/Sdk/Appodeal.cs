// Stand-in for the Appodeal ads SDK: nothing initialises or loads it (AdCernel.InitAd is empty), so no ad type is loaded; hide does nothing; written from this project's callers (AdCernel).
namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public static bool isLoaded(int adTypes)
        {
            return false;
        }

        public static void hide(int adTypes)
        {
        }
    }
}

namespace AppodealAds.Unity.Common
{
    internal static class NamespacePlaceholder
    {
    }
}
