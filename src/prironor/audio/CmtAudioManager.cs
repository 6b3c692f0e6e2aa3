/*
 * Plays sound clips through two pools of AudioSources: positioned sound effects, and non-spatial
 * 2D sounds such as music. A static singleton backs the static Play, Stop and volume methods,
 * which forward to the instance's I-prefixed methods. That singleton is registered by Init during
 * Awake, or found or created on demand by Instance. Play calls take the first source not currently
 * playing and return its index, which the caller later passes to Stop or IsPlaying; -1 means
 * nothing started. A source's volume is the master volume times a pool or per-call volume, zeroed
 * while muted, and the volume setters rewrite it on every source in their pool.
 */
using UnityEngine;

using prironor.audio;

namespace prironor.audio {
	public class CmtAudioManager : MonoBehaviour {
		[SerializeField]
		protected AudioSource[] m_audioSource;	//array of audio sources
		[SerializeField]
		protected AudioSource[] m_audioSource2D;	//array of audio sources
		[SerializeField]
		protected bool[] m_freeSource2D;	//flags of usable 2d audio sources

		[SerializeField]
		protected float m_volume = 1f;	//Volume of BGM & SFX
		
		[SerializeField]
		protected float m_2dVolume = 1f;	//Volume of 2d BGM
		[SerializeField]
		protected float m_sfxVolume = 1f;	//Volume of SFX

		[SerializeField]
		protected float m_sfxMaxDist = float.PositiveInfinity;	//Max audible distance of SFX

		[SerializeField]
		protected bool m_bMute;	//mute flag

		[SerializeField]
		protected Camera m_cameraListener;	//For audio listener.

		/// <summary>
		/// Lets Init run its setup once even if it is called again after Awake.
		/// </summary>
		protected bool m_initialized = false;

		/// <summary>
		/// Shared by all static methods; SetMute, the volume setters and GetAudioSource2D read it
		/// directly rather than through Instance, so they need an instance to exist already.
		/// </summary>
		protected static CmtAudioManager m_instance;	//singleton instance

		public void Awake()
		{
			Init();
		}

		public void Init()
		{
			if(m_initialized) return;

			// A duplicate still builds its own pools but neither becomes the singleton nor gets
			// SetVolume applied.
			if(m_instance != null) {
				Debug.LogWarning("Duplicate CmtAudioManager Instance");
			} 
			else {
				m_instance = this;
			}
			// Camera.main can be null, in which case IPlay skips the distance check.
			if(m_cameraListener == null) {
				m_cameraListener = Camera.main;
			}

			// Only a null array gets a default single child source; a non-null array is kept as
			// given.
			if (m_audioSource == null) {
				m_audioSource = new AudioSource[1];
				m_audioSource[0] = new GameObject("AudioSource", typeof(AudioSource)).GetComponent<AudioSource>();
				m_audioSource[0].transform.parent = transform;
				m_audioSource[0].transform.localPosition = Vector3.zero;
			}

			if (m_audioSource2D == null) {
				m_audioSource2D = new AudioSource[1];
				m_audioSource2D[0] = new GameObject("AudioSource", typeof(AudioSource)).GetComponent<AudioSource>();
				m_audioSource2D[0].transform.parent = transform;
				m_audioSource2D[0].transform.localPosition = Vector3.zero;
				// Free flags are created only together with the default 2D pool, so a 2D pool
				// supplied in the inspector needs its own flag array.
				m_freeSource2D = new bool[] { true };
			}

			// SetVolume is static and works on m_instance, so it must run after the registration
			// above, and only for the registered instance.
			if(m_instance == this) SetVolume(m_volume);

			m_initialized = true;
		}

		public void OnDestroy()
		{
			// Clearing it lets the next Instance call find or create a replacement.
			if(m_instance == this) m_instance = null;
		}

		/// <summary>
		/// Example: with m_volume 0.8, m_sfxVolume 0.5 and not muted, the chosen source plays at
		/// 0.4.
		/// </summary>
		public int IPlay(AudioClip clip, Vector3 pos) {
			if(m_cameraListener) {
				float dist = Vector3.Distance(pos, m_cameraListener.transform.position);
				if(dist > m_sfxMaxDist) {
					return -1;
				}
			}

			for (var i = 0; i < m_audioSource.Length; i++)
			{
				AudioSource audio = m_audioSource[i];
				// Busy sources are skipped, never interrupted.
				if (audio.isPlaying)
				{
					continue;
				}
				audio.clip = clip;
				audio.transform.position = pos;
				audio.volume = m_volume * m_sfxVolume * (m_bMute ? 0 : 1 );
				audio.Play();
				return i;
			}
			return -1;
		}

		public void IStop(int id) {
			// Out-of-range ids, including the -1 from a failed play, are ignored.
			if(id >= m_audioSource.Length || id < 0) return;
			m_audioSource[id].Stop();
		}

		public int IPlay2D(AudioClip clip, bool loop) {
			return IPlay2D(clip, m_2dVolume, loop);
		}

		/// <summary>
		/// Picks a slot that is idle and flagged free; the given volume replaces m_2dVolume for
		/// this play only.
		/// </summary>
		public int IPlay2D(AudioClip clip, float volume, bool loop) {
			for (var i = 0; i < m_audioSource2D.Length; i++)
			{
				if( m_freeSource2D.Length <= i ) {
					break;
				}
				if (m_audioSource2D[i].isPlaying || !m_freeSource2D[i])
				{
					continue;
				}
				m_audioSource2D[i].clip = clip;
				m_audioSource2D[i].loop = loop;
				m_audioSource2D[i].volume = m_volume * volume * (m_bMute ? 0 : 1 );
				m_audioSource2D[i].Play();
				return i;
			}
			return -1;
		}
		
