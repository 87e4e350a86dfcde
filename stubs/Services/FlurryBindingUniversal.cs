// Stand-in for the Flurry analytics service, not rebuilt: each event is only printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryBindingUniversal {
    public static void logEvent(string eventName, bool isTimed) {
        Debug.Log("Flurry would log " + eventName + (isTimed ? " (timed)" : ""));
    }

    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed) {
        string p = string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value).ToArray());
        Debug.Log("Flurry would log " + eventName + " {" + p + "}" + (isTimed ? " (timed)" : ""));
    }
}
