using System;
using System.Collections;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public string AppName = "Name"; // name of the app, this will be appended to any events so we can track multiple apps with a single property ID

    public string AndroidPropertyID = "UA-XXXXXXXX-X"; // android google analytics property ID
    public string IOSPropertyID = "UA-XXXXXXXX-X"; // ios google analytics property ID
    public string WPPropertyID = "UA-XXXXXXXX-X"; // windows phone analytics property ID

    public string BundleID = "com.examplestudio.name"; // optional bundleID

    public string AppVersion = "1.0"; // optional app version

    public bool AutoLogDeviceInfo = true; // enables automatically logging device info when GA starts the session

    // INTERNAL USE
    private string propertyID; // the selected property id

    public static GoogleAnalytics Instance; // single instance

    private string screenRes;
    private string clientID;
    private string lang;
    private string url;

    private string agent;
    private Hashtable headers;

    void Awake()       // setup a global GA object for ease-of-use
    {                 
        if (!Instance) // no existing instance of GA in the scene
        {
            Instance = this;
        }
    }

    void Start()  // Use this for initialization
    {
        propertyID = AndroidPropertyID;     // set the platform specific ID
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            propertyID = IOSPropertyID;
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            propertyID = WPPropertyID;
        }

        // check if there is an ID saved....
        var UID = Guid.NewGuid().ToString();
        if (PlayerPrefs.HasKey("UID"))
        {
            UID = PlayerPrefs.GetString("UID");
        }
        else
        {
            PlayerPrefs.SetString("UID", UID);
        }

        url = "http://www.google-analytics.com/collect"; // set the url

        screenRes = Screen.width + "x" + Screen.height; // get the screen size

        clientID = SystemInfo.deviceUniqueIdentifier; // build a unique ID for the user

        lang = Application.systemLanguage.ToString(); // get language

        AppVersion = AppName + "_" + AppVersion; // build out app version

        agent = string.Empty; // get user agent
        
        string OS = SystemInfo.operatingSystem;
        OS = OS.Substring(OS.IndexOfAny(new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0'}));

        doStartSession();

        if (AutoLogDeviceInfo)
        {

            doLogEvent("DeviceType", "Stats", SystemInfo.deviceType.ToString());
            doLogEvent("DeviceModel", "Stats", SystemInfo.deviceModel);
            doLogEvent("OS", "Stats", SystemInfo.operatingSystem.Substring(0, SystemInfo.operatingSystem.LastIndexOf(' ')));
            doLogEvent("OSVersion", "Stats", OS);
            doLogEvent("Memory", "Stats", SystemInfo.systemMemorySize.ToString());
            doLogEvent("CPU", "Stats", SystemInfo.processorType);
            doLogEvent("CPUCores", "Stats", SystemInfo.processorCount.ToString());
            doLogEvent("GPU", "Stats", SystemInfo.graphicsDeviceName);
            doLogEvent("GPUMemory", "Stats", SystemInfo.graphicsMemorySize.ToString());
        }

        headers = new Hashtable();
        headers.Add("User-Agent", agent);
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            doEndSession();
        }
        else
        {
            doStartSession();
        }        
    }

    void OnApplicationQuit()
    {
        doEndSession(); // end the session
    }

    // send methods
    public void StartSession()
    {
        if (Instance)
        {
            Instance.doStartSession();
        }
        
    }
    void doStartSession()
    {
        // construct the POST data (super long stream of data)
        var data = "v=1" +                                      // API Version.
            "&ul=" + lang +                                     // language
            "&t=event" +                                        // Event hit type
            "&sr=" + screenRes +                                // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                              // Tracking ID / Property ID.
            "&aid=" + BundleID +                                // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                    // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                // app version
            "&ec=Session" +                                     //Event Category. Required.
            "&ea=SessionStart" +                                //Event Action. Required.
            "&sc=start" +                                       // session start
            "&qt=2500" +
            agent +                                             // append the user agent
            "&z=" + (int)(UnityEngine.Random.value * 10000000);      // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);                   // call the google API with POST method
    }

    public void EndSession()
    {
        if (Instance)
        {
            Instance.doEndSession();
        }        
    }
    void doEndSession()
    {
        // construct the POST data (super long stream of data)
        var data = "v=1" +                                      // API Version.
            "&ul=" + lang +                                     // language
            "&t=event" +                                        // Event hit type
            "&sr=" + screenRes +                                // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                              // Tracking ID / Property ID.
            "&aid=" + BundleID +                                // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                    // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                // app version
            "&ec=Session" +                                     //Event Category. Required.
            "&ea=SessionEnd" +                                  //Event Action. Required.
            "&sc=end" +                                         // session end
            "&qt=2500" +
            agent +
            "&z=" + (int)(UnityEngine.Random.value * 10000000);      // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);          // LETS DO THIS SHIT   
    }

    public void LogScreen(string title)
    {
        if (Instance)
        {
            Instance.doLogScreen(title);
        }
    }
    void doLogScreen(string title)
    {
        title = WWW.EscapeURL(AppVersion + "_" + title);

        // construct the POST data (super long stream of data)
        var data = "v=1" +                                      // API Version.
            "&ul=" + lang +                                     // language
            "&t=screenview" +                                     // Event hit type
            "&sr=" + screenRes +                                // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                              // Tracking ID / Property ID.
            "&aid=" + BundleID +                                // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                    // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                // app version

            "&cd=" + title +                                    // Screen name / content description.
            "&qt=2500" +
            agent +
            "&z=" + (int)(UnityEngine.Random.value * 10000000);      // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);          // LETS DO THIS SHIT   
    }

    public void LogEvent(string action, string category="", string label="")
    {
        if (Instance)
        {
            Instance.doLogEvent(action, category, label);
        }
    }
    void doLogEvent(string action, string category,string label)
    {
        action = WWW.EscapeURL(action);

        if (category.Length == 0)
        {
            category = AppName;
        }
        category = "&ec=" + WWW.EscapeURL(category);
        if (label.Length>0)
        {
            label = "&el=" + WWW.EscapeURL(label);
        }

        // construct the POST data (super long stream of data)
        var data = "v=1" +                                     // API Version.
            "&ul=" + lang +                                    // language
            "&t=event" +                                       // Event hit type
            "&sr=" + screenRes +                               // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                              // Tracking ID / Property ID.
            "&aid=" + BundleID +                                // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                    // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                // app version
            "&ea=" + action +                                   // Event Action. Required.
            category +                                          // Event Category. Required.
            label +                                             // Event label.
            "&qt=2500" +
            agent +
            "&z=" + (int)(UnityEngine.Random.value * 10000000);      // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);          // LETS DO THIS SHIT   
    }

    public void LogTransaction(string id, float revenue=-1f, string currency="", string affiliation="", string item="", int quantity=0)
    {
        if (Instance)
        {
            Instance.doLogTransaction(id,revenue,currency,affiliation,item,quantity);
        }
    }
    void doLogTransaction(string id, float revenue, string currency, string affiliation, string item, int quantity)
    {
        // construct the POST data (super long stream of data)
        string r = string.Empty;
        id = WWW.EscapeURL(id);
        if (revenue >= 0f)
        {
            r = "&tr=" + revenue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        if (currency.Length > 0)
        {
            currency = "&cu=" + WWW.EscapeURL(currency);
        }
        if (affiliation.Length > 0)
        {
            affiliation = "&ta=" + WWW.EscapeURL(affiliation);
        }
        var data = "v=1" +                                          // API Version.
            "&ul=" + lang +                                         // language
            "&t=transaction" +                                      // Event hit type
            "&sr=" + screenRes +                                    // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                                  // Tracking ID / Property ID.
            "&aid=" + BundleID +                                    // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                     // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                    // app version
            "&ti=" + id +                                           // Transaction ID. Required.
            r +                                                     // Transaction revenue.
            currency +                                              // Currency code.
            affiliation +                                           // Transaction affiliation.
            "&qt=2500" +
            agent +
            "&z=" + (int)(UnityEngine.Random.value * 10000000);     // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);          // LETS DO THIS SHIT 

        // send the item data if there is any
        if (item.Length > 0)
        {
            string q = string.Empty;
            item = WWW.EscapeURL(item);
            if (quantity > 0)
            {
                q = "&iq=" + quantity;
            }

            data = "v=1" +                                              // API Version.
                "&ul=" + lang +                                         // language
                "&t=item" +                                             // Event hit type
                "&sr=" + screenRes +                                    // Screen resolution
                "&an=" + WWW.EscapeURL(AppName) +
                "&tid=" + propertyID +                                  // Tracking ID / Property ID.
                "&aid=" + BundleID +                                    // App bundleID
                "&cid=" + WWW.EscapeURL(clientID) +                     // Anonymous Client ID.
                "&av=" + WWW.EscapeURL(AppVersion) +                    // app version
                "&ti=" + id +                                           // Transaction ID. Required.
                "&in=" + item +                                         // item name
                q +                                                     // quantity
                "&qt=2500" +
                agent +
                "&z=" + (int)(UnityEngine.Random.value * 10000000);     // cache buster

            postData = System.Text.Encoding.UTF8.GetBytes(data);
            new WWW(url, postData);          // LETS DO THIS SHIT    
        }       
    }

    public void LogSocial(string network, string action, string target)
    {
        if (Instance)
        {
            Instance.doLogSocial(network, action, target);
        }
    }
    void doLogSocial(string network, string action, string target)
    {
        network = WWW.EscapeURL(network);
        action = WWW.EscapeURL(action);
        target = WWW.EscapeURL(target);
        // construct the POST data (super long stream of data)
        var data = "v=1" +                                      // API Version.
            "&ul=" + lang +                                     // language
            "&t=social" +                                        // Event hit type
            "&sr=" + screenRes +                                // Screen resolution
            "&an=" + WWW.EscapeURL(AppName) +
            "&tid=" + propertyID +                              // Tracking ID / Property ID.
            "&aid=" + BundleID +                                // App bundleID
            "&cid=" + WWW.EscapeURL(clientID) +                 // Anonymous Client ID.
            "&av=" + WWW.EscapeURL(AppVersion) +                // app version
            "&sn=" + network +                                  // Social network
            "&sa=" + action +                                   // Social Action (like, dislike, share)
            "&st=" + target +                                   // Social Target (a web page)
            "&qt=2500" +
            agent +
            "&z=" + (int)(UnityEngine.Random.value * 10000000);      // cache buster

        var postData = System.Text.Encoding.UTF8.GetBytes(data);

        new WWW(url, postData);          // LETS DO THIS SHIT 
    }
}
