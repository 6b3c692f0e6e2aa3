/*
 * Plays keyframed sprite animation from a binary data asset onto child GameObjects, one per
 * animated sprite. Init deserializes the data and caches each sprite's transform, renderer, UI
 * element and sprite animator in arrays indexed like the data's sprites. Update turns elapsed time
 * into a fractional frame position, handles looping and the end and reverse wraparound, and passes
 * the position to UpdateSprites. UpdateSprites picks or tweens each sprite's frame data and hands
 * it to UpdateSprite. UpdateSprite writes only the properties that differ from the last frame it
 * wrote to that sprite.
 */
using UnityEngine;

using prironor.ui;

namespace prironor.ae
{
    public class CmtAEController : MonoBehaviour
    {
        #region member var

		[SerializeField]
        protected TextAsset		            m_aeData;

        [SerializeField]
        protected GameObject[]              m_sprite;

        /// <summary>
        /// Added to a root sprite's position after any origin shift; its y is subtracted before the
        /// y flip, so a positive y moves the sprite up in Unity.
        /// </summary>
        [SerializeField]
		protected Vector2					m_vecOffset;

		[SerializeField]
		protected bool						m_bUseAEOrigin;

		/// <summary>
		/// Data frames per second of elapsed time; IgnoreTime divides it by m_targetFrameRate to
		/// get frames per update.
		/// </summary>
		[SerializeField]
        protected float						m_frameRate = 30.0f;

        /// <summary>
        /// The sign picks the direction: Play() forces it positive and ReversePlay negative. At
        /// zero the position never moves, so Update never ends playback.
        /// </summary>
        [SerializeField]
        protected float						m_timeScale = 1.0f;

		[SerializeField]
		protected bool						m_bAutoPlay;

		[SerializeField]
		protected bool						m_bLoop;
		[SerializeField]
		protected bool						m_bReversePlayback;
        [SerializeField]
        protected bool                      m_bHideOnEnd;

		[SerializeField]
		protected bool						m_bLockScale;
		[SerializeField]
		protected bool						m_bLockPosition;
        [SerializeField]
        protected bool						m_bLockAngle;
        [SerializeField]
        protected bool						m_bLockSprite;
		[SerializeField]
		protected bool						m_bLockColor;
		/// <summary>
		/// Keeps both SetVisible and each frame's enabled flag from changing the sprites' active
		/// state, though not this object's.
		/// </summary>
		[SerializeField]
		protected bool						m_bLockEnabled;

        [SerializeField]
        protected bool						m_bAnimateAlphaOnly;
		[SerializeField]
		protected bool						m_bIgnoreZPos = true;
        [SerializeField]
        protected bool						m_bTween;
		[SerializeField]
		protected bool						m_ignoreTime;
		[SerializeField]
		protected int						m_frameStart;
		/// <summary>
		/// Loop end frame; zero or less leaves the end at the last frame. Only forward playback
		/// checks it.
		/// </summary>
		[SerializeField]
		protected int			 			m_frameEnd;

        protected Transform[]				m_spriteTransform;
		protected CmtUISpriteAnimator[]		m_uiSpriteAnimator;
		protected SpriteRenderer[]			m_spriteRenderer;
		protected CmtUIElementBase[]        m_uiElement;

		// animation data from file
		protected AEData 					m_AEData;

		/// <summary>
		/// Last frame data written to each sprite, which UpdateSprite compares against to skip
		/// unchanged writes.
		/// </summary>
		protected AEFrameData[] 			m_AEFrameDataPrev;
		protected AEFrameData 				m_AEFrameDataTweened;
		
		protected byte[]					dataBytes;

        /// <summary>
        /// Only the IgnoreTime step uses it; Init sets it from vSync or from the application's
        /// target rate.
        /// </summary>
        protected float						m_targetFrameRate;

        protected float						m_timePlaybackStart;

        protected float						m_playbackPos;
        protected float						m_playbackStart;

        /// <summary>
        /// Sum of deltaTime over the unpaused playing updates since the last Play; the time-based
        /// position derives from it.
        /// </summary>
        protected float						m_timeElapsed;

        protected bool						m_bPlaying;
        protected bool						m_bVisible = true;
        protected bool						m_bPaused;

        protected bool						m_bInitialized;
		#endregion


		#region property
		public bool AutoPlay
		{
			get { return m_bAutoPlay; }
			set { m_bAutoPlay = value; }	
		}
		
