/*
 * Sets up the game's third-party ad, push-notification and analytics SDKs, and decides when
 * interstitial and rewarded video ads are shown and how the game recovers after them. Awake starts
 * the AppLovin and Vungle SDKs. Start then conditionally starts GrowthPush, preloads Nend and
 * AdMob ads, subscribes the AdMob handlers and kicks off the Firebase dependency check. Showing an
 * ad mutes sound, and the interstitial path also blocks UI switch error handling. The matching
 * AdMob event handler undoes this and uses the GameManager's current event or event history to
 * restore the right UI state. Closing either AdMob ad queues a fresh load so the next show has
 * something ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Firebase;
using Firebase.Analytics;

namespace Solleren
{
    /// <summary>
    /// Other code reaches this manager through the shared singleton base, and the methods here also
    /// call back into themselves through BaseManagerBehaviour&lt;ThirdPartyManager&gt;.Instance
    /// instead of this.
    /// </summary>
    public class ThirdPartyManager : BaseManagerBehaviour<ThirdPartyManager>
    {
        /// <summary>
        /// Shown again when an interstitial closes after a CAMERA or PLAYER_EVOLVE event.
        /// </summary>
        [Header("Nend( Banner )")]
        public NendUnityPlugin.AD.NendAdBanner HomeUIAdBanner;

        /// <summary>
        /// Replaced by a new object on every RequestAdMobInterstitial call. It is null until Start
        /// runs that method, so ShowAdMobInterstitial must not be called earlier.
        /// </summary>
        private InterstitialAd m_AdMobInterstitial;
        /// <summary>
        /// Copied from the Android Inspector field in Start, before the first interstitial request
        /// reads it.
        /// </summary>
        private string m_AdMobInterstitialUnitId                                    = "";
        /// <summary>
        /// Holds the RewardBasedVideoAd singleton. Every load and show goes through this one
        /// object, so its event handlers are attached only once, in Start.
        /// </summary>
        public RewardBasedVideoAd AdMobMovie;
        private string m_AdMobMovieUnitId                                           = "";
        /// <summary>
        /// These three counters stay in memory only, not in PlayerPrefs, and they advance only when
        /// the matching Is...ShowCount property is read.
        /// </summary>
        private int m_UIMoveInterstitialCount                                       = 0;
        private int m_AfterBattleInterstitialCount                                  = 0;
        private int m_AfterEvolveInterstitialCount                                  = 0;

        /// <summary>
        /// Inspector values passed to GrowthPush.Initialize and RequestDeviceToken in
        /// OnInitGrowthPush.
        /// </summary>
        [Header("Growth Push( Push )")]
        [SerializeField] private string GrowthPushApplicationId                     = "YOUR_GROWTHPUSH_APPLICATION_ID";
        [SerializeField] private string GrowthPushSecret                            = "YOUR_GROWTHPUSH_SECRET";
        [SerializeField] private string GrowthPushSenderId                          = "YOUR_GROWTHPUSH_SENDER_ID";

        /// <summary>
        /// Passed to the Nend interstitial Load call in Start.
        /// </summary>
        [Header("Nend( Interstitial )")]
        [SerializeField] private string m_NendInterstitialApiKey_Android            = "YOUR_NEND_INTERSTITIAL_API_KEY";
        [SerializeField] private string m_NendInterstitialSpotId_Android            = "YOUR_NEND_INTERSTITIAL_SPOT_ID";

        [Header("AdMob( Interstitial )")]
        [SerializeField] private string m_AdMobInterstitialUnitId_Android           = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

        [Header("AdMob( Movie )")]
        [SerializeField] private string m_AdMobMovieUnitId_Android                  = "YOUR_ADMOB_MOVIE_UNIT_ID";

        /// <summary>
        /// Both ids go to Vungle.init in Awake, Android first and iOS second.
        /// </summary>
        [Header("Vungle( Movie )")]
        [SerializeField] private string m_VungleAppId_iOS                           = "YOUR_VUNGLE_APP_ID_IOS";
        [SerializeField] private string m_VungleAppId_Android                       = "YOUR_VUNGLE_APP_ID_ANDROID";

        /// <summary>
        /// Starts as UnavailableOther and is overwritten by the first CheckDependencies call in
        /// InitFirebaseOnStart.
        /// </summary>
        private DependencyStatus m_dependencyStatus                                 = DependencyStatus.UnavailableOther;

        /// <summary>
        /// Runs the base Awake first, then starts the AppLovin SDK and preloads its interstitial
        /// before any Start method in the scene.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            AppLovin.InitializeSdk();

            AppLovin.PreloadInterstitial();                         

            // The third argument is passed as an empty string.
            Vungle.init(Solleren.ThirdPartyManager.Instance.m_VungleAppId_Android, Solleren.ThirdPartyManager.Instance.m_VungleAppId_iOS, string.Empty);
        }

        /// <summary>
        /// Does all setup that needs other managers, because it reads TutorialManager and calls the
        /// AdMob and Firebase setup helpers.
        /// </summary>
        private void Start()
        {
            // GrowthPush is started only once TutorialManager reports IsStoreEnded. On launches
            // before that point no push setup, badge clearing or Launch event happens.
            if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
            {
                // The flag is set before initialization runs. Because its setter only ever latches
                // true, this write persists for all later launches.
                IsInitedGrowthPush = true;
                OnInitGrowthPush();

                GrowthPush.GetInstance().ClearBadge();
                GrowthPush.GetInstance().TrackEvent("Launch");
            }

            // Starts loading the Nend interstitial with the Android key and spot id. Nothing in
            // this class shows it.
            NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(Solleren.ThirdPartyManager.Instance.m_NendInterstitialApiKey_Android,
                                                                Solleren.ThirdPartyManager.Instance.m_NendInterstitialSpotId_Android);


            /// AdMob
            m_AdMobInterstitialUnitId                   = m_AdMobInterstitialUnitId_Android;
            // The movie unit id must be set before RequestAdMobMovie below, which passes it to
            // LoadAd.
            m_AdMobMovieUnitId                          = Solleren.ThirdPartyManager.instance.m_AdMobMovieUnitId_Android;
            AdMobMovie                                  = RewardBasedVideoAd.Instance;
            
            // Handlers are attached here rather than in RequestAdMobMovie. That method runs after
            // every close, and attaching there would stack duplicate handlers on the singleton.
            AdMobMovie.OnAdLoaded                       += HandleAdMobMovieLoaded;
            AdMobMovie.OnAdFailedToLoad                 += HandleAdMobMovieFailedToLoad;
            AdMobMovie.OnAdOpening                      += HandleAdMobMovieOpened;
            AdMobMovie.OnAdStarted                      += HandleAdMobMovieStarted;
            AdMobMovie.OnAdRewarded                     += HandleAdMobMovieRewarded;
            AdMobMovie.OnAdClosed                       += HandleAdMobMovieClosed;
            AdMobMovie.OnAdLeavingApplication           += HandleAdMobMovieLeftApplication;

            // Both AdMob formats begin loading at launch so they can be ready by the time the game
            // first asks to show them.
            RequestAdMobInterstitial();
            RequestAdMobMovie();

            // Firebase setup runs last, and its fix-up path may finish asynchronously after Start
            // returns.
            InitFirebaseOnStart();
        }

        /// <summary>
        /// Clears the push badge on resume, but only while TimeManager reports it is not awake. If
        /// it is awake, or the app is pausing, nothing happens.
        /// </summary>
        IEnumerator OnApplicationPause(bool isPause)
        {
            if (!BaseManagerBehaviour<TimeManager>.Instance.IsAwake)
            {
                // isPause is true when the app goes to the background, so only the resume call
                // reaches ClearBadge.
                if (isPause == true) { yield break; }

                GrowthPush.GetInstance().ClearBadge();
            }
           
            yield break;
        }

        private void Update ()
        {
        }

        /// <summary>
        /// Each read increments the counter and then tests it against a multiple of three. Reads
        /// one and two return false, read three returns true, and the cycle repeats at six, nine
        /// and so on. One interstitial is therefore shown for every third qualifying transition in
        /// each group.
        /// </summary>
        bool IsUIMoveInterstitialShowCount { get { BaseManagerBehaviour<ThirdPartyManager>.Instance.m_UIMoveInterstitialCount++;      return ((BaseManagerBehaviour<ThirdPartyManager>.Instance.m_UIMoveInterstitialCount % 3) == 0); } }
        bool IsAfterBattleInterstitialShowCount { get { BaseManagerBehaviour<ThirdPartyManager>.Instance.m_AfterBattleInterstitialCount++; return ((BaseManagerBehaviour<ThirdPartyManager>.Instance.m_AfterBattleInterstitialCount % 3) == 0); } }
        bool IsAfterEvolveInterstitialShowCount { get { BaseManagerBehaviour<ThirdPartyManager>.Instance.m_AfterEvolveInterstitialCount++; return ((BaseManagerBehaviour<ThirdPartyManager>.Instance.m_AfterEvolveInterstitialCount % 3) == 0); } }

        /// <summary>
        /// The first play time, kept across launches. Each completed connection assigns it, but
        /// only the first stored value stays.
        /// </summary>
        public long GameStartDate
        {
            get 
            {
                // Reads the same key the setter writes, with no default supplied here.
                return PlayerPrefs.GetLong("skgsdt");
            }
            set
            {
                // Write-once rule: a value is stored only while the stored value is 0. For
                // example, setting 500 on a fresh install stores 500, and a later set of 900 is
                // ignored. Setting 0 stores 0, so a later non-zero value can still be written.
                if (PlayerPrefs.GetLong("skgsdt", 0) != 0) { return; }

                PlayerPrefs.SetLong("skgsdt", value);
                PlayerPrefs.Flush();
            }
        }

        ///gPush

        public void OnInitGrowthPush()
        {
            // GrowthPush uses the Production environment only when UtilityManager.IsProductionMode
            // is true, otherwise Development.
            GrowthPush.GetInstance().Initialize(Solleren.ThirdPartyManager.Instance.GrowthPushApplicationId, 
                                                Solleren.ThirdPartyManager.Instance.GrowthPushSecret, 
                                                UtilityManager.IsProductionMode ? GrowthPush.Environment.Production : GrowthPush.Environment.Development, true);

            GrowthPush.GetInstance().RequestDeviceToken(Solleren.ThirdPartyManager.Instance.GrowthPushSenderId);

            string deviceToken = GrowthPush.GetInstance().GetDeviceToken();
        }

        public bool IsInitedGrowthPush
        {
            get
            {
                return PlayerPrefs.GetBool("skgpi", false);
            }
            set
            {
                // Latches: only a true value is ever written, and only when not already stored, so
                // assigning false never clears it.
                if (value == true && PlayerPrefs.GetBool("skgpi", false) == false)
                {
                    PlayerPrefs.SetBool("skgpi", true);
                    PlayerPrefs.Flush();
                }
            }
        }

        ///AdMob

        private AdRequest AdMobCreateRequest()
        {
            // Production builds send a plain ad request. Every other build registers the simulator
            // and one fixed device as test devices.
            if (UtilityManager.IsProductionMode == true)
            {
                return new AdRequest.Builder().Build();
            }

            string deviceId = string.Empty;

            deviceId = "3A035069F6661C22A3F04ECB9B93833C";

            return new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice(deviceId).Build();

        }

        /// <summary>
        /// Replaces the interstitial with a new object, wires its five handlers and starts loading
        /// it. Start calls it once and HandleAdMobInterstitialClosed calls it after each show, so a
        /// loaded ad is pending for the next ShowAdMobInterstitial.
        /// </summary>
        public void RequestAdMobInterstitial()
        {
            // The old object is destroyed before the field is overwritten, so its native resources
            // do not outlive it.
            if (m_AdMobInterstitial != null) { m_AdMobInterstitial.Destroy(); }
            m_AdMobInterstitial = new InterstitialAd(Solleren.ThirdPartyManager.Instance.m_AdMobInterstitialUnitId);

            m_AdMobInterstitial.OnAdLoaded              += HandleAdMobInterstitialLoaded;
            m_AdMobInterstitial.OnAdFailedToLoad        += HandleAdMobInterstitialFailedToLoad;
            m_AdMobInterstitial.OnAdOpening             += HandleAdMobInterstitialOpened;
            m_AdMobInterstitial.OnAdClosed              += HandleAdMobInterstitialClosed;
            m_AdMobInterstitial.OnAdLeavingApplication  += HandleAdMobInterstitialLeftApplication;

            m_AdMobInterstitial.LoadAd(AdMobCreateRequest());
        }

        public void HandleAdMobInterstitialLoaded(object sender, EventArgs args)
        {
            Debug.Log("HandleInterstitialLoaded event received.");
        }

        /// <summary>
        /// Undoes the state set by ShowAdMobInterstitial. Within this file no reload follows a
        /// failure, so ShowAdMobInterstitial keeps returning false until something calls
        /// RequestAdMobInterstitial again.
        /// </summary>
        public void HandleAdMobInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        	
        	BaseManagerBehaviour<UIManager>.Instance.IsSwitchErrorHandlingAble = true;
            BaseManagerBehaviour<SoundManager>.Instance.OnMute(false);
        }

        public void HandleAdMobInterstitialOpened(object sender, EventArgs args)
        {
            Debug.Log("HandleInterstitialOpened event received");
        }

        public void HandleAdMobInterstitialClosed(object sender, EventArgs args)
        {
            // Starts the next load first, then restores the UI and sound state that
            // ShowAdMobInterstitial changed.
            BaseManagerBehaviour<ThirdPartyManager>.Instance.RequestAdMobInterstitial();

            BaseManagerBehaviour<UIManager>.Instance.IsSwitchErrorHandlingAble = true;
            
            // Uses GameEventHistory[1], the same entry ShowAdMobInterstitial used to decide
            // whether to show. CAMERA and PLAYER_EVOLVE re-enable clicks and the home banner, and
            // evolve also refreshes the coin display. The battle, book and store events mark the
            // UI switch complete. Any other event gets only the error-handling and unmute steps.
            switch (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1])
            {
            case GameEvent.CAMERA:                      BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                        BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                                                        break;

            case GameEvent.MINIGAME2_WIN:
            case GameEvent.ENEMY_BATTLE_LOSE_RESULT:    BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;            break;    

            case GameEvent.PLAYER_EVOLVE:               BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                        BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                                                        BaseUIControllerBehaviour<HomeUIController>.Instance.InitCoinPresent(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.EvolveCoin);
                                                        break;

            case GameEvent.BOOKS_CHARACTER:
            case GameEvent.BOOKS_LOSE:
            case GameEvent.STORE:                       BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;            break;    
            }

            BaseManagerBehaviour<SoundManager>.Instance.OnMute(false);
        }

        public void HandleAdMobInterstitialLeftApplication(object sender, EventArgs args)
        {
            Debug.Log("HandleInterstitialLeftApplication event received");
        }

        /// <summary>
        /// Returns true only when an ad was loaded and the event at GameEventHistory[1] hit its
        /// third-occurrence count. For example, after the STORE, CAMERA and BOOKS_LOSE events in
        /// turn, the third call shows the ad. Events outside the listed cases never show one or
        /// advance any counter.
        /// </summary>
        public bool ShowAdMobInterstitial()
        {
            if (m_AdMobInterstitial.IsLoaded())
            {
                bool isShowAble = false;

                switch (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1])
                {
                case GameEvent.BOOKS_CHARACTER:
                case GameEvent.BOOKS_LOSE:
                case GameEvent.CAMERA:                      
                case GameEvent.STORE:                       
                    // The four screen-move events share a single counter, so visits to different
                    // screens add up toward the same third show.
                    if (BaseManagerBehaviour<ThirdPartyManager>.Instance.IsUIMoveInterstitialShowCount) { isShowAble = true; }
                    break;

                case GameEvent.ENEMY_BATTLE_LOSE_RESULT:
                case GameEvent.MINIGAME2_WIN:               
                    if (BaseManagerBehaviour<ThirdPartyManager>.Instance.IsAfterBattleInterstitialShowCount) { isShowAble = true; }
                    break;

                case GameEvent.PLAYER_EVOLVE:               
                    if (BaseManagerBehaviour<ThirdPartyManager>.Instance.IsAfterEvolveInterstitialShowCount) { isShowAble = true; }
                    break;
                }

                // When this method returns false, sound and switch error handling stay unchanged,
                // so callers carry on as if no ad existed.
                if (isShowAble == true)
                {
                    // Switch error handling stays off until the closed or failed-to-load handler
                    // turns it back on.
                    BaseManagerBehaviour<UIManager>.Instance.IsSwitchErrorHandlingAble = false;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.m_AdMobInterstitial.Show();
                    
                    BaseManagerBehaviour<SoundManager>.Instance.OnMute(true);
                    
                    return true;
                }
                return false;
            }
            
            Debug.Log("AdMob interstitial is not ready yet.");
            
            return false;
        }

        /// <summary>
        /// Reloads into the shared singleton with the stored unit id. The closed handler calls it
        /// again so a new video loads after each view.
        /// </summary>
        public void RequestAdMobMovie()
        {
            if (UtilityManager.IsProductionMode == false) { Debug.Log("RequestAdMobMovie"); }
            BaseManagerBehaviour<ThirdPartyManager>.Instance.AdMobMovie.LoadAd(AdMobCreateRequest(), m_AdMobMovieUnitId);
        }
        public void HandleAdMobMovieLoaded(object sender, EventArgs args)
        {
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieLoaded event received."); }
        }

        /// <summary>
        /// Stops the loading indicator started by ShowAdMobMovie and re-enables clicks, so a failed
        /// load does not leave the screen locked.
        /// </summary>
        public void HandleAdMobMovieFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();
            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;

            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieFailedToLoad event received with message: " + args.Message); }
        }

        public void HandleAdMobMovieOpened(object sender, EventArgs args)
        {
            // The indicator is stopped on both the opened and the started events, so whichever
            // fires first clears it.
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieOpened event received"); }
        }

        public void HandleAdMobMovieStarted(object sender, EventArgs args)
        {
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieStarted event received"); }
        }

        /// <summary>
        /// Unmutes first, then ends the movie flow for the screen named by CurrentGameEvent. Each
        /// screen's IsPlayableMovieAd is cleared so the offer is not repeated there. Any other
        /// event only logs in non-production builds.
        /// </summary>
        public void HandleAdMobMovieClosed(object sender, EventArgs args)
        {
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieClosed event received"); }

            BaseManagerBehaviour<SoundManager>.Instance.OnMute(false);
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
            {
            // For the fever dialog, the click re-enable, flag clear and switch to HOME are handed
            // to UtilityManager.OnInvoke with Time.deltaTime as the delay, not run inline.
            case GameEvent.DIALOG_FEVER_PREPARE:            BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() => 
                                                            {
                                                                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                                BaseManagerBehaviour<FeverManager>.Instance.IsPlayableMovieAd = false;
                                                                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                                                            }, 
                                                            Time.deltaTime);                                                            break;
            case GameEvent.MINIGAME_PREPARE:                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                            BaseManagerBehaviour<MiniGameManager>.Instance.IsPlayableMovieAd = false;
                                                            break;
            default:                                        if (UtilityManager.IsProductionMode == false) { Debug.Log("@TODO"); }
                                                            break;
            }

            // Reloads after every close, whatever the event, so the next ShowAdMobMovie can find a
            // loaded video.
            BaseManagerBehaviour<ThirdPartyManager>.Instance.RequestAdMobMovie();
        }

        /// <summary>
        /// The reward's type and amount are only logged. The game always grants exactly one extra
        /// life, so an amount of 10 still adds 1 to LifeCount.
        /// </summary>
        public void HandleAdMobMovieRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieRewarded event received for " + amount.ToString() + " " + type); }
            // Only the fever dialog and the minigame preparation screen get a reward. The minigame
            // path also resets its start button text to START.
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
            {
            case GameEvent.DIALOG_FEVER_PREPARE:            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                            BaseManagerBehaviour<FeverManager>.Instance.LifeCount++;                    break;
            case GameEvent.MINIGAME_PREPARE:                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                                                            BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount++;
                                                            BaseUIControllerBehaviour<MiniGamePrePareUIController>.Instance.OnSetStartButtonText("START");
                                                            break;
            default:                                        if (UtilityManager.IsProductionMode == false) { Debug.Log("@TODO"); }
                                                            break;
            }

            
            BaseManagerBehaviour<SoundManager>.Instance.OnMute(false);
        }

        public void HandleAdMobMovieLeftApplication(object sender, EventArgs args)
        {
            if (UtilityManager.IsProductionMode == false) { Debug.Log("HandleAdMobMovieLeftApplication event received"); }
        }

        /// <summary>
        /// Returns false without side effects when no video is loaded. When it shows, it starts the
        /// indicator, logs a MovieAd_Fever or MovieAd_MiniGame event for those two screens, and
        /// mutes sound until the closed or rewarded handler unmutes it.
        /// </summary>
        public bool ShowAdMobMovie()
        {
            if (BaseManagerBehaviour<ThirdPartyManager>.Instance.AdMobMovie.IsLoaded())
            {
                if (UtilityManager.IsProductionMode == false) { Debug.Log("ShowAdMobMovie"); }
                // This indicator is stopped by the opened, started or failed-to-load handlers.
                BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStart(true);
                BaseManagerBehaviour<ThirdPartyManager>.Instance.AdMobMovie.Show();
                
                switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
                {
                case GameEvent.DIALOG_FEVER_PREPARE:            BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsMovieAd("Fever");        break;
                case GameEvent.MINIGAME_PREPARE:                BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsMovieAd("MiniGame");     break;
                }

                BaseManagerBehaviour<SoundManager>.Instance.OnMute(true);
                return true;
            }
            if (UtilityManager.IsProductionMode == false) { Debug.Log(("AdMob movie ad is not ready yet.")); }
            return false;
        }

        /////Firebase.
        // When the app starts, check to make sure that we have
        // the required dependencies to use Firebase, and if not,
        // add them if possible.
        private void InitFirebaseOnStart()
        {
            // When dependencies are already available, analytics collection is enabled at once.
            m_dependencyStatus = FirebaseApp.CheckDependencies();

            if (m_dependencyStatus != DependencyStatus.Available)
            {
                // The continuation runs on the default task scheduler, so InitializeFirebase may
                // run off Unity's main thread and after Start has returned.
                FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    m_dependencyStatus = FirebaseApp.CheckDependencies();
                    if (m_dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        if (UtilityManager.IsProductionMode == false) { Debug.LogError("Could not resolve all Firebase dependencies: " + m_dependencyStatus); }
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
        }

        private void InitializeFirebase()
        {
            // Analytics collection is enabled only after dependencies check as Available. If they
            // cannot be resolved, non-production builds log an error and collection is never
            // enabled.
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }

        /// //////Analytics..

        public void AnalyticsTutorial(string step)
        {
            // Each Analytics method here follows the same pattern: the event name is a prefix plus
            // a value, and that value is sent again as the single ParameterValue parameter. For
            // example, step "3" logs "Tutorial_3" with value "3".
            FirebaseAnalytics.LogEvent("Tutorial_" + step, 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, step),
                                       });
        }

        /// <summary>
        /// The event name and value both come from the current player's data key at the moment of
        /// the call.
        /// </summary>
        public void AnalyticsPlayerEvolve()
        {
            FirebaseAnalytics.LogEvent("Evolve_" + BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key, 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key),
                                       });
        }

        public void AnalyticsStoreItemUnLock(string key)
        {
            FirebaseAnalytics.LogEvent("StoreItemUnLock_" + key, 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, key),
                                       });
        }

        /// <summary>
        /// Uses a fixed event name, so every gacha play logs the same event.
        /// </summary>
        public void AnalyticsGacha()
        {
            FirebaseAnalytics.LogEvent("PlayGacha", 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, "PlayGacha"),
                                       });
        }

        public void AnalyticsPurchased(string id)
        {
            FirebaseAnalytics.LogEvent("Purchase_" + id,
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, id),
                                       });
        }

        public void AnalyticsMinigame(string key)
        {
            FirebaseAnalytics.LogEvent("MiniGame_" + key, 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, key),
                                       });
        }

        /// <summary>
        /// Called from ShowAdMobMovie for the two screens that offer movie ads.
        /// </summary>
        public void AnalyticsMovieAd(string type)
        {
            // "MovieAd_" followed by Fever or MiniGame: event names take no spaces.
            FirebaseAnalytics.LogEvent("MovieAd_" + type, 
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, type),
                                       });
        }

        /// <summary>
        /// Logs how many whole days have passed between GameStartDate and TimeManager.CurrentTime.
        /// </summary>
        public void AnalyticsGameClear()
        {
            // The difference is treated as ticks by the TimeSpan constructor. For example,
            // 1,296,000,000,000 ticks is 1.5 days. If GameStartDate was never stored it reads 0,
            // and the whole CurrentTime value is measured.
            System.TimeSpan fromClearTime  = new System.TimeSpan(BaseManagerBehaviour<TimeManager>.Instance.CurrentTime - GameStartDate);

            // The cast truncates, so 1.5 days logs GameClear_1 and anything under a day logs
            // GameClear_0.
            FirebaseAnalytics.LogEvent("GameClear_" + ((int)fromClearTime.TotalDays).ToString(),
                                       new Parameter[]
                                       {
                                           new Parameter(FirebaseAnalytics.ParameterValue, ((int)fromClearTime.TotalDays).ToString()),
                                       });
        }
    }
}
