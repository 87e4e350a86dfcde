/*
 * Runs the first-launch tutorial, shown only while the PlayerPrefs "ShowHelp" flag is 1. It steps
 * through Welcome, a panel leading to the map, a zoomed-out map welcome, then a zoomed-in level
 * hint. Short waits sit between steps, and solid is off during them. DeactivateHelp stores 0, so
 * later launches skip the tutorial and show CharboostController's popup instead.
 */
using UnityEngine;
using System.Collections;

public class MenuHelp : MonoBehaviour {
    public bool isShowHelp;
    public GameObject solid;
    public GameObject PanelWelcome;
    public GameObject PanelHelpToMap;
    public GameObject PanelWelcomeMap;
    public GameObject PanelToLevel;
    public GameObject PanelMP;

	public GameObject LockPanelButtons;
    
    // Use this for initialization
	void Start () {
        // Defaults to showing help on first launch, when the key is absent.
        isShowHelp = PlayerPrefs.GetInt("ShowHelp",1) == 1;

        if (isShowHelp) {
			// Locks panel buttons and hides the map arrow while the tutorial runs; DeactivateHelp
			// restores the arrow.
			LockPanelButtons.active = true;
            MainMenu_Controller.me.MapArrow.gameObject.SetActiveRecursively(false);
            solid.active = true;
            PanelWelcome.SetActiveRecursively(true);
        }
        else {
			CharboostController.instance.ShowPopup();
            gameObject.SetActiveRecursively(false);
        }
    }

    void DeactivateHelp() {
        PlayerPrefs.SetInt("ShowHelp", 0);
        isShowHelp = false;
        MainMenu_Controller.me.MapArrow.gameObject.SetActiveRecursively(true);
        MainMenu_Controller.me.PanelMap.BroadcastMessage("InitMapButtons", gameObject,SendMessageOptions.DontRequireReceiver);
        gameObject.SetActiveRecursively(false);
    }

    void HideWelcome() {
        StartCoroutine("InitHelpMap");
    }

    /// <summary>
    /// solid is off for the 0.5 s gap, then comes back with the next panel.
    /// </summary>
    IEnumerator InitHelpMap() {
        solid.active = false;
        PanelWelcome.SetActiveRecursively(false);
        yield return new WaitForSeconds(0.5f);
        solid.active = true;
        PanelHelpToMap.SetActiveRecursively(true);
    }

    void ToMap() {
        solid.active = false;
        PanelHelpToMap.SetActiveRecursively(false);
        MainMenu_Controller.me.ShowMapHelp();
        StartCoroutine("ShowWelcomeMap");
    }

    IEnumerator ShowWelcomeMap() {
        yield return new WaitForSeconds(0.7f);
        solid.active = true;
        PanelWelcomeMap.SetActiveRecursively(true);
    }

    void HideWelcomeMap() {
        solid.active = false;
        PanelWelcomeMap.SetActiveRecursively(false);
        StartCoroutine("ToLevel");
    }

    IEnumerator ToLevel() {
        yield return new WaitForSeconds(0.5f);
        // isZoomed is set first so ShowMap zooms onto the current continent. ShowMap re-enables
        // the map, so it is disabled again to block swipes until HideToLevel.
        MapController.me.isZoomed = true;
        MapController.me.ShowMap();
        MapController.me.enabled = false;

        yield return new WaitForSeconds(1f);
        solid.active = true;
        PanelToLevel.SetActiveRecursively(true);
    }

    void HideToLevel() {
        solid.active = false;
        PanelToLevel.SetActiveRecursively(false);
        // The map is re-enabled only after help is fully turned off.
        DeactivateHelp();
        MapController.me.enabled = true;
    }

}
