// Stand-in for Unity IAP (UnityEngine.Purchasing): the scripts only import its namespace; the
// billing itself stands in IAPmanager.cs.
namespace UnityEngine.Purchasing
{
    static class Imported { }
}
