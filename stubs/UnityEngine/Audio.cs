// Stand-in for the Unity engine (AudioSource, AudioClip, AudioListener): sources keep their clip, volume and playing state; no sound is made.
namespace UnityEngine
{
	// A sound asset; a stand-in can make one with a name and a length.
	public sealed class AudioClip : Object
	{
		float clipLength;

		public AudioClip(string name, float length) { this.name = name; clipLength = length; }

		public float length { get { return clipLength; } }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip currentClip;
		float currentVolume = 1f;
		float currentPitch = 1f;
		bool isLooping;
		bool playing;
		float playStart;

		public AudioClip clip { get { return currentClip; } set { currentClip = value; } }
		public float volume { get { return currentVolume; } set { currentVolume = Mathf.Clamp01(value); } }
		public float pitch { get { return currentPitch; } set { currentPitch = value; } }
		public bool loop { get { return isLooping; } set { isLooping = value; } }

		// A clip that is not looped stops when its length has passed.
		public bool isPlaying
		{
			get
			{
				if (!playing || currentClip == null)
					return false;
				if (!isLooping && (Time.time - playStart) * Mathf.Abs(currentPitch) >= currentClip.length)
					playing = false;
				return playing;
			}
		}

		// Does nothing on a disabled or inactive source, as Unity.
		public void Play()
		{
			if (!isActiveAndEnabled || currentClip == null)
				return;
			playing = true;
			playStart = Time.time;
		}

		public void Stop() { playing = false; }

		// A temporary object "One shot audio" plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}

// A script names this namespace; nothing in it is used.
namespace UnityEngine.Audio
{
	internal static class NamespacePlaceholder
	{
	}
}
