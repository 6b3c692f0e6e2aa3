/*
 * Builds one four-vertex quad whose size is a tile count times a base size, with UVs that run over
 * the same tile count so the texture repeats across it. Init picks the target object, fetches or
 * creates its mesh, records the tiling baseline, applies the texture through a material property
 * block, and then calls UpdateMesh. Every setter changes m_tiling or the vertex colours and then
 * calls UpdateMesh. Update also rebuilds whenever m_tiling differs from m_tilingCurrent, which
 * UpdateMesh refreshes as its last step.
 */
using UnityEngine;

namespace prironor.ui
{
	[ExecuteInEditMode]
	[RequireComponent( typeof( MeshFilter ), typeof( MeshRenderer ) )]
	public class CmtQuadRepeater : CmtUIElementBase
	{
		#region enums
		/// <summary>
		/// Bit flags: TOP is 1, BOTTOM 2, LEFT 16 and RIGHT 32, and each corner is a vertical flag
		/// ORed with a horizontal one. CENTER is 0, so any axis with neither of its flags set is
		/// centred.
		/// </summary>
		public enum eAnchor
		{
			TOP_LEFT		= 17,
			TOP				= 1,
			TOP_RIGHT		= 33,
			LEFT			= 16,
			CENTER			= 0,
			RIGHT			= 32,
			BOTTOM_LEFT		= 18,
			BOTTOM			= 2,
			BOTTOM_RIGHT	= 34,
		}
		#endregion
	//-------------------------------------
		#region consts
		protected const string DEFAULT_MESH_ASSET_PATH = "Assets/Meshes/quad_repeater_mesh.asset";
		#endregion
	//-------------------------------------
		#region static functions
		#endregion
	//-------------------------------------
		#region protected static vars
		#endregion
	//-------------------------------------
		#region protected members
		[SerializeField]
		protected 		GameObject			m_quad;
		/// <summary>
		/// Tile count on each axis. The quad spans m_tiling times m_baseSize, so 2.5 tiles of 64
		/// gives 160 units, and the UVs span 0 to 2.5 texture repeats.
		/// </summary>
		[SerializeField]
		protected		Vector2				m_tiling 				= Vector2.one;
		/// <summary>
		/// UpdateMesh clamps m_tiling to plus or minus this value on each axis, so negative tiling
		/// is allowed.
		/// </summary>
		[SerializeField]
		protected		Vector2				m_maxTiles 				= new Vector2( 10.0f, 10.0f );
		/// <summary>
		/// Mesh units covered by one tile on each axis. SetSize, SetWidth and SetHeight divide by
		/// it to turn a size into a tile count.
		/// </summary>
		[SerializeField]
		protected 		Vector2				m_baseSize				= new Vector2( 64.0f, 64.0f );
		/// <summary>
		/// Decides where the quad sits relative to the local origin.
		/// </summary>
		[SerializeField]
		protected 		CmtQuadRepeater.eAnchor	m_meshAnchor;
		/// <summary>
		/// Decides which point of the quad the texture's tile grid is lined up with.
		/// </summary>
		[SerializeField]
		protected		CmtQuadRepeater.eAnchor	m_textureAnchor;
		[SerializeField]
		protected 		Texture				m_texture;
		[SerializeField]
		protected 		Rect				m_uvRect				= new Rect( 0.0f, 0.0f, 1.0f, 1.0f );	// 0-1
		/// <summary>
		/// Applied to the UVs after they are built, mirroring the texture without moving the
		/// vertices.
		/// </summary>
		[SerializeField]
		protected 		bool				m_invertHorizontal;
		[SerializeField]
		protected 		bool				m_invertVertical;

		/// <summary>
		/// Taken from m_quad in SetupRenderer, and only once a texture is present.
		/// </summary>
		protected 		Renderer			m_quadRenderer;

		protected		Vector3[]			m_verticesBase			= new Vector3[4];
		protected		Vector2[]			m_uvBase				= new Vector2[4];
		/// <summary>
		/// Per-vertex colours, filled from m_color in InitMesh and overwritten by SetColor.
		/// UpdateMesh points m_colors at this same array.
		/// </summary>
		protected		Color[]				m_colorBase				= new Color[4];
		/// <summary>
		/// Index pattern for the quad's two triangles, set in InitMesh.
		/// </summary>
		protected 		int[]				m_triangleBase			= new int[6];

