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

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			set { m_Loop = value; }
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public float volume
		{
			set { m_Volume = Mathf.Clamp01(value); }
		}

		/// <summary>Plays clip (on an enabled source of an active object); the clip's name goes to Host.played unless muted.</summary>
		public void Play()
		{
			if (m_Clip == null || !Host.IsActive(this)) return;
			if (!m_Mute) Host.played.Add(m_Clip.name);
		}

		public void Stop() { }
	}
}
