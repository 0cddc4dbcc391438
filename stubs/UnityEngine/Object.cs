// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public override string ToString()
		{
			// This gives the bare type name, so a built-in type prints without its namespace
			// ("Cube (GameObject)"), unlike Unity, which writes engine types with their full name
			// ("Cube (UnityEngine.GameObject)").
			return name + " (" + GetType().Name + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object o)
		{
			if(o == null)
				return IsNull(this);
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return id;
		}

		/// Called on each copy that Instantiate makes, after its fields were copied.
		protected internal virtual void AfterClone()
		{
		}

		/// Called once when the object is really destroyed.
		protected internal virtual void OnDestroyed()
		{
		}

		// ---- destruction ----

		public static void Destroy(Object o)
		{
			Destroy(o, 0);
		}

		public static void Destroy(Object o, float t)
		{
			if(IsNull(o))
				return;
			Engine.ScheduleDestroy(o, Time.time + t);
		}

		public static void DestroyImmediate(Object o)
		{
			if(IsNull(o))
				return;
			Engine.DestroyNow(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject;
			if(o is Component)
				go = ((Component)o).gameObject;
			if(go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(GameObject go in Engine.Objects())
			{
				if(!go.activeInHierarchy)
					continue;
				if(type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach(Component c in go.components.ToArray())
					if(type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			Array result = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), found.Count);
			for(int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[]) result;
		}

		// ---- copying ----

		public static Object Instantiate(Object original)
		{
			if(original is GameObject)
				return CloneGameObject((GameObject) original);
			if(original is Component)
			{
				Dictionary<Object, Object> map;
				CloneGameObject(((Component) original).gameObject, out map);
				return map[original];
			}
			// Other objects, such as ScriptableObjects, get a shallow MemberwiseClone here, so
			// their arrays, lists and class fields stay shared with the original unless an
			// AfterClone override replaces them, unlike Unity, which copies their serialized data.
			Object copy = (Object) original.MemberwiseClone();
			copy.id = nextId++;
			copy.name = original.name + "(Clone)";
			copy.AfterClone();
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject) copy).transform : copy is Component ? ((Component) copy).transform : null;
			if(t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		static GameObject CloneGameObject(GameObject original)
		{
			Dictionary<Object, Object> map;
			return CloneGameObject(original, out map);
		}

		// Copies the hierarchy under original. Built-in components are copied field by field; the
		// game's scripts get their serialized fields copied onto a freshly constructed instance, as
		// the engine's serializer does. References inside the copy are pointed at the copies.
		static GameObject CloneGameObject(GameObject original, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject root;
			using(Engine.Deferred())
			{
				root = CopyHierarchy(original, null, map, pairs);
				root.name = original.name + "(Clone)";
				foreach(Component[] pair in pairs)
					CopyFields(pair[0], pair[1], map);
				foreach(Component[] pair in pairs)
					pair[1].AfterClone();
				foreach(Component[] pair in pairs)
					Engine.ComponentAdded(pair[1]);
				root.transform.localPosition = original.transform.position;
				root.transform.localRotation = original.transform.rotation;
				root.transform.localScale = original.transform.lossyScale;
			}
			return root;
		}

		static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.activeOwn = original.activeOwn;
			map[original] = copy;
			map[original.transform] = copy.transform;
			if(parent != null)
				copy.transform.SetParentLocal(parent);
			copy.transform.CopyLocalPose(original.transform);
			foreach(Component c in original.components)
			{
				if(c is Transform || c.destroyed)
					continue;
				Component cc = c.GetType().Assembly == typeof(Object).Assembly
					? (Component) c.MemberwiseClone()
					: (Component) Activator.CreateInstance(c.GetType(), true);
				cc.id = nextId++;
				cc.ResetEngineState();
				map[c] = cc;
				pairs.Add(new Component[] { c, cc });
				copy.AttachComponent(cc);
			}
			foreach(Transform child in original.transform.children.ToArray())
				CopyHierarchy(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool builtin = from.GetType().Assembly == typeof(Object).Assembly;
			for(Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!builtin && !Serializer.IsSerialized(f))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, builtin ? 0 : 1));
				}
			}
		}

		// Serialized values are copied deeply: arrays, lists and [Serializable] classes become
		// copies, and engine objects inside the copied hierarchy become their copies.
		internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if(value == null)
				return null;
			Object o = value as Object;
			if(o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if(depth > 8)
				return value;
			Type type = value.GetType();
			if(type.IsArray)
			{
				Array a = (Array) value;
				Array copy = (Array) a.Clone();
				if(!type.GetElementType().IsPrimitive)
					for(int i = 0; i < a.Length; i++)
						copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList) Activator.CreateInstance(type);
				foreach(object item in (IList) value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if(depth > 0 && type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = Serializer.New(type);
				foreach(FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, Serializer.IsSerialized(f) ? CopyValue(f.GetValue(value), map, depth + 1) : f.GetValue(value));
				return copy;
			}
			return value;
		}
	}

	/// <summary>
	/// Which fields the engine's serializer keeps, and the defaults it gives them.
	/// </summary>
	internal static class Serializer
	{
		internal static bool IsSerialized(FieldInfo f)
		{
			if(f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			// Any public or [SerializeField] field passes this stub's check whatever its type,
			// unlike Unity, which skips types it can't serialize, such as dictionaries or
			// interfaces; a clone here therefore gets the original's reference in such a field.
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// A [Serializable] class is made through its parameterless constructor; without one, the
		// engine makes it without calling any constructor.
		internal static object New(Type type)
		{
			if(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return RuntimeHelpers.GetUninitializedObject(type);
			return Activator.CreateInstance(type, true);
		}

		// A new component's serialized fields never hold null arrays, lists, strings or
		// [Serializable] classes: the engine fills them as it loads the object.
		internal static void FillDefaults(object target, int depth)
		{
			if(depth > 4)
				return;
			for(Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!IsSerialized(f) || f.GetValue(target) != null)
						continue;
					Type ft = f.FieldType;
					if(ft == typeof(string))
						f.SetValue(target, "");
					else if(ft.IsArray)
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(target, Activator.CreateInstance(ft));
					else if(ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract)
					{
						object value = New(ft);
						FillDefaults(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			// No Awake or OnEnable message is sent to the new object in this stub, unlike Unity,
			// which sends them as CreateInstance makes a ScriptableObject.
			ScriptableObject o = (ScriptableObject) Activator.CreateInstance(type, true);
			Serializer.FillDefaults(o, 0);
			return o;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T) CreateInstance(typeof(T));
		}
	}
}