		public void IPlay2D(AudioClip clip, int channel, bool loop) {
			IPlay2D (clip, m_2dVolume, channel, loop);
		}

		/// <summary>
		/// Plays on a fixed slot whether or not it is busy or flagged not free, replacing its clip;
		/// channel must be a valid index.
		/// </summary>
		public void IPlay2D(AudioClip clip, float volume, int channel, bool loop) {
			if(m_audioSource2D[channel] != null) {
				m_audioSource2D[channel].clip = clip;
				m_audioSource2D[channel].loop = loop;
				m_audioSource2D[channel].volume = m_volume * volume * (m_bMute ? 0 : 1 );
				m_audioSource2D[channel].Play();
			}
		}

		/// <summary>
		/// Returns -1 after stopping, so a caller can overwrite its stored handle with the result;
		/// an out-of-range id or a slot without a clip comes back unchanged, e.g. Stop2D(5) with
		/// two sources returns 5.
		/// </summary>
		public int IStop2D(int id) {
			if(id >= m_audioSource2D.Length || id < 0) return id;
			if(m_audioSource2D[id].clip == null) return id;
			
			m_audioSource2D[id].Stop();
			
			return -1;
		}

		/// <summary>
		/// Checks the 2D pool only; ids from Play refer to the other pool.
		/// </summary>
		public bool IIsPlaying(int id) {
			if(id >= m_audioSource2D.Length || id < 0) return false;
			if(m_audioSource2D[id].clip == null) return false;

			return m_audioSource2D[id].isPlaying;
		}

		public static CmtAudioManager Instance() {
			if (m_instance != null)
			{
				return m_instance;
			}
			// AddComponent runs Awake and thus Init on the new object, which registers it before
			// this assignment repeats it.
			m_instance = GameObject.FindObjectOfType<CmtAudioManager>();
			if (m_instance == null)
			{
				Debug.Log("CmtAudioManager instance does not exist");
				m_instance = new GameObject("CmtAudioManager Instance").AddComponent<CmtAudioManager>();
			}
			
			return m_instance;
		}

        /// <summary>
        /// Loops at m_2dVolume on the first free 2D slot.
        /// </summary>
        public static int PlayBGM(AudioClip clip)
        {
			return Instance().IPlay2D(clip, true);
        }

        public static int Play2D(AudioClip clip, bool loop = false)
        {
            return Instance().IPlay2D(clip, loop);
		}

		public static int Play2D(AudioClip clip, float volume, bool loop = false) {
            return Instance().IPlay2D(clip, volume, loop);
		}

		
		public static void Play2D(AudioClip clip, int channel, bool loop = false)
        {
            Instance().IPlay2D(clip, channel, loop);
		}

		public static void Play2D(AudioClip clip, float volume, int channel, bool loop = false) {
            Instance().IPlay2D(clip, volume, channel, loop);
		}
		
		public static int Stop2D(int id) {
			return Instance().IStop2D(id);
		}

		public static bool IsPlaying(int id) {
			return Instance().IIsPlaying(id);
		}

		public static int Play(AudioClip clip, Vector3 pos) {
			return Instance().IPlay(clip,pos);
		}

		public static void Stop(int id) {
			Instance().IStop(id);
		}

		/// <summary>
		/// Multiplying by zero keeps the stored volumes, so unmuting restores them; 2D sources get
		/// m_2dVolume back, dropping any per-call volume.
		/// </summary>
		public static void SetMute(bool mute) {

			m_instance.m_bMute = mute;
			
			for( int i = 0 ; i < m_instance.m_audioSource.Length ; i++ ) {
				AudioSource audio = m_instance.m_audioSource[i];
				audio.volume = m_instance.m_volume * m_instance.m_sfxVolume * (mute ? 0 : 1 );
			}
			
			foreach( AudioSource audio in m_instance.m_audioSource2D ) {
				audio.volume = m_instance.m_volume * m_instance.m_2dVolume * (mute ? 0 : 1 );
			}
		}

		public static void SetSFXVolume(float vol) {
			m_instance.m_sfxVolume = vol;
			
			foreach( AudioSource audio in m_instance.m_audioSource ) {
				audio.volume = m_instance.m_volume * m_instance.m_sfxVolume * (m_instance.m_bMute ? 0 : 1 );
			}
		}

		public static void Set2DVolume(float vol) {
			m_instance.m_2dVolume = vol;
			
			foreach( AudioSource audio in m_instance.m_audioSource2D ) {
				audio.volume = m_instance.m_volume * m_instance.m_2dVolume * (m_instance.m_bMute ? 0 : 1 );
			}
		}
		
		/// <summary>
		/// Reapplies both pool setters so every source picks up the new master, e.g. vol 0.5 with
		/// m_2dVolume 0.8 gives 2D sources 0.4.
		/// </summary>
		public static void SetVolume(float vol) {
			m_instance.m_volume = vol;

			Set2DVolume(m_instance.m_2dVolume);
			SetSFXVolume(m_instance.m_sfxVolume);
		}
		
		public static AudioSource GetAudioSource2D(int idx) {
			// No bounds check here; idx must be a valid index.
			return m_instance.m_audioSource2D[idx];
		}

		protected void CreateAudioSource() {

		}
	}

}
