using UnityEngine;

public class MenuMapButtonLevels : MonoBehaviour {
    public int LevelID;
    public int ContinentID;
	public bool multiplayer;
	public Vector3 Offset;
	public CORNER corners;
    public UISprite BtnSprite;
    public RageSpline rr;
	// Use this for initialization
	void Start () {
        InitMapButtons();

	}

    /// <summary>
    /// Sprite priority: inactive by default, active once experience meets the level's requirement
    /// and animals[LevelID-1] is owned, and winnedLevel when animals[LevelID] is owned. The outline
    /// is orange up to the current level and dark green after it. The map arrow is placed on the
    /// button matching currentLevel.
    /// </summary>
    public void InitMapButtons() {
	
        if (LevelID == SavesController.me.currentLevel) {
            MainMenu_Controller.me.PlaceMapArrow(transform.position);
        }
		

        BtnSprite.spriteName = "map_icon(inactive)";
		
        LevelsInfo li = Storage.me.Levels[LevelID];
        int exp = SavesController.me.expCount;
        
        if (exp >= li.Experience && SavesController.me.animals[LevelID-1]==1) {
            BtnSprite.spriteName = "map_icon(active)";
        }

        if (SavesController.me.animals[LevelID] == 1) {
            BtnSprite.spriteName = "map_icon(winnedLevel)";
        }

        if (LevelID <= SavesController.me.currentLevel) {
            rr.outlineColor1 = new Color(1, 0.6f, 0, 1);
        } else {
            rr.outlineColor1 = new Color(0, 0.2f, 0, 1);
        }
        rr.RefreshMesh();
    }
	
	void OnClick(){
		MainMenu_Controller.me.ShowMapPopup(LevelID,ContinentID,transform.position,corners,Offset);	
	}
}
