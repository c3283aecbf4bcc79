/*
 * Stand-in for the AdMob plugin (AdmobAd and AdmobAdAgent): no ad network is reached. Each call
 * prints a line. A load answers on the next frame through the agent's events, received unless a
 * test has asked the next load to fail; shows and hides answer likewise, and the viewer closes a
 * shown full-screen ad after five seconds. A disabled plugin shows nothing. A test may click an ad.
 */
using System;
using UnityEngine;

public class AdmobAd
{
    public enum BannerAdType { Banner, LargeBanner }
    public enum AdLayout { Bottom, Top }

    static AdmobAd instance;
    bool disabled, bannerLoaded;

    // Set by a test: the next load, of either kind, fails.
    public bool failNextLoad;

    static AdmobAd()
    {
        Host.cleared += () => instance = null;
    }

    public static AdmobAd Instance()
    {
        if (instance == null)
            instance = new AdmobAd();
        return instance;
    }

    static void Say(string line) { Host.Log("[admob] " + line); }

    // Answers a load on the next frame: received, or failed when a test has asked for it.
    void AnswerLoad(Action received, Action failed)
    {
        bool fail = failNextLoad;
        failNextLoad = false;
        Host.Post(fail ? failed : received);
    }

    public void Init(string bannerId, string interstitialId) { Say("Init " + bannerId + " " + interstitialId); }
    public void DisableAd() { Say("DisableAd"); disabled = true; }
    public void EnableAd() { Say("EnableAd"); disabled = false; }

    public Vector2 GetAdSizeInPixels(BannerAdType type)
    {
        return type == BannerAdType.Banner ? new Vector2(320, 50) : new Vector2(320, 100);
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool hidden)
    {
        Say("LoadBannerAd " + type + " " + layout);
        AnswerBannerLoad();
    }

    public void LoadBannerAd(BannerAdType type, int y, int x, bool hidden)
    {
        Say("LoadBannerAd " + type + " at y " + y + ", x " + x);
        AnswerBannerLoad();
    }

    void AnswerBannerLoad()
    {
        AnswerLoad(() =>
        {
            bannerLoaded = true;
            AdmobAdAgent.OnReceiveAd?.Invoke();
        }, () => AdmobAdAgent.OnFailedToReceiveAd?.Invoke("no fill"));
    }

    public void ShowBannerAd()
    {
        Say("ShowBannerAd" + (disabled ? " (disabled)" : ""));
        if (!disabled && bannerLoaded)
            Host.Post(() => AdmobAdAgent.OnAdShown?.Invoke());
    }

    public void HideBannerAd()
    {
        Say("HideBannerAd");
        Host.Post(() => AdmobAdAgent.OnAdHidden?.Invoke());
    }

    public void RefreshBannerAd()
    {
        Say("RefreshBannerAd");
        Host.Post(() =>
        {
            if (bannerLoaded)
                AdmobAdAgent.OnReceiveAd?.Invoke();
        });
    }

    public void DestroyBannerAd()
    {
        Say("DestroyBannerAd");
        bannerLoaded = false;
    }

    public void LoadInterstitialAd(bool hidden)
    {
        Say("LoadInterstitialAd");
        AnswerLoad(() => AdmobAdAgent.OnReceiveAdInterstitial?.Invoke(), () => AdmobAdAgent.OnFailedToReceiveAdInterstitial?.Invoke("no fill"));
    }

    public void ShowInterstitialAd()
    {
        Say("ShowInterstitialAd" + (disabled ? " (disabled)" : ""));
        if (disabled)
            return;
        Host.Post(() => AdmobAdAgent.OnPresentScreenInterstitial?.Invoke());
        Host.Post(() =>
        {
            Say("the viewer closes the interstitial");
            AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();
        }, 5);
    }

    // Test hook: the viewer clicks the banner or the full-screen ad and leaves the application.
    public void Click(bool interstitial)
    {
        Say("click on the " + (interstitial ? "interstitial" : "banner"));
        if (interstitial)
            AdmobAdAgent.OnLeaveApplicationInterstitial?.Invoke();
        else
            AdmobAdAgent.OnLeaveApplication?.Invoke();
    }
}

public static class AdmobAdAgent
{
    public static Action OnReceiveAd, OnAdShown, OnAdHidden, OnLeaveApplication;
    public static Action OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnLeaveApplicationInterstitial;
    public static Action<string> OnFailedToReceiveAd, OnFailedToReceiveAdInterstitial;

    // Keeps the plugin's object for the whole run; found tells that one is kept already.
    public static void RetainGameObject(ref bool found, GameObject gameObject)
    {
        found = true;
    }
}
