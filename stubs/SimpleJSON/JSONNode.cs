// A small replacement for SimpleJSON's JSONNode (not that library): only the members src calls,
// with the parsing handed to System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>A value in a JSON text: object, array, string, number, true, false or null.</summary>
    public class JSONNode
    {
        private readonly JsonElement m_Element;

        private JSONNode(JsonElement element) { m_Element = element; }

        /// <summary>Throws JsonException on text that is not JSON.</summary>
        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return new JSONNode(doc.RootElement.Clone());
        }

        /// <summary>The member of that name; null when there is none or this is not an object.</summary>
        public JSONNode this[string key]
        {
            get
            {
                if (m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(key, out JsonElement child))
                    return new JSONNode(child);
                return null;
            }
        }

        /// <summary>The array's element at that index; null when out of range or this is not an array.</summary>
        public JSONNode this[int index]
        {
            get
            {
                if (m_Element.ValueKind == JsonValueKind.Array && index >= 0 && index < m_Element.GetArrayLength())
                    return new JSONNode(m_Element[index]);
                return null;
            }
        }

        /// <summary>The elements of an array or the members of an object; 0 for any other value.</summary>
        public int Count
        {
            get
            {
                if (m_Element.ValueKind == JsonValueKind.Array) return m_Element.GetArrayLength();
                if (m_Element.ValueKind == JsonValueKind.Object)
                {
                    int n = 0;
                    foreach (JsonProperty p in m_Element.EnumerateObject()) n++;
                    return n;
                }
                return 0;
            }
        }

        /// <summary>A string's text, a number's or true/false's own text; empty for null, objects and arrays.</summary>
        public string Value
        {
            get
            {
                switch (m_Element.ValueKind)
                {
                    case JsonValueKind.String: return m_Element.GetString();
                    case JsonValueKind.Number: return m_Element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        /// <summary>The value read as an integer; 0 when it is not one.</summary>
        public int AsInt
        {
            get { return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0; }
        }

        /// <summary>The value read as a number; 0 when it is not one.</summary>
        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f; }
        }

        /// <summary>true/false in any case; other text is true when not empty.</summary>
        public bool AsBool
        {
            get { return bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value); }
        }
    }
}
