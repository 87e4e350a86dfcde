/*
 * Runs the market's four tabs. Start sets each tab panel's clip size by device, parks every tab
 * off-screen at x = -2000 and positions its table. ChangeTab then moves one tab into view and
 * raises its button. UpdateLabels copies fruit and experience counts from SavesController into the
 * market labels, and also into the main menu labels when isMenuMarket is set.
 */
using UnityEngine;

public class MenuMarket : MonoBehaviour {
    public static MenuMarket me;
    public GameObject[] Tabs;
    public UIPanel[] TabPanels;
    public Transform[] TabBtns;

    public int curTab;

    public Transform[] Tables;
    Vector3 curTablesPosition;

    public UILabel mLabel_TotalCollect;
    public UILabel mLabel_TotalExp;

    public bool isMenuMarket = true;

    void Awake() {
        me = this;
        curTab = 0;
    }

    void Start() {   


        // Clip size 1200×480; iPad uses 600 for height, and its table sits higher.
        Vector2 pos = new Vector2(1200, 480);
		curTablesPosition = new Vector3(-430,240,0);

        if (Storage.me.curDevice == DEVICE.iPAD) {
			pos.y = 600;
            curTablesPosition = new Vector3(-430,300,0);
        }

		if(Storage.me.curDevice == DEVICE.iPHONE5) {
			curTablesPosition = new Vector3(-480,240,0);
		}

		// Fixed count of 4: Tabs, TabPanels, TabBtns and Tables each need at least four entries.
		for (int i = 0; i < 4; i++) { // Initi UIPanel viewport and postioning

			TabPanels[i].clipRange = new Vector4(0, 0, pos.x, pos.y);
			Vector3 tt = Tabs[i].transform.localPosition;
			tt.x = -2000;
			Tabs[i].transform.localPosition = tt;
			Tabs[i].SetActiveRecursively(true);
			if (i == curTab) {
				ChangeTab(curTab);
			}

			Tables[i].localPosition = curTablesPosition;
		}
        
    }

    /// <summary>
    /// Old tab goes back to x = -2000 with its button at y = 0. The new tab comes to x = 0 with its
    /// button raised to y = 15. Calling it with the current tab hides and then reshows that same
    /// tab.
    /// </summary>
    public void ChangeTab(int nextTab) {
        Vector3 ff = Tabs[curTab].transform.localPosition;
        ff.x = -2000;
        Tabs[curTab].transform.localPosition = ff;

        ff = TabBtns[curTab].localPosition;
        ff.y = 0;
        TabBtns[curTab].localPosition = ff;

        curTab = nextTab;

        ff = Tabs[curTab].transform.localPosition;
        ff.x = 0;
        Tabs[curTab].transform.localPosition = ff;

        ff = TabBtns[curTab].localPosition;
        ff.y = 15;
        TabBtns[curTab].localPosition = ff;
    }

    public void UpdateLabels() {
        if (isMenuMarket) {
            MainMenu_Controller.me.mLabel_Collect.text = SavesController.me.fruitsCount.ToString();
            MainMenu_Controller.me.mLabel_PlayerLevel.text = SavesController.me.expCount.ToString();
        }
        mLabel_TotalCollect.text = SavesController.me.fruitsCount.ToString();
        mLabel_TotalExp.text = SavesController.me.expCount.ToString();

    }
}
