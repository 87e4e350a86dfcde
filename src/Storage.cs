/*
 * Holds the game's data arrays in a static instance that persists across scene loads. At startup
 * it picks a screen resolution and device class. It answers progress queries by comparing each
 * continent's animal index range against the SavesController save arrays.
 */
using UnityEngine;

public class Storage : MonoBehaviour
{
    public static Storage me;
    public AnimalInfo[] Animals;
    public LevelsInfo[] Levels;
    public ExperienceInfo[] Experiences;
    public Vector2[] ContinentsAnimals;
    public MarketInfo[] MarketItems;
    public MarketInfoCoins[] MarketItemsCoins;
    public MarketInfoExp[] MarketItemsExp;
   public MarketInfoAnimals[] MarketItemsAnimals;
   public MarketInfoUpgrades[] MarketItemsUpgrades;
   
   public Vector2 screenRes;

   public DEVICE curDevice;

    
    void Awake()
    {
        me = this;
        DontDestroyOnLoad(gameObject);
        // Height is tested first, then width: a 1136x640 screen has a height under 768 and a width
        // over 960, so it becomes iPHONE5.
        if (Screen.height >= 768)
        {
            screenRes = new Vector2(1024, 768);
            curDevice = DEVICE.iPAD;
        }
        else if (Screen.width > 960)
        {
            screenRes = new Vector2(1136, 640);
            curDevice = DEVICE.iPHONE5;
        }
        else
        {
            screenRes = new Vector2(960,640);
            curDevice = DEVICE.iPHONE;
        }
        Debug.Log("ScreenX:" + screenRes.x + " ScreenY:" + screenRes.y + " Device " + curDevice);
    }
	// Use this for initialization
	void Start () 
    {
	
	}

    /// <summary>
    /// Scans from index 2 and returns the first index whose previous animal is still 0 or whose
    /// level needs more experience than expCount holds. With animals[1] at 1, animals[2] at 0 and
    /// enough experience for Levels[2], it returns 3; otherwise -1.
    /// </summary>
    public int CheckForNextLevel()
    {
        for (int i = 2; i < SavesController.me.animals.Length; i++)
        {
            if (SavesController.me.animals[i - 1] == 0 ||
                SavesController.me.expCount < me.Levels[i].Experience)
                return i;
        }
        return -1;
    }

    public int CheckForUnbeatAnimals(int continent)
    {
        // Each continent's x and y give an index range, walked from x up to and including y+1.
        for (int i = (int)ContinentsAnimals[continent].x; i <= (int)ContinentsAnimals[continent].y + 1;i++ )
        {
            if (SavesController.me.animals[i] == 0)
                return i;
        }
        return -1;
    }

    public bool CheckForPlayedLevels(int continent)
    {
        for (int i = (int)ContinentsAnimals[continent].x; i <= (int)ContinentsAnimals[continent].y + 1; i++)
        {
            if (SavesController.me.levels[i] == 0)
                  return false;
        }
        return true;
    }

    public int CheckForProgress(int continent)
    {
        int result = 0;
        for (int i = (int)ContinentsAnimals[continent].x; i <= (int)ContinentsAnimals[continent].y + 1; i++)
        {
            if (SavesController.me.animals[i] == 1)
                result += 1;
        }
        return result;
    }

    
}