		public bool Loop
		{
			get { return m_bLoop;				}
            set { m_bLoop = value; }
		}
		
		public bool UseAECoordinates
		{
			get { return m_bUseAEOrigin;      }
			set { m_bUseAEOrigin = value;     }
		}

        public bool HideOnEnd
        {
            get { return m_bHideOnEnd; }
            set { m_bHideOnEnd = value; }
        }
		public bool ReversePlayback 
		{ 
			get { return m_bReversePlayback;  } 
			set { m_bReversePlayback = value; }
		}

		public bool LockScale
		{
			get { return m_bLockScale; }
			set { m_bLockScale = value; }
		}

		public bool LockPosition
		{
			get { return m_bLockPosition; }
			set { m_bLockPosition = value; }
		}

		public bool LockAngle
		{
			get { return m_bLockAngle; }
			set { m_bLockAngle = value; }
		}


		public bool LockSprite
		{
			get { return m_bLockSprite; }
			set { m_bLockSprite = value; }
		}
		
		public bool LockColor
		{
			get { return m_bLockColor; }
			set { m_bLockColor = value; }
		}
		
		public bool LockEnabled
		{
			get { return m_bLockEnabled; }
			set { m_bLockEnabled = value; }
		}
        public bool AnimateAlphaOnly
        {
            get { return m_bAnimateAlphaOnly; }
            set { m_bAnimateAlphaOnly = value; }
        }

		public bool IgnoreZPos
		{
			get { return m_bIgnoreZPos; }
			set { m_bIgnoreZPos = value;}
		}
		public bool Tween 
		{ 
			get { return m_bTween; } 
			set { m_bTween = value; }
		}

        public float FrameRate
        {
            get { return m_frameRate; }
            set { m_frameRate = value;}
        }

        public float PlaybackPos { get { return m_playbackPos; } }

        public float PlaybackTime {  get { return m_timeElapsed;    } }

		public bool Visible
		{
			get { return m_bVisible; }
		}
		public int FrameStart
		{
			get { return m_frameStart; }
		}


		public bool IgnoreTime
		{
			get { return m_ignoreTime;    }
			set { m_ignoreTime = value;   }
		}


		#endregion

        #region Unity message
		public void Awake()
		{
			Init();
		}

		public void Init()
		{
			if( m_bInitialized )
				return;

			if( m_aeData == null )
			{
				if( Application.isPlaying )
				Debug.LogWarning("No AE Data : " + gameObject.name);
				// Returns without setting m_bInitialized, so a later Init or Init(TextAsset) can
				// still load data.
				return;
			}
			// deserialize data
			dataBytes = m_aeData.bytes;

			m_AEData = AEData.Deserialize(dataBytes, true);

			// initialize vars
			m_AEFrameDataPrev = new AEFrameData[ m_AEData.spriteNum ];
			m_AEFrameDataTweened = new AEFrameData();
			
			m_uiSpriteAnimator = new CmtUISpriteAnimator[ m_AEData.spriteNum ];
			m_spriteRenderer = new SpriteRenderer[ m_AEData.spriteNum ];
            m_uiElement = new CmtUIElementBase[m_AEData.spriteNum];
			m_spriteTransform = new Transform[ m_AEData.spriteNum ];

			// setup vars to spritedata
			for( int i = 0; i < m_AEData.spriteNum; ++i )
			{
				if( i >= m_sprite.Length )
				{
					Debug.LogWarning("data sprite count > sprite array " + gameObject.name );
					break;	
				}
				
				if( m_sprite[i] != null )
				{
					m_uiSpriteAnimator[i] = m_sprite[i].GetComponent< CmtUISpriteAnimator >();
					m_spriteRenderer[i] = m_sprite[i].GetComponent< SpriteRenderer >();
					m_uiElement[i] = m_sprite[i].GetComponent<CmtUIElementBase>();
					m_spriteTransform[i] = m_sprite[i].transform;

					if( m_uiSpriteAnimator[i] != null )
					{
						m_uiSpriteAnimator[i].Init();
					}
				}
			}


			// initialize prevframe data setting
			InvalidatePrevFrameData();

            // get target frameRate
            if (QualitySettings.vSyncCount == 2)
            {
                // Two vertical blanks per frame count as 30 and one as 60; otherwise a positive
                // application target is used, else 60.
                m_targetFrameRate = 30;
            }
            else if (QualitySettings.vSyncCount == 1 )
            {
                m_targetFrameRate = 60;
            }
            else if (Application.targetFrameRate > 0)
            {
                m_targetFrameRate = Application.targetFrameRate;
            }
            else
            {
                m_targetFrameRate = 60;
            }

            m_bInitialized = true;
		}

