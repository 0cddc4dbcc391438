/*
 * Drives a GameObject's position, scale and opacity through named keyframe sequences, firing a
 * message and an audio cue as each keyframe is reached. Start builds a name lookup from this
 * component's sequences and any borrowed from other Motion components, then optionally plays one
 * after a delay. Play picks a sequence and starts a single PlayWorker coroutine, which
 * interpolates each frame between lastKeyframe and nextKeyframe. Later Play calls only swap the
 * shared fields that the running worker reads. Opacity goes to whichever of GUIText, GUITexture
 * and Renderer is present.
 */
using UnityEngine;
using System.Collections;

public class Motion : MonoBehaviour
{
	/// <summary>
	/// Opacities below this value disable the visual component instead of writing alpha.
	/// </summary>
	private const float minColorForVisibility = 0.004f;

	public string nameToPlayOnStart = string.Empty;
	public Animotion[] animotions;
	public Motion[] borrowAnimotionsFrom;
	public float delayToPlayOnStart = 0;
	public bool autoAspectRatio = false;
	public bool worldSpace = true;
	private bool debug = true;
	
	/// <summary>
	/// Maps names to Animotion; built lazily by InitializeHashtable and guarded by
	/// hashTableInitialized.
	/// </summary>
	private Hashtable nameToAnimotion;
	private bool hashTableInitialized = false;
	
	private Animotion currentAnimotion = null;
	private Keyframe lastKeyframe = null;
	/// <summary>
	/// lastKeyframe is the segment start and supplies its length and interpolation; nextKeyframe is
	/// the target, and null ends playback.
	/// </summary>
	private Keyframe nextKeyframe = null;
	/// <summary>
	/// True while a keyframe taken from the current pose blends into the first keyframe of a newly
	/// played sequence.
	/// </summary>
	private bool fadingIn = false;
	/// <summary>
	/// Prevents a second PlayWorker from starting; the worker sets it itself.
	/// </summary>
	private bool playing = false;
	private int keyframeIndex = 0;
	private float keyframeTime = 0;

	public enum WrapMode { Once=0,  Loop=1 }
	public enum Interpolation { Linear=0, Sinusoidal=1, Overshoot=2, Smooth=3 };	
	
    [System.Serializable]
    public class Keyframe
    {
        public Vector3 position;
		/// <summary>
		/// Each interpolation applies to the segment leaving this keyframe, since the worker reads
		/// it from lastKeyframe.
		/// </summary>
		public Interpolation positionInterpolation;
		public Vector3 scale;
		public Interpolation scaleInterpolation;
		public float opacity;
		public Interpolation opacityInterpolation;
		/// <summary>
		/// Duration in seconds of the transition from this keyframe to the next.
		/// </summary>
		public float length;
		
		/// <summary>
		/// When this keyframe becomes the segment start, messagee receives the method named in
		/// messageAndArguments[0], with an optional string argument in [1].
		/// </summary>
		public GameObject messagee;
		public string[] messageAndArguments;
		public AudioCrumb audio;

		public Keyframe(Vector3 position, Vector3 scale, float opacity, Interpolation interpolation, float length)
		{
			this.position = position;
			this.scale = scale;
			this.opacity = opacity;
			this.positionInterpolation = interpolation;
			this.scaleInterpolation = interpolation;
			this.opacityInterpolation = interpolation;
			this.length = length;
		}
    }
    
    [System.Serializable]
    public class Animotion
    {
    	public string name;
    	public Keyframe[] keyframes;
        public WrapMode wrapMode;
        public bool autoDestroy = false;
        
        public Animotion()
        {
            // Two keyframes is the least Play can start from without a fade.
            keyframes = new Keyframe[2];
        }
        
        public float Length
        {
	        get
	        {
	            // Includes the final keyframe's length, which Once playback never uses; e.g.
	            // lengths 1, 2 and 5 give 8, though Once playback lasts about 3 seconds.
	            float length = 0;
	            foreach(Keyframe f in keyframes)
	            {
	                length += f.length;
	            }
	            return length;
	        }
        }
    }

