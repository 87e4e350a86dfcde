// Stand-in for the iTween tweening plug-in: MoveTo, ScaleTo and AudioTo add an iTween component to
// the target that moves the value from the current one to the given one over "time" seconds of
// scaled time, ends exactly on it, and then sends "oncomplete" (with "oncompleteparams") to
// "oncompletetarget", by default the tweened object. A new tween of the same kind on the same
// thing replaces the old one.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    string kind;
    Object subject;             // the transform or audio source tweened
    Vector3 fromV, toV;
    float fromF, toF;
    float duration, elapsed;
    string easeType;
    string oncomplete;
    object oncompleteparams;
    GameObject oncompletetarget;

    public static Hashtable Hash(params object[] args) {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) {
        iTween t = Launch(target, "move", target.transform, args);
        t.fromV = target.transform.position;
        t.toV = (Vector3)args["position"];
    }

    public static void ScaleTo(GameObject target, Hashtable args) {
        iTween t = Launch(target, "scale", target.transform, args);
        t.fromV = target.transform.localScale;
        t.toV = (Vector3)args["scale"];
    }

    public static void AudioTo(GameObject target, Hashtable args) {
        AudioSource source = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : target.audio;
        iTween t = Launch(target, "audio", source, args);
        t.fromF = source.volume;
        t.toF = System.Convert.ToSingle(args["volume"]);
    }

    static iTween Launch(GameObject target, string kind, Object subject, Hashtable args) {
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.kind == kind && old.subject == subject) { old.enabled = false; Destroy(old); }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.subject = subject;
        t.duration = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        t.easeType = args["easeType"] as string;
        t.oncomplete = args["oncomplete"] as string;
        t.oncompleteparams = args["oncompleteparams"];
        t.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        return t;
    }

    void Update() {
        elapsed += Time.deltaTime;
        float f = (elapsed >= duration) ? 1f : Ease(elapsed / duration);
        if (kind == "move") transform.position = fromV + (toV - fromV) * f;
        else if (kind == "scale") transform.localScale = fromV + (toV - fromV) * f;
        else ((AudioSource)subject).volume = fromF + (toF - fromF) * f;
        if (f < 1f) return;

        Destroy(this);
        if (oncomplete == null || oncompletetarget == null) return;
        if (oncompleteparams != null) oncompletetarget.SendMessage(oncomplete, oncompleteparams);
        else oncompletetarget.SendMessage(oncomplete);
    }

    // The two curves the scripts ask for; any other name runs linearly.
    float Ease(float t) {
        switch (easeType) {
            case "easeInOutSine": return (float)(1 - System.Math.Cos(System.Math.PI * t)) / 2f;
            case "easeInOutExpo":
                return (float)(t < 0.5f ? System.Math.Pow(2, 20 * t - 10) / 2 : (2 - System.Math.Pow(2, -20 * t + 10)) / 2);
        }
        return t;
    }
}
