/*
 * Draws one sprite frame on a four-vertex quad and steps through frame lists to animate it. Start
 * builds the mesh, then either loads the active animation or disables the component. LoadAnimation
 * reads looping, speed, frame list and end callback from animations[activeAnimationIndex]. Update
 * advances one frame each time secondsPerFrame passes, and RefreshToFrame rebuilds vertices and
 * UVs for currFrame. SimpleAnimationInfo holds one animation's settings, and LayerParallaxInfo
 * holds per-layer parallax values.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SpriteSimpleAnimator : MonoBehaviour
{
    public Camera activeCamera;

    public TextAsset framesDescription;
    public Vector4[] frames;
    public Vector4[] sourcesFrames;
    /// <summary>
    /// frames, sourcesFrames and sourcesSize are all indexed by currFrame and must cover every
    /// frame index used.
    /// </summary>
    public Vector2[] sourcesSize;

    public SimpleAnimationInfo[] animations;

    public bool playAutomatically;

    public int activeAnimationIndex;
    public int currFrame;

    public float pixelPerHeigth = 640f;
    public float Height;
    public float Width;


    private bool isLooped;
    private float fps;
    private float secondsPerFrame;

    private float currTime;
    private int currFrameIndex;
    private int framesCount;

    private MonoBehaviour endAnimationWorker;
    private string endAnimationMethod;

    private Mesh mesh;

    // cache for calculating mesh every frame
    public float pixelPerMeter;
    public float atlasHeigth;
    public float atlasWidth;
    private Vector3[] vertexes = new Vector3[4];
    private Vector2[] uvs = new Vector2[4];

    void Start()
    {
        CreateFirstFrame(currFrame);

        if (playAutomatically)
        {
            LoadAnimation();
        }
        else this.enabled = false;
    }

    void Update()
    {
        currTime += Time.deltaTime;

        if (currTime >= secondsPerFrame)
        {
            // With 4 frames the index goes 3 to 0, and that wrap to 0 marks the end of a cycle.
            currFrameIndex = (currFrameIndex + 1) % framesCount;
            if (currFrameIndex == 0)
            {

                if (!isLooped)
                {
                    // A non-looped clip holds its last frame and switches off Update.
                    currFrameIndex = framesCount - 1;
                    this.enabled = false;
                }

                if (endAnimationWorker != null)
                {
                    // The named method is invoked on each wrap, so looping clips call it once per
                    // cycle.
                    endAnimationWorker.Invoke(endAnimationMethod, 0);
                }


            }
            currFrame = animations[activeAnimationIndex].frameIndexes[currFrameIndex];
            RefreshToFrame();
            // The leftover time is dropped rather than carried over, so frames step at no less
            // than secondsPerFrame.
            currTime = 0;
        }

    }

    public void LoadAnimation()
    {
        isLooped = animations[activeAnimationIndex].isCycled;
        fps = animations[activeAnimationIndex].FPS;
        // An FPS of 0 gives an infinite float interval, so the clip never advances.
        secondsPerFrame = 1 / fps;

        currTime = 0;
        currFrameIndex = 0;
        currFrame = animations[activeAnimationIndex].frameIndexes[currFrameIndex];
        framesCount = animations[activeAnimationIndex].frameIndexes.Length;

        endAnimationWorker = animations[activeAnimationIndex].OnAnimationEnd;
        endAnimationMethod = animations[activeAnimationIndex].MethodName;

        RefreshToFrame();

        // Re-enabling restarts Update even after a non-looped clip has switched it off.
        this.enabled = true;
    }

    public void CreateFirstFrame(int frameIndex)
    {
        mesh = new Mesh();
        mesh.vertices = vertexes = new Vector3[4];
        mesh.uv = uvs = new Vector2[4];
        // Two triangles, 0-1-2 and 0-2-3, cover the quad.
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        transform.GetComponent<MeshFilter>().sharedMesh = mesh;
        RefreshToFrame();
    }

    public void RefreshToFrame()
    {
        vertexes[0].x = vertexes[1].x = (sourcesFrames[currFrame].x + 1) / pixelPerMeter * Width;
        // Y is measured from the bottom of the source. With a source height of 100, a frame y of
        // 10 and a frame h of 20, the bottom is 70 and the top is 89, each divided by
        // pixelPerMeter and scaled by Height.
        vertexes[0].y = vertexes[3].y = (sourcesSize[currFrame].y - (sourcesFrames[currFrame].y + sourcesFrames[currFrame].w)) / pixelPerMeter * Height;
        vertexes[2].x = vertexes[3].x = (sourcesFrames[currFrame].x + sourcesFrames[currFrame].z) / pixelPerMeter * Width;
        vertexes[1].y = vertexes[2].y = (sourcesSize[currFrame].y - (sourcesFrames[currFrame].y + 1)) / pixelPerMeter * Height;

        uvs[0].x = uvs[1].x = frames[currFrame].x / atlasWidth;
        uvs[2].x = uvs[3].x = (frames[currFrame].x + frames[currFrame].z) / atlasWidth;
        // The atlas counts rows from the top, so V is flipped. With a height of 512, y 0 and h 64,
        // V runs from 0.875 to 1.
        uvs[0].y = uvs[3].y = (atlasHeigth - frames[currFrame].y - frames[currFrame].w) / atlasHeigth;
        uvs[1].y = uvs[2].y = (atlasHeigth - frames[currFrame].y) / atlasHeigth;

        mesh.vertices = vertexes;
        // The same UVs go into the second UV set as well.
        mesh.uv = mesh.uv2 = uvs;
        mesh.RecalculateBounds();
    }
}

[Serializable]
public class SimpleAnimationInfo
{

    public bool isCycled;
    public int FromFrame;
    public int LastFrame;
    public int[] frameIndexes;
    public MonoBehaviour OnAnimationEnd;
    public string MethodName;
    public float FPS = 1;
}

[Serializable]
public class LayerParallaxInfo
{
    public Transform layerTransform;
    public float startHeigth;
    public float deltaHeigth;
    public float horizontalSlideCoeff = 0.80f;
}
