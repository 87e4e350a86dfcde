using UnityEngine;
using System.Collections;

public class MenuLoading : MonoBehaviour {
    public static MenuLoading me;
    public TweenPosition tw;

    public GameObject[] Hints;
    public GameObject[] HintsContinent1;
    public GameObject[] HintsContinent2;

    public GameObject solid;
    public GameObject loading;

    Transform rootUI;
    GameObject _gameobject;

	// Use this for initialization
	void Start () {
        // Instance handle is set in Start, so callers use it only after this runs.
        me = this;
        _gameobject = gameObject;
        rootUI = ((UIRoot)FindObjectOfType(typeof(UIRoot))).transform;

        StartCoroutine(InitScale());
	}

    /// <summary>
    /// Waits 0.1 s, copies UIRoot's scale and position, sets the slide-in tween from 4 units to the
    /// right, then hides the panel until ShowLoading.
    /// </summary>
    IEnumerator InitScale() {
        yield return new WaitForSeconds(0.1f);
        transform.localScale = rootUI.localScale;
        transform.position = rootUI.position + new Vector3(0,0,transform.position.z);
        tw.from = transform.position + new Vector3(4,0,0);
        tw.to = transform.position;

        _gameobject.SetActiveRecursively(false);
    }

    public void ShowLoading() {
        // Continent 0 uses the first hint set, any other continent the second; Random.Range with
        // ints excludes the top, so the index stays within Hints.
        if (SavesController.me.currentContinent == 0) Hints = HintsContinent1;
        else Hints = HintsContinent2;
        _gameobject.active = true;
        solid.active = true;
        loading.active = true;
        int mm = Random.Range(0, Hints.Length);
        Hints[mm].SetActiveRecursively(true);
        tw.Play(true);
    }
}
