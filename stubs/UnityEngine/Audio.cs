// Stand-in for UnityEngine's AudioSource and AudioClip (nothing is heard; a source plays from Play until Stop).
namespace UnityEngine
{
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool m_Playing;

		public bool isPlaying { get { return m_Playing && clip != null && isActiveAndEnabled; } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}
