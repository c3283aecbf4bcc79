/*
 * Checks the ad manager and the analytics singleton through the simulated host. Each test starts
 * the game or reaches the menu, advances frames or seconds, and then reads the printed "[admob]"
 * and hit lines and the manager's flags. Boot lets a test change something after the scene is
 * built but before its first frame, such as making the next ad load fail or setting the platform.
 * The file ends with a check of the collider-fitting component and of the type-hierarchy extension
 * method.
 */
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static AdmobManager Ads { get { return AdmobManager.Instance; } }

    // Starts the game with something done before its first frame.
    static void Boot(Action before)
    {
        // The setup action runs after the scene is built and before the first frame. The iPhone
        // test relies on this order: its Init line already shows the platform set here, so the
        // start-up ad work happens in that first frame.
        Host.Reset();
        SceneBuilder.Build();
        before();
        Host.Frame();
    }

    [Fact]
    public void TheGameLoadsBothAdsAtStartAndShowsTheBannerInTheMenu()
    {
        ToMenu();
        // Outside the iPhone platform, the Init line carries the Android banner and interstitial
        // ids.
        Assert.True(Said("[admob] Init YOUR_ADMOB_BANNER_ID_ANDROID YOUR_ADMOB_INTERSTITIAL_ID_ANDROID"));
        Assert.True(Said("[admob] LoadBannerAd Banner Bottom") && Said("[admob] LoadInterstitialAd") && Said("[admob] ShowBannerAd"));
        Assert.True(Ads.isBannerReady && Ads.isBannerVisible && Ads.isInterstitialReady);
    }

    [Fact]
    public void AShowBeforeTheLoadIsDoneWhenTheAdArrives()
    {
        // The show requests come right after the first frame, while both loads are still pending.
        Boot(() => { });
        Ads.ShowBanner();
        Ads.ShowInterstitial();
        // Nothing is shown yet, because neither ad has finished loading.
        Assert.False(Said("ShowBannerAd") || Said("ShowInterstitialAd"));
        // The simulated loads finish one frame later, and the pending shows fire then.
        Host.Frame();
        Assert.True(Said("[admob] ShowBannerAd") && Said("[admob] ShowInterstitialAd"));
        // Both pending-show flags are cleared once their ads have been shown.
        Assert.False(Ads.showIfBannerReady || Ads.showIfInterstitialReady);
    }

    [Fact]
    public void AFailedLoadIsAskedAgainUnlessAdsAreDisabled()
    {
        // The failed load is seen one frame later, and that frame issues a second LoadBannerAd.
        Boot(() => AdmobAd.Instance().failNextLoad = true);
        Host.Frame();
        Assert.Equal(2, Count("[admob] LoadBannerAd"));
        Host.Frame();
        // The retry succeeds on the next frame.
        Assert.True(Ads.isBannerReady);

        Boot(() => AdmobAd.Instance().failNextLoad = true);
        // Ads are disabled between the failure and the retry, so the retry is skipped.
        Ads.DisableAllAds();
        Host.Frame();
        Assert.Equal(1, Count("[admob] LoadBannerAd"));
        // Disabling also leaves the banner neither loading nor ready.
        Assert.False(Ads.isBannerLoading || Ads.isBannerReady);
    }

    [Fact]
    public void AClosedFullScreenAdLoadsTheNext()
    {
        ToMenu();
        Ads.ShowInterstitial();
        // The interstitial takes two frames to become visible, and showing it uses up its ready
        // flag.
        Host.Frame();
        Host.Frame();
        Assert.True(Ads.isInterstitialVisible && !Ads.isInterstitialReady);
        // Within five seconds the simulated interstitial has closed by itself. Its close issues a
        // second load, which completes in that time.
        Host.Run(5);
        Assert.False(Ads.isInterstitialVisible);
        Assert.Equal(2, Count("[admob] LoadInterstitialAd"));
        Assert.True(Ads.isInterstitialReady);
    }

    [Fact]
    public void TheOptOutIsSavedAndObeyedByTheNextStart()
    {
        ToMenu();
        Ads.DisableAllAds();
        // A new start keeps the saved prefs but clears the printed lines, so the checks below see
        // only this start.
        ToMenu();
        Assert.True(Ads.isAdvertsDisabled);
        // With the saved opt-out, the manager neither initializes nor loads anything.
        Assert.False(Said("[admob] Init") || Said("[admob] LoadBannerAd"));
        Ads.EnableAllAds();
        // EnableAllAds writes 0 to the saved key at once, before any restart.
        Assert.Equal(0, PlayerPrefs.GetInt("AdmobDisabled"));
        ToMenu();
        Assert.True(Said("[admob] LoadBannerAd"));
    }

    [Fact]
    public void ClicksOnEitherAdAreLogged()
    {
        ToMenu();
        // Click(false) is the banner and Click(true) the interstitial, as the two expected hit
        // lines show. Spaces in the hit fields appear as '+'.
        AdmobAd.Instance().Click(false);
        AdmobAd.Instance().Click(true);
        Assert.True(Said("&ea=AdMob+Clicks&ec=Banner+clicked&qt="));
        Assert.True(Said("&ea=AdMob+Clicks&ec=Interstitial+clicked&qt="));
    }

    [Fact]
    public void RefreshAndDestroyTheBanner()
    {
        ToMenu();
        Ads.RefreshBanner();
        Host.Frame();
        // A refresh is logged, and the banner is still ready one frame later.
        Assert.True(Said("[admob] RefreshBannerAd") && Ads.isBannerReady);
        Ads.DestroyBanner();
        Ads.ShowBanner();
        Host.Frame();
        Assert.True(Said("[admob] DestroyBannerAd"));
        // After DestroyBanner, ShowBanner logs no new show; the count stays at the single show
        // from the menu.
        Assert.Equal(1, Count("[admob] ShowBannerAd"));
        // The request is kept as a pending show instead.
        Assert.True(Ads.showIfBannerReady);
        Ads.LoadBanner();
        Host.Frame();
        Assert.Equal(2, Count("[admob] LoadBannerAd"));
        // A new load completes on the next frame and fires the pending show, so both loads and
        // both shows are now logged.
        Assert.Equal(2, Count("[admob] ShowBannerAd"));
    }

    [Fact]
    public void OnIPhoneTheBannerIsCentredFromTheScreenAndItsSize()
    {
        Boot(() => Application.platform = RuntimePlatform.IPhonePlayer);
        // On iPhone the Init line has both ids empty, hence the two trailing spaces.
        Assert.True(Said("[admob] Init  "));
        // The iPhone banner is placed at computed coordinates instead of the named bottom position
        // used elsewhere.
        Assert.True(Said("[admob] LoadBannerAd Banner at y 335, x 480"));
    }

    [Fact]
    public void TheSessionStartsWithTheDeviceFactsEndsOnPauseAndQuitAndRestartsOnResume()
    {
        ToMenu();
        // The menu start sends exactly one session-start hit, along with the device facts.
        Assert.Equal(1, Count("&ea=SessionStart&sc=start"));
        Assert.True(Said("&ea=DeviceType&ec=Stats&el=Desktop&"));
        // The core count in the hit matches Environment.ProcessorCount of the machine running the
        // tests.
        Assert.True(Said("&ea=CPUCores&ec=Stats&el=" + Environment.ProcessorCount + "&"));
        // Each pause or quit adds one session-end hit, and a resume adds a new session-start.
        Do("pause");
        Assert.Equal(1, Count("&ea=SessionEnd&sc=end"));
        Do("resume");
        Assert.Equal(2, Count("&ea=SessionStart&sc=start"));
        Do("quit");
        Assert.Equal(2, Count("&ea=SessionEnd&sc=end"));
    }

    [Fact]
    public void TheLogCallsBuildTheirHitsWithTheOptionalPartsGiven()
    {
        ToMenu();
        GoogleAnalytics.Instance.LogEvent("Play", "Menu", "First round");
        GoogleAnalytics.Instance.LogEvent("Quit");
        GoogleAnalytics.Instance.LogScreen("Menu");
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The German culture uses a decimal comma. The expected "tr=2.5" below shows that revenue
        // is written in invariant format whatever the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        GoogleAnalytics.Instance.LogTransaction("T1", 2.5f, "EUR", "Store", "No ads", 1);
        // The culture is restored so that later code and tests use the original one.
        CultureInfo.CurrentCulture = culture;
        // A transaction with only an id sends no item hit. The single "&t=item&" line counted
        // below therefore comes from T1.
        GoogleAnalytics.Instance.LogTransaction("T2");
        GoogleAnalytics.Instance.LogSocial("network", "like", "page");
        Assert.True(Said("&ea=Play&ec=Menu&el=First+round&qt="));
        // When no category is given, the event is sent with "Name" as its category.
        Assert.True(Said("&ea=Quit&ec=Name&qt="));
        // The screen name is sent joined with "Name" and "1.0" by underscores.
        Assert.True(Said("&t=screenview&") && Said("&cd=Name_1.0_Menu&"));
        Assert.True(Said("&ti=T1&tr=2.5&cu=EUR&ta=Store&qt="));
        Assert.True(Said("&t=item&") && Said("&ti=T1&in=No+ads&iq=1&qt="));
        Assert.True(Said("&ti=T2&qt="));
        Assert.Equal(1, Count("&t=item&"));
        Assert.True(Said("&t=social&") && Said("&sn=network&sa=like&st=page&"));
    }

    [Fact]
    public void AdjustColliderFitsTheBoxToTheSprite()
    {
        // Program.Start runs first so the host is up before the object is created.
        Program.Start();
        GameObject obj = new GameObject("adjusted");
        // A 200 by 300 pixel sprite at 100 pixels per unit measures 2 by 3 units. The collider is
        // expected to take that size.
        obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 300), new Rect(0, 0, 200, 300), new Vector2(0.5f, 0.5f), 100);
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        // The offset starts at (1, 1) so the test can see the fitting reset it to the centred
        // pivot.
        box.offset = new Vector2(1, 1);
        obj.AddComponent<AdjustCollider>().adjustColliderSize();
        Assert.Equal(2, box.size.x);
        Assert.Equal(3, box.size.y);
        Assert.Equal(0, box.offset.x);
    }

    [Fact]
    public void IsSameOrSubclassOfTakesTheTypeAndItsSubclasses()
    {
        Assert.True(typeof(GoodController).IsSameOrSubclassOf(typeof(InputBase)));
        Assert.True(typeof(InputBase).IsSameOrSubclassOf(typeof(InputBase)));
        // The check runs one way only: a base type is not counted as a subclass of its derived
        // type.
        Assert.False(typeof(InputBase).IsSameOrSubclassOf(typeof(GoodController)));
    }
}
