// Stand-in for Unity IAP (UnityEngine.Purchasing): imported by the scripts, nothing used; billing answers unpaid.
namespace UnityEngine.Purchasing
{
    internal static class NamespacePlaceholder
    {
    }
}
