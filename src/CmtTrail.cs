/*
 * Draws a ribbon behind a moving object by sampling its position and rotation into a buffer of
 * points, newest at index 0, and rebuilding a mesh from them in each LateUpdate. Init creates a
 * child object with a mesh renderer and sizes the vertex, UV, colour and triangle arrays once from
 * maxPoints. LateUpdate drops expired points from the old end and inserts a point when the object
 * has moved or turned far enough. UpdateMesh then fills two vertices per point and swaps between
 * two meshes.
 */
using UnityEngine;

public class CmtTrail : MonoBehaviour
{
	[SerializeField] protected Material material = null;
	[SerializeField] protected bool fadeOnDone = false;
	[SerializeField] protected Vector2 uvOffset = Vector3.zero;
	[SerializeField] protected Vector2 uvSize = Vector2.one;
	[SerializeField] protected bool emit = true;
	[SerializeField] public float lifeTime = 1.0f;
	[SerializeField] public float maxAngle = 2f;
	[SerializeField] public float minVertexDistance = 0.1f;
	[SerializeField] public float maxVertexDistance = 1.0f;
	[SerializeField] public float optimizeAngleInterval = 0.1f;
	[SerializeField] public float optimizeDistanceInterval = 0.05f;
	[SerializeField] public int optimizeCount = 30;
	[SerializeField] public int maxPoints = 10;
	[SerializeField] public Color[] colors = null;
	[SerializeField] public float[] widths = null;
	[SerializeField] protected int m_pointCnt = 0;
	[SerializeField] public bool m_bLineBillboard = false;

	/// <summary>
	/// Turning emission off marks the head point as a lead point, which later makes the segment
	/// behind the next new points collapse into a gap.
	/// </summary>
	public bool Emit
	{
		get{return emit;}
		set
		{ 
			emit = value; 
			if(emit == false && m_pointCnt > 0)
			{
				m_points[0].leadPoint = true;
			}
		}
	}

	protected Material instanceMaterial;
	protected GameObject trailObj;
	
	protected Mesh mesh;
	protected Vector3[] vertices;
	protected Vector2[] uvs;
	protected int[] triangles;
	protected Color[] meshColors;

	protected bool m_bTriDirty = false;
	protected Vector3 m_vecPrevPos;
	protected bool m_bDidMove = false;


	
	/// <summary>
	/// World pose of one trail sample plus its creation time; update moves the sample but keeps its
	/// age.
	/// </summary>
	protected class Point
	{
		public float timeCreated;
		public float fadeAlpha;
		public bool leadPoint;
		public Vector3 position = Vector3.zero;
		public Quaternion rotation = Quaternion.identity;
		

		public float timeAlive{
			get{return Time.time - timeCreated;}
		}

		public Point( Transform trans ) 
		{
			position = trans.position;
			rotation = trans.rotation;
			
			timeCreated = Time.time;
		}

		public void update(Transform trans)
		{
			position = trans.position;
			rotation = trans.rotation;
		}
	};

	protected int m_prevCount = 0;
	protected Transform m_transform;
	protected MeshFilter m_meshFilter;
	protected Transform m_camTrans;
	protected Renderer m_renderer;
	protected Mesh m_meshA;
	protected Mesh m_meshB;
	protected bool m_bMeshA = false;
	
	protected Vector3 m_vecPos;
	protected Point m_point;
	protected Color m_colorClear;

	protected double m_timeLastInsert = 0;

	protected Point[] m_points = new Point[100];

	public void Awake()
	{
		Init();
	}