		protected		Vector3[]			m_vertices				= new Vector3[4];
		protected		Vector2[]			m_uvs					= new Vector2[4];
		protected 		int[]				m_triangles				= new int[6];
		protected 		Color[]				m_colors				= new Color[4];

		/// <summary>
		/// The tiling last written into the mesh. Update compares it with m_tiling to detect
		/// changes from the inspector or from direct field edits.
		/// </summary>
		protected		Vector2				m_tilingCurrent;	// track if changed
		protected		Vector2				m_spriteCountCurrent;

		protected   	UnityEngine.Mesh m_mesh;
		protected   	Vector2          m_meshSize;

		/// <summary>
		/// Rebuilt in SetupRenderer, so the texture is set per renderer without touching the shared
		/// material.
		/// </summary>
		protected 		MaterialPropertyBlock m_matPropBlock;
		#endregion
	//-------------------------------------
		#region accessors
		public CmtQuadRepeater.eAnchor AnchorMesh { set{ m_meshAnchor = value; } get{ return m_meshAnchor; } }
		public CmtQuadRepeater.eAnchor AnchorTexture { set{ m_textureAnchor = value; } get{ return m_textureAnchor; } }

		public bool InvertHorizontal { set{ m_invertHorizontal = value; } get{ return m_invertHorizontal; } }
		public bool InvertVertical { set{ m_invertVertical = value; } get{ return m_invertVertical; } }
		#endregion
	//-------------------------------------
		#region unity methods
		public void Update()
		{
			// if our tiling has changed... rebuild mesh
			//
			if( (m_tiling - m_tilingCurrent).sqrMagnitude > 0.0f )
			{
				// Any difference at all triggers a rebuild, because sqrMagnitude is only zero when
				// both axes match exactly.
				UpdateMesh();
			}
		}
		#endregion
	//-------------------------------------
		#region public methods
		public override void Init()
		{
			// Guards against a second setup, since UpdateMesh calls Init whenever it runs before
			// initialization.
			if( m_initialized == true )
			{
				return;
			}

			base.Init();

			// Without an explicit target, this component's own object supplies the MeshFilter and
			// Renderer.
			if( m_quad == null )
			{
				m_quad = this.gameObject;
			}

			InitMesh();

			// Setting the baseline here keeps the first Update from rebuilding again after the
			// UpdateMesh call below.
			m_tilingCurrent = m_tiling;

			SetupRenderer();

			// Must be set before UpdateMesh, because UpdateMesh calls Init while this flag is
			// false and would otherwise recurse.
			m_initialized = true;

			UpdateMesh();
		}

		public override void Term()
		{
			base.Term();

			// In edit mode DestroyMesh returns early, so the mesh is left in place.
			DestroyMesh();
		}

		public void SetTexture( Texture tex )
		{
			m_texture = tex;
			// With a null texture SetupRenderer does nothing, so the previously applied texture
			// stays visible.
			SetupRenderer();
		}

		// size of the mesh, sets the tiling to equal the size of the texture
		//
		public void SetSize( Vector2 size )
		{
			// Example: a size of (160, 96) with a base of 64×64 gives a tiling of (2.5, 1.5).
			// UpdateMesh then clamps it to m_maxTiles.
			m_tiling = new Vector2( size.x / m_baseSize.x, size.y / m_baseSize.y );
			UpdateMesh();
		}

		public void SetWidth( float width )
		{
			m_tiling.x = width / m_baseSize.x;
			UpdateMesh();
		}

		public void SetHeight( float height )
		{
			m_tiling.y = height / m_baseSize.y;
			UpdateMesh();
		}

		public void SetTiling( Vector2 tiling )
		{
			m_tiling = tiling;
			UpdateMesh();
		}

		public void SetTilingX( float x )
		{
			m_tiling.x = x;
			UpdateMesh();
		}

		public void SetTilingY( float y )
		{
			m_tiling.y = y;
			UpdateMesh();
		}

		public override void SetColor( Color color )
		{
			base.SetColor( color );

			// One colour for all four vertices. The property block's _Color is always white, so
			// the tint comes only from these vertex colours.
			for( int i=0; i<4; i++ )
			{
				m_colorBase[i] = color;
			}

			UpdateMesh();
		}
		#endregion
		//-------------------------------------
		#region protected methods

