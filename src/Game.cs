/*
 * Runs the game session as a single scene-wide instance, reachable through Instance, that ties
 * player progress, play time, the cloud service, leaderboards, analytics and shop rewards
 * together. On start it restores purchases and coins from whichever encrypted save is newer, the
 * device copy or the cloud copy, sets the best and last score lines, and starts a round. When the
 * cloud finishes loading, it reapplies stored purchase and reward flags and fetches leaderboard
 * scores. Those scores are grouped by value for the brick manager. Progress is written back on
 * pause and on quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using Fabric;
using Fabric.Answers;
using CloudOnce;
using System.Text;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using LitJson;
using UnityEngine.Events;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.Purchasing;
using Security;

public class Game : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so other objects can read it from their Start methods onward.
    /// </summary>
    private static Game kInstance;

    public Camera GameCamera;
    public BrickManager brickManager;
    public CameraColor cameraColor;

    public GameObject adBlockButton;
    public GameObject shopButton;
    public ScoresReadyEvent onScoresReady;
    public UserRankLoaded onUserRankLoaded;

    public UnityEvent onScoresLoaded;
    public UnityEvent scoresPrepared;

    public RectTransform canvas;
    public Shop shop;
    public bool testingMode;
    public string crypt;

    /// <summary>
    /// Total play time in seconds across sessions, loaded from the "gameTime" preference; ShowAds
    /// compares it with minTimeBeforeAds.
    /// </summary>
    float mGameTime = 0f;
    /// <summary>
    /// Time.unscaledTime at the last SaveGameTime call, so each save adds only the time since the
    /// previous one.
    /// </summary>
    float mLastSavedGameTime = 0f;

    System.DateTime mLastReceivedCoinsDate;

    [Header("SocialMedia")]
    public string twitterLink;
    public string appRatingLink;

    float mAverageScore;
    IScore mUserScore;

    /// <summary>
    /// Keyed by profile id; filled by RegisterLoadedProfilePicture.
    /// </summary>
    Dictionary<string, Texture> mProfilePictureDictionary = new Dictionary<string, Texture>();
    IScore[] mScores = null;

    /// <summary>
    /// Maps an integer score to every other player's leaderboard entry with that score;
    /// PrepareScores fills it.
    /// </summary>
    Dictionary<int, List<IScore>> mScoreDictionary = new Dictionary<int, List<IScore>>();

    public float scoreboardsRefreshInterval = 60f;
    public float maxSignInTime = 5f;

    [Header("Ads")]
    public float minTimeBeforeAds = 300f;

    [Header("Performance")]
    public int targetFramerate = 60;

    public static Game Instance {
        get {
            return kInstance;
        }
    }
    public float GameTime {
        get {
            return mGameTime;
        }
    }
    /// <summary>
    /// With the default of 300, ads are allowed only after more than five minutes of total play.
    /// </summary>
    public bool ShowAds {
        get {
            return mGameTime > minTimeBeforeAds;
        }
    }
    public IScore UserScore {
        get {
            return mUserScore;
        }
    }
    public Dictionary<string, Texture> ProfilePictureDictionary {
        get {
            return mProfilePictureDictionary;
        }
    }
    public Dictionary<int, List<IScore>> ScoresDictionary {
        get {
            return mScoreDictionary;
        }
    }

    /// <summary>
    /// Dictionary.Add throws if this profile id is already registered, so each picture must be
    /// registered only once.
    /// </summary>
    public void RegisterLoadedProfilePicture(IUserProfile userProfile, Texture texture) {
        mProfilePictureDictionary.Add(userProfile.id, texture);
    }

    void Awake() {
        kInstance = this;

        UnityEngine.Application.targetFrameRate = targetFramerate;

       
        mGameTime = PlayerPrefs.GetFloat("gameTime", 0f);

        // Runs in Awake, ahead of every Start, so the brick manager is prepared before Start below
        // initializes it.
        BrickManager.Instance.PrepareGame();

    }

    public void SaveGameTime() {
        // Adds the unscaled seconds since the previous save. For example, if the stored total is
        // 100, the last save was at 20 and the clock now reads 50, the new total is 130. The first
        // call counts from zero.
        mGameTime = mGameTime + Time.unscaledTime - mLastSavedGameTime;
        mLastSavedGameTime = Time.unscaledTime;

        PlayerPrefs.SetFloat("gameTime", mGameTime);
        PlayerPrefs.Save();
    }

    void Start() {

        ColorPaletteScreen.Instance.InitializeColorPalettes();

        // Saved progress is restored before the palette screen and brick manager are initialized.
        Load();
        ColorPaletteScreen.Instance.Initialize();     
        BrickManager.Instance.InitializeGame();

        StartNewGame();
        
        if (testingMode) {
            AddTestSamples();
            PrepareScores();
        }


        Analytics.CustomEvent("GameStarted", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score }, { "current", BrickManager.Instance.yourBestMarkerLine.Score }, { "totalPlayTime", mGameTime } });

        LoadScore();

        // Subscribes before Initialize so the completion callback is registered before loading
        // begins.
        Cloud.OnCloudLoadComplete += CloudOnceInitialized;
        Cloud.Initialize();
    }

    void OnApplicationPause(bool paused) {
        if (paused) {
            Save();
        }
    }

    void OnApplicationQuit() {
        Save();
    }

    /// <summary>
    /// Builds the record "ticks;id,count|id,count;coins" from the current time, every item with a
    /// nonzero buy count, and the coin total. It encrypts the record with crypt and writes it to
    /// both the cloud variable and PlayerPrefs, where Load reads it back.
    /// </summary>
    public void Save() {
        UniqueIDItem[] UUIDs = UniqueIDGenerator.Instance.GetAllItemsArray();

        string s = System.DateTime.Now.Ticks.ToString() + ";";

        // Item order is randomized, so the item section varies between saves even when the counts
        // are the same.
        CommonFunction.Shuffle(UUIDs);

        int s_count = 0;
        for (int i = 0; i < UUIDs.Length; i++) {
            Useable useable = UUIDs[i].GetComponent<Useable>();
            if (useable.BuyCount > 0) {
                s = s + UUIDs[i].ID + "," + useable.BuyCount.ToString() + "|";
                s_count++;
            }
        }

        // With no bought items the string is "ticks;" at this point, and the extra ';' is the one
        // removed below.
        if (s_count == 0) {
            s += ";";
        }

        // Drops the last character: the trailing '|' after the final item, or the padding ';'. An
        // empty inventory then yields "ticks;;coins".
        s = s.Substring(0, s.Length - 1);

        s = s + ";" + CoinAttractor.Instance.Coins;

        s = Encryption.EncryptString(s, crypt);

        CloudVariables.SavedProgress = s;
        PlayerPrefs.SetString("SavedProgress", s);
        Cloud.Storage.Save();
    }

    void SaveScores() {
        PlayerPrefs.SetInt("LastScore", CloudVariables.Last);
        PlayerPrefs.SetInt("BestScore", CloudVariables.Best);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps the higher of the cloud best and the locally stored best, writes it back locally, and
    /// draws both marker lines. The last score comes only from the cloud.
    /// </summary>
    void LoadScore() {
        int last = CloudVariables.Last;
        int best = CloudVariables.Best;
        int bestScore = PlayerPrefs.GetInt("BestScore", 0);       
        int bestGlobal = best > bestScore ? best : bestScore;
       
        PlayerPrefs.SetInt("BestScore", bestGlobal);
        PlayerPrefs.Save();
        brickManager.SetBestAttemptLine(bestGlobal);
        brickManager.SetLastAttemptLine(last);   

        
    }

    /// <summary>
    /// Restores coins and item buy counts from the more recent of the device save and the cloud
    /// save. Each save is decrypted and split on ';' into timestamp, item list and an optional coin
    /// count. If neither has a positive timestamp, nothing changes.
    /// </summary>
    public void Load() {
        string from_cloud_progress = CloudVariables.SavedProgress;
        string from_device_progress = PlayerPrefs.GetString("SavedProgress", string.Empty);

        try {
            from_device_progress = Encryption.DecryptString(from_device_progress, crypt);
        }
        catch (System.Exception) {
            from_device_progress = string.Empty;
        }

        try {
            from_cloud_progress = Encryption.DecryptString(from_cloud_progress, crypt);
        }
        catch (System.Exception) {
            from_cloud_progress = string.Empty;
        }

        long from_cloud_timestamp = 0;
        long from_device_timestamp = 0;

        int from_device_coins = 0;
        int from_cloud_coins = 0;


        if (string.IsNullOrEmpty(from_device_progress) == false) {
            string[] from_device_progress_data = from_device_progress.Split(';');

            // A record with no ';' leaves the timestamp at 0, so that source never wins. A
            // malformed timestamp or coin field makes Parse throw.
            if (from_device_progress_data.Length > 1) {
                from_device_timestamp = long.Parse(from_device_progress_data[0]);
                from_device_progress = from_device_progress_data[1];

                if (from_device_progress_data.Length == 3) {
                    from_device_coins = int.Parse(from_device_progress_data[2]);
                }
            }
        }

        if (string.IsNullOrEmpty(from_cloud_progress) == false) {
            string[] from_cloud_progress_data = from_cloud_progress.Split(';');

            if (from_cloud_progress_data.Length > 1) {
                from_cloud_timestamp = long.Parse(from_cloud_progress_data[0]);
                from_cloud_progress = from_cloud_progress_data[1];

                if (from_cloud_progress_data.Length == 3) {
                    from_cloud_coins = int.Parse(from_cloud_progress_data[2]);
                }
            }
        }

        string[] data;
        int coins = 0;
        if (from_cloud_timestamp <= 0 && from_device_timestamp <= 0) {
            return;
        }
        else if (from_cloud_timestamp > from_device_timestamp) {
            data = from_cloud_progress.Split('|');
            coins = from_cloud_coins;
        }
        else {
            data = from_device_progress.Split('|');
            coins = from_device_coins;
        }

        // Adds the saved coins to the current balance rather than replacing it.
        CoinAttractor.Instance.AddCoins(coins);

        UniqueIDItem[] UUIDs = UniqueIDGenerator.Instance.GetAllItemsArray();

        Dictionary<string, UniqueIDItem> idItems = new Dictionary<string, UniqueIDItem>();

        for (int i = 0; i < UUIDs.Length; i++) {
            // Dictionary.Add throws if two items share an ID.
            idItems.Add(UUIDs[i].ID, UUIDs[i]);
        }

        for (int i = 0; i < data.Length; i++) {
            string[] list_element_data = data[i].Split(',');

            // Entries that are not exactly "id,count", and ids no longer present, are skipped. An
            // empty item list splits into one empty entry and restores nothing.
            if (list_element_data.Length == 2) {
                if (idItems.ContainsKey(list_element_data[0])) {
                    Useable useable = idItems[list_element_data[0]].GetComponent<Useable>();
                    useable.SetBuyCount(int.Parse(list_element_data[1]));
                }
            }
        }

        BrickManager.Instance.RefreshUseables();
    }

    public void ShowAchievements() {
        StartCoroutine(ShowAchievementsRoutine());
    }

    /// <summary>
    /// Signs in if needed, then polls once per frame for up to maxSignInTime seconds of scaled
    /// time. With the default of 5 and a start at 10s, the wait ends by 15s. The overlay opens only
    /// if sign-in succeeded in that window.
    /// </summary>
    public IEnumerator ShowAchievementsRoutine() {
        AudioPoolHelper.Play(brickManager.clickSound, 1f, 1f);

        if (Cloud.IsSignedIn == false) {
            Cloud.SignIn(true);
        }

        float startTime = Time.time;
        while (Cloud.IsSignedIn == false && startTime + maxSignInTime >= Time.time) {
            yield return null;
        }

        if (Cloud.IsSignedIn == true) {
            Cloud.Achievements.ShowOverlay();
        }
    }

    public void ShowLeaderboard() {
        StartCoroutine(ShowLeaderboardRoutine());
    }

    /// <summary>
    /// Android's SystemClock.elapsedRealtime, in milliseconds since boot. Other platforms return 0.
    /// </summary>
    public static long ElapsedTimeSinceReboot() {
        if (Application.platform != RuntimePlatform.Android) {
            return 0;
        }
        else {
            AndroidJavaClass sysClock = new AndroidJavaClass("android.os.SystemClock");

            return sysClock.CallStatic<long>("elapsedRealtime");
        }
    }

    /// <summary>
    /// Uses the same timed sign-in wait as the achievements routine, then shows the Height
    /// leaderboard.
    /// </summary>
    public IEnumerator ShowLeaderboardRoutine() {
        AudioPoolHelper.Play(brickManager.clickSound, 1f, 1f);

        if (Cloud.IsSignedIn == false) {
            Cloud.SignIn(true);
        }

        float startTime = Time.time;
        while (Cloud.IsSignedIn == false && startTime + maxSignInTime >= Time.time) {
            yield return null;
        }


        if (Cloud.IsSignedIn == true) {
            Leaderboards.Height.ShowOverlay();
        }
    }

    /// <summary>
    /// Called once the cloud service has loaded, so the CloudVariables read here hold stored
    /// values.
    /// </summary>
    public void CloudOnceInitialized(bool success) {
        // The banner appears only after enough total play time and only without the ad-free
        // purchase.
        if (ShowAds == true && GoogleAds.Instance != null && CloudVariables.AdFreeVersion == false) {
            GoogleAds.Instance.ShowBanner();
        }


        // Each stored flag is replayed through its matching handler, which updates the shop and
        // saves the cloud storage again.
        if (CloudVariables.AdFreeVersion == true) {
            AdFreeVersionAlreadyPurchased();           
        }

        if (CloudVariables.TwitterFollowed == true) {
            TwitterFollowedAlready();
        }

        if (CloudVariables.AppRated == true) {
            AppRatedAlready();
        }

        if (CloudVariables.InstalledAnotherApp == true) {
            InstalledAnotherAppAlready();
        }

        if (CloudVariables.DailyCoinPackage == true) {
            DailyCoinPackageAlreadyPurchased();
        }

        if (CloudVariables.DailyCoinPackageX2 == true) {
            DailyCoinPackageX2AlreadyPurchased();
        }

        


        if(Cloud.IsSignedIn == true) {
            // Fetches scores only if none are cached yet, such as the test samples from Start.
            if(mScores == null || (mScores != null && mScores.Length == 0)) {
                LoadPlayerRank();
                Leaderboards.Height.LoadScores(delegate (IScore[] scores) {
                    mScores = scores;
                    PrepareScores();
                });
            }
        }      

        brickManager.RefreshUseables();


    }

    /// <summary>
    /// Requests a single player-centred entry from the all-time public Height board. If the
    /// player's server score beats the local best line, it raises that line, then reports the rank.
    /// </summary>
    public void LoadPlayerRank() {
        if (Cloud.IsSignedIn == true) {
            PlayGamesPlatform.Instance.LoadScores(Leaderboards.Height.ID, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) => {
                     if (data.PlayerScore != null) {
                         mUserScore = data.PlayerScore;

                         if (brickManager.yourBestMarkerLine.Score < mUserScore.value) {
                             brickManager.SetBestAttemptLine((int)mUserScore.value);
                         }

                         onUserRankLoaded.Invoke(mUserScore.rank);
                     }
                 });
        }
    }

    public void RefreshScores() {
        if (Cloud.IsSignedIn == true) {
            Leaderboards.Height.LoadScores(delegate (IScore[] scores) {
                mScores = scores;
                onScoresLoaded.Invoke();
            });
        }
    }

    /// <summary>
    /// Scans the cached scores for the signed-in player's id. On a match it stores the entry and
    /// raises onUserRankLoaded; otherwise it returns null.
    /// </summary>
    public IScore GetUserScore() {
        if (mScores != null) {
            for (int i = 0; i < mScores.Length; i++) {
                if (Cloud.PlayerID == mScores[i].userID) {
                    mUserScore = mScores[i];
                    onUserRankLoaded.Invoke(mScores[i].rank);
                    return mUserScore;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the cached scores with 100 fake entries. Each value is 0 to 29, because the integer
    /// Random.Range excludes its maximum.
    /// </summary>
    void AddTestSamples() {
        List<IScore> scores = new List<IScore>();

        for (int i = 0; i < 100; i++) {
            long score = UnityEngine.Random.Range(0, 30);
            IScore newScore = new ScoreTest(score);
            newScore.value = score;
            scores.Add(newScore);
        }

        mScores = scores.ToArray();
    }

    /// <summary>
    /// Groups the cached scores by integer value, leaving out scores below 1 and the player's own
    /// entry, then notifies listeners and the brick manager. The dictionary is not cleared, so each
    /// call appends to the lists already there.
    /// </summary>
    void PrepareScores() {
        if (mScores.Length == 0) {
            return;
        }

        if (testingMode == true) {
            AddTestSamples();
        }

        for (int i = 0; i < mScores.Length; i++) {
            if (mScores[i].value >= 1 && mScores[i].userID != Cloud.PlayerID) {
                if (mScoreDictionary.ContainsKey((int)mScores[i].value) == true) {
                    mScoreDictionary[(int)mScores[i].value].Add(mScores[i]);
                }
                else {
                    mScoreDictionary.Add((int)mScores[i].value, new List<IScore>() { mScores[i] });
                }
            }
        }

        scoresPrepared.Invoke();

        onScoresReady.Invoke(mScores);
        BrickManager.Instance.SetGlobalAverageLine();
    }

    /// <summary>
    /// Mean of the cached values, for example 2, 4 and 9 average to 5. An empty array gives NaN,
    /// from the float division 0/0.
    /// </summary>
    public float GetAverageScore() {
        float sum = 0;
        for (int i = 0; i < mScores.Length; i++) {
            sum += mScores[i].value;
        }
        return sum / mScores.Length;
    }
    /// <summary>
    /// Waits one refresh interval, then reloads and regroups the scores a single time.
    /// </summary>
    IEnumerator ReloadScoreboardsRoutine() {
        yield return new WaitForSeconds(scoreboardsRefreshInterval);
        if (Cloud.IsSignedIn == true) {
            Leaderboards.Height.LoadScores(delegate (IScore[] scores) {
                mScores = scores;
                PrepareScores();
            });
        }
    }
    /// <summary>
    /// Brings in the first player brick, draws the score lines, recolours the camera and logs the
    /// round start.
    /// </summary>
    public void StartNewGame() {
        brickManager.FlyInNextPlayerBrick(1f);
        brickManager.PreparePlayerScoreLines();
        cameraColor.SetColor();

        AnalyticsGameStart();
    }



    [System.Serializable]
    public class ScoresReadyEvent : UnityEvent<IScore[]> {

    }

    [System.Serializable]
    public class UserRankLoaded : UnityEvent<int> {

    }

    /// <summary>
    /// Leaderboard entry that keeps its data in public fields. Through the IScore interface only
    /// leaderboardID and value can be set.
    /// </summary>
    public class ScoreTest : IScore {
        public ScoreTest(long value) {
            rawValue = value;
        }

        public string leaderBoardID;
        public long rawValue;
        public DateTime date;
        public string formattedValue;
        public string userID;
        public int rank;

        string IScore.leaderboardID {
            get {
                return leaderBoardID;
            }

            set {
                leaderBoardID = value;
            }
        }
        long IScore.value {
            get {
                return rawValue;
            }

            set {
                rawValue = value;
            }
        }
        DateTime IScore.date {
            get {
                return date;
            }
        }
        string IScore.formattedValue {
            get {
                return formattedValue;
            }
        }
        string IScore.userID {
            get {
                return userID;
            }
        }
        int IScore.rank {
            get {
                return rank;
            }
        }

        public void ReportScore(Action<bool> callback) {

        }
    }

    /// <summary>
    /// Logs the round start with the player, their coins, the session and total play time, and the
    /// current marker scores.
    /// </summary>
    public void AnalyticsGameStart() {
        string eventName = "StackStart";
        Dictionary<string, object> parameters = new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "playerName", Cloud.PlayerDisplayName }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "sessionTime", Time.time }, { "gameTime", GameTime }, { "lastScore", BrickManager.Instance.lastAttemptMarkerLine.Score }, { "bestScore", BrickManager.Instance.yourBestMarkerLine.Score } };

        Answers.LogLevelStart(eventName, parameters);
    }

    /// <summary>
    /// Logs a round end that is always marked as succeeded, with the given score and the same
    /// context as the start event.
    /// </summary>
    public void AnalyticsGameEnd(int score) {
       
        string analyticEventName = "StackEnd";
        double? analyticScore = score;
        bool? succeeded = true;
        Dictionary<string, object> analyticParameters = new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "playerName", Cloud.PlayerDisplayName }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "sessionTime", Time.time }, { "gameTime", GameTime }, { "lastScore", BrickManager.Instance.lastAttemptMarkerLine.Score }, { "bestScore", BrickManager.Instance.yourBestMarkerLine.Score } };

        Answers.LogLevelEnd(analyticEventName, analyticScore, succeeded, analyticParameters);

    }

    /// <summary>
    /// Each of these handlers sets its flag, updates the shop and saves, so it serves both a new
    /// reward and one restored from the cloud.
    /// </summary>
    public void TwitterFollowedAlready() {
        CloudVariables.TwitterFollowed = true;

        shop.TwitterFollowed();

        Cloud.Storage.Save();
    }

    public void AppRatedAlready() {
        CloudVariables.AppRated = true;

        shop.AppRated();

        Cloud.Storage.Save();
    }

    public void InstalledAnotherAppAlready() {
        CloudVariables.InstalledAnotherApp = true;

        shop.InstalledAnotherGame();

        Cloud.Storage.Save();
    }




    /// <summary>
    /// Checks straight away whether today's daily coins are still due.
    /// </summary>
    public void DailyCoinPackageAlreadyPurchased() {
        CloudVariables.DailyCoinPackage = true;

        

        shop.DailyCoinPackageBuyed();

        Cloud.Storage.Save();

        StartCoroutine(LoadLastReceivedCoinsDateRoutine());      
       
    }

    public void DailyCoinPackageX2AlreadyPurchased() {
        CloudVariables.DailyCoinPackageX2 = true;



        shop.DailyCoinPackageX2Buyed();

        Cloud.Storage.Save();
    }



    /// <summary>
    /// Stamps the current time and saves it before awaiting the brick manager's payout, so the next
    /// check sees today's date.
    /// </summary>
    public IEnumerator ReceiveDailyCoinsRoutine() {

        mLastReceivedCoinsDate = System.DateTime.Now;

        CloudVariables.LastReceivedCoinsDate = mLastReceivedCoinsDate.Ticks;

        Cloud.Storage.Save();

        yield return brickManager.ReceiveDailyCoinsRoutine();

    }

    /// <summary>
    /// Pays out when the package is owned and the stored local date is in the past on another
    /// calendar day. A stored value of 0 gives DateTime.MinValue, which always qualifies. A stamp
    /// from earlier today does not.
    /// </summary>
    public IEnumerator LoadLastReceivedCoinsDateRoutine() {

        System.DateTime lastReceivedCoinsDate = new System.DateTime(CloudVariables.LastReceivedCoinsDate);

        if(CloudVariables.DailyCoinPackage == true) {        
            if(lastReceivedCoinsDate < System.DateTime.Now) {
                if(lastReceivedCoinsDate.Date != System.DateTime.Now.Date) {
                    yield return ReceiveDailyCoinsRoutine();
                }              
            }
        }
        
    }

    /// <summary>
    /// Hides the banner that CloudOnceInitialized may have shown.
    /// </summary>
    public void AdFreeVersionAlreadyPurchased() {
        CloudVariables.AdFreeVersion = true;

        shop.AdFreeBuyed();

        GoogleAds.Instance.HideBanner();

        Cloud.Storage.Save();
    }

    /// <summary>
    /// Clears only the stored flag; the shop and the banner are left unchanged.
    /// </summary>
    public void CancelAdFreeVersion() {
        CloudVariables.AdFreeVersion = false;
        Cloud.Storage.Save();
    }

    public void AdFreeVersionPurchased() {
        AdFreeVersionPurchased(null);
    }

    /// <summary>
    /// These reward handlers ignore the product argument. They mark the reward, open the related
    /// link and log an analytics event.
    /// </summary>
    public void TwitterFollowed(Product product) {
        TwitterFollowedAlready();

        Application.OpenURL(twitterLink);

        Analytics.CustomEvent("TwitterFollowed", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score } });
    }

    public void AppRated(Product product) {
        AppRatedAlready();

        Application.OpenURL(appRatingLink);

        Analytics.CustomEvent("AppRated", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score } });
    }

    public void InstalledAnotherApp(Product product) {
        InstalledAnotherAppAlready();

        Application.OpenURL(OtherApps.Instance.Current.link);


        Analytics.CustomEvent("InstalledAnotherApp", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score }, { "installAppType", OtherApps.Instance.Current.appType.ToString() }, { "installAppName", OtherApps.Instance.Current.name }, { "installAppLink", OtherApps.Instance.Current.link } });
    }

    public void DailyCoinPackagePurchased(Product product) {
        DailyCoinPackageAlreadyPurchased();

        Analytics.CustomEvent("DailyCoinPackagePurchased", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score } });
    }

    public void DailyCoinPackageX2Purchased(Product product) {
        DailyCoinPackageX2AlreadyPurchased();

        Analytics.CustomEvent("DailyCoinPackageX2Purchased", new Dictionary<string, object> { { "playerID", Cloud.PlayerID }, { "coins", CoinAttractor.Instance.Coins }, { "adFreeVersion", CloudVariables.AdFreeVersion }, { "gameTime", Time.time }, { "best", BrickManager.Instance.yourBestMarkerLine.Score } });
    }


    public void AdFreeVersionPurchased(Product product) {
        AdFreeVersionAlreadyPurchased();
    }
}
