/*
 * Runs the game's advertising as one persistent Unity object that handles Reign banners and
 * interstitials, AppLovin interstitials and rewarded videos, and AdinCube banners, interstitials
 * and rewarded videos. InitializeAds decides whether ads are active, starts the networks, and
 * turns config strings into a randomized priority order for each ad kind. Each frame, Update shows
 * or hides the banner for the current scene, creates the second Reign slots, and lets throttled
 * loaders ask the networks in priority order to preload. Network callbacks set the ready,
 * requested and visible flags that the static Show and Can methods read through the shared
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameAdsController : MonoBehaviour
{
    /// <summary>
    /// Sets field defaults: ads start active, the start-up banner phase is armed, and the three
    /// priority lists start empty. ReadPriorityConfig only refills these lists in place, so the
    /// same list objects last for the object's lifetime.
    /// </summary>
    public GameAdsController() {
        adinCubeAppKey = string.Empty;
        adsAreActive = true;
        firstBannerToShowOnStart = true;
        interstitialPriority = new List<AdsType>();
        bannerPriority = new List<AdsType>();
        rewardsPriority = new List<AdsType>();
    }

    /// <summary>
    /// Copied into every Reign banner and interstitial descriptor as its Testing flag.
    /// </summary>
    public bool testingAds;
    /// <summary>
    /// Per-platform banner settings. CreateReignBanner copies their IDs, positions and sizes into
    /// the descriptor for each slot, whatever platform the build runs on.
    /// </summary>
    public GameAdsWinRTMicrosoftBannerConfig bannerConfigWinRTMicrosoft;
    public GameAdsWP8MicrosoftBannerConfig bannerConfigWP8Microsoft;
    public GameAdsWP8AdMobBannerConfig bannerConfigWP8AdMob;
    public AndroidAdMobBannerConfig bannerConfigAndroidAdMob;
    public AmazonBannerConfig bannerConfigAmazon;
    public iOSAdMobBannerConfig bannerConfigIOSAdMob;
    public iOSiAdBannerConfig bannerConfigIOSiAd;
    /// <summary>
    /// Interstitial settings. CreateReignInterstitial reads only the unit IDs and the Amazon
    /// application key.
    /// </summary>
    public AdMobInterstitialConfig interstitialConfigWP8AdMob;
    public AdMobInterstitialConfig interstitialConfigAndroidAdMob;
    public AmazonInterstitialConfig interstitialConfigAmazon;
    public AdMobInterstitialConfig interstitialConfigIOSAdMob;
    /// <summary>
    /// Passed to AdinCube.SetAndroidAppKey when InitializeAds sets up AdinCube.
    /// </summary>
    public string adinCubeAppKey;
    [NonSerialized]
    static GameAdsController instance;
    [NonSerialized]
    static bool noAmazonAds = true;
    /// <summary>
    /// Master switch for banners and interstitials. The first-day rule, Platform.noAds, removed ads
    /// or OnHasRemovedAds can clear it.
    /// </summary>
    bool adsAreActive;
    /// <summary>
    /// The Reign banner slot (1 or 2) that ShowBanner made visible last, or 0 before any;
    /// ShowBanner uses it to alternate the two slots.
    /// </summary>
    int lastShowReignBannerNum;
    /// <summary>
    /// Depth of nested banner-off regions entered through OnEnterBannerOff and left through
    /// OnLeaveBannerOff.
    /// </summary>
    int bannerOffCounter;
    /// <summary>
    /// Reign banner slot 1. CreateCallbackCalled is set once its creation callback fires, whatever
    /// the outcome; Created is set only on success; CreateError follows the latest event from its
    /// event callback.
    /// </summary>
    Reign.Ad adReignBanner1;
    bool reignBannerCreateCallbackCalled1;
    bool reignBannerCreated1;
    bool reignBannerCreateError1;
    /// <summary>
    /// Makes Update create banner slot 2 only once, after slot 1's creation callback has fired.
    /// </summary>
    bool reignBannerCalledCreate2;
    Reign.Ad adReignBanner2;
    bool reignBannerCreateCallbackCalled2;
    bool reignBannerCreated2;
    bool reignBannerCreateError2;
    /// <summary>
    /// The Reign interstitial slot shown last, used to alternate caching and showing between the
    /// two slots.
    /// </summary>
    int lastShowReignInterstitialNum;
    /// <summary>
    /// Interstitial slot 1. Requested means Cache was called and no show or caching error has
    /// cleared it; Ready means the Cached event arrived and the ad has not been shown yet.
    /// </summary>
    Reign.InterstitialAd adReignInterstitial1;
    bool reignInterstitialCreateCallbackCalled1;
    bool reignInterstitialCreateSucceeded1;
    bool reignInterstitialRequested1;
    bool reignInterstitialReady1;
    /// <summary>
    /// Makes Update create interstitial slot 2 only once, after slot 1's creation callback has
    /// fired.
    /// </summary>
    bool reignInterstitialCalledCreate2;
    Reign.InterstitialAd adReignInterstitial2;
    bool reignInterstitialCreateCallbackCalled2;
    bool reignInterstitialCreateSucceeded2;
    bool reignInterstitialRequested2;
    bool reignInterstitialReady2;
    /// <summary>
    /// Time.time of the last interstitial that counted toward the cooldown. It starts at 0, so the
    /// first cooldown is measured from game start.
    /// </summary>
    float lastInterstitialCheckTime;
    /// <summary>
    /// Time.time of the last ShowFullScreen and ShowRewardVideoAd calls. onAppLovinEventReceived
    /// ties a DISPLAYED event to a show only when the event comes within one second of these.
    /// </summary>
    float lastInterstitialShowTime;
    float lastRewardShowTime;
    /// <summary>
    /// Number of trip interstitials shown. Zero selects the first-trip interval and any higher
    /// count selects the next-trip interval.
    /// </summary>
    int tripInterstitialShowCount;
    /// <summary>
    /// AppLovin state. The interstitial flags are set by preload requests and cleared by show or
    /// hide events. The reward flags are set by StepLoadRewardVideo and cleared by
    /// ShowRewardVideoAd.
    /// </summary>
    bool appLovinInitialized;
    bool appLovinInterstitialRequested;
    bool appLovinInterstitialReady;
    bool appLovinRewardRequested;
    bool appLovinRewardReady;
    /// <summary>
    /// The callback and argument that ShowRewardVideoAd stores; a network's reward event calls it
    /// once and then drops it.
    /// </summary>
    Boo.Lang.ICallable rewardedCallback;
    string rewardedParam;
    /// <summary>
    /// True between any network's shown event and its hidden or dismissed event. While set, the
    /// banner is hidden and both loaders skip their steps.
    /// </summary>
    bool interstitialVisible;
    /// <summary>
    /// Seconds Update waits before calling InitializeAds. While it is positive, Update does nothing
    /// else and ShowFullScreen refuses.
    /// </summary>
    float initializeDelay;
    /// <summary>
    /// AdinCube state. Initialized is set only after its handlers are subscribed; the banner error
    /// flag, once set, keeps ShowBanner from using AdinCube.
    /// </summary>
    bool adinCubeInitialized;
    bool adinCubeInterstitialRequested;
    bool adinCubeBannerVisible;
    bool adinCubeBannerError;
    bool adinCubeRewardRequested;
    bool adinCubeRewardReady;
    /// <summary>
    /// True during the start-up banner phase. Loading the main menu or any scene other than the
    /// start or cloud save scene clears it.
    /// </summary>
    bool firstBannerToShowOnStart;
    /// <summary>
    /// Network order for each ad kind, rebuilt at random by ReadPriorityConfig.
    /// </summary>
    List<AdsType> interstitialPriority;
    List<AdsType> bannerPriority;
    /// <summary>
    /// 0 means not yet armed; the first StepLoadInterstitials call arms it instead of loading.
    /// </summary>
    float nextStepLoadInterstitialsTime;
    /// <summary>
    /// When positive, the time at which Update next checks, only for logging, whether a full-screen
    /// ad could show; it becomes 0 after the first success.
    /// </summary>
    float checkInterstitialReadyMsgTime;
    List<AdsType> rewardsPriority;
    float nextStepLoadRewardsTime;
    /// <summary>
    /// When nonzero, the time before which no new rewarded load may start; each load request sets
    /// it 15 seconds ahead.
    /// </summary>
    float loadRewardsWaitTime;


    /// <summary>
    /// The cooldown minutes are read from GameConfig on every call, so a newly downloaded config
    /// takes effect at once. Callers multiply by 60 to get seconds.
    /// </summary>
    public System.Int32 GetMinNextInterstitialTimeInMin()
    {
        return GameConfig.GetConfigValueAsInt("MinNextInterstitialTimeInMin");
    }

    public System.Int32 GetMinNextMultiplayerInterstitialTimeInMin()
    {
        return GameConfig.GetConfigValueAsInt("MinNextMultiplayerInterstitialTimeInMin");
    }

    public System.Int32 GetTripFirstInterstitialTimeInMin()
    {
        return GameConfig.GetConfigValueAsInt("TripFirstInterstitialTimeInMin");
    }

    public System.Int32 GetTripNextInterstitialTimeInMin()
    {
        return GameConfig.GetConfigValueAsInt("TripNextInterstitialTimeInMin");
    }

    /// <summary>
    /// Returns the stored first-run timestamp, or an empty string when none is saved; InitializeAds
    /// treats the empty string as the first run.
    /// </summary>
    static String GetFirstCheckDate()
    {
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Ads_FirstTime") ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Ads_FirstTime") : string.Empty;
    }

    /// <summary>
    /// Writes to the same ObscuredPrefs key that GetFirstCheckDate reads.
    /// </summary>
    static void SetFirstCheckDate(String val)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Ads_FirstTime", val);
    }

    /// <summary>
    /// Keeps the first controller as the shared instance and carries it across scene loads; a later
    /// controller does not replace it.
    /// </summary>
    public void Awake()
    {
        if(!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Unsubscribes the AdinCube handlers only when InitializeAds subscribed them, matching the
    /// adinCubeInitialized guard used there.
    /// </summary>
    public void OnDestroy()
    {
        if(instance == this)
            instance = null;
        if(adinCubeInitialized) {
            adinCubeInitialized = false;
            AdinCubeInterstitialEventManager.OnAdCached -= OnAdinCubeInterstitialCached;
            AdinCubeInterstitialEventManager.OnAdShown -= OnAdinCubeInterstitialShown;
            AdinCubeInterstitialEventManager.OnError -= OnAdinCubeInterstitialError;
            AdinCubeInterstitialEventManager.OnAdClicked -= OnAdinCubeInterstitialClicked;
            AdinCubeInterstitialEventManager.OnAdHidden -= OnAdinCubeInterstitialHidden;
            AdinCubeBannerEventManager.OnAdShown -= OnAdinCubeBannerShown;
            AdinCubeBannerEventManager.OnError -= OnAdinCubeBannerError;
            AdinCubeBannerEventManager.OnAdClicked -= OnAdinCubeBannerClicked;
            AdinCubeRewardedEventManager.OnAdCompleted -= OnAdinCubeRewardCompleted;
            AdinCubeRewardedEventManager.OnAdFetched -= OnAdinCubeRewardFetched;
            AdinCubeRewardedEventManager.OnAdShown -= OnAdinCubeRewardShown;
            AdinCubeRewardedEventManager.OnError -= OnAdinCubeRewardError;
            AdinCubeRewardedEventManager.OnAdClicked -= OnAdinCubeRewardClicked;
            AdinCubeRewardedEventManager.OnAdHidden -= OnAdinCubeRewardHidden;
        }
    }

    /// <summary>
    /// Only logs the scene. Banner changes per scene come from UpdateBannerVisibility, which polls
    /// every frame.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {	
        DevConsole.Log("OnLevelWasLoaded - " + level + " - " + Application.loadedLevelName);
    }

    /// <summary>
    /// Initializes at once. A positive initializeDelay would instead defer InitializeAds to Update.
    /// </summary>
    public void Start()
    {
        initializeDelay = 0f;
        InitializeAds();
    }

    /// <summary>
    /// The order of steps matters. adsAreActive is settled first, then AppLovin and AdinCube are
    /// started, and only then are the priority lists read, because ReadPriorityConfig includes a
    /// network only if its initialized flag is already set.
    /// </summary>
    public void InitializeAds()
    {
        // First-run gate. The first call saves the local time in sortable form and disables ads
        // when NoAdsFirstDay is nonzero. Later calls disable ads only while less than a whole day
        // has passed and the day of month is unchanged, so a first run late in the evening gets
        // ads again after midnight.
        var currentTime = System.DateTime.Now;
        var firstTime = GetFirstCheckDate();
        if(firstTime.Length == 0) {
            SetFirstCheckDate(currentTime.ToString("s"));
            if(GameConfig.GetConfigValueAsInt("NoAdsFirstDay") != 0) {
                adsAreActive = false;
                DevConsole.Log("Ads: FirstCheckDate 1 -> active=false");
            }
        } else {
            var firstTimeValue = System.DateTime.Parse(firstTime);
            if((currentTime - firstTimeValue).Days <= 0 && firstTimeValue.Day == currentTime.Day) {
                if(GameConfig.GetConfigValueAsInt("NoAdsFirstDay") != 0) {
                    adsAreActive = false;
                    DevConsole.Log("Ads: FirstCheckDate 2 -> active=false");
                }
            }
        }
        // Each of these turns ads off whatever the first-day result was; none of them can turn ads
        // back on.
        if(Platform.noAds) {
            adsAreActive = false;
            DevConsole.Log("Ads: Platform.noAds -> active=false");
        }
        if(Player.HasRemovedAds()) {
            adsAreActive = false;
            DevConsole.Log("Ads: Player.HasRemovedAds -> active=false");
        }
        // Rewarded videos can be wanted while ads are off. For that reason AppLovin and AdinCube
        // start when either ads are active or the shop allows watching ads for a reward.
        var watchAdsReward = GameIAPShop.IsWatchAdvertisementRewardPossible();
        DevConsole.Log("Ads: IsWatchAdvertisementRewardPossible - " + watchAdsReward);
        if(adsAreActive || watchAdsReward)
            InitializeAppLovin();
        // Reign serves only banners and interstitials, so it is created only when ads are active.
        // Slot 2 is left to Update.
        if(adsAreActive) {
            adReignBanner1 = CreateReignBanner(1);
            adReignInterstitial1 = CreateReignInterstitial(1);
        }
        // AdinCube is set up only when Platform.GetAndroidVersion() reports 11 or more. Every
        // handler added here is removed in OnDestroy.
        if(adsAreActive || watchAdsReward)
            if(Platform.GetAndroidVersion() >= 11) {
                DevConsole.Log("Ads: AdinCube.SetAndroidAppKey");
                AdinCube.SetAndroidAppKey(adinCubeAppKey);
                AdinCubeInterstitialEventManager.OnAdCached += OnAdinCubeInterstitialCached;
                AdinCubeInterstitialEventManager.OnAdShown += OnAdinCubeInterstitialShown;
                AdinCubeInterstitialEventManager.OnError += OnAdinCubeInterstitialError;
                AdinCubeInterstitialEventManager.OnAdClicked += OnAdinCubeInterstitialClicked;
                AdinCubeInterstitialEventManager.OnAdHidden += OnAdinCubeInterstitialHidden;
                AdinCubeBannerEventManager.OnAdShown += OnAdinCubeBannerShown;
                AdinCubeBannerEventManager.OnError += OnAdinCubeBannerError;
                AdinCubeBannerEventManager.OnAdClicked += OnAdinCubeBannerClicked;
                AdinCubeRewardedEventManager.OnAdCompleted += OnAdinCubeRewardCompleted;
                AdinCubeRewardedEventManager.OnAdFetched += OnAdinCubeRewardFetched;
                AdinCubeRewardedEventManager.OnAdShown += OnAdinCubeRewardShown;
                AdinCubeRewardedEventManager.OnError += OnAdinCubeRewardError;
                AdinCubeRewardedEventManager.OnAdClicked += OnAdinCubeRewardClicked;
                AdinCubeRewardedEventManager.OnAdHidden += OnAdinCubeRewardHidden;
                adinCubeInitialized = true;
            }
        ReadPriorityConfig(PriorityConfigType.Interstitials, interstitialPriority);
        ReadPriorityConfig(PriorityConfigType.Banners, bannerPriority);
        ReadPriorityConfig(PriorityConfigType.Rewards, rewardsPriority);
        // Re-reads the three priority lists whenever GameConfig reports a newer download.
        GameConfig.RegisterConfigValuesDownloadedCallback(NewerConfigDownloadedCallback);
        // Arms the log-only readiness check in Update ten seconds from now.
        checkInterstitialReadyMsgTime = Time.time + 10f;
    }

    /// <summary>
    /// Rebuilds the lists in place with fresh random orders. Which networks take part depends on
    /// the initialized flags at the time of the call.
    /// </summary>
    public void NewerConfigDownloadedCallback()
    {
        ReadPriorityConfig(PriorityConfigType.Interstitials, interstitialPriority);
        ReadPriorityConfig(PriorityConfigType.Banners, bannerPriority);
        ReadPriorityConfig(PriorityConfigType.Rewards, rewardsPriority);
    }

    /// <summary>
    /// Fills priority with a random order of networks weighted by config. Each config line is
    /// "language reignWeight appLovinWeight adinCubeWeight", separated by single spaces. Lines with
    /// fewer than four fields are skipped, and a non-numeric weight that gets read makes
    /// Int32.Parse throw.
    /// </summary>
    public void ReadPriorityConfig(PriorityConfigType type, List<AdsType> priority)
    {
        priority.Clear();

        string priorityConfigKey = null;
        if(type == PriorityConfigType.Interstitials)
            priorityConfigKey = "InterstitialPriorityConfig";
        else if(type == PriorityConfigType.Banners)
            priorityConfigKey = "BannerPriorityConfig";
        else if(type == PriorityConfigType.Rewards)
            priorityConfigKey = "RewardPriorityConfig";

        var configStrings = GameConfig.GetConfigValues(priorityConfigKey);
        var currLang = Trl.GetSystemLanguageID();
        var tmpPriority = new List<AdsTypeVal>();

        for(var i = 0; i < configStrings.Length; i++)
        {
            var tmpStr = configStrings[i].Split(' ');
            if(tmpStr.Length < 4)
                continue;
            // A line applies when its language is "*" or matches the system language, ignoring
            // case. Each applying line clears the list first, so the last applying line wins, even
            // a "*" line that follows a language line.
            if(tmpStr[0] == "*" || String.Equals(tmpStr[0], currLang, StringComparison.OrdinalIgnoreCase))
            {
                tmpPriority.Clear();
                // Reign is offered only for interstitials and banners. AppLovin is offered only
                // for interstitials and rewards, once initialized. AdinCube is offered for all
                // three kinds, once initialized.
                if(type == PriorityConfigType.Interstitials || type == PriorityConfigType.Banners)
                    tmpPriority.Add(new AdsTypeVal(AdsType.Reign, Int32.Parse(tmpStr[1])));
                if(type == PriorityConfigType.Interstitials || type == PriorityConfigType.Rewards)
                    if(appLovinInitialized)
                        tmpPriority.Add(new AdsTypeVal(AdsType.AppLovin, Int32.Parse(tmpStr[2])));
                if(adinCubeInitialized)
                    tmpPriority.Add(new AdsTypeVal(AdsType.AdinCube, Int32.Parse(tmpStr[3])));
            }
        }

        // When nothing matched, interstitials and banners fall back to Reign alone at weight 100.
        // Rewards stay empty, so no rewarded video is loaded.
        if(type == PriorityConfigType.Interstitials || type == PriorityConfigType.Banners)
            if(tmpPriority.Count == 0)
                tmpPriority.Add(new AdsTypeVal(AdsType.Reign, 100));

        // Weighted draw without replacement: pick an index with probability proportional to its
        // weight, append it, remove it and repeat. Example: Reign 50, AppLovin 30, AdinCube 20
        // gives all=100; a draw of 65 passes the cumulative 50 and stops at 80, so AppLovin comes
        // first, and the next draw runs over the remaining 70.
        while(tmpPriority.Count > 0)
        {
            var all = 0;
            int i;
            for(i = 0; i < tmpPriority.Count; i++)
                all += tmpPriority[i].val;
            // All-zero weights would give Random.Range(0,0). Setting all to 1 forces a draw of 0,
            // which no cumulative sum exceeds, so the clamp below takes the last entry and zero
            // weights yield the list in reverse order.
            if(all == 0)
                all = 1;
            // The integer overload excludes the upper bound, so value runs from 0 to all-1.
            var value = UnityEngine.Random.Range(0, all);
            all = 0;
            for(i = 0; i < tmpPriority.Count; i++)
            {
                all += tmpPriority[i].val;
                if(value < all)
                    break;
            }
            // Reached when no cumulative sum exceeded value, for instance when every weight is
            // zero.
            if(i >= tmpPriority.Count)
                i = tmpPriority.Count-1;
            priority.Add(tmpPriority[i].type);
            tmpPriority.RemoveAt(i);
        }
        
        var s = priorityConfigKey + " ";
        for(int i = 0; i < priority.Count; i++)
            s += (" " + priority[i]);
        DevConsole.Log(s);
    }

    /// <summary>
    /// Per-frame driver. Banner visibility runs first. The second Reign slots are created only
    /// after slot 1's creation callback has fired, with one attempt each. Then come the
    /// interstitial and reward loaders, which their own timers throttle.
    /// </summary>
    public void Update()
    {
        if(initializeDelay > 0) {
            initializeDelay -= Time.deltaTime;
            if(initializeDelay <= 0) {
                initializeDelay = 0f;
                InitializeAds();
            }
            return;
        }
        UpdateBannerVisibility();
        if(adsAreActive) {
            if(!reignBannerCalledCreate2) {
                if(reignBannerCreateCallbackCalled1) {
                    reignBannerCalledCreate2 = true;
                    adReignBanner2 = CreateReignBanner(2);
                }
            }
            if(!reignInterstitialCalledCreate2) {
                if(reignInterstitialCreateCallbackCalled1) {
                    reignInterstitialCalledCreate2 = true;
                    adReignInterstitial2 = CreateReignInterstitial(2);
                }
            }
        }
        StepLoadInterstitials();
        StepLoadRewardVideo();
        // Polls every five seconds for the first moment a full-screen ad could show, logs it once,
        // then stops by setting the time to 0. OnShowInterstitial(false) re-arms it.
        if(adsAreActive && checkInterstitialReadyMsgTime > 0 && checkInterstitialReadyMsgTime < Time.time) {
            if(CanShowNextFullScreenAd(false)) {
                checkInterstitialReadyMsgTime = 0f;
                DevConsole.Log("CanShowNextFullScreenAd -> true");
            }
            else
                checkInterstitialReadyMsgTime = Time.time+5f;
        }
    }

    public static bool AdsAreActive()
    {
        // Returns false when no controller exists.
        return instance ? instance.adsAreActive : false;
    }

    /// <summary>
    /// Hides the banner before clearing the flag. After that ShowBanner refuses, so
    /// UpdateBannerVisibility cannot bring the banner back.
    /// </summary>
    public static void OnHasRemovedAds()
    {
        if(instance && instance.adsAreActive) {
            HideBanner();
            instance.adsAreActive = false;
        }
    }

    /// <summary>
    /// Trip ads use their own spacing. The first trip interstitial waits
    /// TripFirstInterstitialTimeInMin and later ones wait TripNextInterstitialTimeInMin, both
    /// measured from lastInterstitialCheckTime, which regular shows also reset. Example: with a
    /// first interval of 5 minutes, the first trip ad may show once 300 s have passed and some
    /// network is ready.
    /// </summary>
    public static bool CanShowNextTripFullScreenAd()
    {
        if(!instance)
            return false;
        if(!instance.adsAreActive)
            return false;
        float time;
        if(instance.tripInterstitialShowCount > 0)
            time = instance.GetTripNextInterstitialTimeInMin()*60;
        else
            time = instance.GetTripFirstInterstitialTimeInMin()*60;
        return ((Time.time >= instance.lastInterstitialCheckTime+time)
            && IsFullScreenReady());
    }

    /// <summary>
    /// Cooldown check. For example, MinNextInterstitialTimeInMin 3 means 180 s must pass since
    /// lastInterstitialCheckTime, and at least one network must have an ad ready. Multiplayer uses
    /// its own minutes key.
    /// </summary>
    public static bool CanShowNextFullScreenAd(bool multiplayer)
    {
        return instance ? instance.adsAreActive ? ((Time.time >= instance.lastInterstitialCheckTime+(!multiplayer ? (instance.GetMinNextInterstitialTimeInMin()*60) : (instance.GetMinNextMultiplayerInterstitialTimeInMin()*60))) && IsFullScreenReady()) : false : false;
    }

    /// <summary>
    /// Requests at most one preload per step while walking the priority list. It stops at the first
    /// network that already has an ad ready, so lower networks are loaded only while every network
    /// above them has nothing ready and no new request to make.
    /// </summary>
    public void StepLoadInterstitials()
    {
        if(!adsAreActive)
            return;
        // The first call only arms the timer ten seconds ahead.
        if(nextStepLoadInterstitialsTime == 0) {
            nextStepLoadInterstitialsTime = Time.time + 10f;
            return;
        }
        if(nextStepLoadInterstitialsTime > Time.time)
            return;
        // Later steps run every quarter of the interstitial cooldown; a 4-minute cooldown gives
        // one step every 60 s. The timer advances even when the step is skipped just below.
        nextStepLoadInterstitialsTime = Time.time + GetMinNextInterstitialTimeInMin()*60/4f;
        if(IsShowingInterstitialNow())
            return;
        for(int i = 0; i < interstitialPriority.Count; i++) {
            var type = interstitialPriority[i];
            if(type == AdsType.Reign) {
                if(reignInterstitialReady1 || reignInterstitialReady2)
                    break;
                // Picks slot 1 unless slot 1 was shown last and slot 2 exists, so caching
                // alternates between the slots. If the chosen slot is already requested, no
                // request is made and the loop moves on to the next network.
                if(!(instance.lastShowReignInterstitialNum == 1 && reignInterstitialCreateSucceeded2) && reignInterstitialCreateSucceeded1) {
                    if(!reignInterstitialRequested1) {
                        reignInterstitialRequested1 = true;
                        DevConsole.Log("Ads: - adReignInterstitial1.Cache");
                        adReignInterstitial1.Cache();
                        break;
                    }
                } else if(reignInterstitialCreateSucceeded2 && !reignInterstitialRequested2) {
                    reignInterstitialRequested2 = true;
                    DevConsole.Log("Ads: - adReignInterstitial2.Cache");
                    adReignInterstitial2.Cache();
                    break;
                }
            } else if(type == AdsType.AppLovin) {
                // A pending request (requested but not yet loaded) falls through to the next
                // network without a new request.
                if(appLovinInterstitialReady)
                    break;
                if(!appLovinInterstitialRequested) {
                    appLovinInterstitialRequested = true;
                    DevConsole.Log("Ads: - AppLovin.PreloadInterstitial");
                    AppLovin.PreloadInterstitial();
                    break;
                }
            } else if(type == AdsType.AdinCube) {
                // Readiness is asked of the SDK rather than kept in a flag. A pending request that
                // is not ready yet lets the loop continue.
                if(adinCubeInitialized)
                    if(adinCubeInterstitialRequested)
                        if(AdinCube.Interstitial.IsReady())
                            break;
                if(adinCubeInitialized)
                    if(!adinCubeInterstitialRequested) {
                        adinCubeInterstitialRequested = true;
                        DevConsole.Log("Ads: - AdinCube.Interstitial.Init");
                        AdinCube.Interstitial.Init();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Returns the highest-priority network with an ad ready, or AdsType.num as the "none" value.
    /// It expects instance to be set; the shown callers check it first.
    /// </summary>
    public static AdsType GetInterstitialReadyType()
    {
        for(int i = 0; i < instance.interstitialPriority.Count; i++) {
            var type = instance.interstitialPriority[i];
            if(type == AdsType.Reign) {
                if(instance.reignInterstitialReady1 || instance.reignInterstitialReady2)
                    return AdsType.Reign;
            }
            else if(type == AdsType.AppLovin) {
                if(instance.appLovinInterstitialReady)
                    return AdsType.AppLovin;
            }
            else if(type == AdsType.AdinCube)
                if(instance.adinCubeInitialized)
                    if(AdinCube.Interstitial.IsReady())
                        return AdsType.AdinCube;
        }
        return AdsType.num;
    }

    public static bool IsFullScreenReady()
    {
        return instance ? instance.adsAreActive ? GetInterstitialReadyType() != AdsType.num : false : false;
    }

    /// <summary>
    /// Checks trip timing itself, so it skips the regular cooldown in ShowFullScreen. A trip ad
    /// that is shown also restarts the shared cooldown and moves later trip ads to the next-trip
    /// interval.
    /// </summary>
    public static bool ShowTripFullScreen()
    {
        if(!CanShowNextTripFullScreenAd()) {
            DevConsole.Log("Ads: ShowTripFullScreen -> !CanShowNextTripFullScreenAd");
            return false;
        }
        var result = ShowFullScreen(false, false, true, true, "Trip");
        if(result && instance)
            instance.tripInterstitialShowCount++;
        return result;
    }

    /// <summary>
    /// Regular entry point. It enforces active ads and the cooldown, restarts the cooldown on
    /// success, and logs under "MainMenu".
    /// </summary>
    public static bool ShowFullScreen(bool multiplayer)
    {
        return ShowFullScreen(multiplayer, false, false, true, "MainMenu");
    }

    /// <summary>
    /// notCheckActive and notCheckCanShow skip the active and cooldown checks,
    /// setLastInterstitialTime restarts the cooldown, and type prefixes the analytics event name.
    /// The result is true once a network's Show was called; the ad actually appearing is reported
    /// later through that network's callbacks.
    /// </summary>
    public static bool ShowFullScreen(bool multiplayer, bool notCheckActive, bool notCheckCanShow, bool setLastInterstitialTime, String type)
    {
        if(!instance)
            return false;
        if(instance.initializeDelay > 0)
            return false;
        if(!notCheckActive)
            if(!instance.adsAreActive)
                return false;
        if(!notCheckCanShow)
            if(!CanShowNextFullScreenAd(multiplayer))
                return false;
       	DevConsole.Log("Ads: ShowFullScreen");
        var readyType = GetInterstitialReadyType();
        if(readyType == AdsType.num)
            return false;
        switch(readyType) {
        case AdsType.Reign:
            // Shows slot 1 unless both slots are ready and slot 1 went last, which alternates the
            // two slots.
            if(instance.reignInterstitialReady1 && !(instance.reignInterstitialReady2 && instance.lastShowReignInterstitialNum == 1)) {
                DevConsole.Log("Ads: -> adReignInterstitial1.Show");
                GameAnalytics.LogAnalyticsEvent("Ads", type+"Interstitial", "Reign", 1);
                instance.lastShowReignInterstitialNum = 1;
                instance.adReignInterstitial1.Show();
            } else if(instance.reignInterstitialReady2) {
                DevConsole.Log("Ads: -> adReignInterstitial2.Show");
                GameAnalytics.LogAnalyticsEvent("Ads", type+"Interstitial", "Reign", 1);
                instance.lastShowReignInterstitialNum = 2;
                instance.adReignInterstitial2.Show();
            }
            break;
        case AdsType.AppLovin:
            DevConsole.Log("Ads: -> AppLovin.ShowInterstitial");
            GameAnalytics.LogAnalyticsEvent("Ads", type+"Interstitial", "AppLovin", 1);
            AppLovin.ShowInterstitial();
            break;
        case AdsType.AdinCube:
            DevConsole.Log("Ads: -> AdinCube.Interstitial.Show");
            GameAnalytics.LogAnalyticsEvent("Ads", type+"Interstitial", "AdinCube", 1);
            AdinCube.Interstitial.Show();
            break;
        }
        // lastInterstitialShowTime is set on every show so that AppLovin's DISPLAYED event can be
        // matched to it within one second.
        if(setLastInterstitialTime)
            instance.lastInterstitialCheckTime = Time.time;
        instance.lastInterstitialShowTime = Time.time;
        return true;
    }

    /// <summary>
    /// Shared by every network's shown and hidden events. While an interstitial is visible,
    /// UpdateBannerVisibility hides the banner and both loaders skip their steps. Hiding re-arms
    /// the readiness log check five seconds later.
    /// </summary>
    public void OnShowInterstitial(bool show)
    {
        DevConsole.Log("Ads: OnShowInterstitial " + show);
        interstitialVisible = show;
        if(!show)
            checkInterstitialReadyMsgTime = Time.time + 5f;
    }

    public static bool IsShowingInterstitialNow()
    {
        return instance && instance.interstitialVisible;
    }

    /// <summary>
    /// Each OnEnterBannerOff needs a matching OnLeaveBannerOff. The banner may show only while the
    /// counter is zero or below.
    /// </summary>
    public static void OnEnterBannerOff()
    {
        if(instance) {
            DevConsole.Log("Ads: OnEnterBannerOff");
            instance.bannerOffCounter++;
        }
    }

    public static void OnLeaveBannerOff()
    {
        if(instance) {
            DevConsole.Log("Ads: OnLeaveBannerOff");
            instance.bannerOffCounter--;
        }
    }

    /// <summary>
    /// Decides each frame whether a banner should be up. The main menu always wants one and ends
    /// the start-up phase. The start and cloud save scenes want one only during start-up, only when
    /// the cloud storage scene will not open, and only if AdinCube leads the banner priority or a
    /// Reign banner exists.
    /// </summary>
    public void UpdateBannerVisibility()
    {
        if(!IsAnyBannerCreated())
            return;
        var showBanner = false;
        if(String.Equals(Application.loadedLevelName, LoadingLevel.levelMainMenu, StringComparison.OrdinalIgnoreCase)) {
            showBanner = true;
            firstBannerToShowOnStart = false;
        }
        else {
            if(firstBannerToShowOnStart && !CloudSave_Controller.WillOpenCloudStorageScene() &&
               (String.Equals(Application.loadedLevelName, LoadingLevel.levelStart, StringComparison.OrdinalIgnoreCase) ||
                String.Equals(Application.loadedLevelName, CloudSave_Config.cloudSaveSceneName, StringComparison.OrdinalIgnoreCase))) {
                if(bannerPriority.Count != 0)
                    if(bannerPriority[0] == AdsType.AdinCube ||
                       reignBannerCreated1 || reignBannerCreated2)
                        showBanner = true;
            }
            else
                firstBannerToShowOnStart = false;
        }
        // A banner-off region or a visible interstitial overrides the decision made for the scene.
        if(bannerOffCounter > 0)
            showBanner = false;
        if(IsShowingInterstitialNow())
            showBanner = false;
        // Calls ShowBanner only when no banner is visible and HideBanner only when one is.
        if(showBanner) {
            if(!IsAnyBannerVisible())
                ShowBanner();
        }
        else {
            if(IsAnyBannerVisible())
                HideBanner();
        }
    }

    /// <summary>
    /// True as soon as AdinCube is initialized, even before any banner was shown, or once a Reign
    /// slot's creation has succeeded.
    /// </summary>
    protected static bool IsAnyBannerCreated()
    {
        return instance ? instance.adinCubeInitialized || (instance.adReignBanner1 != null && instance.reignBannerCreated1) || (instance.adReignBanner2 != null && instance.reignBannerCreated2) : false;
    }

    /// <summary>
    /// AdinCube visibility comes from the local flag; Reign visibility comes from each banner's own
    /// Visible property.
    /// </summary>
    protected static bool IsAnyBannerVisible()
    {
        return instance ? instance.adinCubeBannerVisible || (instance.adReignBanner1 != null && instance.reignBannerCreated1 && instance.adReignBanner1.Visible) || (instance.adReignBanner2 != null && instance.reignBannerCreated2 && instance.adReignBanner2.Visible) : false;
    }

    /// <summary>
    /// Hides every visible banner on all networks, whatever the value of adsAreActive.
    /// </summary>
    protected static void HideBanner()
    {
        if(!instance)
            return;
        DevConsole.Log("Ads: HideBanner");
        if(instance.adinCubeBannerVisible) {
            DevConsole.Log("Ads: -> instance.adinCubeBannerVisible = false");
            AdinCube.Banner.Hide();
            instance.adinCubeBannerVisible = false;
        }
        if(instance.adReignBanner1 != null && instance.reignBannerCreated1)
            if(instance.adReignBanner1.Visible) {
                DevConsole.Log("Ads: -> adReignBanner1.Visible = false");
                instance.adReignBanner1.Visible = false;
            }
        if(instance.adReignBanner2 != null && instance.reignBannerCreated2)
            if(instance.adReignBanner2.Visible) {
                DevConsole.Log("Ads: -> adReignBanner2.Visible = false");
                instance.adReignBanner2.Visible = false;
            }
    }
    
    /// <summary>
    /// Shows one banner. AdinCube wins when it is initialized, has not reported a banner error, and
    /// either no Reign banner is usable or AdinCube leads the banner priority. Otherwise Reign slot
    /// 1 or 2 is shown, alternating through lastShowReignBannerNum. The result is true whenever ads
    /// are active, even if no network could show.
    /// </summary>
    protected static bool ShowBanner()
    {
        if(!instance)
            return false;
        if(!instance.adsAreActive)
            return false;
        if(IsAnyBannerVisible()) {
            DevConsole.Log("Ads: -> already visible");
            return true;
        }
        // A Reign slot is usable once its creation succeeded and while its latest event was not a
        // creation error.
        var canShowReign1 = instance.adReignBanner1 != null && instance.reignBannerCreated1 && !instance.reignBannerCreateError1;
        var canShowReign2 = instance.adReignBanner2 != null && instance.reignBannerCreated2 && !instance.reignBannerCreateError2;
        if(instance.adinCubeInitialized && !instance.adinCubeBannerError &&
           ((!canShowReign1 && !canShowReign2) || (instance.bannerPriority.Count > 0 && instance.bannerPriority[0] == AdsType.AdinCube))) {
            DevConsole.Log("Ads: -> AdinCube.Banner.Show");
            AdinCube.Banner.Show(AdinCube.Banner.Size.BannerSize_320x50, AdinCube.Banner.Position.BannerPosition_TOP);
            instance.adinCubeBannerVisible = true;
            GameAnalytics.LogAnalyticsEvent("Ads", "Banner", "AdinCube", 1);
        }
        else if(canShowReign1 && (!canShowReign2 || instance.lastShowReignBannerNum != 1)) {
            DevConsole.Log("Ads: -> adReignBanner1.Visible = true");
            instance.lastShowReignBannerNum = 1;
            instance.adReignBanner1.Visible = true;
            GameAnalytics.LogAnalyticsEvent("Ads", "Banner", "Reign", 1);
        }
        else if(canShowReign2) {
            DevConsole.Log("Ads: -> adReignBanner2.Visible = true");
            instance.lastShowReignBannerNum = 2;
            instance.adReignBanner2.Visible = true;
            GameAnalytics.LogAnalyticsEvent("Ads", "Banner", "Reign", 1);
        }
        return true;
    }

    /// <summary>
    /// Keeps one rewarded video loading in priority order. It does not depend on adsAreActive,
    /// because rewards may be allowed while ads are off. The first call arms a one-second timer,
    /// and later steps run every three seconds.
    /// </summary>
    public void StepLoadRewardVideo()
    {
        if(nextStepLoadRewardsTime == 0) {
            nextStepLoadRewardsTime = Time.time + 1f;
            return;
        }
        if(nextStepLoadRewardsTime > Time.time)
            return;
        nextStepLoadRewardsTime = Time.time + 3f;
        if(IsShowingInterstitialNow())
            return;
        if(!GameIAPShop.IsWatchAdvertisementRewardPossible())
            return;
        // The 15-second wait between load requests expires here; a load failure event clears it
        // early.
        if(loadRewardsWaitTime > 0)
            if(Time.time > loadRewardsWaitTime)
                loadRewardsWaitTime = 0f;
        for(int i = 0; i < rewardsPriority.Count; i++) {
            var type = rewardsPriority[i];
            // Reign has no rewarded videos, so it is skipped even if it is listed.
            if(type == AdsType.Reign) {
                continue;
            }
            else if(type == AdsType.AppLovin) {
                // Stops at a ready video. A new request starts only when no wait is pending, but
                // the loop stops either way. A load already requested is checked with the SDK and
                // marked ready once loaded; while it is still loading, the loop goes on to the
                // next network.
                if(appLovinRewardReady)
                    break;
                if(!appLovinRewardRequested) {
                    if(loadRewardsWaitTime == 0) {
                        appLovinRewardRequested = true;
                        DevConsole.Log("Ads: - AppLovin.LoadRewardedInterstitial");
                        AppLovin.LoadRewardedInterstitial();
                        loadRewardsWaitTime = Time.time+15f;
                    }
                    break;
                }
                else if(AppLovin.IsIncentInterstitialReady()) {
                    appLovinRewardReady = true;
                    break;
                }
            }
            else if(type == AdsType.AdinCube) {
                // Same scheme for AdinCube, used only when AdinCube was initialized.
                if(adinCubeRewardReady)
                    break;
                if(adinCubeInitialized) {
                    if(!adinCubeRewardRequested) {
                        if(loadRewardsWaitTime == 0) {
                            adinCubeRewardRequested = true;
                            DevConsole.Log("Ads: - AdinCube.Rewarded.Fetch()");
                            AdinCube.Rewarded.Fetch();
                            loadRewardsWaitTime = Time.time+15f;
                        }
                        break;
                    }
                    else if(AdinCube.Rewarded.IsReady()) {
                        adinCubeRewardReady = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first network in reward priority whose video is marked ready, or AdsType.num. It
    /// expects instance to be set, which IsAvailableRewardVideoAd and ShowRewardVideoAd check.
    /// </summary>
    public static AdsType GetRewardVideoReadyType()
    {
        for(int i = 0; i < instance.rewardsPriority.Count; i++) {
            var type = instance.rewardsPriority[i];
            if(type == AdsType.Reign) {
                continue;
            }
            else if(type == AdsType.AppLovin) {
                if(instance.appLovinRewardReady)
                    return AdsType.AppLovin;
            }
            else if(type == AdsType.AdinCube)
                if(instance.adinCubeRewardReady)
                    return AdsType.AdinCube;
        }
        return AdsType.num;
    }

    public static bool IsAvailableRewardVideoAd()
    {
        return instance ? GetRewardVideoReadyType() != AdsType.num : false;
    }

    /// <summary>
    /// Clears the chosen network's requested and ready flags before showing, so the loader fetches
    /// the next video. It stores the callback and argument for that network's reward event,
    /// replacing any callback left from an earlier show that paid no reward.
    /// </summary>
    public static bool ShowRewardVideoAd(Boo.Lang.ICallable rewardCallback, String rewardParam)
    {
        if(!instance)
            return false;
        var readyType = GetRewardVideoReadyType();
        if(readyType == AdsType.num)
            return false;
        switch(readyType)
        {
            case AdsType.AppLovin:
            DevConsole.Log("Ads: AppLovin.ShowRewardedInterstitial");
            GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoStarted", "AppLovin", 1);
            instance.appLovinRewardRequested = false;
            instance.appLovinRewardReady = false;
            AppLovin.ShowRewardedInterstitial();
            break;
            case AdsType.AdinCube:
            DevConsole.Log("Ads: AdinCube.Rewarded.Show");
            GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoStarted", "AdinCube", 1);
            instance.adinCubeRewardRequested = false;
            instance.adinCubeRewardReady = false;
            AdinCube.Rewarded.Show();
            break;
            default:
            return false;
        }
        // lastRewardShowTime lets a DISPLAYED event from AppLovin count as this show when it comes
        // within one second.
        instance.lastRewardShowTime = Time.time;
        instance.rewardedCallback = rewardCallback;
        instance.rewardedParam = rewardParam;
        return true;
    }

    /// <summary>
    /// Registers this GameObject, by name, as the receiver of AppLovin plugin events, which arrive
    /// in onAppLovinEventReceived. appLovinInitialized must be set before ReadPriorityConfig runs
    /// for AppLovin to be ranked.
    /// </summary>
    void InitializeAppLovin()
    {
        DevConsole.Log("Ads: AppLovin.InitializeSdk");
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);
        appLovinInitialized = true;
    }

    /// <summary>
    /// Reads the number between the first and second "|" of an event string that has at least three
    /// parts, truncated toward zero: "X|12.7|Y" gives 12. Fewer parts or a non-number give -1.
    /// </summary>
    protected int ParseAppLovinRewardValue(String @event)
    {
        var words = @event.Split('|');
        if(words.Length >= 3) {
            float val;
            if(Single.TryParse(words[1], out val))
                return (int)val;
            else
                return -1;
        }
        return -1;
    }

    /// <summary>
    /// Matches event names by substring. Any event containing LOADED marks the interstitial ready.
    /// HIDDEN, VIDEOSTOPPED, or a DISPLAYED within one second of ShowFullScreen clears the
    /// interstitial flags so StepLoadInterstitials preloads again. A positive reward info value
    /// goes to the shop, and a reward approval calls the stored callback once.
    /// </summary>
    public void onAppLovinEventReceived(String @event)
    {
        DevConsole.Log("Ads: onAppLovinEventReceived " + @event);
        if(@event.Contains("LOADED")) {
            appLovinInterstitialReady = true;
        }
        else if((@event.Contains("DISPLAYED") && instance.lastInterstitialShowTime > 0 && Time.time - instance.lastInterstitialShowTime < 1f) ||
                @event.Contains("HIDDEN") || @event.Contains("VIDEOSTOPPED")) {
            appLovinInterstitialReady = false;
            appLovinInterstitialRequested = false;
        }
        else if(@event.Contains("REWARDINFOAPPROVED")) {
            var val = ParseAppLovinRewardValue(@event);
            if(val > 0)
                GameIAPShop.OnReceivedAppLovinRewardInfoValue(val);
        }
        else if(@event.Contains("REWARDAPPROVED")) {
            if(rewardedCallback != null) {
                GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoApproved", "AppLovin", 1);
                rewardedCallback.Call(new object[] { rewardedParam });
                rewardedCallback = null;
            }
        }
        // Tracks visibility separately. DISPLAYED counts only within one second of one of our show
        // calls, and HIDDEN ends the visible state. A rewarded load failure clears the 15-second
        // wait and makes StepLoadRewardVideo due at once.
        if(@event.Contains("DISPLAYED")) {
            if((instance.lastInterstitialShowTime > 0 && Time.time - instance.lastInterstitialShowTime < 1f) ||
               (instance.lastRewardShowTime > 0 && Time.time - instance.lastRewardShowTime < 1f))
                OnShowInterstitial(true);
        }
        else if(@event.Contains("HIDDEN"))
            OnShowInterstitial(false);
        else if(@event.Contains("LOADREWARDEDFAILED")) {
            loadRewardsWaitTime = 0;
            nextStepLoadRewardsTime = Time.time;
        }
    }

    /// <summary>
    /// Builds the descriptor for banner slot 1 or 2 and starts creation; the result arrives later
    /// in the matching created callback. Slot 2 exists only on Amazon builds with Amazon ads
    /// enabled and a key; otherwise null is returned for it. The banner starts hidden, so only
    /// UpdateBannerVisibility decides when it appears.
    /// </summary>
    Reign.Ad CreateReignBanner(int num)
    {
        if(Platform.amazon) {
            if(noAmazonAds || bannerConfigAmazon.applicationKey.Length == 0) {
                if(num == 2)
                    return null;
            }
        } else if(num == 2)
            return null;

        var desc = new Reign.AdDesc();
        desc.Testing = testingAds;
        desc.Visible = false;
        if(num == 1)
            desc.EventCallback = ReignBanner1EventCallback;
        else
            desc.EventCallback = ReignBanner2EventCallback;
        desc.UseClassicGUI = false;
        desc.GUIOverrideEnabled = false;
        desc.UnityUI_SortIndex = 1000;
        desc.Editor_AdAPI = Reign.AdAPIs.EditorTestAd;
        desc.Editor_AdGravity = Reign.AdGravity.Top_Center;
        desc.Editor_FixedWidthOverride = 320;
        desc.Editor_FixedHeightOverride = 50;
        desc.Editor_MillennialMediaAdvertising_APID = string.Empty;
        desc.Editor_MillennialMediaAdvertising_AdGravity = Reign.AdGravity.Top_Center;
        desc.WinRT_AdAPI = Reign.AdAPIs.MicrosoftAdvertising;
        desc.WinRT_MicrosoftAdvertising_ApplicationID = bannerConfigWinRTMicrosoft.applicationID;
        desc.WinRT_MicrosoftAdvertising_UnitID = bannerConfigWinRTMicrosoft.unitID;
        desc.WinRT_MicrosoftAdvertising_AdGravity = bannerConfigWinRTMicrosoft.position;
        desc.WinRT_MicrosoftAdvertising_AdSize = bannerConfigWinRTMicrosoft.size;
        // The slots use different networks per platform so they can alternate: Windows Phone 8
        // uses Microsoft then AdMob, iOS uses AdMob then iAd, and Android on Amazon builds uses
        // Amazon then AdMob.
        if(num == 1)
            desc.WP8_AdAPI = Reign.AdAPIs.MicrosoftAdvertising;
        else
            desc.WP8_AdAPI = Reign.AdAPIs.AdMob;
        desc.WP8_MicrosoftAdvertising_ApplicationID = bannerConfigWP8Microsoft.applicationID;
        desc.WP8_MicrosoftAdvertising_UnitID = bannerConfigWP8Microsoft.unitID;
        desc.WP8_MicrosoftAdvertising_AdGravity = bannerConfigWP8Microsoft.position;
        desc.WP8_MicrosoftAdvertising_AdSize = bannerConfigWP8Microsoft.size;
        desc.WP8_AdMob_UnitID = bannerConfigWP8AdMob.unitID;
        desc.WP8_AdMob_AdGravity = bannerConfigWP8AdMob.position;
        desc.WP8_AdMob_AdSize = bannerConfigWP8AdMob.size;
        desc.iOS_iAd_AdGravity = bannerConfigIOSiAd.position;
        desc.iOS_AdMob_UnitID = bannerConfigIOSAdMob.unitID;
        desc.iOS_AdMob_AdGravity = bannerConfigIOSAdMob.position;
        desc.iOS_AdMob_AdSize = bannerConfigIOSAdMob.size;
        if(num == 1)
            desc.iOS_AdAPI = Reign.AdAPIs.AdMob;
        else
            desc.iOS_AdAPI = Reign.AdAPIs.iAd;
        if(Platform.amazon) {
            if(num == 1 && !noAmazonAds && bannerConfigAmazon.applicationKey.Length > 0)
                desc.Android_AdAPI = Reign.AdAPIs.AmazonAds;
            else
                desc.Android_AdAPI = Reign.AdAPIs.AdMob;
        }
        else
            desc.Android_AdAPI = Reign.AdAPIs.AdMob;
        desc.Android_AdMob_UnitID = bannerConfigAndroidAdMob.unitID;
        desc.Android_AdMob_AdGravity = bannerConfigAndroidAdMob.position;
        desc.Android_AdMob_AdSize = bannerConfigAndroidAdMob.size;
        // The Amazon settings are filled in only while Amazon ads are enabled.
        if(!noAmazonAds) {
            desc.Android_AmazonAds_ApplicationKey = bannerConfigAmazon.applicationKey;
            desc.Android_AmazonAds_AdSize = bannerConfigAmazon.size;
            desc.Android_AmazonAds_AdGravity = bannerConfigAmazon.position;
        }
        DevConsole.Log("Ads: Creating banner " + num);
        return (num != 1) ? Reign.AdManager.CreateAd(desc, ReignBanner2CreatedCallback) : Reign.AdManager.CreateAd(desc, ReignBanner1CreatedCallback);
    }

    /// <summary>
    /// Marks that creation finished either way, which lets Update create slot 2. Only success makes
    /// the slot count as created.
    /// </summary>
    void ReignBanner1CreatedCallback(bool succeeded)
    {
        DevConsole.Log("Ads: ReignBanner1CreatedCallback: " + succeeded);
        reignBannerCreateCallbackCalled1 = true;
        if(succeeded)
            reignBannerCreated1 = true;
    }

    /// <summary>
    /// A creation error marks the slot unusable and hides it. Any other event clears the error, so
    /// the slot can be shown again.
    /// </summary>
    void ReignBanner1EventCallback(Reign.AdEvents adEvent, string eventMessage)
    {
        DevConsole.Log("Ads: ReignBanner1EventCallback: " + adEvent + " " + eventMessage);
        if(adEvent == Reign.AdEvents.CreationError) {
            reignBannerCreateError1 = true;
            if(instance.adReignBanner1.Visible) {
                instance.adReignBanner1.Visible = false;
                DevConsole.Log("Ads: -> adReignBanner1.Visible = false");
            }
        }
        else
            reignBannerCreateError1 = false;
    }

    /// <summary>
    /// Slot 2 counterpart of ReignBanner1CreatedCallback.
    /// </summary>
    void ReignBanner2CreatedCallback(bool succeeded)
    {
        DevConsole.Log("Ads: ReignBanner2CreatedCallback: " + succeeded);
        reignBannerCreateCallbackCalled2 = true;
        if(succeeded)
            reignBannerCreated2 = true;
    }

    /// <summary>
    /// Slot 2 counterpart of ReignBanner1EventCallback, using its own error flag and banner.
    /// </summary>
    void ReignBanner2EventCallback(Reign.AdEvents adEvent, string eventMessage)
    {
        DevConsole.Log("Ads: ReignBanner2EventCallback: " + adEvent + " " + eventMessage);
        if(adEvent == Reign.AdEvents.CreationError) {
            reignBannerCreateError2 = true;
            if(instance.adReignBanner2.Visible) {
                instance.adReignBanner2.Visible = false;
                DevConsole.Log("Ads: -> adReignBanner2.Visible = false");
            }
        }
        else
            reignBannerCreateError2 = false;
    }

    /// <summary>
    /// Follows the same slot rules as CreateReignBanner. Only Android differs between the slots:
    /// Amazon for slot 1 and AdMob for slot 2 on Amazon builds. The sort index is one above the
    /// banner's 1000.
    /// </summary>
    Reign.InterstitialAd CreateReignInterstitial(int num)
    {
        if(Platform.amazon) {
            if(noAmazonAds || interstitialConfigAmazon.applicationKey.Length == 0) {
                if(num == 2)
                    return null;
            }
        } else if(num == 2)
            return null;

        var desc = new Reign.InterstitialAdDesc();
        desc.Testing = testingAds;
        if(num == 1)
            desc.EventCallback = ReignInterstitial1EventCallback;
        else
            desc.EventCallback = ReignInterstitial2EventCallback;
        desc.UseClassicGUI = false;
        desc.GUIOverrideEnabled = false;
        desc.UnityUI_SortIndex = 1001;
        desc.WinRT_AdAPI = Reign.InterstitialAdAPIs.MicrosoftAdvertising;
        desc.WP8_AdAPI = Reign.InterstitialAdAPIs.AdMob;
        desc.WP8_AdMob_UnitID = interstitialConfigWP8AdMob.unitID;
        desc.iOS_AdAPI = Reign.InterstitialAdAPIs.AdMob;
        desc.iOS_AdMob_UnitID = interstitialConfigIOSAdMob.unitID;
        if(Platform.amazon) {
            if(num == 1 && !noAmazonAds && interstitialConfigAmazon.applicationKey.Length > 0)
                desc.Android_AdAPI = Reign.InterstitialAdAPIs.Amazon;
            else
                desc.Android_AdAPI = Reign.InterstitialAdAPIs.AdMob;
        }
        else
            desc.Android_AdAPI = Reign.InterstitialAdAPIs.AdMob;
        desc.Android_AdMob_UnitID = interstitialConfigAndroidAdMob.unitID;
        if(!noAmazonAds)
            desc.Android_Amazon_ApplicationKey = interstitialConfigAmazon.applicationKey;
        DevConsole.Log("Ads: Creating interstitial " + num);
        return (num != 1) ? Reign.InterstitialAdManager.CreateAd(desc, ReignInterstitial2CreatedCallback) : Reign.InterstitialAdManager.CreateAd(desc, ReignInterstitial1CreatedCallback);
    }

    /// <summary>
    /// Records the outcome. StepLoadInterstitials caches only slots whose creation succeeded, and
    /// the flag showing that the callback fired lets Update create slot 2.
    /// </summary>
    void ReignInterstitial1CreatedCallback(bool succeeded)
    {
        DevConsole.Log("Ads: ReignInterstitial1CreatedCallback: " + succeeded);
        reignInterstitialCreateCallbackCalled1 = true;
        reignInterstitialCreateSucceeded1 = succeeded;
    }

    /// <summary>
    /// Drives the slot's cycle. Cached makes it ready. AdShown clears requested and ready, so the
    /// next loader step caches a new ad, and marks an interstitial as visible. A caching error
    /// clears requested so a later step retries, and dismissal or leaving the app ends the visible
    /// state.
    /// </summary>
    void ReignInterstitial1EventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
    {
        DevConsole.Log("Ads: ReignInterstitial1EventCallback: " + adEvent + " " + eventMessage);
        switch(adEvent)
        {
        case Reign.InterstitialAdEvents.Cached:
            reignInterstitialReady1 = true;
            break;
        case Reign.InterstitialAdEvents.AdShown:
            reignInterstitialRequested1 = false;
            reignInterstitialReady1 = false;
            OnShowInterstitial(true);
            break;
        case Reign.InterstitialAdEvents.CachingError:
            reignInterstitialRequested1 = false;
            break;
        case Reign.InterstitialAdEvents.Dismissed:
        case Reign.InterstitialAdEvents.UserLeftApplication:
            OnShowInterstitial(false);
            break;
        }
    }

    /// <summary>
    /// Slot 2 counterpart of ReignInterstitial1CreatedCallback.
    /// </summary>
    void ReignInterstitial2CreatedCallback(bool succeeded)
    {
        DevConsole.Log("Ads: ReignInterstitial2CreatedCallback: " + succeeded);
        reignInterstitialCreateCallbackCalled2 = true;
        reignInterstitialCreateSucceeded2 = succeeded;
    }

    /// <summary>
    /// Slot 2 counterpart of ReignInterstitial1EventCallback, with the same transitions on its own
    /// flags.
    /// </summary>
    void ReignInterstitial2EventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
    {
        DevConsole.Log("Ads: ReignInterstitial2EventCallback: " + adEvent + " " + eventMessage);
        switch(adEvent)
        {
        case Reign.InterstitialAdEvents.Cached:
            reignInterstitialReady2 = true;
            break;
        case Reign.InterstitialAdEvents.AdShown:
            reignInterstitialRequested2 = false;
            reignInterstitialReady2 = false;
            OnShowInterstitial(true);
            break;
        case Reign.InterstitialAdEvents.CachingError:
            reignInterstitialRequested2 = false;
            break;
        case Reign.InterstitialAdEvents.Dismissed:
        case Reign.InterstitialAdEvents.UserLeftApplication:
            OnShowInterstitial(false);
            break;
        }
    }

    void OnAdinCubeInterstitialCached()
    {
        DevConsole.Log("Ads: OnAdinCubeInterstitialCached");
    }

    /// <summary>
    /// Clearing requested lets StepLoadInterstitials call Init again for the next ad.
    /// </summary>
    void OnAdinCubeInterstitialShown()
    {
        DevConsole.Log("Ads: OnAdinCubeInterstitialShown");
        adinCubeInterstitialRequested = false;
        OnShowInterstitial(true);
    }

    void OnAdinCubeInterstitialError(string errorCode)
    {
        DevConsole.Log("Ads: OnAdinCubeInterstitialError: " + errorCode);
    }

    void OnAdinCubeInterstitialClicked()
    {
        DevConsole.Log("Ads: OnAdinCubeInterstitialClicked");
    }

    /// <summary>
    /// Ends the visible state that was set when the ad was shown.
    /// </summary>
    void OnAdinCubeInterstitialHidden()
    {
        DevConsole.Log("Ads: OnAdinCubeInterstitialAdHidden");
        OnShowInterstitial(false);
    }

    void OnAdinCubeBannerShown()
    {
        DevConsole.Log("Ads: OnAdinCubeBannerShown");
    }

    /// <summary>
    /// Marks AdinCube banners as failed, so ShowBanner uses Reign from then on, and hides the
    /// AdinCube banner if it is up.
    /// </summary>
    void OnAdinCubeBannerError(string errorCode)
    {
        DevConsole.Log("Ads: OnAdinCubeBannerError: " + errorCode);
        adinCubeBannerError = true;
        if(adinCubeBannerVisible) {
            DevConsole.Log("Ads: -> instance.adinCubeBannerVisible = false");
            AdinCube.Banner.Hide();
            adinCubeBannerVisible = false;
        }
    }

    void OnAdinCubeBannerClicked()
    {
        DevConsole.Log("Ads: OnAdinCubeBannerClicked");
    }

    /// <summary>
    /// Calls the stored reward callback once with its argument, then drops it, so a repeated
    /// completion event cannot pay the reward twice.
    /// </summary>
    void OnAdinCubeRewardCompleted()
    {
        DevConsole.Log("Ads: OnAdinCubeRewardCompleted");
        if(rewardedCallback != null) {
            GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoApproved", "AdinCube", 1);
            rewardedCallback.Call(new object[] { rewardedParam });
            rewardedCallback = null;
        }
    }

    void OnAdinCubeRewardFetched()
    {
        DevConsole.Log("Ads: OnAdinCubeRewardFetched");
    }

    void OnAdinCubeRewardShown()
    {
        DevConsole.Log("Ads: OnAdinCubeRewardShown");
    }

    /// <summary>
    /// Like AppLovin's load failure, clears the 15-second wait and makes the next
    /// StepLoadRewardVideo step due at once.
    /// </summary>
    void OnAdinCubeRewardError(string errorCode)
    {
        DevConsole.Log("Ads: OnAdinCubeRewardError: " + errorCode);
        loadRewardsWaitTime = 0;
        nextStepLoadRewardsTime = Time.time;
    }

    void OnAdinCubeRewardClicked()
    {
        DevConsole.Log("Ads: OnAdinCubeRewardClicked");
    }

    void OnAdinCubeRewardHidden()
    {
        DevConsole.Log("Ads: OnAdinCubeRewardHidden");
    }
}
