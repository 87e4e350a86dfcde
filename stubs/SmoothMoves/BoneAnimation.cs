// Stand-in for the SmoothMoves bone animation plug-in. A rig is made on the host side: its clips
// (name, fps, length in frames, looping or not, user triggers at frames) with AddClip, and its
// bones (name, own atlas and texture, a child transform) with AddBone. BoneAnimation then keeps
// which clip plays and advances it by its fps, calls the user-trigger delegates when a playing
// clip passes a trigger, keeps the mesh colour, and which texture each bone shows.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves {
    /// <summary>
    /// Base class of behaviours that swap the textures of a rig.
    /// </summary>
    public class TextureFunctionMonoBehaviour : MonoBehaviour {
    }

    public class TextureAtlas : Object {
    }

    [System.Serializable]
    public class BoneClip {
        public string name;
        public float fps;
        public float length;        // frames
        public bool loop;
        public float[] triggers;    // frames
    }

    [System.Serializable]
    public class Bone {
        public string name;
        public string ownAtlas, ownTexture;
        public string texture;   // what it shows now
    }

    public class UserTriggerEvent {
    }

    public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

    public class BoneAnimation : MonoBehaviour {
        public List<BoneClip> clips = new List<BoneClip>();
        public List<Bone> bones = new List<Bone>();
        public string playing;      // the clip that plays, null when stopped
        public float frame;
        public string blended;      // a clip played once over it by Blend
        public float blendFrame;
        public Color meshColor = Color.white;
        public bool updateColors;
        [System.NonSerialized] UserTriggerDelegate userTriggers;

        // Host side: the rig's clips and bones.
        public BoneClip AddClip(string name, float fps, float length, bool loop, params float[] triggers) {
            BoneClip c = new BoneClip { name = name, fps = fps, length = length, loop = loop, triggers = triggers };
            clips.Add(c);
            return c;
        }

        public Bone AddBone(string name, string atlas, string texture) {
            GameObject go = new GameObject(name);
            go.transform.parent = transform;
            Bone b = new Bone { name = name, ownAtlas = atlas, ownTexture = texture, texture = texture };
            bones.Add(b);
            return b;
        }

        /// <summary>
        /// The rig's clip of that name; an unknown name is an error.
        /// </summary>
        public BoneClip this[string clipName] {
            get {
                BoneClip c = clips.Find(x => x.name == clipName);
                if (c == null) throw new KeyNotFoundException("No clip " + clipName + " on " + name);
                return c;
            }
        }

        public void Play() {
            Play(clips[0].name);
        }

        public void Play(string clipName) {
            playing = this[clipName].name;
            frame = 0f;
            blended = null;
        }

        public void CrossFade(string clipName) {
            if (playing != clipName) Play(clipName);
        }

        public void CrossFade(string clipName, float fadeLength) {
            CrossFade(clipName);
        }

        public void Blend(string clipName, float weight) {
            blended = this[clipName].name;
            blendFrame = 0f;
        }

        public void Stop() {
            playing = blended = null;
        }

        public void SetMeshColor(Color color) {
            meshColor = color;
        }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate d) {
            userTriggers += d;
        }

        public Transform GetBoneTransform(string boneName) {
            return FindChild(transform, boneName);
        }

        static Transform FindChild(Transform t, string childName) {
            foreach (Transform child in t) {
                if (child.name == childName) return child;
                Transform found = FindChild(child, childName);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The bone of that name (what it shows now is in its texture), or null.
        /// </summary>
        public Bone GetBone(string boneName) {
            return bones.Find(x => x.name == boneName);
        }

        /// <summary>
        /// The bone shows toTexture where the rig gives it fromTexture.
        /// </summary>
        public void SwapBoneTexture(string boneName, string fromAtlas, string fromTexture, string toAtlas, string toTexture) {
            Bone b = GetBone(boneName);
            if (b != null && b.ownAtlas == fromAtlas && b.ownTexture == fromTexture) b.texture = toTexture;
        }

        /// <summary>
        /// Every bone the rig gives fromTexture shows toTexture.
        /// </summary>
        public void SwapTexture(string fromAtlas, string fromTexture, string toAtlas, string toTexture) {
            foreach (Bone b in bones) SwapBoneTexture(b.name, fromAtlas, fromTexture, toAtlas, toTexture);
        }

        public void RestoreBoneTexture(string boneName) {
            Bone b = GetBone(boneName);
            if (b != null) b.texture = b.ownTexture;
        }

        void Update() {
            if (playing != null) frame = Advance(this[playing], frame);
            if (blended != null) {
                BoneClip c = this[blended];
                blendFrame = Advance(c, blendFrame);
                if (blendFrame >= c.length) blended = null;
            }
        }

        // Moves a clip on by one frame of time, calling the triggers it passes; a looping clip wraps.
        float Advance(BoneClip c, float at) {
            float next = at + c.fps * Time.deltaTime;
            if (!c.loop) next = Mathf.Clamp(next, 0f, c.length);
            foreach (float t in c.triggers ?? new float[0])
                if ((t >= at && (t < next || (!c.loop && at < c.length && next >= c.length))) || (c.loop && t < next - c.length))
                    Fire();
            return (c.loop && next >= c.length && c.length > 0f) ? next - c.length : next;
        }

        void Fire() {
            if (userTriggers != null) userTriggers(new UserTriggerEvent());
        }
    }
}
