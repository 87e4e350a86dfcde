/*
 * Fits a loading screen to the screen and loads the "Menu" scene in the background. With the
 * orthographic size set to half the screen height, one world unit equals one pixel, so the splash
 * quad and progress bar are scaled in pixels. A splash texture is chosen by device type, and
 * Update copies the load progress into the slider.
 */
using UnityEngine;

public class PreloaderSizer : MonoBehaviour {
    public Camera cam;
    public Transform trans;
    public Transform progrTrans;
    public Transform progrBackground;
    public UISlider progress;
    AsyncOperation ao;
    private bool isIpad = false;

    public Texture[] splashes;
	// Use this for initialization
    void Awake()
    {
        // Raises the frame rate cap while the loader runs.
        Application.targetFrameRate = 300;
    }
	void Start () {
        isIpad = Screen.width > 960;
        cam.orthographicSize = Screen.height / 2;
        Vector3 scale = trans.localScale;
        scale.y = Screen.height;
        scale.x = Screen.width;
        trans.localScale = scale;
        Vector3 progrPos = progrTrans.position;
        // Places the bar 10 pixels above the bottom edge, starting from the left edge at minus
        // half the width.
        progrPos.y = -cam.orthographicSize + 10;
        progrPos.x = -Screen.width*0.5f;
        progrTrans.position = progrPos;
        progress.fullSize.x = Screen.width;
        Vector3 backScale = progrBackground.localScale;
        backScale.x = Screen.width;
        progrBackground.localScale = backScale;

	    switch (Storage.me.curDevice) {
	        case DEVICE.iPAD:

	            // Splash index per device: 0 for iPHONE, 1 for iPAD and 2 for iPHONE5; any other
	            // device keeps the current texture.
	            renderer.sharedMaterial.mainTexture = splashes[1];
	            break;
	        case DEVICE.iPHONE:
	            renderer.sharedMaterial.mainTexture = splashes[0];
	            break;
	        case DEVICE.iPHONE5:
	            renderer.sharedMaterial.mainTexture = splashes[2];
	            break;
	    }

	    Debug.Log("Texture: "+renderer.material.mainTexture);
	    if (scene_loader.me) scene_loader.me.SetLoadTime();
	    ao = Application.LoadLevelAsync("Menu");
	}
	void Update () {
        // Start runs before the first Update, so ao is already assigned here.
        progress.sliderValue = ao.progress;
	}
}
