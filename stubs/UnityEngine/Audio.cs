// Stand-in for Unity's AudioSource and AudioClip: no sound device; clips are blank named assets and what plays is recorded in Host.played.
namespace UnityEngine
{
	/// <summary>A blank sound asset: a name and no samples.</summary>
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] float m_Volume = 1f;
		bool playing;
		int playFrame;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		/// <summary>True from Play until Stop; a clip that does not loop ends with the frame after Play's.</summary>
		public bool isPlaying
		{
			get { return playing && (m_Loop || Host.frame <= playFrame + 1); }
		}

		/// <summary>Plays clip (on an enabled source of an active object); the clip's name goes to Host.played unless muted.</summary>
		public void Play()
		{
			if (m_Clip == null || !Host.IsActive(this)) return;
			if (!m_Mute) Host.played.Add(m_Clip.name);
			playing = true;
			playFrame = Host.frame;
		}

		public void Stop() { playing = false; }

		/// <summary>Records clip in Host.played unless muted.</summary>
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && !m_Mute && Host.IsActive(this)) Host.played.Add(clip.name);
		}
	}
}
