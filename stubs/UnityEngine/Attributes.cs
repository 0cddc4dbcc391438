// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	// The components the engine adds with the one that asks for them.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(Type type) { types = new Type[] { type }; }
		public RequireComponent(Type type, Type type2) { types = new Type[] { type, type2 }; }
	}
}
