// Stand-in for Unity's audio types (Unity can't run here). Nothing is heard: an AudioSource is playing
// from Play() until its clip's length has passed in real time (a blank placeholder clip: 0 s).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float length = 0f; // every clip here is a blank placeholder
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		float playedAt;
		bool played;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public float spread;

		public bool isPlaying
		{
			get { return played && clip != null && (loop || Time.realtimeSinceStartup - playedAt < clip.length); }
		}

		public void Play()
		{
			played = true;
			playedAt = Time.realtimeSinceStartup;
		}
	}
}
