// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// Legacy animation as timing only: clips carry a length and events, no curves, so nothing is posed,
// but states play, wrap, fade and fire their events as the engine's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>
	/// A call that a clip makes at a time: functionName is sent as a message to the animated object,
	/// with the parameter that fits the receiving method.
	/// </summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.DontRequireReceiver;

		public AnimationEvent(float time, string functionName)
		{
			this.time = time;
			this.functionName = functionName;
		}

		internal AnimationEvent Copy()
		{
			return (AnimationEvent) MemberwiseClone();
		}
	}

	/// <summary>
	/// A clip: its name, length in seconds, wrap mode and events. The host makes one with
	/// new AnimationClip(name, length).
	/// </summary>
	public class AnimationClip : Object
	{
		float clipLength;
		List<AnimationEvent> eventList = new List<AnimationEvent>();

		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			clipLength = Math.Max(0, length);
		}

		public float length { get { return clipLength; } }

		/// The events, ordered by time (a copy; set replaces them all).
		public AnimationEvent[] events
		{
			get { return eventList.ToArray(); }
			set
			{
				eventList = new List<AnimationEvent>();
				if(value != null)
					foreach(AnimationEvent e in value)
						AddEvent(e);
			}
		}

		public void AddEvent(AnimationEvent e)
		{
			if(e == null)
				return;
			int at = eventList.FindIndex(x => x.time > e.time);
			eventList.Insert(at < 0 ? eventList.Count : at, e);
		}

		internal List<AnimationEvent> eventsInOrder { get { return eventList; } }

		protected internal override void AfterClone()
		{
			eventList = new List<AnimationEvent>();
			foreach(AnimationEvent e in events)
				eventList.Add(e.Copy());
		}
	}

	/// <summary>
	/// The play state of one clip on an Animation.
	/// </summary>
	public class AnimationState
	{
		internal Animation owner;
		string stateName;
		AnimationClip stateClip;
		bool isEnabled;
		float stateTime;
		// +1, or -1 while a PingPong runs back
		internal float direction = 1;
		// events at exactly the start time fire on the first step after a start
		internal bool fromStart;
		internal float targetWeight = 1;
		internal float fadeSpeed;
		internal bool stopWhenFaded;
		internal List<Transform> mixing = new List<Transform>();

		public float speed = 1;
		public float weight;
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			stateClip = clip;
			stateName = name;
			wrapMode = clip.wrapMode;
		}

		internal AnimationState CopyFor(Animation newOwner)
		{
			AnimationState s = (AnimationState) MemberwiseClone();
			s.owner = newOwner;
			// the mixing transforms belong to the original's hierarchy
			s.mixing = new List<Transform>();
			return s;
		}

		// As a tracked reference in the engine: usable as a bool (true when not null).
		public static implicit operator bool(AnimationState s)
		{
			return !ReferenceEquals(s, null);
		}

		public static bool operator ==(AnimationState a, AnimationState b)
		{
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(AnimationState a, AnimationState b)
		{
			return !ReferenceEquals(a, b);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public string name
		{
			get { return stateName; }
			set { stateName = value; }
		}

		public AnimationClip clip { get { return stateClip; } }

		public float length { get { return stateClip != null ? stateClip.length : 0; } }

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(value && !isEnabled)
					fromStart = true;
				isEnabled = value;
			}
		}

		/// Time in seconds from the clip's start.
		public float time
		{
			get { return stateTime; }
			set
			{
				// events at the new time fire on the next step, as at a start
				if(value != stateTime)
					fromStart = true;
				stateTime = value;
			}
		}

		public float normalizedTime
		{
			get { return length > 0 ? stateTime / length : 0; }
			set { time = value * length; }
		}

		/// The wrap mode in force: the state's, else the clip's, else the Animation's, else Once.
		internal WrapMode effectiveWrap
		{
			get
			{
				if(wrapMode != WrapMode.Default)
					return wrapMode;
				if(stateClip != null && stateClip.wrapMode != WrapMode.Default)
					return stateClip.wrapMode;
				if(owner != null && owner.wrapMode != WrapMode.Default)
					return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		/// Animates only this transform (and, when recursive, its children) — recorded only.
		public void AddMixingTransform(Transform mix)
		{
			AddMixingTransform(mix, true);
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if(mix != null && !mixing.Contains(mix))
				mixing.Add(mix);
		}

		internal void StopNow()
		{
			isEnabled = false;
			stateTime = 0;
			direction = 1;
			weight = 0;
			fadeSpeed = 0;
			stopWhenFaded = false;
		}

		// Moves time on by dt, adding the events it passes to fired.
		internal void Step(float dt, List<AnimationEvent> fired)
		{
			// fades
			if(fadeSpeed > 0)
			{
				if(weight < targetWeight)
					weight = Math.Min(targetWeight, weight + fadeSpeed * dt);
				else
					weight = Math.Max(targetWeight, weight - fadeSpeed * dt);
				if(weight == targetWeight)
				{
					fadeSpeed = 0;
					if(stopWhenFaded && weight <= 0)
					{
						StopNow();
						return;
					}
				}
			}
			float len = length;
			float delta = dt * speed * direction;
			bool first = fromStart;
			fromStart = false;
			if(delta == 0)
			{
				if(first)
					Collect(stateTime, stateTime, true, fired);
				return;
			}
			WrapMode mode = effectiveWrap;
			if(mode != WrapMode.PingPong && direction < 0)
			{
				direction = 1;
				delta = -delta;
			}
			float t0 = stateTime;
			float t1 = t0 + delta;
			if(len <= 0)
			{
				// A clip with no length: its events fire once, and Once ends at once.
				if(first)
					Collect(0, 0, true, fired);
				if(mode == WrapMode.Once)
					StopNow();
				return;
			}
			switch(mode)
			{
				case WrapMode.Loop:
					while(t1 >= len || t1 < 0)
					{
						if(t1 >= len)
						{
							Collect(t0, len, first, fired);
							t0 = 0;
							t1 -= len;
						}
						else
						{
							Collect(t0, 0, first, fired);
							t0 = len;
							t1 += len;
						}
						first = true;
					}
					Collect(t0, t1, first, fired);
					stateTime = t1;
					break;
				case WrapMode.PingPong:
					while(t1 > len || t1 < 0)
					{
						float edge = t1 > len ? len : 0;
						Collect(t0, edge, first, fired);
						first = false;
						direction = -direction;
						t0 = edge;
						t1 = 2 * edge - t1;
					}
					Collect(t0, t1, first, fired);
					stateTime = t1;
					break;
				case WrapMode.ClampForever:
					t1 = Math.Max(0, Math.Min(len, t1));
					Collect(t0, t1, first, fired);
					stateTime = t1;
					break;
				default:
					// Once: stops at the end (or at the start when running backwards), time back to 0.
					if(t1 >= len || t1 < 0)
					{
						Collect(t0, t1 >= len ? len : 0, first, fired);
						StopNow();
					}
					else
					{
						Collect(t0, t1, first, fired);
						stateTime = t1;
					}
					break;
			}
		}

		// The events between from and to, in the order passed; from itself only when inclusive.
		void Collect(float from, float to, bool inclusive, List<AnimationEvent> fired)
		{
			if(stateClip == null)
				return;
			List<AnimationEvent> list = stateClip.eventsInOrder;
			if(list.Count == 0)
				return;
			if(to >= from)
			{
				foreach(AnimationEvent e in list)
					if((e.time > from || (inclusive && e.time == from)) && e.time <= to)
						fired.Add(e);
			}
			else
			{
				for(int i = list.Count - 1; i >= 0; i--)
				{
					AnimationEvent e = list[i];
					if((e.time < from || (inclusive && e.time == from)) && e.time >= to)
						fired.Add(e);
				}
			}
		}
	}

	/// <summary>
	/// Legacy animation: an AnimationState per clip, by name. Enumerating gives the states.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		WrapMode defaultWrap = WrapMode.Default;
		HashSet<int> syncedLayers = new HashSet<int>();

		/// The default clip, played by Play() and on wake when playAutomatically.
		public AnimationClip clip;
		public bool playAutomatically = true;

		/// The wrap mode of states whose own and whose clip's wrap mode is Default; setting it sets
		/// every state's.
		public WrapMode wrapMode
		{
			get { return defaultWrap; }
			set
			{
				defaultWrap = value;
				foreach(AnimationState s in states)
					s.wrapMode = value;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		AnimationState Find(string name)
		{
			foreach(AnimationState s in states)
				if(s.name == name)
					return s;
			return null;
		}

		// ---- clips ----

		public void AddClip(AnimationClip c, string newName)
		{
			if(c == null)
			{
				Debug.LogError("AddClip: the clip is null");
				return;
			}
			AnimationState old = Find(newName);
			if(old != null)
				states.Remove(old);
			AnimationState s = new AnimationState(this, c, newName);
			if(s.wrapMode == WrapMode.Default)
				s.wrapMode = defaultWrap;
			states.Add(s);
			if(clip == null)
				clip = c;
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		// ---- playing ----

		public bool isPlaying
		{
			get
			{
				foreach(AnimationState s in states)
					if(s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		// The default clip's state, added when the default clip has none yet.
		AnimationState DefaultState()
		{
			if(clip == null)
				return null;
			foreach(AnimationState s in states)
				if(s.clip == clip)
					return s;
			AddClip(clip, clip.name);
			return Find(clip.name);
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			AnimationState s = DefaultState();
			return s != null && Play(s.name, mode);
		}

		public bool Play(string name)
		{
			return Play(name, PlayMode.StopSameLayer);
		}

		/// Plays the state at full weight, stopping the others of its layer (or all).
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = Find(name);
			if(s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			if(!ActiveObject())
				return false;
			foreach(AnimationState o in states)
				if(o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.StopNow();
			s.enabled = true;
			s.weight = 1;
			s.targetWeight = 1;
			s.fadeSpeed = 0;
			s.stopWhenFaded = false;
			return true;
		}

		public void CrossFade(string name)
		{
			CrossFade(name, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string name, float fadeLength)
		{
			CrossFade(name, fadeLength, PlayMode.StopSameLayer);
		}

		/// Fades the state in over fadeLength and the others of its layer (or all) out, stopping them.
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			AnimationState s = StartFade(name);
			if(s == null)
				return;
			foreach(AnimationState o in states)
				if(o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
					FadeTo(o, 0, fadeLength, true);
			FadeTo(s, 1, fadeLength, false);
		}

		/// Fades the state toward targetWeight over fadeLength; other states are left alone.
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = StartFade(name);
			if(s != null)
				FadeTo(s, targetWeight, fadeLength, false);
		}

		// The named state, turned on at weight 0 if it was off, to fade in; null (with a warning)
		// for an unknown name or an inactive object.
		AnimationState StartFade(string name)
		{
			AnimationState s = Find(name);
			if(s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return null;
			}
			if(!ActiveObject())
				return null;
			if(!s.enabled)
			{
				s.enabled = true;
				s.weight = 0;
			}
			return s;
		}

		// States play only on an active object (a disabled Animation keeps them, but does not advance them).
		bool ActiveObject()
		{
			if(owner != null && owner.activeInHierarchy)
				return true;
			Debug.LogWarning("Animation on " + name + " can't play: its object is inactive");
			return false;
		}

		static void FadeTo(AnimationState s, float target, float fadeLength, bool stop)
		{
			s.targetWeight = target;
			s.stopWhenFaded = stop;
			if(fadeLength <= 0)
			{
				s.weight = target;
				s.fadeSpeed = 0;
				if(stop && target <= 0)
					s.StopNow();
				return;
			}
			s.fadeSpeed = Math.Max(Math.Abs(target - s.weight), 0.0001f) / fadeLength;
		}

		public void Stop()
		{
			foreach(AnimationState s in states)
				s.StopNow();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if(s != null)
				s.StopNow();
		}

		public void Rewind()
		{
			foreach(AnimationState s in states)
				s.time = 0;
		}

		/// The playing states of the layer keep the same normalized time.
		public void SyncLayer(int layer)
		{
			syncedLayers.Add(layer);
		}

		// ---- engine ----

		internal override void EngineAwake()
		{
			if(playAutomatically && clip != null)
				Play();
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			List<AnimationEvent> fired = new List<AnimationEvent>();
			List<KeyValuePair<AnimationState, AnimationEvent>> toSend = new List<KeyValuePair<AnimationState, AnimationEvent>>();
			foreach(AnimationState s in states.ToArray())
			{
				if(!s.enabled)
					continue;
				fired.Clear();
				s.Step(dt, fired);
				foreach(AnimationEvent e in fired)
					toSend.Add(new KeyValuePair<AnimationState, AnimationEvent>(s, e));
			}
			foreach(int layer in syncedLayers)
				Sync(layer);
			foreach(KeyValuePair<AnimationState, AnimationEvent> pair in toSend)
			{
				if(destroyed || owner == null || owner.destroyed)
					break;
				Send(pair.Key, pair.Value);
			}
		}

		// Puts every playing state of the layer at the normalized time of the heaviest one.
		void Sync(int layer)
		{
			AnimationState lead = null;
			foreach(AnimationState s in states)
				if(s.enabled && s.layer == layer && (lead == null || s.weight > lead.weight))
					lead = s;
			if(lead == null)
				return;
			float n = lead.normalizedTime;
			foreach(AnimationState s in states)
				if(s != lead && s.enabled && s.layer == layer)
				{
					s.normalizedTime = n;
					s.fromStart = false;
				}
		}

		// Sends the event's function to the animated object with the parameter its method takes.
		void Send(AnimationState s, AnimationEvent e)
		{
			if(string.IsNullOrEmpty(e.functionName))
				return;
			Type param = ParameterType(e.functionName);
			object arg = null;
			if(param != null)
			{
				if(param == typeof(float))
					arg = e.floatParameter;
				else if(param == typeof(int))
					arg = e.intParameter;
				else if(param == typeof(string))
					arg = e.stringParameter;
				else if(param == typeof(AnimationEvent))
					arg = e;
				else if(typeof(Object).IsAssignableFrom(param))
					arg = param.IsInstanceOfType(e.objectReferenceParameter) ? e.objectReferenceParameter : null;
			}
			if(param != null)
				owner.SendMessage(e.functionName, arg, e.messageOptions);
			else
				owner.SendMessage(e.functionName, e.messageOptions);
		}

		// The type of the one parameter of the first receiving method, or null when it takes none.
		Type ParameterType(string function)
		{
			foreach(Component c in owner.components)
			{
				if(!(c is MonoBehaviour))
					continue;
				for(Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(m.Name != function)
							continue;
						ParameterInfo[] ps = m.GetParameters();
						if(ps.Length == 1)
							return ps[0].ParameterType;
						if(ps.Length == 0)
							return null;
					}
				}
			}
			return null;
		}

		protected internal override void AfterClone()
		{
			List<AnimationState> old = states;
			states = new List<AnimationState>();
			foreach(AnimationState s in old)
			{
				AnimationState copy = s.CopyFor(this);
				copy.StopNow();
				states.Add(copy);
			}
			syncedLayers = new HashSet<int>(syncedLayers);
		}
	}
}
