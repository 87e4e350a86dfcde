/*
 * Measures scene load time. SetLoadTime stores the real start time in PlayerPrefs before a load,
 * and the next scene's Start subtracts it from the current real time, then logs and draws the
 * result.
 */
using UnityEngine;

public class scene_loader : MonoBehaviour
{

    public static scene_loader me;

    private float StartLoadTime;

    private float tt;
    private bool isloading;

    void Awake()
    {
        me = this;
        isloading = false;
    }

    void OnGUI()
	{
	  GUI.Label (new Rect (450f, Screen.height - 50.0f,150.0f,30.0f), "Load Time: "+tt.ToString("f2"));
	}

    public void SetLoadTime()
    {
        isloading = true;
        StartLoadTime = Time.realtimeSinceStartup;
        PlayerPrefs.SetFloat("SceneLoad", StartLoadTime);
    }

	
    void Start ()
    {
        // If no start time was ever stored, GetFloat returns 0, so the figure becomes the time
        // since startup.
        tt=Time.realtimeSinceStartup - PlayerPrefs.GetFloat("SceneLoad");
        Debug.Log("SceneLoading Time: " + tt.ToString("f2"));
    }
	
	// Update is called once per frame
	void Update () {
    }


    void DeleteAllGO()
    {
        var myself = this.gameObject;
        // Destroys every scene game object except the one holding this component.
        GameObject[] gameObjects = (GameObject[])FindSceneObjectsOfType(typeof(GameObject));

        foreach (GameObject go in gameObjects)
        {

            if (go != myself)
            {

                Destroy(go);

            }

        }

    }
}
