/*
 * Debug panel that maps four 0..1 sliders to a player's speeds and accelerations. Every frame,
 * Update turns the slider positions into values and labels them. Speeds run from 10 to 60 and are
 * floored to whole numbers. Accelerations run from 2 to 15, are floored to one decimal and are
 * shown with a comma. GetPlayer loads a player's AnimalInfo into the sliders with the inverse
 * mapping. SetPlayer writes the current values to that AnimalInfo and to the same player entry,
 * and does nothing until GetPlayer has loaded one.
 */
using UnityEngine;

public class Debug_PlayerSettings : MonoBehaviour {
    public UISlider slider_MinSpeed;
    public UISlider slider_MaxSpeed;
    public UISlider slider_Acc;
    public UISlider slider_AccMin;

    public UILabel label_MinSpeed;
    public UILabel label_MaxSpeed;
    public UILabel label_Acc;
    public UILabel label_AccMin;

    float speed_min = 10f;
    float speed_max = 60f;
    float speed_delta;
    float acc_min = 2f;
    float acc_max = 15;
    float acc_delta;


    int curPlayer;

    public float cur_minSpeed;
    public float cur_maxSpeed;
    public float cur_acc;
    public float cur_accMin;

    AnimalInfo aa;


	// Use this for initialization
	void Start () {
	    aa = null;
        // Each delta is the reciprocal of its range, here 1 / 50 = 0.02, so dividing a slider
        // value by it scales back up: slider 0.5 gives 10 + 25 = 35.
        speed_delta = 1/(speed_max - speed_min);
        acc_delta = 1f/(acc_max - acc_min);
	}
	
	// Update is called once per frame
	void Update () {
        cur_minSpeed = Mathf.Floor((speed_min + slider_MinSpeed.sliderValue / speed_delta));
        cur_maxSpeed = Mathf.Floor((speed_min + slider_MaxSpeed.sliderValue / speed_delta));
        
        label_MinSpeed.text = cur_minSpeed.ToString();
        label_MaxSpeed.text = cur_maxSpeed.ToString();

        float a = (acc_min + slider_Acc.sliderValue/ acc_delta);
        // b is the first decimal digit: a = 7.46 gives floor(74.6) - 70 = 4, so the label reads
        // "7,4" and cur_acc becomes 7.4.
        float b = (Mathf.Floor(a*10) - Mathf.Floor(a)*10);
        cur_acc = (Mathf.Floor(a * 10) / 10);

        label_Acc.text = Mathf.Floor(a).ToString()+","+b.ToString();

        a = (acc_min + slider_AccMin.sliderValue / acc_delta);
        b = (Mathf.Floor(a * 10) - Mathf.Floor(a) * 10);
        cur_accMin = (Mathf.Floor(a*10)/10);

        label_AccMin.text = Mathf.Floor(a).ToString() + "," + b.ToString();
	}

    void GetPlayer(int pp) {
        curPlayer = pp;

        aa = LevelStartupCounter.me.players[pp].currPlayerInfo;

        // Inverse of the Update mapping: a minSpeed of 35 puts the slider at (35 - 10) * 0.02 =
        // 0.5.
        slider_MinSpeed.sliderValue = ((aa.minSpeed - speed_min) * speed_delta);
        slider_MaxSpeed.sliderValue = (aa.maxSpeed - speed_min) * speed_delta;
        slider_Acc.sliderValue = ((aa.acceleration - acc_min) * acc_delta);
        slider_AccMin.sliderValue = ((aa.accelerationMin - acc_min) * acc_delta);
    }

    void SetPlayer() {
        if (aa != null) {
            
            aa.acceleration = cur_acc;
            aa.accelerationMin = cur_accMin;
            aa.minSpeed = cur_minSpeed;
            aa.maxSpeed = cur_maxSpeed;

            LevelStartupCounter.me.players[curPlayer].acceleration = cur_acc;
            LevelStartupCounter.me.players[curPlayer].accelerationMin = cur_accMin;
            LevelStartupCounter.me.players[curPlayer].minSpeed = cur_minSpeed;
            LevelStartupCounter.me.players[curPlayer].maxSpeed = cur_maxSpeed;

            Debug.Log("SetPlayerValues");

        }
    }

    void OnSliderChange() {
    }
}
