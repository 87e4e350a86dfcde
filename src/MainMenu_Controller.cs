/*
 * Runs the main menu scene. Awake reads the sound flags and sets the UI height. Start rebuilds the
 * menu from SavesController: it shows the current continent, its animal silhouettes and the rider
 * seated on the last animal, and starts that continent's music. Popups and panels close through
 * HideDelegate: each show method invokes it first, and missions and credits subscribe their own
 * hide method, which removes itself when run. Picking a level records nextContinent and
 * selectedLevel; StartLevel then switches continent if they differ, saves, and loads the level
 * scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class MainMenu_Controller : MonoBehaviour {
    public UIRoot rootUI;

    /// <summary>
    /// Static handle set in Awake; MapController, MenuMarket and MenuHelp reach the menu through
    /// it.
    /// </summary>
    public static MainMenu_Controller me;
    public MenuPopupAnimals scriptAnimalPopup;
    public MenuPopupMapLevels scriptMapPopup;

    public UILabel mLabel_Collect;
    public UILabel mLabel_PlayerLevel;

    public UICheckbox mCheckBoxMusic;
    public UICheckbox mCheckBoxSound;

    public int curAnimal;
    /// <summary>
    /// Animal picked in the popup; it becomes curAnimal only when SwitchAnimal runs.
    /// </summary>
    int selectedAnimal;

    int selectedLevel;

    /// <summary>
    /// Close-everything hook: HidePopup and every show method invoke it, so whatever is subscribed
    /// at that moment gets hidden.
    /// </summary>
    public event System.Action HideDelegate;
    public GameObject PanelMP;
    public GameObject PanelMap;
    public GameObject PanelMissions;
    public GameObject PanelMissionsBtn;
    public GameObject PanelMarket;
    public GameObject PanelHelp;

    public UISprite[] ShadowAnnimals;
    public BoneAnimation CharacterMenu;
    public Transform[] CharacterMenuPositions;

    public int curContinent;
    /// <summary>
    /// Continent to move to on the next SwitchContinent; while it equals curContinent that call
    /// does nothing.
    /// </summary>
    int nextContinent;

    public GameObject[] Continents;

    //Error popup
    public GameObject Popup_Error;
    public UILabel Error_label_Main;
    public UILabel Error_label;

    public Transform MapArrow;

    public AudioClip Sfx_OpenLevelPopup;

    bool music = true;
    bool sound = true;


	public UILabel label_MultiName;

	public GameObject facebookCoins;

    void Awake() {
        me = this;

        music = PlayerPrefs.GetInt("Music", 1) == 0 ? false : true;
        sound = PlayerPrefs.GetInt("Sound", 1) == 0 ? false : true;
        // Checked boxes mean muted, so the stored flags are inverted: "Music" = 1 leaves the music
        // box unchecked.
        mCheckBoxMusic.isChecked = !music;
        mCheckBoxSound.isChecked = !sound;

        // Fixed height by screen size: a 1536-pixel-high screen gets 768, a 640-pixel-high one
        // gets 640.
        rootUI.automatic = false;
        if (Screen.height > 760) {
            rootUI.manualHeight = 768;
        }
        else {
            rootUI.manualHeight = 640;
        }
    }

	// Use this for initialization
	void Start () {
        curContinent = SavesController.me.currentContinent;
        nextContinent = curContinent;
        // The saved animal for this continent wins over any previous currentAnimal, e.g. continent
        // 1 restores lastAnimal[1].
        SavesController.me.currentAnimal = SavesController.me.lastAnimal[curContinent];
	    curAnimal = SavesController.me.currentAnimal;
        mLabel_Collect.text = SavesController.me.fruitsCount.ToString();
        mLabel_PlayerLevel.text = SavesController.me.expCount.ToString();
	    // Scaled time must run, or the WaitForSeconds in HintsAndLoadLevel and HideMarketPanel
	    // would never finish.
	    Time.timeScale = 1f;

        // Track names are 1-based: continent 0 plays "Menu_C1", continent 1 plays "Menu_C2".
        string on = "Menu_C"+(SavesController.me.currentContinent+1).ToString();
        SoundController.me.audioPlay(on,0, true);
        SoundController.me.audioFade(0,0,1f,2f);
        SoundController.me.Mute(0,!music);
        SoundController.me.MuteAllSFX(!sound);

        // Only the current continent's scenery stays active; SwitchContinent later swaps which one
        // is on.
        for (int i = 0; i < Continents.Length; i++) {
            if (i != curContinent)
                Continents[i].SetActiveRecursively(false);
        }

        if (SavesController.me.continents[1] == 1) { // Paraoda
            SavesController.me.animals[6] = 1;
            SavesController.me.levels[6] = 1;
        }

        InitAnimals();
        SitOnAnimal(SavesController.me.lastAnimal[curContinent]);

	    // With no stored multiplayer name the label's parent group is hidden entirely.
	    if (!PlayerPrefs.HasKey("MultiplayerName")) { 
			label_MultiName.transform.parent.gameObject.SetActiveRecursively(false);

		} else {
			label_MultiName.text=PlayerPrefs.GetString("MultiplayerName");
			label_MultiName.transform.parent.gameObject.SetActiveRecursively(true);

		}
		// The coins offer stays visible until FacebookController reports the comment as already
		// posted.
		facebookCoins.SetActive(!FacebookController.me.isAlreadyPostedComment);
	}

    /// <summary>
    /// Every animal index in the continent's inclusive x..y range starts as a half-transparent
    /// black silhouette with body parts off. Owned animals (animals[i] == 1) are then turned full
    /// white with parts on, so for a range 0..5 only those six sprites change. Ends by reseating
    /// the rider.
    /// </summary>
    public void InitAnimals() {
        for (int i = (int)Storage.me.ContinentsAnimals[curContinent].x; i <= Storage.me.ContinentsAnimals[curContinent].y; i++) {
            ShadowAnnimals[i].enabled = true;
            ShadowAnnimals[i].color = new Color(0, 0, 0, .5f);
            ShadowAnnimals[i].gameObject.SendMessage("TurnOffBodyParts",false,SendMessageOptions.DontRequireReceiver);
            if (SavesController.me.animals[i] == 1) {
                ShadowAnnimals[i].color = new Color(1, 1, 1, 1);
                ShadowAnnimals[i].gameObject.SendMessage("TurnOffBodyParts", true, SendMessageOptions.DontRequireReceiver);
            }

        }

        SitOnAnimal(SavesController.me.lastAnimal[curContinent]);
    }

    void SitOnAnimal(int animl) {
        // Moves the rider to the animal's anchor and takes the facing from the anchor's x scale.
        // Using the absolute value first stops flips from stacking: scale 2 on an anchor of -1
        // gives -2, and the next anchor of 1 gives 2 again.
        CharacterMenu.transform.position = CharacterMenuPositions[animl].position;
        Vector3 ss = CharacterMenu.transform.localScale;
        ss.x = Mathf.Abs(ss.x)*CharacterMenuPositions[animl].localScale.x;
        CharacterMenu.transform.localScale = ss;
        CharacterMenu.Play("SitOn");
    }

    /// <summary>
    /// Applies nextContinent. The old continent is hidden before curContinent is overwritten.
    /// MapController, SavesController and the continent mission are all updated to the new index,
    /// and the settings are saved before the animals are rebuilt.
    /// </summary>
    public void SwitchContinent() {
        int i = nextContinent;
        if (curContinent != i) {
            string cc = "Menu_C" + (i + 1).ToString();
            SoundController.me.audioPlayWithFade(cc, 0, 0.5f);

            Continents[curContinent].SetActiveRecursively(false);
            curContinent = i;
            MapController.me.curContinent = i;
            Continents[curContinent].SetActiveRecursively(true);

            SavesController.me.currentAnimal = SavesController.me.lastAnimal[curContinent];
            curAnimal = SavesController.me.currentAnimal;

            SavesController.me.currentContinent = i;

			MissionsController.me.ReplaceContinetMission();

			SavesController.me.SaveSettings();
            InitAnimals();
            Debug.Log("Continent CHANGED");
        }
    }

    //Animal
    public void ShowAnimalPopup(int Animal, Vector3 pos, CORNER curCorner, Vector3 offset) {
        selectedAnimal = Animal;
        // Tapping the animal already ridden opens nothing; otherwise open popups close before this
        // one shows.
        if (Animal != curAnimal) {
            if(HideDelegate!=null){ HideDelegate();}
            scriptAnimalPopup.ShowPopup(Animal, pos,curCorner,offset);
        }
    }

    /// <summary>
    /// Makes the popup's animal current, stores it as this continent's last animal, reseats the
    /// rider, saves, closes the popup and logs the animal's name.
    /// </summary>
    void SwitchAnimal() {
        curAnimal = selectedAnimal;

        SavesController.me.lastAnimal[curContinent] = curAnimal;
        SitOnAnimal(curAnimal);

        SavesController.me.currentAnimal = curAnimal;
        SavesController.me.SaveSettings();


        HidePopup();

		string FLURRY_EVENT_USERCHANGEANIMAL = "UserChangeAnimal";
		Dictionary<string, string> flurryLocalEventParameters = new Dictionary<string, string>();
		flurryLocalEventParameters.Add("animal name", Storage.me.Animals[curAnimal].Name);
		FlurryBindingUniversal.logEventWithParameters(FLURRY_EVENT_USERCHANGEANIMAL, flurryLocalEventParameters, false);

    }

    //Level
    public void ShowMapPopup(int Level, int ContinentID, Vector3 pos, CORNER curCorner, Vector3 offset) {
        NGUITools.PlaySound(Sfx_OpenLevelPopup);

        // Only an opened continent becomes the pending switch; a locked one can still show its
        // popup, but nextContinent stays as it was.
        if (SavesController.me.continents[ContinentID] == 1) { // if active
            nextContinent = ContinentID;
        }
        selectedLevel = Level;
        if(HideDelegate!=null){ HideDelegate();}
        scriptMapPopup.ShowPopup(Level,ContinentID, pos, curCorner,offset);
    }

    public void HidePopup() {
        if(HideDelegate!=null){ HideDelegate();}
    }

    /// <summary>
    /// Mute receives the old flag before it is flipped: with sound on, MuteAllSFX(true) mutes, then
    /// sound becomes false and 0 is stored. Music is toggled the same way in this one call.
    /// </summary>
    void SwitchSound() {
        Debug.Log("SwitchSound");
        SoundController.me.MuteAllSFX(sound);
        sound = !sound;
        PlayerPrefs.SetInt("Sound", sound ? 1 : 0);
        Debug.Log("SwitchMusic");
        SoundController.me.Mute(0,music); // Main Track
        music = !music;
        PlayerPrefs.SetInt("Music",music ? 1 : 0);
    }

    void StartLevel() {
        // A level picked on another open continent is played there.
        SwitchContinent();
        // Loading screen and music fade start before the level index is saved, so the save picks
        // up the new continent from SwitchContinent.
        MenuLoading.me.ShowLoading();
        SoundController.me.audioFade(0, 0, 2f);
        SavesController.me.currentLevel = selectedLevel;
        SavesController.me.SaveSettings();

        
        StartCoroutine("HintsAndLoadLevel");
    }

    IEnumerator HintsAndLoadLevel() {
        yield return new WaitForSeconds(0.2f);
        // Scene name from continent and level, e.g. continent 1 and level 4 give
        // "continent_1_lvl_4".
        string ss = "continent_" + SavesController.me.currentContinent.ToString() + "_lvl_" + selectedLevel.ToString();
        if (scene_loader.me) scene_loader.me.SetLoadTime();
        // The async operation is kept in ao.
        ao = Application.LoadLevelAsync(ss);
    }
    AsyncOperation ao;


    public void ShowMap() {
        if (SavesController.me.continents[1] == 1) { // Paraoda
            SavesController.me.animals[6] = 1;
            SavesController.me.levels[6] = 1;
        }

        HidePopup();
        MapController.me.ShowMap();

		FlurryBindingUniversal.logEvent("UserGoToMap", false);

    }

    public void ShowMapHelp() {
        HidePopup();
        MapController.me.FromHelpZoomToLevel();
    }

    public void HideMap() {
        HidePopup();
        MapController.me.HideMap();
        // Closing the map commits any continent picked there through a level popup or a garage
        // button.
        SwitchContinent();
    }

    void HideMapGarage(int cont) {
        // A garage button names the continent directly, so no open check is made here.
        nextContinent = cont;
        HideMap();
    }

    //Buttons
    void DeleteProgress() {
        SavesController.me.ResetSettings();
        MissionsController.me.RestoreMissions();
        // Start is rerun to reload labels, music and animals from the freshly reset save.
        Start();
        nextContinent = 0;
        // Setting curContinent to 1 with nextContinent 0 forces SwitchContinent to run and bring
        // continent 0 back.
        curContinent = 1;
        SwitchContinent();
        PanelMarket.BroadcastMessage("ItemInit", string.Empty,SendMessageOptions.DontRequireReceiver);
        PlayerMagazine.me.WearNewItem(0);
        PlayerMagazine.me.WearNewItem(3);
        PlayerMagazine.me.WearNewItem(6);
        PlayerMagazine.me.SavedWear();

        Reset_Achievments();
    }

    void ShowMissions(){
        PanelMissions.SendMessage("CheckCompleted",gameObject,SendMessageOptions.DontRequireReceiver);
        HidePopup();
        UITweener tw = PanelMissions.GetComponent<UITweener>();
        tw.Play(true);
        UITweener tw1 = PanelMissionsBtn.GetComponent<UITweener>();
        tw1.Play(true);
        // Subscribed after HidePopup so the missions panel isn't closed by its own opening;
        // HideMissions removes itself.
        HideDelegate += HideMissions;
    }

    void HideMissions(){
        UITweener tw = PanelMissions.GetComponent<UITweener>();
        tw.Play(false);
        UITweener tw1 = PanelMissionsBtn.GetComponent<UITweener>();
        tw1.Play(false);
        HideDelegate -= HideMissions;
    }

    void ShowMarket(){
		FlurryBindingUniversal.logEvent("UserPressMarket", false);
        HidePopup();	
        // Stops a pending HideMarketPanel from a recent close, which would otherwise deactivate
        // the reopened market 0.3 s later.
        StopCoroutine("HideMarketPanel");
        PanelMarket.SetActiveRecursively(true);
        PanelMarket.BroadcastMessage("ItemInit", gameObject,SendMessageOptions.DontRequireReceiver);
       	MenuMarket.me.UpdateLabels();
        UITweener tw = PanelMarket.GetComponent<UITweener>();
        tw.Play(true);
        PanelMP.SendMessage("DisableMap",gameObject,SendMessageOptions.DontRequireReceiver);

    }

	void ShowMarketWithCoinsTab() {
		MenuMarket.me.ChangeTab (1);
		ShowMarket ();
	}

    void HideMarket(){
        UITweener tw = PanelMarket.GetComponent<UITweener>();
        tw.Play(false);

        PanelMap.BroadcastMessage("InitMapButtons", gameObject,SendMessageOptions.DontRequireReceiver);
        // Map buttons are refreshed from the save on every close; map input is re-enabled only
        // while PanelMap's local x is below 100.
        if (PanelMap.transform.localPosition.x < 100) {
            PanelMP.SendMessage("EnebleMap", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        // Deactivation waits 0.3 s so the closing tween can play first.
        StartCoroutine("HideMarketPanel");
    }

    IEnumerator HideMarketPanel() {
        yield return new WaitForSeconds(0.3f);
        PanelMarket.SetActiveRecursively(false);
    }

    public void ShowErrorPopup(string mainText,string err){
        Error_label_Main.text = mainText;
        Error_label.text = err;
        Popup_Error.SetActiveRecursively(true);
    }

    void HideErrorPopup() {
        Popup_Error.SetActiveRecursively(false);
    }

    void PostToFacebook(){
		FlurryBindingUniversal.logEvent("UserPressPostFB", false);
		FacebookController.me.PostToFB(3);
	}

    void TryAchi(int i) {
		GC_Ahievments.me.CompleteAchivements(i);
    }

    void GC_ShowAchievments() {
        GameCenterBinding.showAchievements();
		FlurryBindingUniversal.logEvent("UserPressGC", false);

    }

    void Reset_Achievments() {
		GC_Ahievments.me.ResetAchievments();
    }

	void CompleteAllAchi(){
		GC_Ahievments.me.CompleteAllAchivements();
	}
		
	void OpenMultiplayer(){
        HidePopup();
        Debug.Log("MM: "+PlayerPrefs.GetString("MultiplayerName"));
	    // Without a stored name, message 3 is shown instead of starting a multiplayer search.
	    if (!PlayerPrefs.HasKey("MultiplayerName")) {
	        MessageController.me.ShowMessage(3);

	    }
	    else {
	        MultiplayerController.instance.FindMultiplayer();
	    }
		FlurryBindingUniversal.logEvent("UserPressMultiplayer", false);

	}

    public void PlaceMapArrow(Vector3 pos) {
        MapArrow.position = pos;
        // After the world placement, the arrow is moved 10 local units along negative z.
        MapArrow.localPosition += new Vector3(0, 0, -10);
    }

    public void ShowCredits() {
        HidePopup();
        MessageController.me.ShowCreditsPopup();

        // Credits close through the shared hook, like missions, and unsubscribe themselves.
        HideDelegate += HideCredits;
    }

    public void HideCredits() {
        MessageController.me.HideCreditsPopup();
        HideDelegate -= HideCredits;
    }

    void OpenPelritroSite() {
        Application.OpenURL("http://pelritro.com");
    }
}
