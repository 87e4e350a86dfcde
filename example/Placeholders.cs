// Blank placeholders for what a scene file's inspector would hold: once a scene's own objects are
// made, every still-unset reference of their scripts (public or [SerializeField] fields of engine
// object types, and arrays of them where empty or holding nulls) gets a blank object of the right
// type named after its field. Art is blank here. Scripts the game keeps one of (a static `me`)
// and racers are never made up: the scene builds those itself.
using System;
using System.Reflection;
using UnityEngine;

public static class Placeholders
{
    // Long enough for every index the scripts read (an animal, a level, a continent).
    public const int ArrayLength = 13;

    public static void Fill(GameObject root)
    {
        Transform[] children = new Transform[root.transform.childCount];
        int n = 0;
        foreach (Transform child in root.transform) children[n++] = child;
        foreach (MonoBehaviour mb in root.GetComponents<MonoBehaviour>()) FillFields(mb, root);
        foreach (Transform child in children) Fill(child.gameObject);
    }

    static void FillFields(object obj, GameObject owner)
    {
        for (Type t = obj.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                object v = f.GetValue(obj);
                if (f.FieldType.IsArray)
                {
                    Type et = f.FieldType.GetElementType();
                    if (!Wanted(et)) continue;
                    Array a = (Array)v;
                    if (a == null || a.Length == 0) f.SetValue(obj, a = Array.CreateInstance(et, ArrayLength));
                    for (int i = 0; i < a.Length; i++)
                        if (IsNull(a.GetValue(i))) a.SetValue(Make(et, f.Name + i, owner), i);
                }
                else if (Wanted(f.FieldType) && IsNull(v)) f.SetValue(obj, Make(f.FieldType, f.Name, owner));
            }
    }

    static bool IsNull(object v)
    {
        return v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v);
    }

    // Engine objects and the game's own [Serializable] rows; not racers nor the one-of scripts.
    static bool Wanted(Type t)
    {
        if (t == typeof(PlayerController)) return false;
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            return t.GetField("me", BindingFlags.Public | BindingFlags.Static) == null
                && t.GetField("instance", BindingFlags.Public | BindingFlags.Static) == null;
        return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace == null && t.Assembly == typeof(Storage).Assembly;
    }

    static object Make(Type t, string name, GameObject owner)
    {
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            object row = Activator.CreateInstance(t);
            FillFields(row, owner);
            return row;
        }
        if (t == typeof(GameObject))
        {
            // A blank panel, popup or button: hidden until the game shows it.
            GameObject go = Scenes.Obj(name, owner);
            go.active = false;
            return go;
        }
        if (t == typeof(AudioClip)) return new AudioClip(name, 0.5f);
        if (t == typeof(TextAsset)) return new TextAsset(string.Empty);
        if (!typeof(Component).IsAssignableFrom(t))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        // A widget sits on its own holder, so what it does to its parent stays with it.
        GameObject holder = Scenes.Obj(name, owner);
        if (t == typeof(Transform)) return holder.transform;
        holder = Scenes.Obj(name, holder);
        if (t == typeof(SpriteSimpleAnimator)) return Scenes.Sprite(holder);
        if (t == typeof(SmoothMoves.BoneAnimation)) return Scenes.Rig(holder);
        if (t.IsAbstract || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))
            t = typeof(UITweener).IsAssignableFrom(t) ? typeof(TweenPosition)
              : typeof(Collider).IsAssignableFrom(t) ? typeof(BoxCollider)
              : typeof(Renderer).IsAssignableFrom(t) ? typeof(MeshRenderer) : typeof(UISprite);
        Component c = Scenes.Add(holder, t);
        if (c is MonoBehaviour) FillFields(c, holder);
        return c;
    }
}