	private void InitializeHashtable()
	{
		this.nameToAnimotion = new Hashtable();

		// Added support for borrowed motions
		foreach(Motion m in this.borrowAnimotionsFrom)
		{
			if(m.animotions != null)
			{
				foreach(Motion.Animotion a in m.animotions)
					this.nameToAnimotion[a.name] = a;
			}
			else
			{
				Debug.LogError("Animotions not unserialized yet or something!");
			}
		}

		foreach(Animotion a in this.animotions)
			this.nameToAnimotion[a.name] = a;
		
		this.hashTableInitialized = true;
	}
	
	IEnumerator Start()
	{
		// Waits one frame, so the lookup is built after the first frame's Start calls have run.
		yield return 0;
		InitializeHashtable();
		
		// assign the animation's material instance before initializing the GUIText or GUITexture
		if(this.guiText)
		{
			// guiText.material causes a material to be instanced for the current GUIText component
			if(this.guiText.material)
				this.guiText.material = new Material(this.guiText.material);
			else
				this.guiText.material = new Material(this.guiText.font.material);
		}
		
		yield return new WaitForSeconds(this.delayToPlayOnStart);
		
		if(this.nameToPlayOnStart.Length > 0)
			Play(this.nameToPlayOnStart);
	}
	
	public void Play(string name, float fadeLength)
	{
		Animotion animotion = GetAnimotionByName(name);
		
		if(animotion == null)
		{
	     	if(debug)
				Debug.LogWarning(this.gameObject.name + " couldn't find Animotion named \"" + name + "\" to play it.", this.gameObject);
			return;
		}
		
		// A running worker reads these fields every frame, so reassigning them redirects playback
		// in progress without restarting the coroutine.
		this.currentAnimotion = animotion;
		this.keyframeTime = 0;
		this.keyframeIndex = 0;
		
		// A crossfade needs something already playing. E.g. Play("b", 0.5f) mid-sequence blends
		// linearly from the current pose to b's first keyframe over 0.5 s.
		if(this.playing && fadeLength > 0)
		{
			this.fadingIn = true;
			
			// last keyframe is current object state, read in the spaces SetPosition and SetScale write
			Vector3 scale = transform.localScale;
			if(this.autoAspectRatio)
				scale.x /= (float)Screen.height / (float)Screen.width;
			this.lastKeyframe = new Keyframe(this.worldSpace ? transform.position : transform.localPosition, scale, GetOpacity(), Interpolation.Linear, fadeLength);
			this.nextKeyframe = this.currentAnimotion.keyframes[0];
		}
		else
		{
			// If a worker is already running, keyframe 0's pose, message and audio are not applied
			// again; only worker start does that.
			this.fadingIn = false;
			this.lastKeyframe = this.currentAnimotion.keyframes[0];
			this.nextKeyframe = this.currentAnimotion.keyframes[1];
		}
		
		// StartCoroutine runs PlayWorker up to its first yield at once, so playing is true before
		// this method returns.
		if(!this.playing)
			StartCoroutine("PlayWorker");
	}
	
	public void Play(string name)
	{
		Play(name, 0);
	}
	
	// this function is redundant with Play()
	void PlayAnimotion(string name)
	{
		Play(name, 0);
	}

	private void SendMessageIfPresent()
	{
		if(this.lastKeyframe.messagee != null && this.lastKeyframe.messageAndArguments.Length > 0)
		{
			// SendMessage doesn't take an array of arguments, unfortunately
			switch(this.lastKeyframe.messageAndArguments.Length)
			{
			case 1:
				this.lastKeyframe.messagee.SendMessage(this.lastKeyframe.messageAndArguments[0]);
				break;
			case 2:
				this.lastKeyframe.messagee.SendMessage(this.lastKeyframe.messageAndArguments[0], this.lastKeyframe.messageAndArguments[1]);
				break;
			default:
				Debug.LogError("Invalid message and arguments length of" + this.lastKeyframe.messageAndArguments.Length + ".", this.gameObject);
				break;
			}
		}
	}

