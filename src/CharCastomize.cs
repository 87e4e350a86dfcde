/*
 * Keyboard test harness for texture swaps on a SmoothMoves bone animation. Q and A put two
 * different hat textures on the "C-Hat" bone. W logs the atlas name and swaps the head texture to
 * blank. S restores the body and arm bones. O and P play two animations. GetKeyDown makes each
 * action fire once per key press.
 */
using UnityEngine;

public class CharCastomize : SmoothMoves.TextureFunctionMonoBehaviour {

    public SmoothMoves.BoneAnimation character;
    public SmoothMoves.TextureAtlas tt;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            character.SwapBoneTexture("C-Hat", "Character", "blank", "Character", "hat_big");
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            character.SwapBoneTexture("C-Hat", "Character", "blank", "Character", "hat(suit-1)");
        }


        if (Input.GetKeyDown(KeyCode.W))
        {
            Debug.Log(tt.name);
            character.SwapTexture("Character", "head", "Character", "blank");
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            // Only the body and arm bones are restored here, so a hat swapped in by Q or A stays
            // in place.
            character.RestoreBoneTexture("C-Body");
            character.RestoreBoneTexture("C-Hand-r-up");
            character.RestoreBoneTexture("C-Hand-r-middle");
            character.RestoreBoneTexture("C-Hand-l-up");
            character.RestoreBoneTexture("C-Hand-l-middle");
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            character.Play("Run+Chicken");
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            character.Play("Run");
        }
	}
}
