// Stand-in for the NGUI widgets the scripts set: labels, sprites, sliders, checkboxes, the UI root
// and panels. They keep what is set; drawing them is not part of this stand-in.
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public Color color = Color.white;
}

public class UILabel : UIWidget {
    public string text = string.Empty;
}

public class UISprite : UIWidget {
    public string spriteName;
}

public class UIFilledSprite : UISprite {
    public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour {
    public Vector2 fullSize = new Vector2(100, 20);
    public int numberOfSteps;
    float mValue = 1f;

    /// <summary>
    /// Within 0..1, and on the nearest step when numberOfSteps is above 1.
    /// </summary>
    public float sliderValue {
        get {
            float v = Mathf.Clamp(mValue, 0f, 1f);
            if (numberOfSteps > 1) v = Mathf.Floor(v * (numberOfSteps - 1) + 0.5f) / (numberOfSteps - 1);
            return v;
        }
        set { mValue = value; }
    }
}

public class UICheckbox : MonoBehaviour {
    public bool isChecked = true;
}

public class UIRoot : MonoBehaviour {
    public bool automatic = true;
    public int manualHeight = 720;
}

public class UIPanel : MonoBehaviour {
    public Vector4 clipRange;
}