	private void PlayAudioIfPresent()
	{
		if(this.lastKeyframe.audio != null && this.lastKeyframe.audio.clip != null && this.lastKeyframe.audio.volume > 0.001f)
		{
			this.lastKeyframe.audio.Play();
		}
	}
	
	private IEnumerator PlayWorker()
	{
		this.playing = true;
		
		float timerDividedByLength = 0;
		
		// The first keyframe's pose, message and audio apply at once, before any time passes.
		SetPosition(lastKeyframe.position);
		SetScale(lastKeyframe.scale);
		SetOpacity(lastKeyframe.opacity);
		SendMessageIfPresent();
		PlayAudioIfPresent();

		while(this.currentAnimotion != null && this.nextKeyframe != null)
		{
			Keyframe[] keyframes = currentAnimotion.keyframes;
				
			this.keyframeTime += Time.deltaTime;
			// Progress through the segment; e.g. a length-2 keyframe after 0.5 s gives 0.25. It
			// passes 1 on the frame the segment ends.
			timerDividedByLength = this.keyframeTime / lastKeyframe.length;

			SetPosition(InterpolateVector3(lastKeyframe.position, this.nextKeyframe.position, timerDividedByLength, lastKeyframe.positionInterpolation));
			SetScale(InterpolateVector3(lastKeyframe.scale, this.nextKeyframe.scale, timerDividedByLength, lastKeyframe.scaleInterpolation));
			SetOpacity(InterpolateFloat(lastKeyframe.opacity, this.nextKeyframe.opacity, timerDividedByLength, lastKeyframe.opacityInterpolation));
			
			if(this.keyframeTime > this.lastKeyframe.length)
			{
				if(this.fadingIn)
				{
					// After the fade, playback restarts at keyframe 0 without firing keyframe 0's
					// message or audio.
					this.lastKeyframe = keyframes[0];
					this.nextKeyframe = keyframes[1];
					this.keyframeTime = 0;
					this.keyframeIndex = 0;					
					
					this.fadingIn = false;
				}
				else
				{
					this.keyframeIndex ++;
					switch(this.currentAnimotion.wrapMode)
					{
						case WrapMode.Once:
						{
							// With 3 keyframes, after segment 0 the index is 1 and next becomes
							// keyframes[2]; after segment 1 the index is 2, reaching Length-1, so
							// next becomes null and the loop exits.
							if(this.keyframeIndex >= keyframes.Length - 1)
							{
								this.lastKeyframe = this.nextKeyframe;
								this.nextKeyframe = null;
							}
							else
							{
								this.lastKeyframe = this.nextKeyframe;
								this.nextKeyframe = keyframes[this.keyframeIndex + 1];
							}
							break;
						}
						case WrapMode.Loop:
						{
							// Loop never sets nextKeyframe to null, so while a Loop sequence is
							// current the worker keeps running and the block below is not reached.
							if(this.keyframeIndex >= keyframes.Length)
								this.keyframeIndex = 0;
							
							this.lastKeyframe = this.nextKeyframe;
							this.nextKeyframe = keyframes[(this.keyframeIndex + 1) % keyframes.Length];
							break;
						}
					}
						
					// Message and audio fire for the keyframe that just became the segment start.
					this.keyframeTime = 0;
					SendMessageIfPresent();
					PlayAudioIfPresent();
				}
			}
			yield return 0;
		}
	
		// Snaps exactly onto the last keyframe, wherever the last interpolated frame landed.
		if(this.currentAnimotion != null)
		{
			int lastKeyframeIndex = currentAnimotion.keyframes.Length - 1;
			SetPosition(currentAnimotion.keyframes[lastKeyframeIndex].position);
			SetScale(currentAnimotion.keyframes[lastKeyframeIndex].scale);
			SetOpacity(currentAnimotion.keyframes[lastKeyframeIndex].opacity);
		
			if(this.currentAnimotion.autoDestroy)
        		Object.Destroy(gameObject);
    	}
        	
    	this.playing = false;
	}
	
	private Animotion GetAnimotionByName(string name)
	{
		// Covers Play being called before Start has built the lookup.
		if(!this.hashTableInitialized)
			InitializeHashtable();

		// A missing name gives null, which Play reports.
		return this.nameToAnimotion[name] as Animotion;
	}
	
