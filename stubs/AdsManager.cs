// Stand-in for the ad networks (AdsManager, AppLovin, Unity Ads): shows no ad and reaches no network;
// each call records its name in calls and prints it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AppLovin { }
namespace UnityEngine.Advertisements { }

public class AdsManager
{
    public static AdsManager Instance = new AdsManager();
    public List<string> calls = new List<string>();

    void Show([CallerMemberName] string name = "")
    {
        calls.Add(name);
        Console.WriteLine("ad: " + name);
    }

    public void ShowBannerAtTop() { Show(); }
    public void ShowBannerAtTopLeft() { Show(); }
    public void ShowBannerAtTopRight() { Show(); }
    public void HideBanner() { Show(); }
    public void ShowInterstitial() { Show(); }
    public void ShowAppLovin() { Show(); }
    public void CompleteAd_Unity_Admob_Applovin_StartAppIntertitial() { Show(); }
    public void FailAd_Heyzapp_Admob_Unity_Applovin_Startapp() { Show(); }
    public void PauseAd_Unity_Heyzapp_admob_applovin_Startapp() { Show(); }
}
