/*
 * Runs the race HUD (head-up display) and the post-race screens for single-player and multiplayer
 * races. On load it picks the pickup icons, fixes the UI height and restores the music and sound
 * settings. During a race it handles pause, the ready/go countdown, the mini-map thumbs, the bonus
 * icons and the mission banners. After a race it adds the collected pickups to the saved totals
 * and counts them down on screen. It then walks a chain of popups: unlock animal, rate, new level,
 * new continent, unbeaten animal and game over. The chain is driven by shared fields: win,
 * collected, tmp_TotalCollected, isResultFinish, nextPlayingLevel and unbeatedAnimal. Several
 * coroutines are started by name as strings, so renaming ResultAll, ScoreCountdown, StartLevel,
 * HideMarketPanel or HideInGameMission breaks those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameMenu_Controller : MonoBehaviour
{
    /// <summary>
    /// Static access point for other scripts, assigned in Awake; if more than one instance wakes,
    /// the last one assigned wins.
    /// </summary>
    public static GameMenu_Controller me;

    public UIRoot rootUI;
    public bool isMultiplayer;

    public GameObject BtnPause;

    public GameObject PanelResult;
    public GameObject PanelPause;
    public GameObject PanelMissions;
	public GameObject PanelInGameMission;
	public UITweener twInGameMission;

    public GameObject PanelPopups;
    public GameObject PanelMarket;

    public GameObject iconSniper;
    public GameObject iconAlarm;

    public UISprite sprite_Race_Collect;
    public UILabel mLabel_TotalCollect;
    public UILabel mLabel_TotalExp;

    public UISprite sprite_Collect;
    public UILabel mLabel_Collect;
    public UILabel mLabel_InGameMission;

    private int _collected;

    /// <summary>
    /// Every assignment also rewrites the HUD label, so each step of ScoreCountdown's drain updates
    /// mLabel_Collect too.
    /// </summary>
    public int collected
    {
        get { return _collected; }
        set
        {
            _collected = value;
            mLabel_Collect.text = _collected.ToString();
        }
    }

    public UILabel mLabel_result_Collect;


    public GameObject PopupUnlockAnimal;
    public UILabel mLavel_UnlockedAnimalParameters;
    public UISprite UnlockedAnimal;
    /// <summary>
    /// Slot 0 acts as a container that ShowPopupUnlockAnimal resets by hiding all its children; the
    /// other slots are indexed by animal number.
    /// </summary>
    public GameObject[] UnlockedAnimals;
    public UILabel mLabel_UnlockedAnimalName;

    /// <summary>
    /// Same layout as UnlockedAnimals: slot 0 is reset as a container and the other entries are
    /// indexed by animal number.
    /// </summary>
    public GameObject[] UnbeatedAnimals;

    public GameObject PopupLevelUp;
    public UILabel mLabel_LevelUpName;

    public GameObject PopupNewLevel;
    public UILabel mLabel_UnlockedLevel;

    public GameObject PopupNewContinent;
    public UILabel mLabel_UnlockedContinent;

    public GameObject PopupUnbeatAnimal;

    public GameObject PopupGameOver;

    public GameObject PopupRateMyApp;
    /// <summary>
    /// True while the "RateApp" preference is still 0; HideRateMyApp clears it so the rate popup
    /// appears at most once per session.
    /// </summary>
    private bool isShowRateMyApp;

    public UILabel mLabel_Congratulation;

    public UILabel mLabel_You;
    public Animation anim_YouWin;

    public GameObject btnNextRace;
    public GameObject btnHome;
    public GameObject btnRestart;

    public UILabel AllDone;

    public GameObject ToNext;
    public UILabel mLabel_ToNext_Collect;
    public UILabel mLabel_ToNext_Experience;
    public GameObject ToNext_Exp_Done;
    public UILabel mLabel_ToNext_BeatAnimal;
    public GameObject ToNext_BeatAnimalDone;

    public GameObject btn_Buy_Collect;
    public GameObject btn_Buy_Animal;

    public GameObject ppStars;

    public GameObject btn_Nitro;
    public UIFilledSprite NitroSlice;

    public UICheckbox mCheckBoxMusic;
    public UICheckbox mCheckBoxSound;

    public GameObject[] miniMapThumbs;
    /// <summary>
    /// Local x distance a thumb travels at full progress; UpdateMiniMap scales it by the progress
    /// fraction, e.g. 800 * 0.25 places a thumb at x = 200.
    /// </summary>
    public float miniMapLine = 800;
    /// <summary>
    /// Zero until Init copies miniMapLine into it, so thumbs stay at x = 0 if UpdateMiniMap runs
    /// before Init.
    /// </summary>
    private float miniMapStep;

    public int playingLevel;
    public int nextPlayingLevel;
    /// <summary>
    /// 99 is a placeholder set in Start; ShowUnlockNewLevelPopup replaces it with a level index, or
    /// with -1 when no animal is left unbeaten.
    /// </summary>
    public int unbeatedAnimal;

    /// <summary>
    /// Animal index chosen by ShowPopupUnlockAnimal and later saved as the current ride by RideOn.
    /// </summary>
    public int animatlToSitOn;

    private int tmp_Collected;
    /// <summary>
    /// Running total shown on the result screen; it starts at the pre-race saved count and grows as
    /// ScoreCountdown drains collected.
    /// </summary>
    private int tmp_TotalCollected;
    /// <summary>
    /// Beaten flag of the level's animal captured before iWin overwrites it with 1; ResultAll
    /// compares it with 0 to detect a first win.
    /// </summary>
    private int tmp_BeatedAnimal;

    private bool win;
    /// <summary>
    /// Stays false until ShowUnlockNewLevelPopup gets past the rate check; HidePopupUnlockAnimal
    /// and HideMarket use it to choose between counting down and continuing the popup chain.
    /// </summary>
    private bool isResultFinish;
    /// <summary>
    /// Set by the ResultFast button; ScoreCountdown then moves all remaining pickups in a single
    /// step.
    /// </summary>
    public bool isFastCountdown;

    public UILabel ReadyGo;


    public bool isDebug;
    public GameObject debugBtns;

    private bool isPause;
    /// <summary>
    /// True means enabled; the checkboxes show the inverse, so a checked box means muted.
    /// </summary>
    private bool music = true, sound = true;

    public List<GameObject> btn_Chiken = new List<GameObject>();

    /// <summary>
    /// One results row per multiplayer slot; RefreshMultiplayerResults writes indices 0 to 3, so
    /// the array needs at least four entries.
    /// </summary>
    public MultiplayersInfo[] multiplayers;

    void Awake()
    {
        me = this;
        // Single player picks the icon by continent number, multiplayer by scene name; any other
        // value leaves the sprites as set up in the scene.
        if (!isMultiplayer)
        {
            switch (SavesController.me.currentContinent)
            {
                case 0:
                    sprite_Collect.spriteName = "GUI_tomato";
                    sprite_Race_Collect.spriteName = "GUI_tomato-results";
                    break;
                case 1:
                    sprite_Collect.spriteName = "GUI_grapefruit";
                    sprite_Race_Collect.spriteName = "GUI_grapefruit-results";
                    break;
            }
        }
        else
        {
            switch (Application.loadedLevelName)
            {
                case "multiplayer_0s":
                    sprite_Collect.spriteName = "GUI_tomato";
                    sprite_Race_Collect.spriteName = "GUI_tomato-results";
                    break;
                case "multiplayer_1s":
                    sprite_Collect.spriteName = "GUI_grapefruit";
                    sprite_Race_Collect.spriteName = "GUI_grapefruit-results";
                    break;
            }
        }

        // Automatic scaling is turned off and one of two fixed heights is chosen: a 768-pixel-tall
        // screen gets 768, a 640-pixel-tall screen gets 640.
        rootUI.automatic = false;
        if (Screen.height > 760)
        {
            rootUI.manualHeight = 768;
        }
        else
        {
            rootUI.manualHeight = 640;
        }

        // Hides every popup child, then re-enables only the container itself, so later code can
        // activate single popups inside it.
        PanelPopups.SetActiveRecursively(false);
        PanelPopups.active = true;

        PanelPause.SetActiveRecursively(false);
        PanelResult.SetActiveRecursively(false);
        PanelMarket.SetActiveRecursively(false);
        ReadyGo.gameObject.active = false;
    }

    // Use this for initialization
    void Start()
    {
        win = false;
        isResultFinish = false;
        isFastCountdown = false;
        isPause = false;

        // A missing key defaults to 1, so music and sound start enabled.
        music = PlayerPrefs.GetInt("Music", 1) == 0 ? false : true;
        sound = PlayerPrefs.GetInt("Sound", 1) == 0 ? false : true;

        mCheckBoxMusic.isChecked = !music;
        mCheckBoxSound.isChecked = !sound;

        // The track name uses the continent number plus one, e.g. continent 0 gives "Game_C1".
        string level = "Game_C" + (SavesController.me.currentContinent + 1);

        // In a multiplayer setup or game, the track follows the loaded level index instead, e.g.
        // index 1 gives "Game_C2".
        if (MultiplayerController.instance.phase == NETWORKPHASE.READY_FOR_MACH || MultiplayerController.instance.phase == NETWORKPHASE.IN_GAME)
        {
            level = "Game_C" + (MultiplayerController.instance.loadedLevelIndex + 1);
        }

        SoundController.me.audioPlay(level, 0, true);
        SoundController.me.audioFade(0, 0f, 1, 2);

        SoundController.me.Mute(0, !music);
        SoundController.me.MuteAllSFX(!sound);

        playingLevel = SavesController.me.currentLevel;
        nextPlayingLevel = Storage.me.CheckForNextLevel();
        unbeatedAnimal = 99;


        btn_Nitro.SetActiveRecursively(false);
        foreach (GameObject g in btn_Chiken)
        {
            g.SetActiveRecursively(false);
        }
        iconAlarm.active = false;
        iconSniper.active = false;
 
        collected = 0;
        // ShowBonusIcon toggles the parent object of each bonus icon, so all of those parents
        // start hidden.
        for (int i = 0; i < BonusIcons.Length; i++)
        {
            BonusIcons[i].transform.parent.gameObject.SetActiveRecursively(false);
        }

        // The rate popup is allowed only while the "RateApp" preference is still 0.
        isShowRateMyApp = PlayerPrefs.GetInt("RateApp", 0) == 0 ? true : false;
        Debug.Log("GameMenu_Controller: isShowRateMyApp = " + isShowRateMyApp);
    }

    /// <summary>
    /// Shows one mini-map thumb per player, up to the array length, and hides the rest. It also
    /// sets the step length UpdateMiniMap needs, so it must run before any thumb is positioned.
    /// </summary>
    public void Init(int players)
    {
        miniMapStep = miniMapLine;
        LevelStartupCounter.me.MuteAllPlayersSFX(!sound);
        for (var i = 0; i < miniMapThumbs.Length; i++)
        {
            if (i < players)
            {                
                miniMapThumbs[i].active = true;
            }
            else
            {
                miniMapThumbs[i].active = false;
            }
        }
    }

    void GenerateCollect()
    {
        SavesController.me.fruitsCount += 500;
    }

    void GenerateExp()
    {
        SavesController.me.expCount++;
    }

    /// <summary>
    /// Saves settings and restores time scale 1 before waiting. WaitForSeconds runs on scaled time
    /// and would never finish if the game were still paused. After the 0.2 s delay it starts the
    /// async scene load, leaves a match only when one had players, and resets the network phase to
    /// INIT in every case.
    /// </summary>
    IEnumerator StartLevel(string LevelName)
    {
        if (GameHelpController.me)
        {
            GameHelpController.me.enabled = false;
        }
        SavesController.me.SaveSettings();

        Time.timeScale = 1;
        MenuLoading.me.ShowLoading();
        SoundController.me.audioFade(0, 0.0f, 1);

        MissionsController.me.ResetNonGlobal();

        yield return new WaitForSeconds(0.2f);

        if (scene_loader.me) scene_loader.me.SetLoadTime();
        ao = Application.LoadLevelAsync(LevelName);
        Debug.Log("StartLevel " + LevelName);
        if(MultiplayerController.instance.firstPlayerCount > 0)
        {
            GameCenterMultiplayerBinding.disconnectFromMatch();
          
        }
        MultiplayerController.instance.firstPlayerCount = 0;
        MultiplayerController.instance.phase = NETWORKPHASE.INIT;
    }

    void StartNextLevel()
    {
        SavesController.me.currentLevel = nextPlayingLevel;
        // Scene names follow "continent_<c>_lvl_<n>", e.g. continent 1 and next level 8 give
        // "continent_1_lvl_8"; currentLevel is saved first so the new scene reads it.
        string levelname = "continent_" + SavesController.me.currentContinent + "_lvl_" + nextPlayingLevel;
        StartCoroutine("StartLevel", levelname);
    }

    void StartUnbeatedAnimalLevel()
    {
        // The unbeaten animal's index doubles as the level index, using the same scene-name
        // pattern as StartNextLevel.
        SavesController.me.currentLevel = unbeatedAnimal;
        string levelname = "continent_" + SavesController.me.currentContinent + "_lvl_" + unbeatedAnimal;
        StartCoroutine("StartLevel", levelname);
        
    }

    void RestartLevel()
    {
        Time.timeScale = 1;
        SoundController.me.audioFade(0, 0.3f, 1);
        LevelStartupCounter.me.StopAllPlayers();
        StartCoroutine("StartLevel", Application.loadedLevelName);
    }

    /// <summary>
    /// Loads no scene; the restart is left to the multiplayer controller's search for a new match.
    /// </summary>
    void RestartLevelMultiplayer()
    {
        PanelPopups.active = true;
        Time.timeScale = 1;
        SoundController.me.audioFade(0, 0.3f, 1);
        LevelStartupCounter.me.StopAllPlayers();
        MultiplayerController.instance.FindMultiplayer();
    }

    void StartMainMenu()
    {
        StartCoroutine("StartLevel", "Menu");
    }

    void StartMainMenuWithNewContinent()
    {
        // Advances the continent and starts at the level after that continent's x bound, e.g. an x
        // of 6 makes level 7 current before returning to the menu.
        SavesController.me.currentContinent += 1;
        SavesController.me.currentLevel = (int)Storage.me.ContinentsAnimals[SavesController.me.currentContinent].x + 1;
        MissionsController.me.ReplaceContinetMission();
        StartCoroutine("StartLevel", "Menu");
    }

    public void UpdateMiniMap(int thumb, float thumbValue)
    {
        var thumbPosition = Vector3.zero;
        // thumbValue is a progress fraction; only x is set, and y and z stay 0.
        thumbPosition.x = miniMapStep * thumbValue;
        miniMapThumbs[thumb].transform.localPosition = thumbPosition;
    }

    /// <summary>
    /// Saves achievement progress and mutes player SFX in both modes. Only single player disables
    /// swipe input, locks the pause button and freezes time, so a multiplayer race keeps running
    /// behind the pause panel.
    /// </summary>
    void ShowPause()
    {
        isPause = true;
        GC_Ahievments.me.SaveAchievmentsProgress();
        LevelStartupCounter.me.MuteAllPlayersSFX(true);
        PanelPause.SetActiveRecursively(true);
        PanelPause.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        if (debugBtns)
        {
            debugBtns.SetActiveRecursively(isDebug);
        }
        if (!isMultiplayer)
        {
            ControlsSwipe.me.enabled = false;
            PanelPause.BroadcastMessage("InitAll", gameObject, SendMessageOptions.DontRequireReceiver);
            BtnPause.collider.enabled = false;
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Leaves the panel active; HidePauseMenu deactivates it later only if the game has not been
    /// paused again. Single player resumes through the ready/go countdown, while multiplayer just
    /// restores player SFX.
    /// </summary>
    void HidePause()
    {
        isPause = false;
        PanelPause.BroadcastMessage("Play", false, SendMessageOptions.DontRequireReceiver);
        if (!isMultiplayer)
        {
            PauseReadyGo();
        }
        else
        {
            LevelStartupCounter.me.MuteAllPlayersSFX(!sound);
        }
    }

    void HidePauseMenu()
    {
        if (!isPause)
        {
            PanelPause.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Runs the countdown only while the first player is still racing and enabled; otherwise it
    /// resumes at once via EndGo. While help is enabled it only re-enables the pause button and
    /// leaves time scale and swipe input as they are.
    /// </summary>
    private void PauseReadyGo()
    {
        if (GameHelpController.me)
        {
            if (!GameHelpController.me.isHelpEnebled)
            {
                if (!LevelStartupCounter.me.players[0].isFinish && LevelStartupCounter.me.players[0].enabled)
                {
                    StartReady();
                }
                else
                {
                    EndGo();
                }
            }
            else
            {
                BtnPause.collider.enabled = true;
            }
        }
        else
        {
            if (!LevelStartupCounter.me.players[0].isFinish && LevelStartupCounter.me.players[0].enabled)
            {
                StartReady();
            }
            else
            {
                EndGo();
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Acts on resume only. The time-scale check stops a second countdown from starting when
        // the game was already paused by the menu.
        if (!pause && Time.timeScale != 0 && !isMultiplayer && LevelStartupCounter.me != null && !LevelStartupCounter.me.players[0].isFinish && LevelStartupCounter.me.players[0].enabled)
        {
            Time.timeScale = 0;
            StartReady();
        }
    }

    /// <summary>
    /// First step of the chain StartReady → StartGo → EndGo; each step hands the next one to
    /// PlayOnce as the callback that runs when the animation ends.
    /// </summary>
    void StartReady()
    {
        ReadyGo.gameObject.active = true;
        ReadyGo.text = "ready";

        SoundController.me.audioPlay(10, 2, false);

        var ae = ReadyGo.gameObject.GetComponent<AnimationExtras>();
        ae.PlayOnce(ReadyGo.animation["Anim_ReadyGo"], StartGo);
    }

    void StartGo()
    {
        ReadyGo.text = "go";

        SoundController.me.audioPlay(10, 2, false);

        var ae = ReadyGo.gameObject.GetComponent<AnimationExtras>();
        ae.PlayOnce(ReadyGo.animation["Anim_ReadyGo"], EndGo);
    }

    /// <summary>
    /// Final step of the countdown and of any resume: restores input, time scale and the pause
    /// button, and sets player SFX from the saved sound setting.
    /// </summary>
    void EndGo()
    {
        ControlsSwipe.me.enabled = true;
        Time.timeScale = 1;
        ReadyGo.gameObject.active = false;
        BtnPause.collider.enabled = true;
        LevelStartupCounter.me.MuteAllPlayersSFX(!sound);
    }

    public void iWin()
    {
        mLabel_You.text = "victory!";
        win = true;
        // The old flag is kept before marking the animal beaten, so a replayed win does not show
        // the unlock popup again.
        tmp_BeatedAnimal = SavesController.me.animals[playingLevel];
        SavesController.me.animals[playingLevel] = 1;

        StartCoroutine("ResultAll");
    }

    public void iLose()
    {
        mLabel_You.text = "loser!";
        win = false;

        StartCoroutine("ResultAll");
    }

    public void iWinMultiplayer()
    {
        win = true;
        mLabel_You.text = "victory!";
        // A win counts only when the first client entry is the local player; otherwise the result
        // is shown as a loss.
        if (MultiplayerController.instance.fclients[0].self == false)
        {
            win = false;
            mLabel_You.text = "loser!";
        }

        StartCoroutine("ResultMultiplayer");
    }

    public void iLoseMultiplayer()
    {
        win = false;
        mLabel_You.text = "loser!";

        StartCoroutine("ResultMultiplayer");
    }



    /// <summary>
    /// Adds the pickups to the saved totals while tmp_TotalCollected keeps the old total, so the
    /// countdown animates from the old value to the new one. Unlike ResultAll, it shows no popups
    /// and goes straight to ScoreCountdown after 1.5 s.
    /// </summary>
    IEnumerator ResultMultiplayer()
    {
        tmp_TotalCollected = SavesController.me.fruitsCount;
        SavesController.me.fruitsCount += collected;
        SavesController.me.totalCollect += collected;
        SavesController.me.SaveSettings();
        GC_Ahievments.me.SaveAchievmentsProgress();
        GC_Ahievments.me.SaveHighScore();
        SoundController.me.audioFade(0, 0.3f, 1);
        if (sound)
        {
            SoundController.me.MuteAllSFX(false);
        }
        PanelPause.SetActiveRecursively(false);
        PanelPopups.active = true;
        PanelResult.SetActiveRecursively(true);

        mLabel_result_Collect.text = collected.ToString();
        mLabel_TotalExp.text = SavesController.me.expCount.ToString();
        mLabel_TotalCollect.text = tmp_TotalCollected.ToString();

        if (win)
        {
            SoundController.me.audioPlay(9, 1, false);
        }
        else
        {
            SoundController.me.audioPlay(8, 1, false);
        }

        anim_YouWin.Play("Anim_WinLose");

        RefreshMultiplayerResults();

        yield return new WaitForSeconds(1.5f);

        StartCoroutine("ScoreCountdown");
    }
    /// <summary>
    /// Fills four rows: rows past the client count are hidden, clients with timeInRace -1 show
    /// dashes and "0", and the local player's row uses the light label instead of the dark one.
    /// </summary>
    public void RefreshMultiplayerResults()
    {        
        int count = MultiplayerController.instance.fclients.Count;
        for (int i = 0; i < 4; i++)
        {
            if (i < count)
            {
                if (MultiplayerController.instance.fclients[i].timeInRace != -1)
                {
                    multiplayers[i].nameDark.text = (i + 1).ToString() + ". " + MultiplayerController.instance.fclients[i].clientName;
                    multiplayers[i].nameLight.text = (i + 1).ToString() + ". " + MultiplayerController.instance.fclients[i].clientName;
                    if (MultiplayerController.instance.fclients[i].self)
                    {
                        multiplayers[i].nameDark.gameObject.active = false;
                        multiplayers[i].nameLight.gameObject.active = true;
                    }
                    else
                    {
                        multiplayers[i].nameDark.gameObject.active = true;
                        multiplayers[i].nameLight.gameObject.active = false;
                    }
                    
                    float timeInRace = MultiplayerController.instance.fclients[i].timeInRace;
                    // Minutes, seconds and milliseconds are copied into a DateTime for formatting,
                    // and hours are dropped. For example, 75.5 s gives 1 min 15 s 500 ms, shown as
                    // "1:15,50"; ten minutes or more switches to the two-digit minute format.
                    TimeSpan interval = TimeSpan.FromSeconds(MultiplayerController.instance.fclients[i].timeInRace);
                    DateTime time = new DateTime(1900, 12, 1, 0, interval.Minutes, interval.Seconds, interval.Milliseconds);
                    if (interval.Minutes > 9)
                    {
                        multiplayers[i].receTime.text = time.ToString("mm:ss,ff");
                    }
                    else
                    {
                        multiplayers[i].receTime.text = time.ToString("m:ss,ff");
                    }
                    Debug.Log("Time in race: " + timeInRace + " time " + time.ToString("mm:ss:ff"));
                }
                else
                {
                    multiplayers[i].nameDark.text = (i + 1) + ".-------";
                    multiplayers[i].receTime.text = "0";
                    multiplayers[i].nameDark.gameObject.active = true;
                    multiplayers[i].nameLight.gameObject.active = false;
                }
            }
            else
            {
                multiplayers[i].nameDark.transform.parent.gameObject.SetActiveRecursively(false);
            }
        }
        
    }

    /// <summary>
    /// Marks the level played, turns off game help, adds the pickups to the saved totals, stops the
    /// players and restores time scale. It shows the result panel with restart and home hidden
    /// until the popup chain ends. After 1.5 s a first win with at most two players shows the
    /// unlock popup; otherwise HidePopupUnlockAnimal starts the countdown.
    /// </summary>
    IEnumerator ResultAll()
    {
        SavesController.me.levels[playingLevel] = 1;
        PlayerPrefs.SetInt("ShowGameHelp", 0);
        // Worked example: a saved count of 1000 and 30 collected saves 1030, while the display
        // starts at 1000 and ScoreCountdown raises it to 1030.
        tmp_TotalCollected = SavesController.me.fruitsCount;
        SavesController.me.fruitsCount += collected;
        SavesController.me.totalCollect += collected;
        SavesController.me.SaveSettings();
        GC_Ahievments.me.SaveAchievmentsProgress();
        GC_Ahievments.me.SaveHighScore();
        SoundController.me.audioFade(0, 0.3f, 1);
        if (sound)
        {
            SoundController.me.MuteAllSFX(false);
        }
        LevelStartupCounter.me.StopAllPlayers();
        Time.timeScale = 1;
        PanelPause.SetActiveRecursively(false);
        PanelPopups.active = true;
        PanelResult.SetActiveRecursively(true);

        PanelResult.BroadcastMessage("InitAll", gameObject, SendMessageOptions.DontRequireReceiver);

        btnRestart.SetActiveRecursively(false);
        btnHome.SetActiveRecursively(false);

        MenuMissions.me.isfinish = true;

        var tw = PanelResult.GetComponent<UITweener>();
        tw.Play(true);

        ResultUpdateLabels();

        if (win)
        {
            SoundController.me.audioPlay(9, 1, false);
        }
        else
        {
            SoundController.me.audioPlay(8, 1, false);
        }

        anim_YouWin.Play("Anim_WinLose");

        yield return new WaitForSeconds(1.5f);

        if (win && tmp_BeatedAnimal == 0 && LevelStartupCounter.me.players.Count <= 2)
        {
            ShowPopupUnlockAnimal(playingLevel);
        }
        else
        {
            HidePopupUnlockAnimal();
        }
    }

    /// <summary>
    /// Shows what the next level requires: its experience and the animal at index nextPlayingLevel
    /// - 1. A met requirement hides its buy button; an unmet one hides its done mark. A
    /// nextPlayingLevel of -1 means no next level, and the "all done" text replaces the
    /// requirements.
    /// </summary>
    void ResultUpdateLabels()
    {
        mLabel_result_Collect.text = collected.ToString();

        int CurrentExperience = SavesController.me.expCount;
        mLabel_TotalExp.text = SavesController.me.expCount.ToString();
        mLabel_TotalCollect.text = tmp_TotalCollected.ToString();


        if (nextPlayingLevel != -1)
        {
            AllDone.gameObject.active = false;

            LevelsInfo curLevel = Storage.me.Levels[nextPlayingLevel];

            mLabel_ToNext_Experience.text = Storage.me.Levels[nextPlayingLevel].Experience.ToString();
            if (CurrentExperience >= curLevel.Experience)
            {
                btn_Buy_Collect.SetActiveRecursively(false);
            }
            else
            {
                ToNext_Exp_Done.active = false;
            }

            mLabel_ToNext_BeatAnimal.text = Storage.me.Animals[nextPlayingLevel - 1].Name;
            if (SavesController.me.animals[nextPlayingLevel - 1] == 1)
            {
                btn_Buy_Animal.SetActiveRecursively(false);
                ToNext_BeatAnimalDone.active = true;
            }
            else
            {
                ToNext_BeatAnimalDone.active = false;
            }
            // For next levels 6 and 12 the animal requirement cannot be bought, so the buy button
            // is hidden and the label is enlarged.
            if (nextPlayingLevel == 6 || nextPlayingLevel == 12)
            {
                btn_Buy_Animal.SetActiveRecursively(false);
                mLabel_ToNext_BeatAnimal.transform.localScale = new Vector3(26, 26, 1);
            }
        }
        else
        {
            AllDone.text = "all done!!! \nmore levels coming soon";
            AllDone.gameObject.active = true;
            ToNext.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Adds to the displayed running total only; the saved count is not touched here.
    /// </summary>
    public void UpdateLabels(int amount)
    {
        tmp_TotalCollected += amount;
        mLabel_TotalCollect.text = tmp_TotalCollected.ToString();
    }

    /// <summary>
    /// Every 0.05 s it moves up to 11 pickups from collected to the displayed total, raising the
    /// sound pitch by 2 divided by the starting count each step. With 30 pickups the steps are 11,
    /// 11 and 8, and the pitch rises by about 0.067 per step. Fast mode moves all remaining pickups
    /// in one step. At the end the tempo returns to 1, and single player tells the mission menu to
    /// finish.
    /// </summary>
    IEnumerator ScoreCountdown()
    {
        yield return new WaitForSeconds(0.2f);

        float sfx_pitchIncr = 2.0f/collected;
        float spitch = 0.8f;

        var delta = 11;
        while (collected > 0)
        {
            if (isFastCountdown)
            {
                delta = collected;
            }

            // Clamps the step to what remains, so the last step never drives collected below zero.
            delta = collected > delta ? delta : collected;

            collected -= delta;
            tmp_TotalCollected += delta;
            SoundController.me.audioPlay(4, 2, false);
            spitch += sfx_pitchIncr;
            SoundController.me.ChangeTempo(spitch, 2);
            mLabel_result_Collect.text = collected.ToString();
            mLabel_TotalCollect.text = tmp_TotalCollected.ToString();

            yield return new WaitForSeconds(0.05f);
        }
        SoundController.me.ChangeTempo(1f, 2);
        
        if (!isMultiplayer)
        {
            MenuMissions.me.FinishS();
        }
    }

    // button
    void ResultFast()
    {
        isFastCountdown = true;
    }

    // Animals Unlocked
    void ShowPopupUnlockAnimal(int animal)
    {
        animatlToSitOn = animal;
        SoundController.me.audioPlay(6, 1, false);
        PopupUnlockAnimal.SetActiveRecursively(true);
        SavesController.me.animals[animal] = 1;
        UnlockedAnimals[0].SetActiveRecursively(false);
        UnlockedAnimals[0].active = true;
        if (UnlockedAnimals[animal])
        {
            UnlockedAnimals[animal].active = true;
        }

        mLavel_UnlockedAnimalParameters.text = "speed: " + Storage.me.Animals[animal].maxSpeed + ",  power: " + Storage.me.Animals[animal].strong;
        mLabel_UnlockedAnimalName.text = Storage.me.Animals[animal].Name;
    }

    /// <summary>
    /// Before results are finished this starts the score countdown; afterwards it continues with
    /// the next-level popup chain, which is how HideMarket resumes that chain.
    /// </summary>
    void HidePopupUnlockAnimal()
    {
        PopupUnlockAnimal.SetActiveRecursively(false);

        if (!isResultFinish)
        {
            StartCoroutine("ScoreCountdown");
        }
        else
        {
            ShowUnlockNewLevelPopup();
        }
    }

    // button
    void RideOn()
    {
        // Makes the unlocked animal both the current ride and the remembered ride for this
        // continent, saves, and then continues like closing the popup.
        SavesController.me.lastAnimal[SavesController.me.currentContinent] = animatlToSitOn;
        SavesController.me.currentAnimal = animatlToSitOn;
        SavesController.me.SaveSettings();
        HidePopupUnlockAnimal();
    }

    /// <summary>
    /// Refreshes the experience total and, once the next level's threshold is reached, shows the
    /// done mark and hides the buy button; with no next level only the total changes.
    /// </summary>
    public void UpdateExperience()
    {
        int CurrentExperience = SavesController.me.expCount;

        mLabel_TotalExp.text = CurrentExperience.ToString();

        if (nextPlayingLevel != -1)
        {
            LevelsInfo curLevel = Storage.me.Levels[nextPlayingLevel];
            if (CurrentExperience >= curLevel.Experience)
            {
                ToNext_Exp_Done.active = true;
                btn_Buy_Collect.SetActiveRecursively(false);
            }
        }
    }

    // Level Up
    public void ShowLevelUpPopup()
    {
        SoundController.me.audioPlay(6, 1, false);

        LevelsInfo curLevel = Storage.me.Levels[nextPlayingLevel];
        int CurrentExperience = SavesController.me.expCount;

        // When the threshold is met, the number is replaced by "??" and a star effect is spawned
        // slightly in front of the label (z -0.1) and destroyed after 1 s.
        if (CurrentExperience >= curLevel.Experience)
        {
            mLabel_ToNext_Experience.text = "??";

            GameObject go = Object.Instantiate(ppStars, mLabel_ToNext_Experience.gameObject.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity) as GameObject;
            Object.Destroy(go, 1f);
        }

        // The rank name comes from FindCurLevel with experience plus one, so an exact threshold
        // value already counts as the next rank.
        mLabel_TotalExp.text = Storage.me.Experiences[FindCurLevel(CurrentExperience + 1)].Name;
        mLabel_LevelUpName.text = Storage.me.Experiences[FindCurLevel(CurrentExperience + 1)].Name;
        PopupLevelUp.SetActiveRecursively(true);
    }


    void HideLevelUpPopup()
    {
        PopupLevelUp.SetActiveRecursively(false);
        MenuMissions.me.FinishS();
    }

    /// <summary>
    /// Decides which popup ends the result sequence. The rate popup goes first (single player,
    /// level 2, once per session) and returns early; HideRateMyApp calls back in with the flag
    /// cleared. With no next level only the buttons appear. After that the checks run in this
    /// order: game over when both continents have no unbeaten animal and experience reaches level
    /// 12's requirement; then the new continent, unbeaten animal or new level popups; otherwise
    /// only the restart and home buttons.
    /// </summary>
    public void ShowUnlockNewLevelPopup()
    {
        GC_Ahievments.me.SaveAchievmentsProgress();
        GC_Ahievments.me.SaveHighScore();

        if (playingLevel == 2 && isShowRateMyApp && !isMultiplayer)
        {
            ShowRateMyApp();
            return;
        }

        isResultFinish = true;

        LevelsInfo curLevel;
        if (nextPlayingLevel != -1)
        {
            curLevel = Storage.me.Levels[nextPlayingLevel];
        }
        else
        {
            btnRestart.SetActiveRecursively(true);
            btnHome.SetActiveRecursively(true);
            return;
        }
        int CurrentExperience = SavesController.me.expCount;
        int CurrentCollected = SavesController.me.fruitsCount;

        if ((Storage.me.CheckForUnbeatAnimals(0) == -1) && (Storage.me.CheckForUnbeatAnimals(1) == -1) && (SavesController.me.expCount >= Storage.me.Levels[12].Experience))
        {
            if (PlayerPrefs.GetInt("ShowGameOver", 1) == 1)
            {
                SoundController.me.audioPlay(6, 1, false);
                PopupGameOver.SetActiveRecursively(true);
                AllDone.text = "all done!!! \nmore levels coming soon";
                AllDone.gameObject.active = true;
                ToNext.SetActiveRecursively(false);
            }
            else
            {
                btnRestart.SetActiveRecursively(true);
                btnHome.SetActiveRecursively(true);
            }
            // Written as 0 whichever branch ran, so the game-over popup shows at most once across
            // sessions.
            PlayerPrefs.SetInt("ShowGameOver", 0);
        }
        else
        {
            unbeatedAnimal = Storage.me.CheckForUnbeatAnimals(SavesController.me.currentContinent);

            // The next level's requirements are met; if every level of the continent is played,
            // the next continent unlocks when no animal is left unbeaten, otherwise that animal is
            // shown. If some levels are unplayed, the new-level popup appears instead.
            if ((CurrentExperience >= curLevel.Experience) && (SavesController.me.animals[nextPlayingLevel - 1] == 1))
            {
                if (Storage.me.CheckForPlayedLevels(SavesController.me.currentContinent))
                {
                    if (SavesController.me.continents[SavesController.me.currentContinent + 1] == 0)
                    {
                        if (unbeatedAnimal == -1)
                        {
                            SavesController.me.continents[SavesController.me.currentContinent + 1] = 1;
                            SoundController.me.audioPlay(6, 1, false);
                            PopupNewContinent.SetActiveRecursively(true);
                        }
                        else
                        {
                            SoundController.me.audioPlay(6, 1, false);
                            Debug.Log("RESULT: 1 You do not beat " + Storage.me.CheckForUnbeatAnimals(SavesController.me.currentContinent) + " animal");
                            PopupUnbeatAnimal.SetActiveRecursively(true);
                            UnbeatedAnimals[0].SetActiveRecursively(false);
                            UnbeatedAnimals[0].active = true;
                            UnbeatedAnimals[unbeatedAnimal].SetActiveRecursively(true);
                        }
                    }
                    else
                    {
                        Debug.Log("RESULT: show NO popup");
                        btnRestart.SetActiveRecursively(true);
                        btnHome.SetActiveRecursively(true);
                    }
                }
                else
                {
                    SoundController.me.audioPlay(6, 1, false);
                    mLabel_UnlockedLevel.text = curLevel.Name;
                    PopupNewLevel.SetActiveRecursively(true);
                }
            }
            else
            {
                // Shows the next level's required animal when it is unbeaten, was not the animal
                // just raced, some animal is still unbeaten, and every level of the continent has
                // been played.
                if ((SavesController.me.animals[nextPlayingLevel - 1] == 0) && (playingLevel != nextPlayingLevel - 1) && (unbeatedAnimal != -1) && Storage.me.CheckForPlayedLevels(SavesController.me.currentContinent))
                {
                    // Overrides the continent-wide result, so StartUnbeatedAnimalLevel and
                    // HideMarket now target the next level's animal.
                    unbeatedAnimal = nextPlayingLevel - 1;

                    SoundController.me.audioPlay(6, 1, false);
                    Debug.Log("RESULT: 2 You do not beat " + Storage.me.CheckForUnbeatAnimals(SavesController.me.currentContinent) + " animal");
                    PopupUnbeatAnimal.SetActiveRecursively(true);
                    UnbeatedAnimals[0].SetActiveRecursively(false);
                    UnbeatedAnimals[0].active = true;
                    UnbeatedAnimals[unbeatedAnimal].SetActiveRecursively(true);
                }
                else
                {
                    Debug.Log("RESULT: show NO popup");
                    btnRestart.SetActiveRecursively(true);
                    btnHome.SetActiveRecursively(true);
                }
            }
        }
    }

   /// <summary>
   /// Closes whichever result popup is open and reveals restart and home, which ends the chain.
   /// </summary>
   void HideUnlockNewLevelPopup()
    {
        PopupNewLevel.SetActiveRecursively(false);
        PopupNewContinent.SetActiveRecursively(false);
        PopupUnbeatAnimal.SetActiveRecursively(false);
        PopupGameOver.SetActiveRecursively(false);
        btnRestart.SetActiveRecursively(true);
        btnHome.SetActiveRecursively(true);
    }

    void HideGameOverPopup()
    {
        PopupGameOver.SetActiveRecursively(false);
    }

	/// <summary>
	/// Slides the mission banner in and starts a 2 s timer that slides it back out.
	/// </summary>
	public void ShowInGameMission(string t)
	{
		mLabel_InGameMission.text = t;
        twInGameMission.Play(true);	
		StartCoroutine("HideInGameMission");
	}

	IEnumerator HideInGameMission()
	{
		yield return new WaitForSeconds(2f);
		twInGameMission.Play(false);
	}

	void ShowMarket()
	{
		// Cancels a pending hide from an earlier close, so reopening within 0.3 s does not get the
		// panel deactivated under the player.
		StopCoroutine("HideMarketPanel");
		PanelMarket.SetActiveRecursively(true);
		PanelMarket.BroadcastMessage("ItemInit", gameObject, SendMessageOptions.DontRequireReceiver);
		var tw = PanelMarket.GetComponent<UITweener>();
		tw.Play(true);
		MenuMarket.me.UpdateLabels();

        PanelPopups.active = true;
    }

    void ShowMarketWithCoinsTab(int tab)
    {
        ShowMarket();
        MenuMarket.me.ChangeTab(tab);
    }

    /// <summary>
    /// Slides the market out and deactivates it 0.3 s later. After results it resyncs the totals
    /// and resumes the popup chain: if the unbeaten animal, within the continent's y bound, is now
    /// owned and at most two players raced, it shows the unlock popup; otherwise
    /// HidePopupUnlockAnimal re-enters ShowUnlockNewLevelPopup because isResultFinish is set.
    /// During a race it hides the popup container again.
    /// </summary>
    void HideMarket()
    {
        var tw = PanelMarket.GetComponent<UITweener>();
        tw.Play(false);

        if (isResultFinish)
        {
            PanelPopups.active = true;

            // Takes the saved count directly, which skips the countdown animation for anything
            // that changed while the market was open.
            tmp_TotalCollected = SavesController.me.fruitsCount;

            ResultUpdateLabels();
            UpdateExperience();

            if ((LevelStartupCounter.me.players.Count <= 2) && (unbeatedAnimal != -1) && (unbeatedAnimal <= Storage.me.ContinentsAnimals[SavesController.me.currentContinent].y) && (SavesController.me.animals[unbeatedAnimal] == 1))
            {
                ShowPopupUnlockAnimal(unbeatedAnimal);
            }
            else
            {
                HidePopupUnlockAnimal();
            }
        }
        else
        {
            PanelPopups.active = false;
        }

        StartCoroutine("HideMarketPanel");
    }

	IEnumerator HideMarketPanel()
	{
		yield return new WaitForSeconds(0.3f);
		PanelMarket.SetActiveRecursively(false);
	}

	void GC_ShowAchievments()
	{
		GameCenterBinding.showAchievements();
	}

    /// <summary>
    /// bIcons counts the icons currently shown and goes up or down with each call, while only the
    /// parent of the icon at iconId is shown or hidden.
    /// </summary>
    public void ShowBonusIcon(int iconId, bool show)
    {
        if (show)
        {
            bIcons++;
        }
        else
        {
            bIcons--;
        }

        float step = 80f;
        Vector3 startPos = Vector3.zero;

        if (bIcons == 1)
        {
            step = 0f;
        }
        if (bIcons == 2)
        {
            startPos = new Vector3(-40, 0, 0);
        }
        if (bIcons == 3)
        {
            startPos = new Vector3(-80, 0, 0);
        }
        
        for (var i=0; i<BonusIcons.Length; i++)
        {
            if (iconId == i)
            {
                if (show)
                {
                    startPos.x += step;
                    BonusIcons[i].transform.parent.gameObject.SetActiveRecursively(true);
                }
                else
                {
                    startPos.x -= step;
                    BonusIcons[i].transform.parent.gameObject.SetActiveRecursively(false);
                }
            }
        }
        
    }

    /// <summary>
    /// Toggles sound and music together, muting by the value before the flip: if sound was on, all
    /// SFX are muted and the flag becomes false. Player SFX are muted whatever the new state, and
    /// both new states are saved.
    /// </summary>
    void SwitchSound()
    {
        Debug.Log("SwitchSound");
        SoundController.me.MuteAllSFX(sound);
        LevelStartupCounter.me.MuteAllPlayersSFX(true);
        sound = !sound;
        PlayerPrefs.SetInt("Sound", (sound ? 1 : 0));

        Debug.Log("SwitchMusic");
        SoundController.me.Mute(0, music);
        music = !music;
        PlayerPrefs.SetInt("Music", (music ? 1 : 0));
    }

    private void PostToFacebook(int situation)
    {
        // Logs an analytics event before handing the situation code to the posting controller.
        FlurryBindingUniversal.logEvent("UserPressPostFB", false);
        FacebookController.me.PostToFB(situation);
    }

    private void PostToTwitter()
    {
        Debug.Log("Post to Twitter");
    }

    /// <summary>
    /// Only opens the popup; the result chain continues from HideRateMyApp.
    /// </summary>
    private void ShowRateMyApp()
    {
        PopupRateMyApp.SetActiveRecursively(true);
    }

    private void RateMyApp()
    {
        // Storing 1 keeps Start from allowing the rate popup in future sessions, and then the
        // chain continues through HideRateMyApp.
        PlayerPrefs.SetInt("RateApp", 1);
        FlurryBindingUniversal.logEvent("UserRateApp", false);
        Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_ID&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8");
        HideRateMyApp();
    }

    private void HideRateMyApp() 
    {
        // Clearing the flag before re-entering ShowUnlockNewLevelPopup lets it get past the rate
        // check instead of reopening this popup.
        isShowRateMyApp = false;
        PopupRateMyApp.SetActiveRecursively(false);
        ShowUnlockNewLevelPopup();
    }

    /// <summary>
    /// Forwards the throw button to subscribers; the null check covers the case where no subscriber
    /// is attached.
    /// </summary>
    void ThrowChicken()
    {
        if (throwCB != null)
        {
            throwCB();
        }
    }

    [HideInInspector]
    public event Action throwCB;

    /// <summary>
    /// Forwards the nitro button to nitroCB when it is set.
    /// </summary>
    void StartNitro()
    {
        if (nitroCB != null)
        {
            nitroCB();
        }        
    }

    /// <summary>
    /// A plain delegate field rather than an event, so outside code can replace the handler by
    /// assignment as well as add to it.
    /// </summary>
    [HideInInspector]
    public Action nitroCB;

    /// <summary>
    /// Returns the first rank whose ExpAmount is at least curExp, or -1 past the last one; with
    /// thresholds 100 and 300, 150 returns 1 and 100 returns 0.
    /// </summary>
    int FindCurLevel(int curExp)
    {
        for (int i=0; i<Storage.me.Experiences.Length; i++)
        {
            if (curExp <= Storage.me.Experiences[i].ExpAmount)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Write-only; the value sets the nitro bar's fill fraction, where 0 is empty and 1 is full.
    /// </summary>
    public float nitroValue
    {
        set { NitroSlice.fillAmount = value; }
    }

    public event Action HideDelegate;

    private AsyncOperation ao;
    public UIFilledSprite[] BonusIcons;
        
    public int bIcons;
}
