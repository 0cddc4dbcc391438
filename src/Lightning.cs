/*
 * Draws a jagged beam with a LineRenderer from this object to endPoint and rebuilds it on
 * alternate frames. Points along the straight line are pushed sideways by Perlin noise that fades
 * to zero at both ends, while the texture scrolls. On rebuild frames, at most about every 0.02 s,
 * particles are emitted at random spots between vertices. FadeOut stops the emitters, pulls the
 * end point back to this object, then destroys the beam. An optional effect tracks the end point
 * and is told to Conclude at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lightning : Script {
	public Transform endPointEffectPrefab;
	public bool controlsEndPoint = true;
	public float minSubdivision = 1;
	public float amount = 1;
	/// <summary>
	/// A positive value starts FadeOut after that many seconds; otherwise the beam lasts until
	/// faded or disabled.
	/// </summary>
	public float duration = -1;
	public Transform endPoint;
	public float textureScale = 1;
	public float textureScrollSpeed = 1;
	public float noiseSpeed = 1;
	public float noiseScale = 1f;
	protected bool emitOn = true;
	
	/// <summary>
	/// emitAutocolor, emitAmounts and emitters match by index: Start reads emitAutocolor for each
	/// emitter, and SetVertexes reads emitters for each emitAmounts entry.
	/// </summary>
	public bool[] emitAutocolor;
	/// <summary>
	/// Chance from 0 to 1, per vertex and emit cycle, that the matching emitter gets a particle
	/// there.
	/// </summary>
	public float[] emitAmounts;
	public ParticleEmitter[] emitters;
	
	protected Transform myTransform;
	protected LineRenderer line;
	protected Material mat;
	protected float textureOffset;
	protected float time;
	protected float particleUpdateTime;
	protected Transform endPointEffect;
	
	private int frame;
	public LineRenderer GetLine () {
		return line;
	}

	protected void Start () {
		myTransform = transform;
		line = GetComponent<LineRenderer>();
		mat = line.material;
		textureOffset = Random.value;
		if (endPointEffectPrefab) {
			endPointEffect = Instantiate(endPointEffectPrefab, myTransform.position, Quaternion.identity) as Transform;
		}
		for (int i = 0; i < emitters.Length; i++) {
			if (emitAutocolor[i])
				emitters[i].renderer.material.SetColor("_TintColor", renderer.material.GetColor("_TintColor"));
		}
		SetVertexes();
		// Integer Range excludes its top, so this is 0 or 1, offsetting which frames rebuild.
		frame = Random.Range(0, 2);
		if (duration > 0f)
			Invoke("Cleanup", duration);
	}
	protected void Cleanup () {
		FadeOut();
	}
	public void FadeOut() {
		StartCoroutine(FadeOutHelper());
	}
	/// <summary>
	/// Disabling ends the beam: the effect is concluded, the object destroyed, and the end point
	/// too when controlled.
	/// </summary>
	protected void OnDisable () {
		if (endPointEffect)
			endPointEffect.gameObject.BroadcastMessage("Conclude");
		Destroy(gameObject);
		if (controlsEndPoint && endPoint)
			Destroy(endPoint.gameObject);
	}
	IEnumerator FadeOutHelper () {
		float length = 0.3f;
		float timer = 0;
		if (endPoint == null) {
			Destroy(gameObject);
			yield break;
		}
		Vector3 startPosition = endPoint.position;
		emitOn = false;
		foreach (ParticleEmitter e in emitters) {
			ParticleAnimator particleAnimator = e.GetComponent<ParticleAnimator>();
			// Unparented and set to autodestruct so their live particles outlast the beam.
			e.transform.parent = null;
			particleAnimator.autodestruct = true;
			e.emit = false;
		}
		while (timer < length) {
			// Moves the end point from where it was toward this object, at fraction timer/length,
			// over 0.3 s.
			if (controlsEndPoint)
				endPoint.position = Vector3x.Sinerp(startPosition, myTransform.position, timer / length);
			timer += Time.deltaTime;
			yield return 0;
		}
		if (endPointEffect)
			endPointEffect.gameObject.BroadcastMessage("Conclude");
		Destroy(gameObject);
		if (controlsEndPoint)
			Destroy(endPoint.gameObject);
		yield break;
	}
	protected void Update () {
		time += Time.deltaTime;
		particleUpdateTime += Time.deltaTime;
		
		frame++;
		// Vertices are rebuilt on every second frame.
		if (frame > 1) {
			SetVertexes();
			frame = 0;
		}
	}
	
	protected static float Blend(float x) {
		// Zero at 0 and 1, peaking at 1 for 0.5; e.g. 0.25 gives 0.75.
		return 4*(x - x * x);
	}

	protected void SetVertexes () {
		if (!endPoint) {
			Destroy(gameObject); return;
		}
		Vector3 start = myTransform.position;
		Vector3 end = endPoint.position;
		if (endPointEffect) {
			endPointEffect.position = end;
		}
		Vector3 diff = (end-start);
		float dist = diff.magnitude;
		if (dist == 0)return;
		// Always at least two vertices: dist 10 with minSubdivision 1 gives floor(8)+2 = 10, and
		// dist 1.5 gives 2.
		int subdivisions = (int)(Mathf.Floor (Mathf.Max (0, (dist / minSubdivision)-2)))+2;
		mat.mainTextureScale = new Vector2(diff.magnitude/textureScale,1);
		textureOffset += Time.deltaTime * textureScrollSpeed;
		while(textureOffset>10) textureOffset -= 10;
		Vector3 perlinTime = time * noiseSpeed * new Vector3(0.1365f, 1.21688f, 2.5564f);
		mat.mainTextureOffset = new Vector2(textureOffset,0);
		line.SetVertexCount(subdivisions);
		
		// Maps +z onto the beam direction, so perturb's x and y are sideways and its z runs along
		// the beam.
		Quaternion baseRotation = Quaternion.FromToRotation(Vector3.forward, diff/dist);
		
		Vector3 lastHopCoordinate = start;
		
		bool emitCycle = false;
		if (particleUpdateTime > 0.02f) {
			particleUpdateTime = 0;
			emitCycle = true;
		}
		
		//Generate vectors to emit
		List<Vector3>[] toEmit = new List<Vector3>[emitAmounts.Length];
		for (int i = 0; i < emitAmounts.Length; i++) {
			toEmit[i] = new List<Vector3>();
		}
		
		for (int i = 0; i < subdivisions; i++) {
			// Steps run from 0 to 1, e.g. 3 vertices give 0, 1/2 and 1, so the first and last
			// vertices sit on the end points.
			float step = i/(subdivisions-1f);
			Vector3 toGetCoordsFrom = start + (baseRotation * (Vector3.forward * step * dist)) * noiseScale;
			Vector3 perturb = new Vector3(Perlin.Noise(perlinTime.x+toGetCoordsFrom.x, perlinTime.x+toGetCoordsFrom.y, perlinTime.x+toGetCoordsFrom.z),
				Perlin.Noise(perlinTime.y+toGetCoordsFrom.x, perlinTime.y+toGetCoordsFrom.y, perlinTime.y+toGetCoordsFrom.z), 
				Perlin.Noise(perlinTime.z+toGetCoordsFrom.x, perlinTime.z+toGetCoordsFrom.y, perlinTime.z+toGetCoordsFrom.z))
				* amount * Blend(step);
			// z becomes the distance along the beam, so noise only bends it sideways.
			perturb.z = step*dist;
			Vector3 toSetAt = start + baseRotation * perturb;
			if (emitCycle && emitOn) {
				for (int j = 0; j < emitAmounts.Length; j++) {
					if (Random.value <= emitAmounts[j]) {
						// Random point on the segment from the previous vertex; for the first
						// vertex both ends are start.
						toEmit[j].Add (Vector3.Lerp(lastHopCoordinate, toSetAt, Random.value));
					}
				}
			}
			line.SetPosition(i, toSetAt);
			lastHopCoordinate = toSetAt;
		}
		
		//Emit new particles
		if (emitCycle && emitOn) {
			for (int i = 0; i < emitAmounts.Length; i++) {
				int emits = toEmit[i].Count;
				emitters[i].Emit(emits);
				Particle[] toSet = emitters[i].particles;
				int index = 0;
				// New particles are taken as the last emits entries. The array is then assigned
				// back so their positions apply.
				for (int j = toSet.Length - emits; j < toSet.Length; j++) {
					toSet[j].position = toEmit[i][index];
					index++;
				}
				emitters[i].particles = toSet;
			}
		}
	}
}
