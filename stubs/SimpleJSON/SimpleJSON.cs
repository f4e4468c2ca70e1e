// Stand-in for SimpleJSON (the form with JSONClass/JSONData): a JSON tree read with Newtonsoft's reader and written back as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                return From(JToken.ReadFrom(reader));
            }
        }

        private static JSONNode From(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var node = new JSONClass();
                    foreach (JProperty p in o.Properties())
                    {
                        node.Add(p.Name, From(p.Value));
                    }
                    return node;
                case JArray a:
                    var array = new JSONArray();
                    foreach (JToken item in a)
                    {
                        array.Add(From(item));
                    }
                    return array;
                default:
                    // Non-string values come back as Newtonsoft writes them, so a number written
                    // 1.50 reads as 1.5, whereas SimpleJSON keeps the token's own text.
                    return token.Type == JTokenType.String ? new JSONData((string)token) : new JSONData(token.ToString(Formatting.None), false);
            }
        }
    }

    public abstract class JSONNode
    {
        /// <summary>A missing key reads as an empty value, as SimpleJSON's placeholder does.</summary>
        public virtual JSONNode this[string key] => new JSONData(string.Empty);
        public virtual string Value => string.Empty;
        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }
        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
        }
        public JSONArray AsArray => this as JSONArray;
    }

    public class JSONData : JSONNode
    {
        private readonly string value;
        private readonly bool quoted;

        internal JSONData(string value, bool quoted) { this.value = value; this.quoted = quoted; }
        public JSONData(string value) : this(value ?? string.Empty, true) { }
        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), false) { }
        public JSONData(bool value) : this(value ? "true" : "false", false) { }

        public override string Value => value;
        /// <summary>
        /// Numbers, booleans and null are written bare here; the old SimpleJSON quotes every
        /// JSONData value as a string.
        /// </summary>
        public override string ToString() => quoted ? JsonConvert.ToString(value) : value;
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>An index out of range reads as an empty value.</summary>
        public JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : new JSONData(string.Empty);
        public int Count => items.Count;
        public void Add(JSONNode item) { items.Add(item); }
        public override string ToString() => "[" + string.Join(",", items) + "]";
    }

    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]

        {

            get

            {

                JSONNode v;

                return fields.TryGetValue(key, out v) ? v : base[key];

            }

        }
        public void Add(string key, JSONNode item) { fields[key] = item; }
        public override string ToString() => "{" + string.Join(",", fields.Select(f => JsonConvert.ToString(f.Key) + ":" + f.Value)) + "}";
    }
}
