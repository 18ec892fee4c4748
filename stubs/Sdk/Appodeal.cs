// Stand-in for the Appodeal ads SDK: every ad type counts as loaded, hide does nothing; written from this project's callers (AdCernel).
namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public static bool isLoaded(int adTypes)
        {
            return true;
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
