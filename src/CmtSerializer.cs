using UnityEngine;

public class CmtSerializer
{
	protected static string[] val_separators = { " ", "," };

	/// <summary>
	/// Cells look like "1 2 3" or "1,2" (a missing z is 0). An empty or null cell gives zero.
	/// </summary>
	public static Vector3 ParseVec3(string str)
	{
		Vector3 result = Vector3.zero;
		if (string.IsNullOrEmpty(str))
			return result;
		string[] values = str.Split(val_separators, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < values.Length && i < 3; ++i)
			result[i] = float.Parse(values[i], System.Globalization.CultureInfo.InvariantCulture);
		return result;
	}
}