		protected void UpdateMesh()
		{
			// Init ends by calling UpdateMesh itself, so returning here avoids building the mesh
			// twice.
			if( m_initialized == false )
			{
				Init();
				return;
			}

			// This call builds no geometry. The mesh is only filled by a later UpdateMesh.
			if( m_mesh == null )
			{
				InitMesh();
				return;
			}

			// The clamped value is written back, so m_tilingCurrent later holds the clamped value
			// too. For example, 15 with a maximum of 10 becomes 10.
			m_tiling.x = Mathf.Clamp( m_tiling.x, -m_maxTiles.x, m_maxTiles.x );
			m_tiling.y = Mathf.Clamp( m_tiling.y, -m_maxTiles.y, m_maxTiles.y );

			Vector3 posCalc = new Vector3( 0.0f, 0.0f, 0.0f );
			Vector3 widthVertVector = new Vector3( 0.0f, 0.0f, 0.0f );
			Vector3 heightVertVector = new Vector3( 0.0f, 0.0f, 0.0f );

			Vector3 widthUVVector = new Vector3( 0.0f, 0.0f, 0.0f );
			Vector3 heightUVVector = new Vector3( 0.0f, 0.0f, 0.0f );

			// Works out the top-left vertex in tile units. LEFT puts the left edge at the origin,
			// RIGHT puts the right edge there, and anything else centres it. Vertically, TOP puts
			// the top edge at 0 with the quad extending down, and BOTTOM puts the top at +tiling.y
			// so the bottom edge sits at 0.
			if( (m_meshAnchor & eAnchor.LEFT) == eAnchor.LEFT )
			{
				posCalc.x = 0.0f;
			}
			else if( (m_meshAnchor & eAnchor.RIGHT) == eAnchor.RIGHT )
			{
				posCalc.x = -m_tiling.x;
			}
			else
			{
				posCalc.x = -m_tiling.x / 2.0f;
			}

			if( (m_meshAnchor & eAnchor.TOP) == eAnchor.TOP )
			{
				posCalc.y = 0.0f;
			}
			else if( (m_meshAnchor & eAnchor.BOTTOM) == eAnchor.BOTTOM )
			{
				posCalc.y = m_tiling.y;
			}
			else
			{
				posCalc.y = m_tiling.y / 2.0f;
			}

			// mesh size
			//
			widthVertVector.x = m_tiling.x;
			heightVertVector.y = -m_tiling.y;

			// Vertex order is 0 top-left, 1 bottom-right, 2 bottom-left and 3 top-right. Example:
			// tiling (2, 1) with BOTTOM_RIGHT gives posCalc (-2, 1), so the vertices are (-2,1),
			// (0,0), (-2,0) and (0,1).
			m_vertices[0] = posCalc;
			m_vertices[1] = posCalc;
			m_vertices[2] = posCalc;
			m_vertices[3] = posCalc;

			m_vertices[1].y -= m_tiling.y;
			m_vertices[1].x += m_tiling.x;
			m_vertices[2].y -= m_tiling.y;
			m_vertices[3].x += m_tiling.x;

			// adjust size to base dimensions
			//
			m_vertices[0] = Vector3.Scale( m_vertices[0], m_baseSize );
			m_vertices[1] = Vector3.Scale( m_vertices[1], m_baseSize );
			m_vertices[2] = Vector3.Scale( m_vertices[2], m_baseSize );
			m_vertices[3] = Vector3.Scale( m_vertices[3], m_baseSize );

			// The same anchoring, applied in UV space. Centred axes also get a -0.5 offset, which
			// puts a tile centre rather than a seam at the middle of the quad. Example: tiling.x
			// of 3 centred gives u from -2 to 1, with the midpoint at -0.5, the centre of the tile
			// that runs from -1 to 0.
			if( (m_textureAnchor & eAnchor.LEFT) == eAnchor.LEFT )
			{
				posCalc.x = 0.0f;
			}
			else if( (m_textureAnchor & eAnchor.RIGHT) == eAnchor.RIGHT )
			{
				posCalc.x = -m_tiling.x;
			}
			else
			{
				posCalc.x = -m_tiling.x / 2.0f;
				widthUVVector.x = -0.5f;
			}

			if( (m_textureAnchor & eAnchor.TOP) == eAnchor.TOP )
			{
				posCalc.y = 0.0f;
			}
			else if( (m_textureAnchor & eAnchor.BOTTOM) == eAnchor.BOTTOM )
			{
				posCalc.y = m_tiling.y;
			}
			else
			{
				posCalc.y = m_tiling.y / 2.0f;
				heightUVVector.y = -0.5f;
			}

			// The Vector3 sum is converted to a Vector2, and z is dropped.
			m_uvs[0] = posCalc + widthUVVector + heightUVVector;
			m_uvs[1] = m_uvs[0];
			m_uvs[2] = m_uvs[0];
			m_uvs[3] = m_uvs[0];

			m_uvs[1].x += m_tiling.x;
			m_uvs[1].y -= m_tiling.y;
			m_uvs[2].y -= m_tiling.y;
			m_uvs[3].x += m_tiling.x;

			// Swapping 0 with 3 and 2 with 1 exchanges the left and right columns of UVs.
			if( InvertHorizontal )
			{
				Vector2 t;
				t = m_uvs[0];
				m_uvs[0] = m_uvs[3];
				m_uvs[3] = t;

				t = m_uvs[2];
				m_uvs[2] = m_uvs[1];
				m_uvs[1] = t;
			}

			// Swapping 0 with 2 and 3 with 1 exchanges the top and bottom rows. With both flags
			// set, the texture ends up rotated 180 degrees.
			if( InvertVertical )
			{
				Vector2 t;
				t = m_uvs[0];
				m_uvs[0] = m_uvs[2];
				m_uvs[2] = t;

				t = m_uvs[3];
				m_uvs[3] = m_uvs[1];
				m_uvs[1] = t;
			}

			// These are array references, not copies, so from here on m_colors and m_colorBase are
			// the same array.
			m_colors = m_colorBase;
			m_triangles = m_triangleBase;

			// update mesh
			//
			m_mesh.vertices = m_vertices;
			m_mesh.uv = m_uvs;
			m_mesh.colors = m_colors;
			m_mesh.triangles = m_triangles;
			m_mesh.RecalculateBounds();

			m_tilingCurrent = m_tiling;
		}
		// initializes the mesh from the meshFilter's (the shared one outside play mode), creating one when it has none
		//
		protected void InitMesh()
		{
			// In play mode the filter's mesh property gives this object its own mesh instance.
			// Outside play mode the shared mesh is edited directly.
			if( Application.isPlaying )
			{
				m_mesh = m_quad.GetComponent<MeshFilter>().mesh;
				if( m_mesh == null )
				{
					Debug.Log( "No mesh : " + this.name );
				}
			}
			else
			{
				m_mesh = m_quad.GetComponent<MeshFilter>().sharedMesh;
			}

			if( m_mesh == null )
			{
				CreateMesh();
			}

			m_verticesBase = m_mesh.vertices;
			m_uvBase = m_mesh.uv;
			// Starts the vertex colours from the base class colour, replacing any earlier SetColor
			// values.
			for( int i=0; i<4; i++ )
			{
				m_colorBase[i] = m_color;
			}

			// Triangles (0,1,2) and (1,0,3) share the diagonal from top-left to bottom-right and
			// together cover the quad.
			m_triangleBase[0] = 0;
			m_triangleBase[1] = 1;
			m_triangleBase[2] = 2;
			m_triangleBase[3] = 1;
			m_triangleBase[4] = 0;
			m_triangleBase[5] = 3;
		}