        /// <summary>
        /// Once Init has succeeded, the new asset is only stored and the loaded data isn't
        /// replaced.
        /// </summary>
        public void Init(TextAsset aeDataAsset)
        {
            m_aeData = aeDataAsset;
            Init();
        }
		
		public void Start()
		{
			if( m_bAutoPlay )
				Play();
		}

        /// <summary>
        /// OnEnable runs before Start, so with AutoPlay the first enable plays twice, and Start
        /// restarts from the start frame. Reactivating the object after SetVisible(false) plays it
        /// again.
        /// </summary>
        private void OnEnable()
        {
            // ideally should come from parent canvas
            if (AutoPlay == true)
            {
                Play();
            }
        }

		/// <summary>
		/// Stops first so Update won't move the sprites, then draws frame 0 without resetting the
		/// previous-frame record, so only properties that differ from the last frame drawn are
		/// written.
		/// </summary>
		public void Reset()
		{
			if( IsPlaying() == true )
				Stop();

            UpdateSprites(0);
		}


        // Main loop
        // Magic is in there
        public void Update()
        {

			// Since the time-based position comes from m_timeElapsed rather than the clock,
			// resuming after a pause continues from where the pause began.
			if( m_bPlaying && m_bPaused == false )
			{
                // Playback position loop back
                bool bReset = false;

                m_timeElapsed += Time.deltaTime;
				if( IgnoreTime == true )
				{
					// Fixed step per update: 30 data fps, a 60 target and scale 1 move the
					// position 0.5 frames each update, however long the update took.
					m_playbackPos += ((m_frameRate) / m_targetFrameRate ) * m_timeScale;
				} else 
				{
                    // From start 0, 0.5 s elapsed at 30 fps and scale 1 gives frame 15; changing
                    // m_timeScale mid-play rescales all of the elapsed time.
                    m_playbackPos = m_playbackStart + (m_timeElapsed * m_timeScale * m_frameRate);
				}
                float restartPos = 0;
                if (m_AEData.frameNum > 1)
                {
                    restartPos = m_playbackPos % (m_AEData.frameNum-1);
                }

                // With 31 frames and position -0.4, float % keeps the sign and gives -0.4, so the
                // restart is 29.6.
                if ( m_playbackPos <= 0 && m_timeScale < 0 )
                {
                    // A reverse loop restarts at the last frame, less its overshoot past frame 0.
                    restartPos += m_AEData.frameNum - 1;
                    m_playbackPos = 0;
                    bReset = true;
                }
                else
                if ( m_timeScale > 0 )
                {
                    // With 31 frames, position 30.5 draws frame 30 and restarts at 30.5 % 30 =
                    // 0.5, counted from frame 0 rather than m_frameStart.
                    if (m_playbackPos >= ( m_AEData.frameNum-1 ))
                    {
                        m_playbackPos = (m_AEData.frameNum -1 );
                        bReset = true;
                    }
					else
					if( m_frameEnd > 0 && m_playbackPos >= m_frameEnd )
					{
						// A loop over given frames restarts at the start frame plus the overshoot.
						restartPos = m_frameStart + m_playbackPos - m_frameEnd;
						// With start 10, end 20 and position 20.3, frame 20 is drawn and playback
						// restarts at 10.3.
						m_playbackPos = m_frameEnd;
						bReset = true;
					}

                }

                // update sprites
                UpdateSprites(m_playbackPos);

                // The end frame has already been drawn above. A loop's Play then redraws at the
                // restart position in the same update, while a clip that doesn't loop stops on the
                // end frame.
                if (bReset)
                {
                    if (m_bLoop)
                    {
                        Play(m_bLoop, restartPos, m_timeScale );
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
		}
        #endregion
			
        #region public function
			
		/// <summary>
		/// Resizes the data sprite count, the sprite array and the cached component and frame
		/// arrays; sprites past the data's own get no frames.
		/// </summary>
		public void InitSpriteArray( int num )
		{
			m_AEData.spriteNum = num;
			// m_sprite becomes all null, while the kept cached components stay until SetSprite
			// overwrites them; Init must already have loaded data.
			m_sprite = new GameObject[ num ];
			System.Array.Resize( ref m_AEFrameDataPrev, num );
			System.Array.Resize( ref m_uiSpriteAnimator, num );
			System.Array.Resize( ref m_spriteRenderer, num );
			System.Array.Resize( ref m_uiElement, num );
			System.Array.Resize( ref m_spriteTransform, num );
		}

		
		/// <summary>
		/// idx must lie within the arrays. Passing null clears only the m_sprite slot, and the
		/// cached components remain.
		/// </summary>
		public void SetSprite( int idx, GameObject sprite )
		{
			m_sprite[ idx ] = sprite;
			if( sprite != null )
			{
				m_uiSpriteAnimator[ idx ] = sprite.GetComponent< CmtUISpriteAnimator >();
				m_spriteRenderer[ idx ] = sprite.GetComponent< SpriteRenderer >();
				m_uiElement[idx] = m_sprite[idx].GetComponent<CmtUIElementBase>();
				m_spriteTransform[ idx ] = m_sprite[ idx ].transform;
			}
		}

        /// <summary>
        /// Always plays forward: from m_frameStart, or from 0 when that is zero or less, at the
        /// magnitude of the current time scale.
        /// </summary>
        public void Play( )
        {
			int start = 0;
			if( m_frameStart > 0 )
			{
				start = m_frameStart;
			}

			Play( m_bLoop, start, Mathf.Abs(m_timeScale));
        }

        /// <summary>
        /// Starts at the last frame, or at 0 when there are no frames, with a negative scale so
        /// Update runs the reverse wraparound.
        /// </summary>
        public void ReversePlay()
        {
            int start = (m_AEData.frameNum - 1);
            if (start < 0)
            {
                start = 0;
            }
            ReversePlayback = true;
            Play(m_bLoop, start, -Mathf.Abs(m_timeScale));
        }


        // play animation with options
        public void Play( bool loop, float startPos, float timeScale)
        {
        	Init();
			
            m_bPlaying = true;
            m_bPaused = false;
			SetVisible(true);
            m_timeScale = timeScale;
            m_bLoop = loop;
            m_playbackStart = startPos;
            m_playbackPos = m_playbackStart;

			m_timePlaybackStart = Time.time;
		    m_timeElapsed = 0;
			
			InvalidatePrevFrameData();

			// Draws the start position at once, before the next Update runs.
			UpdateSprites( m_playbackPos );
        }

        /// <summary>
        /// Leaves the last drawn frame in place; with HideOnEnd it also deactivates this object
        /// and, unless LockEnabled is set, its sprites.
        /// </summary>
        public void Stop()
        {
			// ignore update
			m_bPlaying = false;

            if( m_bHideOnEnd == true )
            SetVisible(false);

        }

		public void Pause( bool pause )
		{
			m_bPaused = pause;
		}

		public bool IsPlaying()
		{
			return m_bPlaying;
		}
		
		/// <summary>
		/// Time-based playback rescales all of the elapsed time: at start 0, with 1 s elapsed at 30
		/// fps, changing the scale from 1 to 0.5 moves the position from 30 to 15.
		/// </summary>
		public void SetTimeScale( float timeScale )
		{
			m_timeScale = timeScale;
		}
		
		/// <summary>
		/// Maps 0..1 onto the first..last frame, so 0.5 with 31 frames draws frame 15; a playing
		/// clip overwrites it on the next Update.
		/// </summary>
		public void SetTime( float time )
		{
			time = Mathf.Clamp( time, 0, 1);
            UpdateSprites( ( m_AEData.frameNum -1 ) * time);

		}

		public void SetFrame( int frame )
		{
            InvalidatePrevFrameData();

			UpdateSprites(frame);
		}

        /// <summary>
        /// Deactivating this object also stops its Update; reactivating it runs OnEnable, which
        /// replays when AutoPlay is set.
        /// </summary>
        public void SetVisible(bool visible)
        {
			m_bVisible = visible;

			for( int i = 0; i < m_AEData.spriteNum && i < m_sprite.Length; ++i )
			{
				if( m_sprite[ i ] != null )
				if( m_bLockEnabled == false )
				{
					m_sprite[ i ].gameObject.SetActive( visible );

				}
				
			}
            gameObject.SetActive(visible);
        }

		public void SetFrameStartEnd( int start, int end )
		{
			m_frameStart = start;
			m_frameEnd = end;
		}

		#region color
        public void SetSpriteColor(Color color)
        {
            for (int i = 0; i < m_AEData.spriteNum; ++i)
            {
                if (m_spriteRenderer[i] != null)
                {
                    m_spriteRenderer[i].color = color;
                }
                if (m_uiElement[i] != null)
                {
                    m_uiElement[i].Color = color;
                }
            }
        }
        public void SetSpriteColor(int idx, Color color)
        {
            // Only the upper bound is checked, so idx must not be negative.
            if (m_AEData.spriteNum > 0 && idx < m_AEData.spriteNum)
            {
                if ( m_spriteRenderer[ idx ] != null )
	            {
	                m_spriteRenderer[ idx ].color = color;
	            }
                if (m_uiElement[idx] != null)
	            {
	                m_uiElement[ idx ].Color = color;
	            }
                
            }
        }

        /// <summary>
        /// Keeps each target's current RGB and replaces only its alpha.
        /// </summary>
        public void SetSpriteAlpha(int idx, float alpha)
        {
			if( m_AEData.spriteNum > 0 && idx < m_AEData.spriteNum )
			{
				if( m_spriteRenderer[ idx ] != null )
				{
					Color color = m_spriteRenderer[ idx ].color;
					color.a = alpha;
					
					m_spriteRenderer[ idx ].color = color;
				}
                if ( m_uiElement[ idx ] != null )
				{			
					Color color = m_uiElement[ idx ].Color;
					color.a = alpha;

                    m_uiElement[idx].Color = color;
				}
			}
        }
		#endregion
		#region get
        public GameObject GetSprite(int idx)
        {
            return m_sprite[idx];
        }

		public GameObject[] GetSpriteArray()
		{
			return m_sprite;
		}
		public AESpriteData GetAESpriteData( int idx )
		{
			return m_AEData.spriteData[ idx ];
		}
		#endregion
		
		/// <summary>
		/// Sets the frame index of each cached previous frame to -1. UpdateSprite writes every
		/// property of a sprite whose previous entry reports IsValid false.
		/// </summary>
		public void InvalidatePrevFrameData()
		{
			// initialize prevframe data setting
			for( int i = 0; i < m_AEData.spriteNum; ++i )
			{
				m_AEFrameDataPrev[i].frameIdx = -1;
			}
		
		}

		protected void UpdateSprites( float playbackPos )
		{
			if( m_bInitialized == false )
			{
				Init();
			}
					
		    // Position 12.25 gives frames 12 and 13 at 25%. Both are clamped into range, so past
		    // the end the last frame tweens with itself.
		    int playback1 = Mathf.FloorToInt(playbackPos);
		    int playback2 = Mathf.CeilToInt(playbackPos);

		    playback1 = Mathf.Clamp(playback1, 0, m_AEData.frameNum - 1 );
		    playback2 = Mathf.Clamp(playback2, 0, m_AEData.frameNum -1  );
				
		    float percent = playbackPos - playback1 ;
			
			for( int i = 0; i < m_AEData.spriteNum && i < m_sprite.Length && i < m_AEData.spriteDataSimple.Length; ++i )
			{
				if( m_bTween )
				{
                    AEFrameData.Tween(	m_AEData.spriteDataSimple[i].frameData[playback1], 
										m_AEData.spriteDataSimple[i].frameData[playback2], 
										percent, 
										ref m_AEFrameDataTweened);

				    UpdateSprite( i , m_AEFrameDataTweened );
				} else
				{
					// Playback without tweening shows the floored frame, so 12.9 draws frame 12.
					UpdateSprite( i , m_AEData.spriteDataSimple[i].frameData[playback1] );
                }
			}
			
		}

		/// <summary>
		/// A property is written only when the previous entry is invalid or the value differs, and
		/// only if its lock is off. The record updates either way, so unlocking a property or
		/// changing m_vecOffset or UseAECoordinates shows nothing until the value changes or the
		/// record is reset.
		/// </summary>
		protected void UpdateSprite( int idx, AEFrameData data )
		{
            // An unassigned sprite returns here and leaves its previous-frame entry unchanged.
            if (m_sprite[idx] == null)
		        return;

            // update things differently
            if (m_bLockEnabled == false)
            {
                m_sprite[idx].SetActive(data.enabled);
            }

            AEFrameData prev = m_AEFrameDataPrev[idx];

			bool bChange = false;
            
			// update index
			if( prev.IsValid == false )
			{bChange = true; } else
			if( prev.index != data.index)
			{ bChange = true; }
			if( bChange )
            {
				// only when lock sprite is off
				if(m_bLockSprite == false )
				if( m_uiSpriteAnimator[ idx ] != null )
				{
                	m_uiSpriteAnimator[ idx ].SetSpriteIndex( data.index );
				}

		    }
			
			// update scale
			Transform spriteTransform = m_spriteTransform[ idx ];
		    Vector3 scale = data.scale;

			bChange = false;
			if( prev.IsValid == false )
			{ bChange = true; } else{
			   	 Vector3 diffScale = prev.scale - scale;
                if ( diffScale.sqrMagnitude != 0 )
				{ bChange = true; } 
			}
			

			if( bChange )
			{
				if( m_bLockScale == false )
				{
                    spriteTransform.localScale = new Vector3(scale.x, scale.y, spriteTransform.localScale.z);
				}
			}
			

			// update angles(by frame)
			float angleZ = data.rotation;
			bChange = false;
			if( prev.IsValid == false )
			{ bChange = true; } else
			if( prev.rotation != angleZ )
			{ bChange = true; }


			if( bChange)
			{
				if( m_bLockAngle == false )
				{
			   	     // The data rotation is negated onto z, so positive values turn the sprite
			   	     // clockwise as seen in Unity.
			   	     Vector3 v3Angle = new Vector3(0.0f, 0.0f, -angleZ );
				     spriteTransform.localEulerAngles = v3Angle;
				}
			
			}
			
			// update positions
			Vector3 v3LocalPosition = data.position;
			// this should be relative from parent so leave as is "

			bChange = false;

			if( prev.IsValid == false )
			{ bChange = true; } else{
				 Vector3 diff = prev.position - v3LocalPosition ;
                if( diff.sqrMagnitude != 0 )
				{ bChange = true; } 
			}
			

			if( bChange )
			{
				if( m_bLockPosition == false )
				{
					// change position data to fit ui position system
					int parentIdx = m_AEData.spriteDataSimple[ idx ].parent;
					// A child is placed relative to its parent's anchor from the parent's frame 0,
					// so later changes to that anchor aren't followed.
					if( parentIdx >= 0 )
					{
						// translate it according to offset of parent and this gameobject because unity presets all gameobjects to be in center 

						AEFrameData parentFrameData = m_AEData.spriteDataSimple[parentIdx].frameData[0];
						
						// bounding to uirect
						Vector3 parentPos = parentFrameData.anchor;

						v3LocalPosition -= parentPos;
					}  else
                    {
                        // not child object
                        if (m_bUseAEOrigin)
                        {
                            // Example for a root sprite: data position (100, 50), size 200 by 100
                            // with UseAECoordinates and offset (10, 5) gives (10, -5) here and
                            // (10, 5) after the y flip.
                            v3LocalPosition.x -= m_AEData.width / 2.0f;
                            v3LocalPosition.y -= m_AEData.height / 2.0f;
                        }
                        v3LocalPosition.x += m_vecOffset.x;
                        v3LocalPosition.y -= m_vecOffset.y;
                    }
					
					// don't set z position to not interfere with other perspective functions
					Vector3 localPos;
					
					// invert unity, ae ui relations
					if( m_bIgnoreZPos )
					{
						localPos = new Vector3( v3LocalPosition.x, -v3LocalPosition.y, spriteTransform.localPosition.z );
					} else
					{
						localPos = new Vector3( v3LocalPosition.x, -v3LocalPosition.y, v3LocalPosition.z );

					}

					spriteTransform.localPosition = localPos;

				}
			}

			
			bChange = false;
            if (prev.IsValid == false)
            { bChange = true; }
            else
            {
                // Colors are compared as 4-vectors, so a change in any channel, alpha included,
                // triggers a write.
                Vector4 diff = prev.color - data.color;

                if ( diff.sqrMagnitude > 0 )
                {
                    bChange = true;
                }
            }
			if( bChange && m_bLockColor == false )
			{
				if( m_bAnimateAlphaOnly )
				{
				         SetSpriteAlpha( idx, data.color.a );
				} else
				{
				         SetSpriteColor( idx, data.color );
				}
			}

            m_AEFrameDataPrev[idx] = data;
		}

		#endregion
		#region private function

        #endregion
    }
}
