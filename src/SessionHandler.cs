/*
 * Keeps the single, persistent session object that links Google Play sign-in, the sprint and run
 * sessions, the savegame and the save pipeline. CreateAsync signs in and fetches an access token
 * before creating the instance. Awake builds both sessions, loads the local save and registers
 * message handlers. Gameplay messages then move gold and consumables into the vault, update
 * highscores and tiers, and start saves. Pausing, resuming and quitting also save, or check
 * whether the signed-in Google Play account still matches the savegame. Every save goes through
 * Save, which lets other systems fill the savegame through BeforeSave before SaveGameHelper writes
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ElvaRen.Framework;
using ElvaRen.Messages;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Messages.Tentacles2Touch.Analytics;
using ElvaRen.Tentacles2Touch;

using JsonFx.Json;

using GooglePlayGames;

using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// This class is the one stop call for any globally addressable commands in the game.
/// It deals with login and load and save all central state.
/// </summary>
public class SessionHandler : MonoSingleton<SessionHandler>
{
    /// <summary>
    /// Static, so it is shared across instances and keeps counting across level loads. LemmyDeath
    /// adds one for each death message.
    /// </summary>
    public static int DeathsThisSession = 0;
    
    // FIELDS ==================================================================
    SprintSession sprintSession;
    GameSession gameSession;
    /// <summary>
    /// Set to true when the signed-in account differs from a non-empty GameCenterID in the
    /// savegame. It is public so other code can read it when a merge happens.
    /// </summary>
    public bool ShouldReloadOnMerge;
    
    /// <summary>
    /// Shared by CheckGameCenterChanged and WaitForGameCenter: whichever finishes first clears it,
    /// and that ends the other's wait.
    /// </summary>
    bool waitingForGameCenter;
    /// <summary>
    /// Seconds the timeout watcher has waited, capped at 60, and reset to 0 when the watcher starts
    /// and when it ends.
    /// </summary>
    int gameCenterWait;
    
    /// <summary>
    /// Gates the coin doubler date update in SaveGameLoaded.
    /// </summary>
    bool _dailyMultiplierEnabled = true;
    public SaveGameHelper _saveGameHelper;
    /// <summary>
    /// WaitForGameCenter sets this to false when it starts and to true only when it reaches the
    /// 60-second timeout.
    /// </summary>
    bool GameCenterTimedOut = true;

    // PROPERTIES ==============================================================


    public static SprintSession SprintSession
    {
        // Static shortcut through the singleton, so callers need no instance reference. It is only
        // valid after Awake has created the session.
        get { return SessionHandler.Instance.sprintSession; }
    }

    public static GameSession GameSession
    {
        get { return SessionHandler.Instance.gameSession; }
    }

    /// <summary>
    /// The highscore before this upload run
    /// </summary>
    public int OldHighscoreCampaign { get; private set; }
    public int OldHighscoreSurvival { get; private set; }

    public int OldHighscore
    {
        // Only Campaign selects the campaign value; EndlessRunner, and any other mode, reads the
        // survival value.
        get { return (SessionHandler.Instance.GameMode == GameMode.Campaign) ? OldHighscoreCampaign : OldHighscoreSurvival; }
    }

    /// <summary>
    /// Updated by OnCloudSave for every result, failed ones included.
    /// </summary>
    public bool WasLastCloudSaveSuccessfull { get; private set; }

    /// <summary>
    /// Stays DateTime.MinValue, set in Awake, until the first successful cloud save.
    /// </summary>
    public System.DateTime LastCloudSaveTime { get; private set; }

    public bool ForceIntroOnRestart { get; set; }

    public GameMode GameMode { get; set; }
    
    /// <summary>
    /// Stays -1 until a leaderboard arrives. After that it holds the number of leaderboard rows
    /// that are not the local player.
    /// </summary>
    public int NumberOfFriends { get; private set; }

    // METHODS =================================================================
    public static IEnumerator CreateAsync(System.Action initDoneCallback)
    {
        bool isAuthed = false;
        float waited = 0f;

        GooglePlayHelper.Instance.Initialize();
        
        if (!Social.Active.localUser.authenticated)
        {
            Debug.Log("Trying to Authenticate with Google from SessionHandler");
            
            PlayGamesPlatform.Instance.Authenticate((bool succ) => {
                if (succ)
                {
                    isAuthed = true;
                }
                else
                {
                    // Try again - just to make sure...
                    PlayGamesPlatform.Instance.Authenticate((bool succs) => {
                        isAuthed = true;
                    }, false);
                }
            }, true);
        }
        else
        {
            isAuthed = true;
        }

        while (!isAuthed && waited < 30f)
        {
            waited += 0.3f;
            yield return new WaitForSeconds(0.3f);
        }

        // Checks the real sign-in state rather than isAuthed, because isAuthed is also true after
        // a failed retry or a 30-second timeout.
        if (Social.localUser.authenticated)
        {
            yield return GooglePlayHelper.Instance.GetAccesTokenAsync();
        }

        Create();

        if (initDoneCallback != null) initDoneCallback();
    }

    protected override void Awake()
    {
        base.Awake();
        // -1 marks the friend count as unknown until UpdateHighscore runs.
        NumberOfFriends = -1;
        // Both sessions exist before any handler is registered, because the handlers and Update
        // use them right away.
        sprintSession = new SprintSession();
        gameSession = new GameSession();

        //Make sure we wont't be affected by level loading (e.g. it won't be disables on PitStop)
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

        _saveGameHelper = new SaveGameHelper(this);
        // Loads the local save before registering handlers, so SaveGame is already filled when the
        // first message arrives.
        _saveGameHelper.LoadLocal();

        MessageSystem.Register<VaultChanged>(VaultChanged, this);

        MessageSystem.Register<LiftLoginDone>(LiftLoginDone, this);
        MessageSystem.Register<IdentityInitDone>(LiftInitDone, this);
        
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.SessionMessages.SaveGame>(OnSaveGame, this);
        MessageSystem.Register<SavegameLoadDone>(SaveGameLoaded, this);

        MessageSystem.Register<CloudSaveResult>(OnCloudSave, this);

        MessageSystem.Register<ReceivedLeaderboard>(UpdateHighscore, this);

        MessageSystem.Register<ConnectionSucceeded>(ConnectionSucceeded, this);

        MessageSystem.Register<OnFinishLevel>(OnFinishLevel, this);
        
        MessageSystem.Register<LemmyDeath>(LemmyDeath, this);
        MessageSystem.Register<LemmyInLimbo>(LemmyInLimbo, this);

        MessageSystem.Register<ResetSprintFlow>(OnResetSprintFlow, this);

        MessageSystem.Register<SwitchGameMode>(OnSwitchGameMode, this);

        LastCloudSaveTime = System.DateTime.MinValue;
    }

    void OnApplicationQuit()
    {
        // If Lemmy is dead during gameplay, the saved run is reset to the current tier's start:
        // zero damage and the tier's start eyes. The next launch then begins a new run instead of
        // restoring a dead one.
        if (Lemmy.Instance.healthLogic.isDead)
        {
            if (Core.GlobalState == Core.State.InGameplay)
            {
                //We WanT this to be explicitly and synchrounously called, 
                //as the game is exiting at the moment and fingerprint saves might not be calles
                SaveGame.activeTemporaryItem = null;

                _saveGameHelper.Game.CurrentRunDamage = 0;
                _saveGameHelper.Game.CurrentRunEyes = SprintTier.CurrentTier.GetStartEyes();
                gameSession.ResetRun(SprintTier.CurrentTier, 0);
            }
        }
        else if (Core.GlobalState == Core.State.InGameplay || Core.GlobalState == Core.State.InPitstop)
        {
            // A live run in gameplay or at the pitstop keeps its damage in the save.
            _saveGameHelper.Game.CurrentRunDamage = GameSession.LemmyDamage;
        }

        // Blocking save with checkGold off. This runs the BeforeSave steps directly and writes
        // before the method returns, without waiting on message callbacks.
        Save(false, false, true, () => { });
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Going to background: blocking save that may also go to the cloud, without the gold
            // check.
            Save(false, false, true);
        }
        else
        {
            // Coming back: checks whether the signed-in account changed while the app was away.
            StartCoroutine(CheckGameCenterChanged(true));
        }
    }

    /// <summary>
    /// Starts the 60-second timeout watcher and asks for sign-in in parallel. Then it waits, one
    /// frame at a time, until one of them clears waitingForGameCenter. If a silent attempt fails,
    /// this run marks itself failed and ends, and a non-silent retry takes over. If a non-silent
    /// attempt fails, nothing clears the flag, so the watcher's timeout handles it. A token is
    /// fetched only when a user ends up signed in.
    /// </summary>
    IEnumerator CheckGameCenterChanged(bool isSilent = true)
    {
        waitingForGameCenter = true;
        bool failed = false;
        Coroutine waitForGameCenterRoutine = SessionHandler.Instance.StartCoroutine(WaitForGameCenter());
        PlayGamesPlatform.Instance.Authenticate( (bool authed) => {
            if (authed)
            {
                // Stops the timeout watcher so it cannot also fire its own reconnect and reload
                // for the same sign-in; the offer-coin check it would have made is made here.
                if (waitForGameCenterRoutine != null) StopCoroutine(waitForGameCenterRoutine);
                waitForGameCenterRoutine = null;

                waitingForGameCenter = false;

                Debug.Log("Check Identity: " + SaveGameHelper.gameCenterID + " = " + this.SaveGame.GameCenterID);
                // A mismatch between the signed-in ID and the ID stored in the savegame means
                // another account is active. The game reconnects and reloads local data for it.
                if (SaveGameHelper.gameCenterID != this.SaveGame.GameCenterID)
                {
                    MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SocialMessages.Reconnect());

                    // An empty stored ID means the save had no account yet, so no merge reload is
                    // flagged. It is just reloaded.
                    if (this.SaveGame.GameCenterID != string.Empty)
                    {
                        ShouldReloadOnMerge = true;
                    }
                    ReloadGame(true);
                }
                FyberHandler.Instance.CheckFyberCoinsFromOffers();
            }
            else
            {
                if (isSilent)
                {
                    // The retry starts its own watcher, so this one stops.
                    if (waitForGameCenterRoutine != null) StopCoroutine(waitForGameCenterRoutine);
                    failed = true;
                    waitingForGameCenter = false;
                    StartCoroutine(CheckGameCenterChanged(false));
                }
            }
        }, isSilent);

        // Polled every frame; it is cleared by the sign-in callback or by the watcher.
        while (waitingForGameCenter)
        {
            yield return null;
        }

        // The retry coroutine started in the callback does the rest of the work.
        if (failed)
        {
            yield break;
        }

        if (Social.localUser.authenticated)
        {
            yield return GooglePlayHelper.Instance.GetAccesTokenAsync();
        }
        
        yield return null;
    }

    /// <summary>
    /// Timeout watcher, at most 60 ticks of one second each. The counter starts from zero, also
    /// when an earlier watcher was stopped before it reset it.
    /// </summary>
    IEnumerator WaitForGameCenter()
    {
        // Reset at the start so a stale true from an earlier timeout is not left behind.
        GameCenterTimedOut = false;
        gameCenterWait = 0;
        while (waitingForGameCenter && gameCenterWait < 60)
        {
            yield return new WaitForSeconds(1.0f);
            gameCenterWait++;
        }
        gameCenterWait = 0;
        // Still waiting after 60 ticks means no sign-in answer came. The watcher then runs the
        // same account check as a successful sign-in would.
        if (waitingForGameCenter)
        {
            GameCenterTimedOut = true;

            waitingForGameCenter = false;
            if (SaveGameHelper.gameCenterID != this.SaveGame.GameCenterID)
            {
                MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SocialMessages.Reconnect());

                if (this.SaveGame.GameCenterID != string.Empty)
                {
                    ShouldReloadOnMerge = true;
                }
                ReloadGame(true);
            }
            else
            {
                Debug.Log("GameCenter timed out");
            }
        }
        else
        {
            // Waiting ended within the limit while this watcher still ran; a sign-in that stops it
            // makes the same check itself.
            FyberHandler.Instance.CheckFyberCoinsFromOffers();
        }
    }
    
    public SaveGame SaveGame
    {
        get
        {
            // Null before Awake creates the helper. Callers that dereference it right away depend
            // on Awake having run.
            if (_saveGameHelper != null)
                return _saveGameHelper.Game;
            return null;
        }
    }
    
    private static void VaultChanged(VaultChanged message)
    {
        // Two events are broadcast, so PlayMaker state machines listening for either name react to
        // vault changes.
        PlayMakerFSM.BroadcastEvent("OnVaultChanged");
		PlayMakerFSM.BroadcastEvent("VaultUpdated");
    }

    /// <summary>
    /// Credits the sprint's gold to the vault and zeroes it. Then it hands out each picked-up
    /// consumable and empties the list, so calling this twice does not pay out twice.
    /// </summary>
    public void CashInLevelSession()
    {
        // Move consumables from charm menu
        uint numberOfSprintGoldPickedUp = (uint)sprintSession.Gold;
        IdentityHandler.Vault.Credit("SprintGold", numberOfSprintGoldPickedUp);
        sprintSession.ResetGold();
        
        for (int i = 0; i < sprintSession.pickedUpConsumables.Count; ++i)
        {
            string item = sprintSession.pickedUpConsumables[i];
            ItemType itemType = ItemLibrary.Item<ItemType>(item);
            
            // Keys unknown to ItemLibrary are skipped but still cleared with the list.
            if (itemType == null)
                continue;
            
            switch (itemType.Category)
            {
                case ItemCategory.Egg:
                    // if already present, we don't want to award it again
                    if (IdentityHandler.Vault.Has(itemType.Key))
                        continue;
                    
                    MessageSystem.Send(new AwardEgg(item));
                    break;
                    
                case ItemCategory.Hammer:
                    if (IdentityHandler.Vault.Has(itemType.Key))
                        continue;
                    
                    MessageSystem.Send(new AwardHammer(item));
                    break;
                    
                default:
                    // Any other category goes straight into the vault with no ownership check.
                    IdentityHandler.Vault.Give(itemType);
                    break;
            }
        }

        sprintSession.pickedUpConsumables.Clear();
    }

    void OnCloudSave(CloudSaveResult message)
    {
        WasLastCloudSaveSuccessfull = message.Success;
        if (message.Success)
        {
            LastCloudSaveTime = System.DateTime.Now;
        }
    }
    
    /// <summary>
    /// Optionally records the mode's highscore first, so OldHighscore still shows the value from
    /// before this run. It then raises Highscore if this run beat it and posts it. It records the
    /// best eyes eaten in a run, then either clears the saved session or stores the current one.
    /// </summary>
    public void CheckInScore(bool resetSavedSession, bool storeOldHighscore)
    {
        if (storeOldHighscore)
        {
            if (this.GameMode == GameMode.Campaign)
            {
                OldHighscoreCampaign = this.SaveGame.GetHighscore(GameMode.Campaign);
            }
            else
            {
                OldHighscoreSurvival = this.SaveGame.GetHighscore(GameMode.EndlessRunner);
            }
        }

        Debug.Log("Savegame Highscore: " + this.SaveGame.Highscore);
        // Now post highscore
        if (gameSession.RippedEyes > this.SaveGame.Highscore)
        {
            this.SaveGame.Highscore = gameSession.RippedEyes;
        }
        MessageSystem.Send(new PostHighscore(this.SaveGame.Highscore, this.GameMode));

        // Counts only the eyes gained this run. Starting at a tier that gives 50 eyes and ending
        // on 120 counts 70.
        int eatenEyes = gameSession.RippedEyes - gameSession.initialTier.GetStartEyes();
        SaveGame.PlayerStats.MostEyesEatenInRun = System.Math.Max(eatenEyes, SaveGame.PlayerStats.MostEyesEatenInRun);

        if (resetSavedSession)
        {
            gameSession.ResetSavedSession(this.SaveGame);
        }
        else
        {
            gameSession.SaveToSavegame(this.SaveGame);
        }
    }
    
    void LiftLoginDone(LiftLoginDone signal)
    {
        // For any known player, cloud loading is marked done and both load-finished messages are
        // sent with false. This lets listeners go on without waiting on a cloud load.
        if (signal.Status != IdentityHandler.LoginStatus.UnknownPlayer)
        {
            _saveGameHelper.TryCloudReloginLater();
            SaveGameHelper.InitialCloudLoadDone = true;

            MessageSystem.Send(new SavegameLoadDone(false));
            MessageSystem.Send(new CloudLoadDone(false));
        }
    }

    void LiftInitDone(IdentityInitDone message)
    {
        if (message.FirstTimeLogin)
        {
            // Only the first login grants the starting revive tokens.
            IdentityHandler.Vault.Give(ItemLibrary.Instance.ReviveToken, TweakableData.Instance.initialReviveTokens);
        }
    }

    void ConnectionSucceeded(ConnectionSucceeded message)
    {
        SaveGame.AddSocialIdentity(message.Me);
    }

    /// <summary>
    /// Resets challenges, vault and social connection before reloading. The local save is then read
    /// into clean state. The saved hash key is deleted before LoadLocal, and sign-in comes last.
    /// </summary>
    public void ReloadGame(bool gamecenterChanged = false)
    {
        ChallengeHandler.Reset();
        IdentityHandler.Vault.Reset();

        MonoSingleton<IdentityHandler>.Instance.ResetSocialConnection();
        PlayerPrefs.DeleteKey("localsavehash");
        _saveGameHelper.LoadLocal();
        MonoSingleton<IdentityHandler>.Instance.AttemptAuthenticate(gamecenterChanged);
    }

    public void LoadCloud(bool resetAfterLoad, bool forceTakeCloudSave)
    {
        _saveGameHelper.LoadCloud(resetAfterLoad, forceTakeCloudSave);
    }

    public void CheckVanityDefaults()
    {
        // Fills any empty vanity slot with its default item. It also gives every default item to
        // the vault, even when the slot was already set.
        foreach (VanityType vanity in System.Enum.GetValues(typeof(VanityType)))
        {
            ItemTypeGear defaultItem = ItemLibrary.Instance.GetDefaultItem(vanity);
            if (string.IsNullOrEmpty(SaveGame.activeVanityItems[vanity]))
            {
                SaveGame.activeVanityItems[vanity] = defaultItem.BrainCloudKey;
            }
            
            IdentityHandler.Vault.Give(defaultItem);
        }
    }

    /// <summary>
    /// Runs after every load. Vanity defaults are filled first, then the campaign highscore is
    /// posted from the loaded save.
    /// </summary>
    void SaveGameLoaded(SavegameLoadDone message)
    {
        CheckVanityDefaults();
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SocialMessages.PostHighscore(this.SaveGame.Highscore, GameMode.Campaign));

        if (_dailyMultiplierEnabled)
        {
            // The doubler date is moved to the server's today if it was already given in the
            // current run, or if it was last given on another day.
            if (this.SaveGame.CoinDoubleLastGivenRun == this.SaveGame.CurrentRunID || this.SaveGame.CoinDoublerLastGiven.Date != ServerTime.Instance.LastServerTime.Date)
            {
                this.SaveGame.CoinDoublerLastGiven = ServerTime.Instance.LastServerTime.Date;
            }
        }
    }

    void OnSaveGame(ElvaRen.Messages.Tentacles2Touch.SessionMessages.SaveGame message)
    {
        Save(message.LocalOnly);
    }

    /// <summary>
    /// Follows one of three paths. Blocking calls the BeforeSave handlers directly, then writes and
    /// calls back before returning. Online with checkGold first corrects coins against BrainCloud,
    /// then sends BeforeSave and writes in its completion callback. Any other case sends BeforeSave
    /// and writes in the callback. If the helper or CampaignFlow is missing, nothing is saved and
    /// the callback is never called.
    /// </summary>
    public void Save(bool offlineSaveOnly, bool checkGold = true, bool blocking = false, System.Action callback = null)
    {
        Log.Info("Trying to save: offline:" + offlineSaveOnly + ", check:" + checkGold + ", block:" + blocking);

        if (_saveGameHelper != null && CampaignFlow.Instance != null)
        {
            //Make sure that the current run info is updated
            if (_saveGameHelper.Game != null && gameSession != null)
            {
                _saveGameHelper.Game.CurrentRunDamage = GameSession.LemmyDamage;
            }


            if (blocking)
            {
                var msg = new BeforeSave();
                MonoSingleton<IdentityHandler>.Instance.BeforeSave(msg);
                // Identity, challenges and campaign get the same BeforeSave object in this order,
                // matching what the message path would deliver.
                ChallengeHandler.ConsolidateSavegame(msg);
                CampaignFlow.Instance.OnBeforeSave(msg);
                _saveGameHelper.Save(offlineSaveOnly, blocking);

                if (callback != null) callback();

                return;
            }
            else if (!offlineSaveOnly && checkGold)
            {
                MonoSingleton<BrainCloudHelper>.Instance.FixCoinsFromBrainCloud((success) =>
                {
                    MessageSystem.Send(new BeforeSave(), () =>
                    {
                        _saveGameHelper.Save(offlineSaveOnly, blocking);
                        if (callback != null) callback();
                    });

                }, false);
                return;
            }
            else
            {
                MessageSystem.Send(new BeforeSave(), () =>
                {
                    _saveGameHelper.Save(offlineSaveOnly, blocking);
                    if (callback != null) callback();
                });
            }
            
        }
        else
        {
            Log.Warn("SaveGameHelper was null");
        }
    }
    
    public void ResetProfile()
    {
        _saveGameHelper.Reset(false);
        
        ChallengeHandler.Reset();
    }

    /// <summary>
    /// Only the local player's row is used, and a saved highscore is only raised, never lowered. A
    /// higher campaign score can also raise the highest tier and set the feature unlocks. Each
    /// other row is counted as a friend.
    /// </summary>
    void UpdateHighscore(ElvaRen.Messages.Tentacles2Touch.SocialMessages.ReceivedLeaderboard message)
    {
        int counter = 0;
        foreach (LeaderboardRow lr in message.Rows)
        {
            if (MonoSingleton<IdentityHandler>.Instance.IsThisMe(lr.Person))
            {
                // We actually need to perform these frequent checks, as reported by testers.
                // When play is ever inconstant with no connection and so on.
                bool updateRequired = lr.Score > SaveGame.GetHighscore(message.Leaderboard);

                if (updateRequired)
                {
                    SaveGame.SetHighscore(message.Leaderboard, (int)lr.Score);

                    if (message.Leaderboard == global::GameMode.Campaign)
                    {
                        // The tier comes from the leaderboard score, so a score earned on another
                        // device can move this device's progress forward.
                        SprintTier tier = SprintTier.GetTierFromScore(lr.Score);

                        if (tier.TierIndex > SaveGame.HighestTierReached)
                        {
                            SaveGame.HighestTierReached = tier.TierIndex;
                            // These flags are assigned, not only turned on. For example, a score
                            // of 500 with bombs needing 300 sets both bomb flags to true. With
                            // shields needing 800, both shield flags become false.
                            SaveGame.BezerkUnlocked = (ItemLibrary.Instance.bezerkResource.RequiresEyes <= lr.Score);
                            SaveGame.BezerkTutorialShown = (ItemLibrary.Instance.bezerkResource.RequiresEyes <= lr.Score);
                            SaveGame.BombsUnlocked = (ItemLibrary.Instance.bombResource.RequiresEyes <= lr.Score);
                            SaveGame.BombTutorialShown = (ItemLibrary.Instance.bombResource.RequiresEyes <= lr.Score);
                            SaveGame.ShieldUnlocked = (ItemLibrary.Instance.shieldResource.RequiresEyes <= lr.Score);
                            SaveGame.ShieldTutorialShown = (ItemLibrary.Instance.shieldResource.RequiresEyes <= lr.Score);
                        }
                        this.OldHighscoreCampaign = (int)lr.Score;
                    }
                    else
                    {
                        this.OldHighscoreSurvival = (int)lr.Score;
                    }
                }

            }
            else
            {
                counter++;
            }
        }

        NumberOfFriends = counter;
    }

    void OnResetSprintFlow(ResetSprintFlow message)
    {
        ResetSession(message.StartingTier);
    }

    /// <summary>
    /// Restores a run from the savegame. Campaign resumes at the saved tier with the saved eyes,
    /// and endless always starts at the endless tier with 0. The saved run data is loaded after the
    /// counters are reset.
    /// </summary>
    public void StartSessionFromSavegame(SaveGame savegame)
    {
        SprintTier activeTier = SprintTier.GetTierFromIndex(savegame.ActiveTier);
        sprintSession.ResetGold();

        SprintTier.ReleaseShownTier();

        if (this.GameMode == GameMode.Campaign)
        {
            gameSession.ResetRun(activeTier, savegame.CurrentRunEyes);
        }
        else
        {
            gameSession.ResetRun(TweakableData.Instance.EndlessTier, 0);
        }

        gameSession.TombstonesPickedUp = 0;
        sprintSession.ResetPickedUpConsumables();
        gameSession.LoadSavegame(savegame);
   }
    
    /// <summary>
    /// Starts a new run. In campaign it starts with the eyes needed to reach startingTier, so the
    /// score matches the tier. Endless always starts at 0.
    /// </summary>
    public void ResetSession(SprintTier startingTier)
    {        
        sprintSession.ResetGold();

        SprintTier.ReleaseShownTier();

        if (this.GameMode == GameMode.Campaign)
        {
            gameSession.ResetRun(startingTier, startingTier.EyesRequiredToGetToThisTier);
        }
        else
        {
            gameSession.ResetRun(TweakableData.Instance.EndlessTier, 0);
        }

        gameSession.TombstonesPickedUp = 0;
        sprintSession.ResetPickedUpConsumables();
    }

    // UPDATE ==================================================================
    void Update()
    {
        // Both sessions tick each frame while this object lives, across level loads.
        sprintSession.Update();
        gameSession.Update();
    }

    void LemmyInLimbo(LemmyInLimbo message)
    {
        // The saved session is cleared before the local save is requested. The completion callback
        // then writes the live session back into the savegame.
        gameSession.ResetSavedSession(SaveGame);
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.SaveGame(true), () =>
        {
            gameSession.SaveToSavegame(SaveGame);    
        });
    }

    void LemmyDeath(LemmyDeath message)
    {
        DeathsThisSession++;

        // Death records the old highscore, posts the score and clears the saved session. Only
        // after that is the local save requested.
        CheckInScore(true, true);

        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.SaveGame(true));
    }

    void OnSwitchGameMode(SwitchGameMode message)
    {
        SaveGame.LastPlayedGameMode = message.GameMode;

        // Endless restarts at the endless tier. Campaign restarts at the highest tier reached.
        Core.RestartLevel((message.GameMode == GameMode.EndlessRunner) ? TweakableData.Instance.EndlessTier : SprintTier.HighestTierReached);
    }

    public void BeforeReviveFlow()
    {
    }
    
    public void ResetRun(SprintTier initialTier, int score)
	{
		// Resets the run only. Unlike ResetSession, it leaves gold, consumables and tombstones as
		// they are.
		gameSession.ResetRun(initialTier, score);
	}

    public void BeforePrePitstop()
    {
        // Scores and time are read before cash-in and tier change, because CashInLevelSession
        // resets the gold and a new tier zeroes the time.
        int sprintScore = sprintSession.TotalGoldThisSprint;
        int runScore = gameSession.RippedEyes;
        float sprintTime = sprintSession.TimeInSprint;

        gameSession.NewTierReached = false;
        gameSession.FirstTimeNewTierReached = false;

        // Move consumables from charm menu
        CashInLevelSession();

        // Update Tier if gathered enough eyes.
        SprintTier tier = SprintTier.CurrentTier;

        // For example, with 200 ripped eyes and 180 required, the run moves to the next tier. The
        // last tier has no next tier, so it stays.
        if (gameSession.RippedEyes >= tier.RequiredEyesToComplete)
        {
            SprintTier nextTier = tier.NextTier();
            if (nextTier != null)
            {
                SprintTier.FreezeShownTier();

                int oldHighest = this.SaveGame.HighestTierReached;
                this.SaveGame.ActiveTier += 1;

                // True only if raising ActiveTier also raised HighestTierReached, meaning this
                // tier had not been reached before.
                gameSession.FirstTimeNewTierReached = (this.SaveGame.HighestTierReached == oldHighest) ? false : true;


                gameSession.NewTierReached = true;
                MessageSystem.Send(new EndLayer((int)sprintSession.TimeInSprint, true));
                MessageSystem.Send(new BeginLayer(nextTier.TierNumber));
                // Zeroed after EndLayer reports it, for the next layer.
                sprintSession.TimeInSprint = 0;
            }
        }

        // Reports the values read before cash-in, so the sprint's gold is not already zeroed.
        MessageSystem.Send(new SprintEnded(sprintScore, runScore, sprintTime));

        // Stores the current session without clearing it, because the run goes on after the
        // pitstop.
        CheckInScore(false, false);

        Save(false);
    }

    void OnFinishLevel(OnFinishLevel message)
    {
        // Move consumables from charm menu
        CashInLevelSession();

        // Finishing a level cashes in and saves only locally.
        Save(true);
    }
}
