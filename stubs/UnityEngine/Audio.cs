// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// Nothing is heard: each start of a sound is written to AudioSource.started for the host to show.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A sound: a name and a length in seconds. The host makes one with AudioClip.Create(name, length).
	/// </summary>
	public class AudioClip : Object
	{
		float clipLength;
		internal bool ready = true;

		public AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = Math.Max(0, length);
		}

		public static AudioClip Create(string name, float length)
		{
			return new AudioClip(name, length);
		}

		/// Length in seconds.
		public float length { get { return clipLength; } }

		/// False for a clip whose download failed; it never becomes ready.
		public bool isReadyToPlay { get { return ready; } }
	}

	/// <summary>
	/// One start of a sound, as recorded in AudioSource.started.
	/// </summary>
	public class SoundStart
	{
		/// The clip's name.
		public string clip;
		/// The source's volume (times the one-shot's scale).
		public float volume;
		public bool loop;
		/// Time.time when it started.
		public float time;
		/// Where in the clip it started, in seconds (not 0 when a paused source resumes).
		public float offset;
		/// Name of the GameObject that plays it.
		public string source;
		public Vector3 position;
		public bool oneShot;
		/// True when it starts silent: the source is muted, or the listener is paused or at volume 0.
		public bool muted;

		public override string ToString()
		{
			return clip + " (volume " + volume.ToString("0.##") + (loop ? ", loop" : "") + (oneShot ? ", one shot" : "") + (muted ? ", muted" : "") + ") from " + source + " at " + time.ToString("0.###");
		}
	}

	/// <summary>
	/// Plays a clip. Play time runs on the unscaled clock (the engine's audio is not slowed by
	/// timeScale) and stands still while the source or the listener is paused.
	/// </summary>
	public class AudioSource : Behaviour
	{
		/// Every start of a sound, oldest first. The host reads and clears it.
		public static List<SoundStart> started = new List<SoundStart>();

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool mute;
		public int priority = 128;
		public bool playOnAwake = true;
		public bool bypassEffects;

		bool playing;
		bool paused;
		float position;
		float lastClock;

		internal override void EngineAwake()
		{
			if(playOnAwake && clip != null && !playing)
				Play();
		}

		internal override void EngineUpdate()
		{
			Advance();
		}

		protected internal override void AfterClone()
		{
			playing = false;
			paused = false;
			position = 0;
		}

		// Moves the play position on by the listener's clock since the last look.
		void Advance()
		{
			float now = AudioListener.Clock();
			float dt = now - lastClock;
			lastClock = now;
			if(!playing)
				return;
			if(destroyed || owner == null || !isLive || clip == null)
			{
				// A disabled or deactivated source stops.
				playing = false;
				paused = false;
				position = 0;
				return;
			}
			if(paused || dt <= 0)
				return;
			float len = clip.length;
			position += dt * Math.Abs(pitch);
			if(position < len)
				return;
			if(loop && len > 0)
				position %= len;
			else
			{
				playing = false;
				position = 0;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing && !paused;
			}
		}

		/// Play position in seconds.
		public float time
		{
			get
			{
				Advance();
				return position;
			}
			set
			{
				Advance();
				float len = clip != null ? clip.length : 0;
				position = Math.Max(0, Math.Min(value, len));
			}
		}

		public void Play()
		{
			Advance();
			if(clip == null)
				return;
			if(!isLive)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if(playing && paused)
				paused = false;
			else
			{
				playing = true;
				paused = false;
				position = 0;
			}
			lastClock = AudioListener.Clock();
			Record(clip, volume, loop, position, false);
		}

		public void Stop()
		{
			Advance();
			playing = false;
			paused = false;
			position = 0;
		}

		public void Pause()
		{
			Advance();
			if(playing)
				paused = true;
		}

		/// Plays the clip once over whatever this source plays; it does not change clip or isPlaying.
		public void PlayOneShot(AudioClip c)
		{
			PlayOneShot(c, 1);
		}

		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if(c == null || !isLive)
				return;
			Record(c, volume * volumeScale, false, 0, true);
		}

		void Record(AudioClip c, float vol, bool looping, float offset, bool oneShot)
		{
			SoundStart s = new SoundStart();
			s.clip = c.name;
			s.volume = vol;
			s.loop = looping;
			s.time = Time.time;
			s.offset = offset;
			s.source = owner != null ? owner.name : "";
			s.position = owner != null ? owner.transform.position : Vector3.zero;
			s.oneShot = oneShot;
			s.muted = mute || AudioListener.pause || AudioListener.volume <= 0;
			started.Add(s);
		}

		/// Plays a clip at a point from a new object that is destroyed when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if(clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = clip;
			source.volume = volume;
			source.Play();
			// Destroy counts scaled time while the sound runs unscaled.
			Object.Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
		}
	}

	/// <summary>
	/// Hears the sources; its static volume and pause act on all of them.
	/// </summary>
	public class AudioListener : Behaviour
	{
		public static float volume = 1;

		static bool paused;
		static float pausedSince;
		static float pausedTotal;
		static float lastReal;

		public static bool pause
		{
			get { return paused; }
			set
			{
				if(paused == value)
					return;
				Clock();
				if(value)
					pausedSince = Time.realtimeSinceStartup;
				else
					pausedTotal += Time.realtimeSinceStartup - pausedSince;
				paused = value;
			}
		}

		/// The audio clock: unscaled time, standing still while the listener is paused.
		internal static float Clock()
		{
			float real = Time.realtimeSinceStartup;
			if(real < lastReal)
			{
				// The engine was reset: start the clock again.
				pausedTotal = 0;
				pausedSince = real;
			}
			lastReal = real;
			return real - pausedTotal - (paused ? real - pausedSince : 0);
		}

		/// Forgets listener settings and the recorded sounds (for a fresh start of the engine).
		public static void ResetAll()
		{
			volume = 1;
			paused = false;
			pausedSince = pausedTotal = lastReal = 0;
			AudioSource.started.Clear();
		}
	}
}