	public void Init()
	{
		m_transform = transform;
		if(Camera.main)
		{
			m_camTrans = Camera.main.transform;
		}

		m_colorClear = Color.clear;
		trailObj = new GameObject("Trail");
		trailObj.transform.parent = m_transform;
		trailObj.layer = gameObject.layer;
		trailObj.transform.localPosition = Vector3.zero;
		trailObj.transform.localRotation = Quaternion.identity;
		trailObj.transform.localScale = Vector3.one;

		m_meshFilter = (MeshFilter)trailObj.AddComponent(typeof(MeshFilter));
		mesh = m_meshFilter.mesh;
		m_renderer = trailObj.AddComponent(typeof(MeshRenderer)) as Renderer;
		m_renderer.material = material;
		m_renderer.castShadows = false;
		m_renderer.receiveShadows = false;

		// Two vertices per point, one on each edge of the ribbon, and six triangle indices per
		// segment between neighbouring points; maxPoints 10 gives 20 vertices and 54 indices.
		vertices = new Vector3[maxPoints * 2];
		uvs = new Vector2[maxPoints * 2];
		triangles = new int[(maxPoints - 1) * 6];
		meshColors = new Color[maxPoints * 2];
		
		m_meshA = new Mesh();
		m_meshB = mesh;
		
		m_meshA.Clear();
		m_meshA.vertices = vertices;
		m_meshA.colors = meshColors;
		m_meshA.uv = uvs;
		m_meshA.triangles = triangles;
		
		m_meshB.Clear();
		m_meshB.vertices = vertices;
		m_meshB.colors = meshColors;
		m_meshB.uv = uvs;
		m_meshB.triangles = triangles;
		
		m_meshA.RecalculateBounds();
		m_meshB.RecalculateBounds();
		m_meshA.RecalculateNormals();
		m_meshB.RecalculateNormals();

		m_vecPrevPos = m_transform.position;
	}


	public void LateUpdate()
	{
		// Scans from the oldest point toward the head and stops at the first one still alive,
		// since ages grow along the buffer; indices 0 and 1 are never removed here.
		for (int i = m_pointCnt - 1; i > 1; i--)
		{
			m_point = m_points[i];
			if(m_point == null || m_point.timeAlive > lifeTime)
			{
				m_points[i] = null;
				m_pointCnt --;
			}else{
				break;
			}
		}	

		// Each frame the count exceeds optimizeCount, both insertion thresholds loosen a step and
		// the limit rises by one, so a fast-growing trail adds points less often.
		if(m_pointCnt > optimizeCount)
		{
			maxAngle += optimizeAngleInterval;
			maxVertexDistance += optimizeDistanceInterval;
			optimizeCount ++;
		}

		m_vecPos = m_transform.position;

		if(emit)
		{
			// An empty trail gets two points at once, an anchor at index 1 and a moving head at
			// index 0.
			if(m_pointCnt == 0)
			{
				insertPoint();
				insertPoint();
			}

			// Resuming after a stop puts a fresh anchor and head in front of the marked point.
			if(m_points[0].leadPoint)
			{
				insertPoint();
				insertPoint();
			}

			bool bInsert = false;

			// Distance and turn are measured against the last fixed point: at or below
			// minVertexDistance nothing is added, beyond maxVertexDistance a point is added, and
			// in between only a turn of more than maxAngle degrees adds one.
			float fDist = (m_points[1].position - m_vecPos).magnitude;
			if(fDist > minVertexDistance)
			{
				if(fDist > maxVertexDistance)
				{
					bInsert = true;
				}else if(Quaternion.Angle(m_transform.rotation, m_points[1].rotation) > maxAngle)
				{
					bInsert = true;
				}
			}

			if(bInsert)
			{
				if(m_pointCnt < m_points.Length)
				{
					insertPoint();
				}
			}else if(!bInsert)
			{
				// Without an insert the head point follows the object, so the newest segment
				// stretches instead of adding geometry.
				m_points[0].update(m_transform);
			}
		}else{
			if(m_pointCnt > 1 && !m_points[0].leadPoint)
			{
				m_points[0].leadPoint = true;
			}
		}
		
		if(m_pointCnt < 2){
			m_renderer.enabled = false;
			return;
		}

		lifeTimeRatio = 1.0f / lifeTime;

		// When the count changes, all indices are zeroed so segments no longer filled collapse
		// onto vertex 0, and the triangle lists are uploaded again.
		if(m_pointCnt != m_prevCount)
		{
			m_prevCount = m_pointCnt;
			m_bTriDirty = true;
			for (int i = 0; i < triangles.Length; i++)
			{
				triangles[i] = 0;
			}
		}

		UpdateMesh();
	}

