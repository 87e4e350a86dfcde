// The start: registers the scenes and loads the first one, as the engine would on launch; and the
// typed commands that stand for the engine's frames, the player's fingers and the scene buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game
{
    // The project's layer collision settings, then the scenes are registered and "Preloader" loads
    // with the first frame.
    public static void Start()
    {
        // A match's clones (27) meet no obstacle (10 NPC, 11 boost, 17 barrier, 19 barrier down,
        // 24 hole), and thrown animals meet only the racers' bodies.
        foreach (int obstacle in new[] { 10, 11, 17, 19, 24 }) Physics.IgnoreLayerCollision(27, obstacle);
        for (int layer = 0; layer < 32; layer++)
            if (layer != GameObjectLayers.Player) Physics.IgnoreLayerCollision(Scenes.ThrownLayer, layer);
        Scenes.Register();
        Application.LoadLevel("Preloader");
    }
}

// One command a line; what it shows goes to the console, as the game's own Debug lines do.
public static class Commands
{
    static readonly string[] IntKeys = { "Music", "Sound", "ShowHelp", "ShowGameHelp", "RateApp", "ShowGameOver", "multiplayerSecondCancel" };
    static readonly string[] StringKeys = { "MultiplayerName", "_SavesController", "_MissionsController_active", "_MissionsController_progr",
        "_MissionsController_all", "Ahievments", "wear_bones", "wear_textures", "wear_atlases" };

