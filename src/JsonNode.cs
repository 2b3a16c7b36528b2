using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Solleren
{
    /// <summary>
    /// A read-only node of a parsed JSON text (System.Text.Json underneath). Objects are read by
    /// key, arrays by index, and values with Get&lt;T&gt;().
    /// A key that is not there, an index out of range, or indexing into a value that is not an
    /// object or array gives a "missing" node rather than null or an exception: its Count is 0, it
    /// enumerates nothing, indexing it gives another missing node, and Get&lt;T&gt;() gives
    /// default(T) (null for string). So int.Parse(node["absent"].Get&lt;string&gt;()) throws
    /// inside int.Parse, and an absent list reads as an empty one.
    /// </summary>
    public class JsonNode : IEnumerable<JsonNode>
    {
        private static readonly JsonDocumentOptions s_ParseOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        private static readonly JsonNode s_Missing = new JsonNode();

        private readonly JsonElement _Element;
        private readonly bool _IsMissing;

        private JsonNode()
        {
            _IsMissing = true;
        }

        private JsonNode(JsonElement element)
        {
            _Element = element;
            _IsMissing = false;
        }

        /// <summary>
        /// Parses a whole JSON text. A leading byte order mark is ignored. Invalid JSON throws
        /// (JsonException), as does a null text.
        /// </summary>
        public static JsonNode Parse(string json)
        {
            if (json.Length > 0 && json[0] == '\uFEFF')
                json = json.Substring(1);

            // Clone detaches the root from the document, so the document can be disposed here.
            using (JsonDocument document = JsonDocument.Parse(json, s_ParseOptions))
            {
                return new JsonNode(document.RootElement.Clone());
            }
        }

        /// <summary>
        /// The value under key in an object; a missing node otherwise.
        /// </summary>
        public JsonNode this[string key]
        {
            get
            {
                if (!_IsMissing && key != null && _Element.ValueKind == JsonValueKind.Object && _Element.TryGetProperty(key, out JsonElement value))
                    return new JsonNode(value);
                return s_Missing;
            }
        }

        /// <summary>
        /// The element at index in an array; a missing node otherwise.
        /// </summary>
        public JsonNode this[int index]
        {
            get
            {
                if (!_IsMissing && _Element.ValueKind == JsonValueKind.Array && 0 <= index && index < _Element.GetArrayLength())
                    return new JsonNode(_Element[index]);
                return s_Missing;
            }
        }

        /// <summary>
        /// Elements of an array, or properties of an object; 0 for anything else.
        /// </summary>
        public int Count
        {
            get
            {
                if (_IsMissing) return 0;
                switch (_Element.ValueKind)
                {
                    case JsonValueKind.Array:
                        return _Element.GetArrayLength();
                    case JsonValueKind.Object:
                        var count = 0;
                        foreach (JsonProperty property in _Element.EnumerateObject())
                            count++;
                        return count;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// For string: a JSON string gives its text, a number or true/false gives its JSON text
        /// (e.g. "12"), null or a missing node gives null, and an object or array gives its raw
        /// JSON. Any other T is deserialized from the value; a missing node or JSON null gives
        /// default(T).
        /// </summary>
        public T Get<T>()
        {
            if (_IsMissing || _Element.ValueKind == JsonValueKind.Null || _Element.ValueKind == JsonValueKind.Undefined)
                return default(T);

            if (typeof(T) == typeof(string))
            {
                string text = _Element.ValueKind == JsonValueKind.String ? _Element.GetString() : _Element.GetRawText();
                return (T)(object)text;
            }

            return _Element.Deserialize<T>();
        }

        /// <summary>
        /// An array yields its elements in order. No caller enumerates an object; one yields its
        /// property values in file order. Anything else yields nothing.
        /// </summary>
        public IEnumerator<JsonNode> GetEnumerator()
        {
            if (_IsMissing) yield break;

            if (_Element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement element in _Element.EnumerateArray())
                    yield return new JsonNode(element);
            }
            else if (_Element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in _Element.EnumerateObject())
                    yield return new JsonNode(property.Value);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

// Namespaces that some files name in a using while nothing is used from them. Declared here,
// empty, so those usings resolve.
namespace Solleren_Json
{
}

namespace AppleSimpleJSON
{
}

namespace MiniJSON
{
}