	public void OnDestroy()
	{
		Destroy(mesh);
		Destroy(m_meshA);
		Destroy(m_meshB);
		Destroy(trailObj);
	}

	/// <summary>
	/// At maxPoints the oldest point is dropped first, then every point shifts one slot toward the
	/// end to free index 0.
	/// </summary>
	public void insertPoint()
	{	
		if(m_pointCnt >= maxPoints)
		{
			m_points[m_pointCnt - 1] = null;
			m_pointCnt --;
		}
	
		for (int i = m_pointCnt; i > 0; i--)
		{
			m_points[i] = m_points[i-1];
		}
		
		m_points[0] = new Point(m_transform);
		m_pointCnt ++;
		m_timeLastInsert = Time.time;
	}



	protected float lifeTimeRatio = 1.0f;

	protected void UpdateMesh()
	{
		Vector3 camPos = m_bLineBillboard ? m_camTrans.position : Vector3.zero;

		float ratio;
		float widthRatio;
		float colorRatio;
		float ratioFloat;
		float timeAliveRatio;
		float width;

		Vector3 vUp;
		Vector3 vDir ;
		Vector3 v, vec;
		Vector3 vLeft;
		Vector3 vRight;
		Quaternion rot;
		Color meshColor;

		int itr2;
		int itr3;
		int idx;
		int idx2;



		int nColorIdx1, nColorIdx2;

		// Maps age onto 0..1 across the trail, from newest to oldest, for the U coordinate.
		// Points made in one frame share their age; with no span between them every U is 0.
		float uvSpan = m_points[m_pointCnt - 1].timeAlive - m_points[0].timeAlive;
		float uvLength = uvSpan > 0 ? 1.0f / uvSpan : 0;






		for (int i = 0; i < m_pointCnt; i++)
		{

			m_point = m_points[i];

			// ratio is age over lifeTime, so a point 0.5 seconds old with lifeTime 2 gets 0.25 for
			// colour and width.
			ratio = m_point.timeAlive * lifeTimeRatio;
			vec = m_point.position;
			
			itr2  = i * 2;  
			itr3 = itr2 + 1;

			if( colors.Length == 0)
			{
				meshColor = CmtColor.Lerp(Color.white, m_colorClear, ratio);
				
			}else if(colors.Length == 1)
			{
				meshColor = CmtColor.Lerp(colors[0], m_colorClear, ratio);
			}else if(colors.Length == 2)
			{
				meshColor = CmtColor.Lerp(colors[0], colors[1], ratio);
			}else{
				// With more than two colours the ratio picks two neighbours: four colours and
				// ratio 0.5 give 1.5, blending colors[1] and colors[2] half and half.
				ratioFloat = Mathf.Lerp(0, colors.Length - 1, ratio);
				nColorIdx1 = Mathf.FloorToInt(ratioFloat);
				nColorIdx2 = Mathf.CeilToInt(ratioFloat);
				colorRatio = ratioFloat - nColorIdx1;
				
				meshColor = CmtColor.Lerp(colors[nColorIdx1], colors[nColorIdx2], colorRatio);
			}

			meshColors[itr2] = meshColor;
			meshColors[itr3] = meshColor;

			if(widths.Length == 0)
			{
				width = 1.0f;
			}else if(widths.Length == 1)
			{
				width = widths[0];
			}else if(widths.Length == 2)
			{
				width = Mathf.Lerp(widths[0], widths[1], ratio);
			}else{
				// Three widths and ratio 0.75 give 1.5, so idx 1 and a halfway blend of widths[1]
				// and widths[2]; idx is capped so idx+1 stays inside the array.
				timeAliveRatio = ratio * (widths.Length - 1);
				idx = Mathf.Min((int)Mathf.Floor(timeAliveRatio), widths.Length - 2);
				widthRatio = Mathf.InverseLerp(idx, idx + 1.0f, timeAliveRatio);
				width = Mathf.Lerp(widths[idx], widths[idx+1], widthRatio);
			}
			
			// Vertices are stored in the object's local space, which the child mesh shares because
			// its local transform is identity.
			v = m_transform.InverseTransformPoint(vec);
			vertices[itr2] = v;
			vertices[itr3] = v;

			if(m_bLineBillboard)
			{
				// The side offset is perpendicular to both the view direction and the trail
				// direction, which for the head is taken toward the next point; this path reads
				// the camera found in Init.
				vDir = camPos - vec;

				if(i > 0)
				{
					vUp = vec - m_points[i-1].position;
					
				}else{
					vUp = m_points[i+1].position - vec;
					
				}


				vRight = Vector3.Cross(vDir, vUp);
				vLeft = vRight.normalized * width * 0.5f;

				vertices[itr2] += vLeft;
				vertices[itr3] -= vLeft;

			}else{

				// Otherwise the edges lie along each point's own up axis, expressed relative to
				// the object's current rotation.
				v = Vector3.zero;
				v.y = width * 0.5f;
				rot = Quaternion.Inverse(m_transform.rotation) * m_point.rotation;
				v = rot * v;
				vertices[itr2] -= v;
				vertices[itr3] += v;
			}
		

			timeAliveRatio = (m_point.timeAlive - m_points[0].timeAlive) * uvLength;
			uvs[itr2].x = timeAliveRatio * uvSize.x + uvOffset.x;
			uvs[itr2].y = uvOffset.y;
			uvs[itr3].x = uvs[itr2].x;
			uvs[itr3].y = uvSize.y + uvOffset.y;

			if(i > 0)
			{
				idx = (i - 1) * 6;
				idx2 = i * 2;

				// A lead point marks a break: all six indices repeat its own two vertices, so the
				// segment to the newer point has no area.
				if(m_point.leadPoint )
				{
					triangles[idx] 		= idx2;
					triangles[idx+1] 	= idx2+1;
					triangles[idx+2] 	= idx2;
					triangles[idx+3] 	= idx2+1;
					triangles[idx+4] 	= idx2;
					triangles[idx+5] 	= idx2+1;
				}else{
					triangles[idx] 		= idx2-2;
					triangles[idx+1] 	= idx2-1;
					triangles[idx+2] 	= idx2;
					triangles[idx+3] 	= idx2+1;
					triangles[idx+4] 	= idx2;
					triangles[idx+5] 	= idx2-1;
				}
			}
		}
		
		// The two meshes take turns as the displayed one each frame; new triangles go to both, so
		// the one shown next frame already has them.
		if(m_bMeshA)
		{
			m_meshA.vertices = vertices;
			m_meshA.uv = uvs;
			m_meshA.colors = meshColors;
			if(m_bTriDirty)
			{
				m_meshB.vertices = vertices;
				
				m_meshA.triangles = triangles;
				m_meshB.triangles = triangles;
				m_bTriDirty = false;
			}
			
			m_meshA.RecalculateBounds();
			m_meshFilter.mesh = m_meshA;
		}else{
			m_meshB.vertices = vertices;
			m_meshB.uv = uvs;
			m_meshB.colors = meshColors;
			
			if(m_bTriDirty)
			{
				m_meshA.vertices = vertices;
				
				m_meshA.triangles = triangles;
				m_meshB.triangles = triangles;
				m_bTriDirty = false;
			}
			m_meshB.RecalculateBounds();
			m_meshFilter.mesh = m_meshB;
		}

		
		m_bMeshA = !m_bMeshA;
	}


}
