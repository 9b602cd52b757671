// Stand-in for the ad service (GoogleMobileAdsDemoScript and its EventAds callback): an
// interstitial prints a line and its callback runs at once; a rewarded video prints, counts as
// watched (reward) and runs its callback.
using System;

public delegate void EventAds();

public class GoogleMobileAdsDemoScript
{
    public static GoogleMobileAdsDemoScript Instance = new GoogleMobileAdsDemoScript();
    public bool reward;
    public bool checkReward;

    public void ShowInterSplashScene(EventAds callback) { Console.WriteLine("ad: splash interstitial"); callback(); }
    public void ShowInterAds(EventAds callback) { Console.WriteLine("ad: interstitial"); callback(); }
    public void ShowRewardBasedVideo(EventAds callback)
    {
        Console.WriteLine("ad: rewarded video watched");
        reward = true;
        checkReward = true;
        callback();
    }
    public void PopUpRemoveAds() => Console.WriteLine("ad: remove-ads pop-up");
}
