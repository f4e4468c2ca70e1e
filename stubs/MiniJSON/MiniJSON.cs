// Stand-in for MiniJSON: Deserialize gives Dictionary<string, object>, List<object>, string, long, double, bool or null; Serialize writes them back. Both hand on to Newtonsoft.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    return From(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

        private static object From(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => From(p.Value));
                case JArray a: return a.Select(From).ToList();
                case JValue v: return v.Type == JTokenType.Integer ? System.Convert.ToInt64(v.Value) : v.Value;
                default: return null;
            }
        }
    }
}
