/*
 * Draws outline helpers with Unity Gizmos: rectangles and bounds flattened onto a chosen z plane,
 * the corners of a RectTransform, and a ray segment. DrawRect and DrawRay apply the shared default
 * colour. DrawBounds and DrawRectTransform use whatever Gizmos.color is current. These calls draw
 * only where gizmo drawing is active, such as inside OnDrawGizmos.
 */
using UnityEngine;


public class CmtGizmos {

	protected static Color m_defaultColor = Color.white;

	public static Color DefaultColor { 
		get{
			return m_defaultColor;
		}
		// Setting the colour also writes Gizmos.color at once, so later gizmo calls pick it up
		// even without going through DrawRect.
		set {
			Gizmos.color = value;
			m_defaultColor = value; 
		}
	}

	public static void DrawRect( Rect rect, float z ) {
		Vector3 ul = new Vector3( rect.xMin, rect.yMax, z );
		Vector3 ur = new Vector3( rect.xMax, rect.yMax, z );
		Vector3 dl = new Vector3( rect.xMin, rect.yMin, z );
		Vector3 dr = new Vector3( rect.xMax, rect.yMin, z);

		Gizmos.color = m_defaultColor;
		Gizmos.DrawLine( ul, ur );
		Gizmos.DrawLine( ul, dl );
		Gizmos.DrawLine( dl, dr );
		Gizmos.DrawLine( ur, dr );
	}

    /// <summary>
    /// Draws aabb bounding box.
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="z">z value</param>
    public static void DrawBounds(Bounds bounds, float z)
    {
        // Only x and y of the bounds are used; z is replaced, so the box is drawn as a flat
        // rectangle at that depth.
        Vector3 ul = new Vector3(bounds.min.x, bounds.max.y, z);
        Vector3 ur = new Vector3(bounds.max.x, bounds.max.y, z);
        Vector3 dl = new Vector3(bounds.min.x, bounds.min.y, z);
        Vector3 dr = new Vector3(bounds.max.x, bounds.min.y, z);

        Gizmos.DrawLine(ul, ur);
        Gizmos.DrawLine(ul, dl);
        Gizmos.DrawLine(dl, dr);
        Gizmos.DrawLine(ur, dr);
    }

    public static void DrawRectTransform(RectTransform trans) {
        Vector3[] corners = new Vector3[4];
        // GetWorldCorners fills the four corners in order around the rectangle. Joining
        // consecutive entries, then the last back to the first, closes the outline.
        trans.GetWorldCorners(corners);

        Gizmos.DrawLine(corners[0], corners[1]);
        Gizmos.DrawLine(corners[1], corners[2]);
        Gizmos.DrawLine(corners[2], corners[3]);
        Gizmos.DrawLine(corners[3], corners[0]);
    }

    public static void DrawRay( Ray ray, float distance )
    {
        Gizmos.color = m_defaultColor;
        Gizmos.DrawLine(ray.origin, ray.GetPoint(distance));
    }

    public static void DrawPoint( Vector3 position )
    {
    }
}