		/// <summary>
		/// The new mesh is empty until UpdateMesh fills it. It is assigned back to the filter so
		/// that later lookups find it.
		/// </summary>
		protected void CreateMesh()
		{
			Debug.Log( "Creating Mesh" );

			m_mesh = new UnityEngine.Mesh();
			m_mesh.name = this.name + " mesh";

			if( !Application.isPlaying )
			{
				m_quad.GetComponent<MeshFilter>().sharedMesh = m_mesh;
			}
			else
			{
				m_quad.GetComponent<MeshFilter>().mesh = m_mesh;
			}
		}

		protected void DestroyMesh()
		{
			if( m_mesh == null )
			{
				return;
			}

			// The mesh is only destroyed in play mode.
			if( !Application.isPlaying )
			{
				return;
			}

			GameObject.Destroy( m_mesh );
		}

		protected void SetupRenderer()
		{
			// Without a texture, no property block is applied, and any block set earlier stays on
			// the renderer.
			if( m_texture == null )
			{
				return;
			}

			m_quadRenderer = m_quad.GetComponent<Renderer>();

			// Each call builds a fresh block with a white _Color and the current texture, and
			// replaces the renderer's block.
			m_matPropBlock = new MaterialPropertyBlock();
			m_matPropBlock.AddColor( "_Color", Color.white );
			m_matPropBlock.AddTexture( "_MainTex", m_texture );
			m_quadRenderer.SetPropertyBlock( m_matPropBlock );
		}
		#endregion
	}

}
