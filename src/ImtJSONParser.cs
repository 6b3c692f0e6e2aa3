using SimpleJSON;

/// <summary>
/// Turns a JSON node into an object of type T.
/// </summary>
public interface ImtJSONParser<T>
{
	T ParseToObj(JSONNode node);
}