    // Runs one line; false once the line is `quit`.
    public static bool Run(string line)
    {
        string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        try
        {
            switch (a[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Host.Step(F(a[1]));
                    break;
                case "send":
                    Find(a[1]).SendMessage(a[2], a.Length > 3 ? Arg(string.Join(" ", a.Skip(3))) : null);
                    break;
                case "click":
                    Find(a[1]).SendMessage("OnClick");
                    break;
                case "touch":
                    Host.SetMouse(F(a[1]), F(a[2]));
                    Press(true);
                    Press(false);
                    break;
                case "hold":
                    Host.SetMouse(F(a[1]), F(a[2]));
                    Press(true);
                    Host.Step(F(a[3]));
                    Press(false);
                    break;
                case "drag":
                    Host.SetMouse(F(a[1]), F(a[2]));
                    Press(true);
                    Host.SetMouse(F(a[3]), F(a[4]));
                    Host.Step(1f / 30f);
                    Press(false);
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
                    Host.SetKey(key, true);
                    Host.Step(1f / 30f);
                    Host.SetKey(key, false);
                    Host.Step(1f / 30f);
                    break;
                case "button":
                    Host.SetButton(a[1], true);
                    Host.Step(1f / 30f);
                    Host.SetButton(a[1], false);
                    Host.Step(1f / 30f);
                    break;
                case "screen":
                    Host.SetScreen(int.Parse(a[1]), int.Parse(a[2]));
                    break;
                case "net":
                    Host.Reachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "background":
                    Host.ApplicationPause(true);
                    Host.ApplicationPause(false);
                    Host.Step(1f / 30f);
                    break;
                case "load":
                    Application.LoadLevel(a[1]);
                    Host.Step(1f / 30f);
                    break;
                case "show":
                    Show();
                    break;
                case "prefs":
                    Prefs();
                    break;
                case "match":
                    // A match of this many players: the others are peers "p1", "p2"...
                    GameCenterMultiplayerBinding.peers.Clear();
                    for (int i = 1; i < int.Parse(a[1]); i++) GameCenterMultiplayerBinding.peers.Add("p" + i);
                    GameCenterMultiplayerManager.raiseMatchmakerFoundMatch(0);
                    break;
                case "peer":
                    // A peer's message (its bytes in hex), or `peer <index> leave`.
                    if (a[2] == "leave") GameCenterMultiplayerManager.raisePlayerDisconnected("p" + a[1]);
                    else GameCenterMultiplayerBinding.deliver("MultiplayerController", "ReseiveMessage", Hex(string.Join("", a.Skip(2))));
                    break;
                case "outbox":
                    foreach (PeerMessage m in GameCenterMultiplayerBinding.outbox)
                        Console.WriteLine("to " + (m.to == null ? "all" : string.Join(",", m.to)) + " " + m.objectName + "." + m.methodName
                            + " " + BitConverter.ToString(m.data).Replace("-", "") + (m.reliable ? " reliable" : ""));
                    GameCenterMultiplayerBinding.outbox.Clear();
                    break;
                default:
                    Console.WriteLine("error: unknown command " + a[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + line + ": " + (e is IndexOutOfRangeException ? "missing argument" : e.Message));
        }
        return true;
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // A button's argument: a number when it reads as one, else the text.
    static object Arg(string s)
    {
        int i;
        float f;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        return s;
    }

    static byte[] Hex(string s)
    {
        byte[] b = new byte[s.Length / 2];
        for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(s.Substring(2 * i, 2), 16);
        return b;
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new Exception("no active object " + name);
        return go;
    }

    // The left button changes, then one frame passes.
    static void Press(bool down)
    {
        Host.SetMouseButton(down);
        Host.Step(1f / 30f);
    }

    // What the screen would show: panels and popups up, labels with text, sprites, racers (with
    // the clip their rig plays and the bones it shows dressed), the backgrounds behind the camera,
    // and what is heard.
    public static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        var panels = new List<string>();
        foreach (GameObject go in Object.FindSceneObjectsOfType(typeof(GameObject)))
            if ((go.name.StartsWith("Panel") || go.name.StartsWith("Popup")) && Visible(go)) panels.Add(go.name);
        Console.WriteLine("panels: " + string.Join(", ", panels));
        foreach (UILabel l in Object.FindSceneObjectsOfType(typeof(UILabel)))
            if (!string.IsNullOrEmpty(l.text) && Visible(l.gameObject)) Console.WriteLine("label " + Name(l) + ": " + l.text.Replace("\n", " / "));
        foreach (UISprite s in Object.FindSceneObjectsOfType(typeof(UISprite)))
            if (s.enabled && !string.IsNullOrEmpty(s.spriteName) && Visible(s.gameObject))
                Console.WriteLine("sprite " + Name(s) + ": " + s.spriteName + (s.color.a < 1 ? " (shadow)" : ""));
        if (LevelStartupCounter.me)
            foreach (PlayerController p in LevelStartupCounter.me.players)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "racer {0} {1}: x={2:F1} y={9:F1} speed={3:F1} {4} {5} {6}{7}{8} {10}{11}",
                    p.name, p.playerType, p.currAnchPos.x, p.currSpeed, p.currAirState, p.currHealthState, p.currEngineState,
                    p.isLider ? " leader" : "", p.isFinish ? " finished" : "", p.currAnchPos.y, p.customizeController.anim.playing,
                    string.Concat(p.customizeController.anim.bones.Where(b => b.texture != b.ownTexture).Select(b => " " + b.name + "=" + b.texture))));
        foreach (BackgroundParallaxController bg in Object.FindSceneObjectsOfType(typeof(BackgroundParallaxController)))
            Console.WriteLine(bg.name + " at " + bg.transform.position + string.Concat(bg.layers.Select(l => ", " + l.layerTransform.name + " at " + l.layerTransform.position)));
        foreach (AudioSource s in Object.FindSceneObjectsOfType(typeof(AudioSource)))
            if (s.isPlaying)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "audio {0}: {1} volume={2:F2} pitch={3:F2}{4}", s.name, s.clip.name, s.volume, s.pitch, s.mute ? " muted" : ""));
    }

    // On screen: it and everything above it active, not parked far aside (as the market parks its
    // other tabs), and no panel above it slid out (a tween that moves it, resting at its start).
    static bool Visible(GameObject go)
    {
        Vector3 p = go.transform.position;
        if (Mathf.Abs(p.x) >= 1000 || Mathf.Abs(p.y) >= 1000) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (!t.gameObject.active) return false;
            TweenPosition tw = t.GetComponent<TweenPosition>();
            if (tw != null && tw.from != tw.to && tw.factor == 0) return false;
        }
        return true;
    }

    // A placeholder sits on a holder of its own name: it is told by what holds it.
    static string Name(Component c)
    {
        Transform p = c.transform.parent;
        if (p != null && p.name == c.name && p.parent != null) return p.parent.name + "." + c.name;
        return p != null && c.name.StartsWith("mLabel") ? p.name + "." + c.name : c.name;
    }

    // The saved values: the progress and every preference the scripts keep (not scene_loader's
    // load time stamp).
    public static void Prefs()
    {
        SavesController s = SavesController.me;
        if (s)
            Console.WriteLine("saves: fruits=" + s.fruitsCount + " exp=" + s.expCount + " miles=" + s.milesCount + " continent=" + s.currentContinent
                + " level=" + s.currentLevel + " animal=" + s.currentAnimal + " levels=" + string.Join(":", s.levels) + " animals=" + string.Join(":", s.animals)
                + " continents=" + string.Join(":", s.continents) + " purchased=" + string.Join(":", s.purchasedItems)
                + " equipped=" + string.Join(":", s.equippedItems) + " bonus=" + string.Join(":", s.bonusItems));
        foreach (string k in IntKeys)
            if (PlayerPrefs.HasKey(k)) Console.WriteLine(k + " = " + PlayerPrefs.GetInt(k));
        foreach (string k in StringKeys)
            if (PlayerPrefs.HasKey(k)) Console.WriteLine(k + " = " + PlayerPrefs.GetString(k).Replace("\n", "").Replace("\r", ""));
    }
}