	private void SetPosition(Vector3 position)
	{
		if(this.worldSpace)
			transform.position = position;
		else
			transform.localPosition = position;
	}
	
	private void SetScale(Vector3 scale)
	{
		if(this.autoAspectRatio)
			scale.x *= (float)Screen.height / (float)Screen.width;
			
		transform.localScale = scale;
	}		
	
	private Vector3 InterpolateVector3(Vector3 start, Vector3 end, float amount, Interpolation interpolation)
	{
		switch(interpolation)
		{
			case Interpolation.Linear: 		return Vector3.Lerp(start, end, amount);
			case Interpolation.Sinusoidal: 	return Vector3x.Sinerp(start, end, amount);
			case Interpolation.Overshoot: 	return Vector3x.Berp(start, end, amount);
			case Interpolation.Smooth: 		return Vector3x.Hermite(start, end, amount);
			// Unknown interpolation values jump straight to the end value.
			default:						return end;
		}
	}
	
	private float InterpolateFloat(float start, float end, float amount, Interpolation interpolation)
	{
		switch(interpolation)
		{
			case Interpolation.Linear: 		return Mathf.Lerp(start, end, amount);
			case Interpolation.Sinusoidal: 	return Mathfx.Sinerp(start, end, amount);
			case Interpolation.Overshoot: 	return Mathfx.Berp(start, end, amount);
			case Interpolation.Smooth: 		return Mathfx.Hermite(start, end, amount);
			default:						return end;
		}
	}

	private void SetOpacity(float opacity)
	{
		if(this.guiText)
		{
			// Each present component is handled on its own, so an object with both a GUITexture
			// and a Renderer fades both.
			if(opacity < minColorForVisibility)
			{
				this.guiText.enabled = false;
			}
			else
			{
				this.guiText.enabled = true;
				// Start replaced this material with a copy of its own, so the alpha written here
				// stays on this GUIText.
				Color color = this.guiText.material.color;
				color.a = opacity;
				this.guiText.material.color = color;
			}
		}
		
		if(this.guiTexture)
		{
			if(opacity < minColorForVisibility)
			{
				this.guiTexture.enabled = false;
				}
			else
			{
				this.guiTexture.enabled = true;
				Color color = this.guiTexture.color;
				color.a = opacity;
				this.guiTexture.color = color;
			}
		}
				
		// Renderer.material gives a per-object material instance, so alpha changes stay on this
		// object.
		if(this.renderer != null && this.renderer.material != null)
		{
			if(opacity < minColorForVisibility)
			{
				this.renderer.enabled = false;
			}
			else
			{
				this.renderer.enabled = true;
				Color color = this.renderer.material.color;
				color.a = opacity;
				this.renderer.material.color = color;
			}
		}
	}

	private float GetOpacity()
	{
		// Reads the first present component in the order GUIText, GUITexture, Renderer; with none,
		// the object counts as fully opaque.
		if(this.guiText) 
			return this.guiText.material.color.a;
			
		if(this.guiTexture) 
			return this.guiTexture.color.a;
					
		if(this.renderer != null && this.renderer.material != null) 
			return this.renderer.material.color.a;
		
		return 1;
	}
	
	[ContextMenu("Set Last Keyframe of Last Animotion from Current Transform and Renderer")]
	void SetLastKeyframe()
	{
		// Editor helper that copies the current pose into the final keyframe of the final
		// sequence, using the position space that matches worldSpace.
		if(this.animotions.Length < 1)
			return;
		
		Animotion animotion = animotions[this.animotions.Length - 1];	
			
		if(animotion.keyframes.Length < 1)
			return;
			
		int lastKeyframeIndex = animotion.keyframes.Length - 1;
		
		animotion.keyframes[lastKeyframeIndex].position = this.worldSpace ? transform.position : transform.localPosition;
		animotion.keyframes[lastKeyframeIndex].scale = transform.localScale;
		animotion.keyframes[lastKeyframeIndex].opacity = GetOpacity();
	}
}
