/*
 * Holds a player in a spiked state. On Start it disables Fall and adds and plays a spike sound,
 * and each frame it pushes the object downward. Until cancelTime has passed since Start,
 * CancelSpike can remove the spike. After that, input is disabled and GetSpiker reports the
 * spiker.
 */
using UnityEngine;

public class Spike : MonoBehaviour {

	public GameObject spiker;
	
	private float fallGravity = 90.0f;
	private float fallStartTime;
	private float spikeTimer;
	private float cancelTime;

	private AudioSource spikeAudioSource;

	public bool playSpikeSFX = true;

	void Start () {
		// Backdating by 0.5 s means the first frame already moves 0.5 × 90 = 45 units down, and
		// the per-frame step grows with elapsed time.
		fallStartTime = Time.time - 0.5f;
		spikeTimer = Time.time;
		GetComponent<Fall>().enabled = false;

		spikeAudioSource = gameObject.AddComponent<AudioSource>();
		AudioClip c = Resources.Load("Audio/spike") as AudioClip;
		spikeAudioSource.clip = c;
		spikeAudioSource.loop = false;
		spikeAudioSource.playOnAwake = false;
		spikeAudioSource.maxDistance = 10000.0f;
		spikeAudioSource.minDistance = 0;
		spikeAudioSource.rolloffMode = AudioRolloffMode.Linear;
		spikeAudioSource.spread = 360.0f;

		Globals.lastSpikeAudio = spikeAudioSource;
		if (playSpikeSFX)
		{
			Utility.PlaySFX(spikeAudioSource, 1.0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = new Vector3(transform.position.x,
										transform.position.y - (float)(Time.time - fallStartTime) * fallGravity,
										transform.position.z);

		if (Time.time - spikeTimer >= cancelTime)
		{
			GetComponent<InputHandler>().isEnabled = false;
		}
	}

	public void CancelSpike()
	{
		if (Time.time - spikeTimer < cancelTime)
		{
			RemoveSpike();
		}
	}

	/// <summary>
	/// Re-enables normal falling, then removes this component together with the audio source it
	/// added.
	/// </summary>
	public void RemoveSpike()
	{
		GetComponent<Fall>().enabled = true;
		Destroy(this);
		Destroy(spikeAudioSource);
	}

	public GameObject GetSpiker()
	{
		GameObject spikerCopy = null;
		if(Time.time - spikeTimer > cancelTime)
		{
			spikerCopy = spiker;
		}
		return spikerCopy;
	}
}
