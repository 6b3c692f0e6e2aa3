using System;
using UnityEngine;

public class CmtMath {
	public CmtMath() {
	}

	//Converting HSV and RGB Color each other
	/// <summary>
	/// 유니티 에디터에서 사용하는 color의 hsv값을 변환하는 용도입니다.
	/// </summary>
	/// <param name="color">RGB 컬러.</param>
	/// <param name="h">출력되는 H값.</param>
	/// <param name="s">출력되는 S값.</param>
	/// <param name="v">출력되는 V값.</param>
	public static void RGBToHSV(Color color, ref float h, ref float s, ref float v) {
		float max;
		float min;
		float c;

		float r = color.r;
		float g = color.g;
		float b = color.b;

		max = Mathf.Max(new float[] {r, g, b});
		min = Mathf.Min( new float[] {r, g, b} );
		c = max - min;
		v = max;

		if ( c == 0 ) {
			s = 0;
		}
		else
		{
			// v equals max, which is nonzero whenever c is nonzero.
			s = c / v;
		}

		if( c == 0 ) {
			h = -1;
			return;
		} else {
			// hue will be in range 0 to 6
			if( max == r ) {
				// C# % keeps the sign, so a negative result is corrected below. For example, r=1,
				// g=0, b=0.5 gives -0.5, then 5.5, then 0.9167.
				h = ((g - b) / c ) % 6;
			} else if ( max == g ) {
				h = ( b - r ) / c + 2;
			} else if( max == b ) {
				h  = ( r - g ) / c + 4;
			}
			// The scaling line below, 60*h/360, equals h/6.
			if( h < 0 ) {
				h += 6;
			}
			// scale to hue range of 0 to 1 
			h = 60 * h / 360;
		}
	}

	/// <summary>
	/// 유니티 에디터에서 사용하는 color의 hsv값을 변환하는 용도입니다.
	/// </summary>
	/// <param name="h">유니티 에에서 스포이트로 찍어서 확인하는 h 값.</param>
	/// <param name="s">s값.</param>
	/// <param name="v">v값</param>
	public static Color HSVToRGB(ref float h, ref float s, ref float v) {
		Color color;
		color = new Color();

		float c = s * v;
		float x;
		float hInput = h * 6;

		x = c * (1 - Mathf.Abs(( hInput % 2 ) - 1));

		// For a grey from RGBToHSV (h=-1, s=0), c is 0, so the lift below gives (v,v,v). An h of 1
		// or more matches no branch and gives v-c on every channel.
		if( h < 0 ) {
			color = Color.black;
		} else if( hInput < 1 ) {
			color = new Color( c, x, 0f );
		} else if( hInput < 2 ) {
			color = new Color( x, c, 0f );
		} else if( hInput < 3 ) {
			color = new Color( 0f, c, x );
		} else if( hInput < 4 ) {
			color = new Color( 0f, x, c );
		} else if( hInput < 5 ) {
			color = new Color( x, 0, c );
		} else if( hInput < 6 ) {
			color = new Color( c, 0, x );
		}
		// c is the chroma alone: v - c lifts each channel to the colour's value.
		color = new Color( color.r + v - c, color.g + v - c, color.b + v - c );

		return color;
	}

	//Interpolation
	/// <summary>
	/// 선형보간인 Lerp는 from 과 to 값사이의 value(0~1)로 보간합니다.
	/// value로는 시간이나, 위치 값을 올 수 있습니다.
	/// Clamp는 되지 않으므로
	/// 0~1사이에 있는 value가 아니라면 보간을 넘어서는 값이 나올수 있으므로
	/// 조심해서 사용합시다.
	/// </summary>
	/// <returns>보간된 값.</returns>
	/// <param name="from">보간을 시작하는 기준점</param>
	/// <param name="to">보간을 종료하는 끝점</param>
	/// <param name="value">보간하는 factor value 0~1사이의 값</param>
	public static float LerpUnclamped(float from, float to, float value) {
		//y = (1-x)v_0+xv_1
		return (1.0f - value) * from + value * to;
	}

	public static float GeometricSeries( float a, float r, int n ) {
		// This is the sum of a*r^0 through a*r^n, n+1 terms. Example: a=1, r=2, n=3 gives 15,
		// which is 1+2+4+8. r=1 divides by zero.
		float result = a * ( 1 - Mathf.Pow( r, (float)( n + 1 ) ) ) / ( 1 - r );
		return result;
	}

	public static float GeometricSeries( float a, float r, int n, int m ) {
		// This sums the terms from r^m to r^n. Example: a=1, r=2, m=2, n=3 gives 12, which is 4+8.
		float result = a * ( Mathf.Pow( r, (float)( m ) ) - Mathf.Pow( r, (float)( n + 1 ) ) ) / ( 1 - r );
		return result;
	}

	/// <summary>
	/// 초를 입력하면 24시간 형식의 문자열타입으로 바꾸어 출력합니다.<br />
	/// 형식 : HH:MM:SS
	/// </summary>
	/// <param name="in_secs">초 값.</param>
	public static string GetTime24( double in_secs ) {
		string result = string.Empty;
		int hours, mins, secs;

		// Hours do not wrap at 24 and fractions are truncated. 3725 gives "01:02:05", and 90000
		// gives "25:00:00".
		hours = (int)in_secs / 3600;
		mins = ((int)( in_secs / 60 ) ) % 60;
		secs = (int)in_secs % 60;
		result = string.Format("{0:00}", hours) + ":" + string.Format("{0:00}", mins) + ":" + string.Format("{0:00}", secs);
		return result;
	}

	/// <summary>
	/// GetTime24의 역함수입니다. 지정된 형식의 문자열로 부터 초단위의 값을 출력합니다.
	/// 형식: HH:MM:SS
	/// </summary>
	/// <returns>The time24.</returns>
	/// <param name="time">Time.</param>
	public static float ParseTime24( string time ) {
		char[] seperator = { ':' };
		string[] time_splits = time.Split(seperator);
		float result = 0.0f;

		for( int i = 0; i < time_splits.Length; i++ ) {
			float tfTime = float.Parse(time_splits[i], System.Globalization.CultureInfo.InvariantCulture);
			// The field at index i is weighted 60^(2-i), so exactly three fields are expected.
			// "1:02:05" gives 3725, but "02:05" is read as hours and minutes.
			result += tfTime * Mathf.Pow(60.0f, 2 - i);
		}

		return result;
	}

    #region Ray Utils

    public static bool RayPlaneIntersect(Ray ray, Plane plane, out float dist)
    {
        dist = 0.0f;

        Vector3 plane_normal = plane.normal;
        Vector3 ray_normal = ray.direction;

        float DdotN = Vector3.Dot(ray_normal, plane_normal);

        // ray is paralell the plane
        if (DdotN == 0.0)
        {
            return false;
        }

        // A Unity Plane satisfies dot(normal, p) + distance = 0, so this point lies on it.
        Vector3 P = -plane.distance * plane.normal; // plane's position

        Vector3 O = ray.origin; //P_0
        Vector3 V = P - O;
        float PdotN = Vector3.Dot(V, plane_normal);

        // Unity normalizes Ray.direction, so dist is a world distance along the ray.
        dist = PdotN / DdotN;

        return true;
    }
    #endregion

}
