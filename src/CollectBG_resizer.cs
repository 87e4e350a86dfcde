/*
 * Widens this background behind the collect label every frame after layout, so the background
 * tracks the text length.
 */
using UnityEngine;

public class CollectBG_resizer : MonoBehaviour {
    public UILabel label_collect;

    void Start() {

    }

    void LateUpdate() {
        int collect_length = label_collect.text.Length;
        if (collect_length < 3) {
            collect_length = 0;
        }
        else {
            collect_length -= 3;
        }

        // Up to three characters keep the width at 170, and each extra character adds 28; for
        // example, 5 characters give 170 + 2 * 28 = 226.
        transform.localScale = new Vector3(170 + collect_length * 28, 134, 1);
    }
}
