/*
 * Holds the byte records for layered sprite animations, plus a per-state entry that drives one
 * animation controller. AEData is the root record. It reads or writes a fixed header, then one
 * record per sprite. Each sprite record in turn handles its own header and then one AEFrameData
 * per frame. All Deserialize methods share a running byte offset passed by ref, so each reader
 * resumes where the previous one stopped. CmtAEStateEntry sits outside the byte format: it applies
 * its flags to its controller when a state starts and ends.
 */
namespace prironor.ae
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using UnityEngine;


	/// <summary>
	/// Settings for one state that tell the controller what to do on entry and exit. m_aeController
	/// must be assigned before Init, OnStart or OnEnd, since each of them dereferences it.
	/// </summary>
	[Serializable]
	public class CmtAEStateEntry
	{
		#region Public Properties
		public bool PlayOnStart
		{
			get { return m_playOnStart; }
			set { m_playOnStart = value; }
		}

		public bool StopOnEnd
		{
			get { return m_stopOnEnd; }
			set { m_stopOnEnd = value; }
		}

		public bool HideOnEnd
		{
			get { return m_hideOnEnd; }
			set { m_hideOnEnd = value; }
		}

		public bool HideOnStart
		{
			get { return m_hideOnStart; }
			set { m_hideOnStart = value; }
		}

		public bool ReversePlay
		{
			get { return m_reversePlay; }
			set { m_reversePlay = value; }
		}

		public CmtAEController AEController
		{
			get { return m_aeController; }
			set { m_aeController = value; }
		}
		#endregion Public Properties

		/// <summary>
		/// Playback starts on entry, and the controller is stopped and hidden on exit;
		/// m_reversePlay keeps the bool default false, so playback runs forward unless changed.
		/// </summary>
		public CmtAEStateEntry()
		{
			m_playOnStart	= true	;
			m_stopOnEnd		= true	;
			m_hideOnEnd		= true	;
			m_hideOnStart	= false	;
		}

		public void Init()
		{
			m_aeController.Init();
		}

		public void OnStart()
		{
			if( PlayOnStart )
			{
				if( ReversePlay )
				{
					m_aeController.ReversePlay();
				}
				else
				{
					m_aeController.Play();
				}
			}
			else
			{
				// When the state does not play on start, the controller is instead shown frozen on
				// frame 0.
				m_aeController.SetVisible(true);
				m_aeController.SetFrame(0);
			}

			// This is checked after the play branch, so HideOnStart hides the controller even if
			// it was just started or just made visible.
			if( HideOnStart )
			{
				m_aeController.SetVisible( false );
			}
		}

		public void OnEnd()
		{
			// Stop and hide are independent: with StopOnEnd false and HideOnEnd true, the
			// animation keeps running while hidden.
			if( StopOnEnd )
			{
				m_aeController.Stop();
			}

			if( HideOnEnd )
			{
				m_aeController.SetVisible( false );
			}
		}


		[SerializeField] protected CmtAEController m_aeController;
		[SerializeField] protected bool m_playOnStart;
		[SerializeField] protected bool m_stopOnEnd;
		[SerializeField] protected bool m_hideOnEnd;
		[SerializeField] protected bool m_hideOnStart;
		[SerializeField] protected bool m_reversePlay;
	}




	/// <summary>
	/// One keyframe of one sprite, read back as a 65-byte record: 4 bytes for each int, 12 each for
	/// position, anchor and scale, 4 for rotation, 16 for color and 1 for enabled, in the order
	/// Serialize writes them.
	/// </summary>
	[Serializable]
	public struct AEFrameData
	{
		public int			frameIdx		;
		public int			index			;
		public Vector3		position		;
		public Vector3		anchor			;
		public Vector3		scale			;
		public float		rotation		;
		public Color		color			;
		public bool			enabled			;
		public const int	DATA_SIZE = 65	; // int32 * 2 + float3 * 3 + float4 * 1 + float1 + bool1

		public bool IsValid
		{
			get
			{
				if( frameIdx < 0 )
				{
					return false;
				}
				return	true;
			}
		}		

		/// <summary>
		/// Byte order follows BitConverter, which uses the running platform's endianness, so the
		/// data reads back correctly on a machine of the same endianness.
		/// </summary>
		public byte[] Serialize()
		{
			byte[] result;

			List<byte> buf = new List<byte>();

			buf.AddRange(BitConverter.GetBytes( frameIdx )		);
			buf.AddRange(BitConverter.GetBytes( index )	);
			buf.AddRange(CmtBitConverter.GetBytes( position )	);
			buf.AddRange(CmtBitConverter.GetBytes( anchor )	);
			buf.AddRange(CmtBitConverter.GetBytes( scale )		);
			buf.AddRange(BitConverter.GetBytes( rotation )		);
			buf.AddRange(CmtBitConverter.GetBytes( color )		);
			buf.AddRange(BitConverter.GetBytes( enabled )		);

			result = buf.ToArray();

			return	result	;
		}

		/// <summary>
		/// Reads one record at pos and leaves pos 65 bytes further on. The offsets assume
		/// CmtBitConverter uses 12 bytes per Vector3 and 16 per Color. If fewer than 65 bytes
		/// remain, the BitConverter calls throw.
		/// </summary>
		public static AEFrameData Deserialize( byte[] bytes, ref int pos )
		{
			AEFrameData	result		= new AEFrameData() ;
			result.frameIdx			= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.index			= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.position			= CmtBitConverter.ToVec3( bytes, pos );	pos += 12	;
			result.anchor			= CmtBitConverter.ToVec3( bytes, pos );	pos += 12	;
			result.scale			= CmtBitConverter.ToVec3( bytes, pos );	pos += 12	;
			result.rotation			= BitConverter.ToSingle	( bytes, pos );	pos += 4	;
			result.color			= CmtBitConverter.ToColor( bytes, pos );	pos += 16	;
			
			result.enabled			= BitConverter.ToBoolean( bytes, pos )	;	pos += 1	;

			return	result	;
		}

		/// <summary>
		/// Position, anchor, rotation, scale and color are interpolated, while frameIdx, index and
		/// enabled are copied whole from one keyframe. The result is written into frameData and
		/// also returned.
		/// </summary>
		public static AEFrameData Tween(AEFrameData data1, AEFrameData data2, float tween, ref AEFrameData frameData)
		{
			tween			= Mathf.Clamp( tween, 0.0F, 1.0F );
			AEFrameData thisFrameData	= data1 ;
			// RoundToInt rounds halves to even, so a tween of 0.5 keeps data1 and 0.6 picks data2.
			// A tween of -0.2 is clamped to 0, keeps data1 and lerps to exactly data1's values.
			if( Mathf.RoundToInt(tween) == 1 )
			{
				thisFrameData	= data2	;
			}
			frameData.frameIdx	= thisFrameData.frameIdx										;
			frameData.position	= Vector3.Lerp	( data1.position, data2.position, tween )	;
			frameData.anchor	= Vector3.Lerp	( data1.anchor, data2.anchor, tween )		;
			frameData.enabled	= thisFrameData.enabled										;
			frameData.rotation	= Mathf.Lerp	( data1.rotation, data2.rotation, tween )	;
			frameData.scale		= Vector3.Lerp	( data1.scale, data2.scale, tween )			;
			frameData.color		= CmtColor.Lerp	( data1.color, data2.color, tween )			;
			frameData.index		= thisFrameData.index										;

			return	frameData	;
		}
	}





    /// <summary>
    /// Shares AESpriteData's byte layout, but skips the 50-byte source and label blocks instead of
    /// decoding them, so it holds no strings.
    /// </summary>
    public  struct
	AESpriteDataSimple
	{
		public  int	index	;
		public  int	frameNum;
		public  int	parent	;
		public  short	width	;
		public  short	height	;
		public  int	maxIndex;
		public  int	mode	;
		public  int	matte	;
		
		public	AEFrameData[] frameData;
		public const int SOURCE_BYTE_SIZE = 50;
		public const int LABEL_BYTE_SIZE = 50;
		public const int DATA_SIZE = 64;

		public Vector2 Size
		{
			get
			{
				return new Vector2( width, height );
			}
		}

		/// <summary>
		/// The header stores frameNum, while the loop writes frameData.Length records; the two must
		/// agree for Deserialize to read the frames back.
		/// </summary>
		public byte[] Serialize()
		{
			byte[] result;

			List<byte> buf = new List<byte>();

			buf.AddRange(BitConverter.GetBytes( index	)	);
			buf.AddRange(BitConverter.GetBytes( frameNum)	);
			buf.AddRange(BitConverter.GetBytes( parent	)	);
			buf.AddRange(BitConverter.GetBytes( width	)	);
			buf.AddRange(BitConverter.GetBytes( height	)	);

			// Blank source and label blocks, which Deserialize skips.
			buf.AddRange(new byte[ SOURCE_BYTE_SIZE + LABEL_BYTE_SIZE ]	);

			buf.AddRange(BitConverter.GetBytes( maxIndex)	);
			
			for(int i=0; i< frameData.Length; i++)
			{
				buf.AddRange(frameData[i].Serialize()		);
			}

			result = buf.ToArray();

			return	result	;
		}

		/// <summary>
		/// The header takes 120 bytes (4+4+4+2+2+50+50+4), followed by frameNum frames of 65 bytes
		/// each; for example, a sprite with 3 frames moves pos by 120 + 195 = 315. mode and matte
		/// are not part of the layout and stay 0.
		/// </summary>
		public static AESpriteDataSimple Deserialize(byte[] bytes, ref int pos)
		{
			AESpriteDataSimple result	= new AESpriteDataSimple() ;
			result.index				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.frameNum				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.parent				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.width				= BitConverter.ToInt16	( bytes, pos );	pos += 2	;
			result.height				= BitConverter.ToInt16	( bytes, pos );	pos += 2	;
			
			pos += SOURCE_BYTE_SIZE	;
			
			pos += LABEL_BYTE_SIZE	;
			
			result.maxIndex				= BitConverter.ToInt32( bytes, pos )	;	pos += 4	;			

			result.frameData = new AEFrameData[result.frameNum];
			for(int i=0;i<result.frameNum;i++)
			{
				result.frameData[i]		= AEFrameData.Deserialize( bytes, ref pos );
			}

			return	result	;
		}

    }

    [Serializable]
    public  struct
	AESpriteData
	{
		public  int	index	;
		public  int	frameNum;
		public  int	parent	;
		public  short	width	;
		public  short	height	;
        public string source;
        public string label;
		public  int	maxIndex;
		public  int	mode	;
		public  int	matte	;
		
		public	AEFrameData[] frameData;
		public const int SOURCE_BYTE_SIZE = 50;
		public const int LABEL_BYTE_SIZE = 50;
		public const int DATA_SIZE = 64;

		public Vector2 Size
		{
			get
			{
				return new Vector2( width, height );
			}
		}

		public byte[] Serialize()
		{
			byte[] result;

			List<byte> buf = new List<byte>();

			buf.AddRange(BitConverter.GetBytes( index	)	);
			buf.AddRange(BitConverter.GetBytes( frameNum)	);
			buf.AddRange(BitConverter.GetBytes( parent	)	);
			buf.AddRange(BitConverter.GetBytes( width	)	);
			buf.AddRange(BitConverter.GetBytes( height	)	);
			
			// Deserialize expects these blocks to fill exactly SOURCE_BYTE_SIZE and
			// LABEL_BYTE_SIZE bytes.
			buf.AddRange( CmtBitConverter.GetBytes( source, SOURCE_BYTE_SIZE)		);
			buf.AddRange( CmtBitConverter.GetBytes( label, LABEL_BYTE_SIZE)		);

			buf.AddRange(BitConverter.GetBytes( maxIndex)	);
			
			for(int i=0; i< frameData.Length; i++)
			{
				buf.AddRange(frameData[i].Serialize()		);
			}

			result = buf.ToArray();

			return	result	;
		}

		public static AESpriteData Deserialize(byte[] bytes, ref int pos)
		{
			AESpriteData result	= new AESpriteData() ;
			result.index				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.frameNum				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.parent				= BitConverter.ToInt32	( bytes, pos );	pos += 4	;
			result.width				= BitConverter.ToInt16	( bytes, pos );	pos += 2	;
			result.height				= BitConverter.ToInt16	( bytes, pos );	pos += 2	;
			
			// Strings are decoded only outside play mode and stay null during play. pos still
			// moves past both blocks either way, so the following fields keep their offsets.
			if(!Application.isPlaying)
			{
				result.source				= CmtBitConverter.ToString( bytes, pos, SOURCE_BYTE_SIZE);	}
			pos += SOURCE_BYTE_SIZE	;
			
			if(!Application.isPlaying)
			{
				result.label				= CmtBitConverter.ToString( bytes, pos, LABEL_BYTE_SIZE);	}
			pos += LABEL_BYTE_SIZE	;
			
			result.maxIndex				= BitConverter.ToInt32( bytes, pos )	;	pos += 4	;			

			// A frameNum of 0 gives an empty array rather than null.
			result.frameData = new AEFrameData[result.frameNum];
			for(int i=0;i<result.frameNum;i++)
			{
				result.frameData[i]		= AEFrameData.Deserialize( bytes, ref pos );
			}

			return	result	;
		}

    }



	/// <summary>
	/// Root record: a 16-byte header (frameNum, frameRate, spriteNum, width, height) followed by
	/// spriteNum sprite records.
	/// </summary>
	[Serializable]
	public  struct
	AEData
	{
		public  int frameNum				;
		public  int frameRate				;
		public  int spriteNum				;
		public  short width				;
		public  short height				;

		public	AESpriteData[] spriteData	;
        public AESpriteDataSimple[] spriteDataSimple;

		public byte[] Serialize()
		{
			byte[] result;

			List<byte> buf = new List<byte>();

			buf.AddRange(System.BitConverter.GetBytes( frameNum		)	);
			buf.AddRange(System.BitConverter.GetBytes( frameRate	)	);
			buf.AddRange(System.BitConverter.GetBytes( spriteNum	)	);
			buf.AddRange(System.BitConverter.GetBytes( width		)	);
			buf.AddRange(System.BitConverter.GetBytes( height		)	);
			
			// Only spriteData is written, and it must hold at least spriteNum entries; with a
			// spriteNum of 0 just the header is written.
			for( int i = 0 ; i < spriteNum ; i++ )
			{
				buf.AddRange(spriteData[i].Serialize()		);
			}
			result = buf.ToArray();

			return	result	;
		}

        /// <summary>
        /// Always starts reading at offset 0. The simple flag selects which sprite array is filled
        /// and the other stays null, so callers must read the array that matches the flag they
        /// passed.
        /// </summary>
        public static AEData Deserialize(byte[] bytes, bool simple = false)
		{
			AEData result	= new AEData() ;
			int pos = 0;
			
			result.frameNum	= System.BitConverter.ToInt32(bytes, pos)	;	pos += 4	;
			result.frameRate= System.BitConverter.ToInt32(bytes, pos)	;	pos += 4	;
			result.spriteNum= System.BitConverter.ToInt32(bytes, pos)	;	pos += 4	;
			result.width	= System.BitConverter.ToInt16(bytes, pos)	;	pos += 2	;
			result.height	= System.BitConverter.ToInt16(bytes, pos)	;	pos += 2	;
			
            if(simple)
            {
                result.spriteDataSimple = new AESpriteDataSimple[result.spriteNum];
            }
            else
            {
			    result.spriteData	= new AESpriteData[result.spriteNum];
            }

			for( int i = 0 ; i < result.spriteNum ; i++ )
			{
                if(simple)
                {
				    result.spriteDataSimple[i]	= AESpriteDataSimple.Deserialize( bytes, ref pos );
                }
                else
                {
				    result.spriteData[i]	= AESpriteData.Deserialize( bytes, ref pos );
                }
			}

			return	result	;
		}

	}
}
