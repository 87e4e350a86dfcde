// Stand-in for the engine's GameObject, Component and Behaviour: objects in the scene holding
// components, Unity 3.x activation (`active`, not recursive; SetActiveRecursively), component
// lookups and the shortcut properties, and SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, inScene = true, keep;
		public int layer;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool active
		{
			get { return activeFlag; }
			set
			{
				if (activeFlag == value) return;
				activeFlag = value;
				if (value) Engine.Wake(new List<GameObject> { this });
				else Engine.Deactivated(this);
			}
		}

		/// <summary>
		/// Sets only this object's own flag, like `active`, so children stay as they were. Unity's
		/// SetActive deactivates the whole hierarchy below the object.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		// The whole tree takes the state first; then the changed objects get their messages.
		public void SetActiveRecursively(bool state)
		{
			var changed = new List<GameObject>();
			SetTree(state, changed);
			if (state) Engine.Wake(changed);
			else foreach (GameObject go in changed) Engine.Deactivated(go);
		}

		void SetTree(bool state, List<GameObject> changed)
		{
			if (activeFlag != state) changed.Add(this);
			activeFlag = state;
			foreach (Transform child in transform.children)
				child.gameObject.SetTree(state, changed);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (activeFlag) Engine.Wake(new List<GameObject> { this });
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.FirstOrDefault(c => c is T);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeFlag) return null;
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in transform.children)
			{
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// A plain string comparison, so a tag that is not defined just gives false. Unity reports
		/// an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeFlag) return false;
			bool got = Engine.Send(this, methodName, parameter);
			foreach (Transform child in transform.children.ToArray())
				got |= child.gameObject.Broadcast(methodName, parameter);
			return got;
		}

		/// <summary>
		/// Matches only the object's own name. Unity's Find also takes a path such as
		/// "parent/child".
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.activeFlag && o.name == name);
		}
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		[NonSerialized] internal bool awoken;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool isOn;	// OnEnable sent and OnDisable not yet

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; Engine.Refresh(this); }
		}
	}
}
