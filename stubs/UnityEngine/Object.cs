// Stand-in for the engine's UnityEngine.Object: the base of everything the engine owns (objects,
// components, assets), with Unity's "a destroyed object equals null" comparison, Instantiate
// (a deep copy of the object tree), Destroy and the scene searches. Also the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		[NonSerialized] internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object ? this == (Object)o : (o == null && destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// The mark goes on the root of the target's hierarchy, so a child keeps its whole tree
			// alive; the engine only accepts root objects and warns for others.
			go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.Find(type).FirstOrDefault();
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			List<Object> found = Engine.Find(type).ToList();
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	// Instantiate: copies a GameObject tree with all its components' fields, remapping references
	// that point inside the copied tree.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject;
			if ((object)go == null && original is Component) go = ((Component)original).gameObject;
			// Any other Object is copied field by field and keeps its name as it is, while the
			// engine adds "(Clone)" to the name of every object it instantiates.
			if ((object)go == null) return (Object)Copy(original, new Dictionary<Object, Object>());
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(go.transform, null, map, made);
			root.name = go.name + "(Clone)";
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			if (!position.HasValue)
			{
				root.transform.localPosition = go.transform.position;
				root.transform.localRotation = go.transform.rotation;
			}
			foreach (var pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				// Every instance field except [NonSerialized] ones is copied, private ones
				// included; the engine copies only serialized fields (public ones or those marked
				// SerializeField).
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.Value, Value(f.GetValue(pair.Key), map));
			}
			Engine.Wake(made);
			return map[original];
		}

		static GameObject CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject o = t.gameObject;
			GameObject c = new GameObject(o.name);
			c.activeFlag = o.activeFlag;
			c.layer = o.layer;
			c.tag = o.tag;
			map[o] = c;
			map[t] = c.transform;
			made.Add(c);
			c.transform.localPosition = t.localPosition;
			c.transform.localRotation = t.localRotation;
			c.transform.localScale = t.localScale;
			if (parent != null) c.transform.SetParentLocal(parent);
			foreach (Component comp in o.components)
			{
				if (comp is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(comp.GetType(), true);
				copy.gameObject = c;
				c.components.Add(copy);
				map[comp] = copy;
			}
			foreach (Transform child in t.children.ToArray())
				CloneTree(child, c.transform, map, made);
			return c;
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Value(a.GetValue(i), map), i);
				return a;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) l.Add(Value(e, map));
				return l;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) return Copy(v, map);
			return v;
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(c, f.IsDefined(typeof(NonSerializedAttribute)) ? f.GetValue(v) : Value(f.GetValue(v), map));
			return c;
		}
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type, Type type2) { }
	}

	public class ExecuteInEditMode : Attribute { }
}
