// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>
	/// An object of the scene: a Transform and the components added to it.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeOwn = true;
		internal bool keepOnLoad;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			AttachComponent(ownTransform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach(Type t in types)
				AddComponent(t);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		// ---- activation ----

		public bool activeSelf { get { return activeOwn; } }

		public bool activeInHierarchy
		{
			get
			{
				if(destroyed || !activeOwn)
					return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// The active getter returns the inherited state, so a child of an inactive parent reads
		/// false and is also skipped by Find, SendMessage, BroadcastMessage and
		/// GetComponentInChildren. In Unity 3.x, active was the object's own flag: deactivating a
		/// parent left its children active and running, and only SetActiveRecursively reached them.
		/// </summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if(activeOwn == value)
				return;
			activeOwn = value;
			Engine.ActivationChanged(this);
		}

		public void SetActiveRecursively(bool value)
		{
			activeOwn = value;
			foreach(Transform child in ownTransform.children.ToArray())
				child.gameObject.SetActiveRecursively(value);
			Engine.ActivationChanged(this);
		}

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach(Type needed in req.types)
					if(GetComponent(needed) == null)
						AddComponent(needed);
			Component c = (Component) Activator.CreateInstance(type, true);
			if(!(c is Transform))
				Serializer.FillDefaults(c, 0);
			AttachComponent(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
				if(!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T) (object) GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach(Component c in components)
				if(!c.destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach(Component c in components)
				if(!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			return found.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if(!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if(c != null)
				return c;
			foreach(Transform child in ownTransform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if(c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T) (object) GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			Array result = Array.CreateInstance(type.IsSubclassOf(typeof(Component)) ? type : typeof(Component), found.Count);
			for(int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Component[]) result;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for(int i = 0; i < found.Count; i++)
				result[i] = (T) (object) found[i];
			return result;
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if(!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents(type));
			foreach(Transform child in ownTransform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal bool Deliver(string methodName, object value)
		{
			if(!activeInHierarchy)
				return false;
			bool received = false;
			foreach(Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && !mb.destroyed && Engine.Call(mb, methodName, value, true))
					received = true;
			}
			return received;
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, value);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object value)
		{
			bool received = Deliver(methodName, value);
			foreach(Transform child in ownTransform.children.ToArray())
				received |= child.gameObject.Broadcast(methodName, value);
			return received;
		}

		// ---- finding ----

		/// A name, or a path such as "/World/Dynamic" from the root, or "A/B" below any object.
		public static GameObject Find(string name)
		{
			foreach(GameObject go in Engine.Objects())
			{
				if(!go.activeInHierarchy)
					continue;
				if(go.MatchesPath(name))
					return go;
			}
			return null;
		}

		bool MatchesPath(string path)
		{
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			Transform t = ownTransform;
			for(int i = parts.Length - 1; i >= 0; i--)
			{
				if(t == null || t.gameObject.name != parts[i])
					return false;
				t = t.parent;
			}
			return !fromRoot || t == null;
		}

	}
}
