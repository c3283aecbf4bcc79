/*
 * Loads and shows banner and full-screen ads through AdmobAd, keeping one persistent manager that
 * tracks each ad's load and visibility state. Init must run first: it reads the saved opt-out and,
 * only when ads are allowed, starts the SDK and requests both ad kinds. Show calls made before an
 * ad has loaded are remembered as pending and carried out by the load callbacks. Those callbacks
 * arrive as static AdmobAdAgent events and drive all state changes: failed loads retry, a
 * dismissed interstitial triggers the next load, and clicks are logged to Google Analytics.
 */
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
    /// <summary>
    /// Holds the first manager that wakes. Later copies destroy their own GameObject in Awake, so
    /// callers should use this reference rather than a scene lookup.
    /// </summary>
    public static AdmobManager Instance = null;

    public string BannerIdAndroid = "YOUR_ADMOB_BANNER_ID_ANDROID";
    public string InterstitialIdAndroid = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";

    public string BannerIdIOS = "";
    public string InterstitialIdIOS = "";

    public AdmobAd.BannerAdType BannerAdType;
    public AdmobAd.AdLayout BannerAdPosition;

    /// <summary>
    /// These flags follow each ad's lifecycle: loading is set when a request goes out, ready when
    /// the SDK reports the ad, and visible between present or shown and dismiss or hidden. The
    /// showIf flags record a show request that is waiting for a load.
    /// </summary>
    private bool _isInterstitialReady;
    private bool _isInterstitialLoading;
    private bool _isInterstitialVisible;
    private bool _showIfInterstitialReady;

    private bool _isBannerReady;
    private bool _isBannerLoading;
    private bool _isBannerVisible;
    private bool _showIfBannerReady;

    public bool debug;

    public bool isInterstitialReady
    {
        get { return _isInterstitialReady; }
        private set { _isInterstitialReady = value; }
    }

    public bool isInterstitialLoading
    {
        get { return _isInterstitialLoading; }
        private set { _isInterstitialLoading = value; }
    }

    public bool isInterstitialVisible
    {
        get { return _isInterstitialVisible; }
        private set { _isInterstitialVisible = value; }
    }

    public bool showIfInterstitialReady
    {
        get { return _showIfInterstitialReady; }
        private set { _showIfInterstitialReady = value; }
    }

    public bool isBannerReady
    {
        get { return _isBannerReady; }
        private set { _isBannerReady = value; }
    }

    public bool isBannerLoading
    {
        get { return _isBannerLoading; }
        private set { _isBannerLoading = value; }
    }

    public bool isBannerVisible
    {
        get { return _isBannerVisible; }
        private set { _isBannerVisible = value; }
    }

    public bool showIfBannerReady
    {
        get { return _showIfBannerReady; }
        private set { _showIfBannerReady = value; }
    }

    /// <summary>
    /// Kept as an int rather than a bool because PlayerPrefs only stores int, float and string. A
    /// value of 1 means disabled and anything else means enabled.
    /// </summary>
    private int _isAdvertsDisabled;

    public bool isAdvertsDisabled
    {
        get { return _isAdvertsDisabled == 1; }
        private set { _isAdvertsDisabled = value ? 1 : 0; }
    }

    private static bool _instanceFound;

    /// <summary>
    /// Keeps the surviving instance across scene loads. A second manager still reaches the
    /// RetainGameObject call after Destroy, because Destroy only takes effect at the end of the
    /// frame.
    /// </summary>
    void Awake()
    {
        //check if a singleton already exists and destroy this one or assign it
        if (Instance)
        {
            Destroy(gameObject);
            Debug.LogWarning("You have duplicate AdMob Managers in your scene!");
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }

        //check to see if other AdMob Managers are in the scene
        AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);

        AdmobAd.Instance();
    }

    /// <summary>
    /// The agent events are static, so each subscription here is paired with an unsubscription in
    /// OnDisable. A disabled or destroyed manager then receives no further callbacks.
    /// </summary>
    void OnEnable()
    {
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;

        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;

        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;

        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
    }

    void OnDisable()
    {
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;

        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;

        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;

        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
    }

    #region Public Methods

    /// <summary>
    /// Initalize the AdMob Ad
    /// </summary>
    public void Init(bool showBanner = false, bool showInterstitial = false)
    {
        // On the first run the key is created with 0, so ads are on by default. Later runs restore
        // whatever DisableAllAds or EnableAllAds last saved.
        if (PlayerPrefs.HasKey("AdmobDisabled") == true)
        {
            _isAdvertsDisabled = PlayerPrefs.GetInt("AdmobDisabled");
        }
        else
        {
            _isAdvertsDisabled = 0;
            PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
        }

        // When the player has opted out, the SDK is never initialised and nothing is requested, so
        // the load and show paths stay idle for the whole session.
        if (isAdvertsDisabled == false)
        {
            InitAdMob();
            LoadBanner(showBanner);
            LoadInterstitial(showInterstitial);
        }
    }

    /// <summary>
    /// Call this method when you want to intialise AdMob using your own Ad IDs found in your Admob account.
    /// </summary>
    public void InitAdMob()
    {
        // Only Android and iOS players initialise the SDK. In the editor or on any other platform
        // Init does nothing here, and the later load calls still go to AdmobAd.
        if (Application.platform == RuntimePlatform.Android)
        {
            AdmobAd ad = AdmobAd.Instance();
            ad.Init(BannerIdAndroid, InterstitialIdAndroid);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdmobAd ad = AdmobAd.Instance();
            ad.Init(BannerIdIOS, InterstitialIdIOS);
        }
    }

    /// <summary>
    /// Load or load & show an Interstitial ad
    /// </summary>
    /// <param name="showInterstitial"></param>
    public void LoadInterstitial(bool showInterstitial = false)
    {
        // This guard stops duplicate requests. A second call while a load is in flight, or while
        // an ad is already waiting, only passes the show request on.
        if (isInterstitialLoading == false && isInterstitialReady == false)
        {
            AdmobAd ad = AdmobAd.Instance();
            ad.LoadInterstitialAd(true);

            isInterstitialLoading = true;
        }

        if (showInterstitial == true)
        {
            ShowInterstitial();
        }
    }

    public void ShowInterstitial()
    {
        // If nothing is loaded yet, the request is stored. OnReceiveAdInterstitial sees the flag,
        // calls this again and then clears it.
        if (isInterstitialReady == true)
        {
            AdmobAd ad = AdmobAd.Instance();
            ad.ShowInterstitialAd();
        }
        else
        {
            showIfInterstitialReady = true;
        }
    }

    /// <summary>
    /// Load or load & show the Banner Ad
    /// </summary>
    /// <param name="showBanner"></param>
    public void LoadBanner(bool showBanner = false)
    {
        // This uses the same guard as the interstitial, so repeated LoadBanner calls do not stack
        // requests.
        if (isBannerLoading == false && isBannerReady == false)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AdmobAd ad = AdmobAd.Instance();
                ad.LoadBannerAd(BannerAdType, BannerAdPosition, true);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                AdmobAd ad = AdmobAd.Instance();

                Vector2 bannerAdDimensions = ad.GetAdSizeInPixels(BannerAdType);

                // On iOS the banner is centred by pixel position instead of by layout. For
                // example, on a 1136 by 640 screen with a 320 by 50 banner, y = 568 - 25 = 543 and
                // x = 320 - 160 = 160. Note that y is passed before x.
                int bannerAdYPosition = (int)(Screen.height * 0.5f - (bannerAdDimensions.y * 0.5f));
                int bannerAdXPosition = (int)(Screen.width * 0.5f - (bannerAdDimensions.x * 0.5f));

                ad.LoadBannerAd(BannerAdType, bannerAdYPosition, bannerAdXPosition, true);
            }

            // This is set for both platforms once a request is made, and cleared by OnReceiveAd
            // or OnFailedToReceiveAd.
            isBannerLoading = true;
        }

        if (showBanner == true)
        {
            ShowBanner();
        }
    }


    public void ShowBanner()
    {
        if (isBannerReady == true)
        {
            AdmobAd ad = AdmobAd.Instance();
            ad.ShowBannerAd();
        }
        else
        {
            showIfBannerReady = true;
        }
    }

    /// <summary>
    /// Hide the Banner Ad
    /// </summary>
    public void HideBanner()
    {
        // Clearing the pending flag also stops a banner that is still loading from appearing on
        // its own once it arrives.
        isBannerVisible = false;
        showIfBannerReady = false;

        AdmobAd ad = AdmobAd.Instance();
        ad.HideBannerAd();
    }

    /// <summary>
    /// Refresh the Banner Ad
    /// </summary>
    public void RefreshBanner()
    {
        AdmobAd ad = AdmobAd.Instance();
        ad.RefreshBannerAd();
    }

    /// <summary>
    /// Destroy the Banner Ad
    /// </summary>
    public void DestroyBanner()
    {
        // This marks the banner as not ready, so later show calls are stored as pending instead of
        // being sent to a destroyed ad.
        isBannerReady = false;

        AdmobAd ad = AdmobAd.Instance();
        ad.DestroyBannerAd();
    }

    /// <summary>
    /// Disables any adverts right away
    /// </summary>
    public void DisableAllAds()
    {
        AdmobAd ad = AdmobAd.Instance();
        ad.DisableAd();

        // The choice is saved at once, so the next Init skips all ad setup until EnableAllAds
        // stores 0 again.
        isAdvertsDisabled = true;
        PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
    }

    /// <summary>
    /// Enables any adverts right away
    /// </summary>
    public void EnableAllAds()
    {
        AdmobAd ad = AdmobAd.Instance();
        ad.EnableAd();

        isAdvertsDisabled = false;
        PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
    }

    #endregion

    #region User Defined Banner Methods

    private void OnReceiveAd()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnReceiveAd() Fired.");

        // If ShowBanner was called before the ad arrived, it now goes through, because ready is
        // true. The pending flag is then cleared so later loads do not show the banner by
        // themselves. Loading is cleared with it, so a load after DestroyBanner is sent again.
        isBannerReady = true;
        isBannerLoading = false;

        if (showIfBannerReady)
        {
            ShowBanner();
            showIfBannerReady = false;
        }
    }

    private void OnFailedToReceiveAd(string error)
    {
        if (debug)
            print(this.GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + error);

        // Clearing the loading flag lets LoadBanner pass its guard, so a failed banner is
        // requested again straight away, carrying any pending show. This does not happen when ads
        // are disabled.
        isBannerLoading = false;

        if (isAdvertsDisabled == false)
        {
            LoadBanner(showIfBannerReady);
        }
    }

    private void OnAdShown()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnAdShown() Fired.");

        isBannerVisible = true;
    }

    private void OnAdHidden()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnAdHidden() Fired.");

        isBannerVisible = false;
    }

    private void OnLeaveApplication()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnLeaveApplication() Fired.");
        // Leaving the app from a banner is counted as a banner click.
        GoogleAnalytics.Instance.LogEvent("AdMob Clicks", "Banner clicked", string.Empty);
    }

    #endregion

    #region User Defined Interstitial Methods

    private void OnReceiveAdInterstitial()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");

        // Clearing loading together with setting ready blocks any new request until the current ad
        // has been shown.
        isInterstitialReady = true;
        isInterstitialLoading = false;

        if (showIfInterstitialReady)
        {
            ShowInterstitial();
            showIfInterstitialReady = false;
        }
    }

    private void OnFailedToReceiveAdInterstitial(string error)
    {
        if (debug)
            print(this.GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + error);

        // The reload passes on any pending show request, so a show that was waiting is still
        // honoured when a later attempt succeeds. As with the banner, there is no reload when ads
        // are disabled.
        isInterstitialLoading = false;

        if (isAdvertsDisabled == false)
        {
            LoadInterstitial(showIfInterstitialReady);
        }
    }

    private void OnPresentScreenInterstitial()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");

        // The ad is used up once it appears, so ready drops and the next ShowInterstitial call is
        // stored until a fresh ad loads.
        isInterstitialReady = false;
        isInterstitialVisible = true;
    }

    private void OnDismissScreenInterstitial()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");

        isInterstitialVisible = false;

        // The next interstitial is loaded as soon as this one closes, so one is usually ready for
        // the next show without being displayed automatically.
        LoadInterstitial(false);
    }

    private void OnLeaveApplicationInterstitial()
    {
        if (debug)
            print(this.GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");
        // Leaving the app from an interstitial is counted as an interstitial click.
        GoogleAnalytics.Instance.LogEvent("AdMob Clicks", "Interstitial clicked", string.Empty);
    }

    #endregion 
}
