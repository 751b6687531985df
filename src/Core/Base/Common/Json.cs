/*
 * Converts JSON text to plain .NET values through Newtonsoft's token tree, and objects back to
 * JSON, so callers work with dictionaries and lists instead of JToken.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixdalor.Core.Base.Common
{
    /// <summary>
    /// JSON through Newtonsoft.Json. Deserialize gives Dictionary&lt;string, object&gt;,
    /// List&lt;object&gt;, string, long, double, bool or null.
    /// </summary>
    public class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static object Deserialize(string json)
        {
            // Null or empty input gives null rather than an exception.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Date-like strings stay strings.
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return ToObject(JToken.ReadFrom(reader));
            }
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    // Recursive, so nested objects and arrays come out as Dictionary and List all
                    // the way down.
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JTokenType.Array:
                    return token.Select(ToObject).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Integer:
                    // Whole numbers are always long, so 5 comes back as 5L and unboxing it
                    // straight to int throws.
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                default:
                    // Strings and every remaining token kind come back as their text.
                    return token.ToString();
            }
        }
    }
}
