// Stand-in for the ad SDK's Polymer.PolyBaseApi: a rewarded ad is always ready.
namespace Polymer
{
    public static class PolyBaseApi
    {
        public static bool isRewardReady() => true;
    }
}
