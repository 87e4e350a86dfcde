// Stand-in for the RageSpline vector-shape plug-in: it keeps the outline colour, and RefreshMesh
// rebuilds what it draws, so the drawn outline takes that colour only then.
using UnityEngine;

public class RageSpline : MonoBehaviour {
    public Color outlineColor1 = Color.white;
    public Color drawnOutlineColor = Color.white;   // the colour of the outline in the mesh it draws

    public void RefreshMesh() {
        drawnOutlineColor = outlineColor1;
    }
}
