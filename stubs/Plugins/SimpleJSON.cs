// Stand-in for the SimpleJSON plug-in (namespace SimpleJSON): parsing and writing hand on to System.Text.Json; only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // A key or index that is not there gives a JSON null node (AsInt 0, AsBool false, Count 0, string null).
        public virtual JSONNode this[string key]
        {
            get { return new JSONNull(); }
        }

        /// <summary>
        /// These indexers can only be read; in SimpleJSON they can also be set, so scripts cannot
        /// assign through node[key] against this stub.
        /// </summary>
        public virtual JSONNode this[int index]
        {
            get { return new JSONNull(); }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        // The node's text as the game sees it: a string's content, a number's digits, "true"/"false", or null.
        public virtual string Value
        {
            get { return null; }
        }

        public virtual int AsInt
        {
            get
            {
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return (int)number;
                }
                return 0;
            }
        }

        /// <summary>
        /// For any text other than true or false this gives false, while SimpleJSON gives true for
        /// any non-empty text.
        /// </summary>
        public virtual bool AsBool
        {
            get
            {
                bool flag;
                return bool.TryParse(Value, out flag) && flag;
            }
        }

        /// <summary>
        /// In SimpleJSON, the base Add does nothing on a string, number, bool or null node; this
        /// stub throws instead.
        /// </summary>
        public virtual void Add(string key, JSONNode item)
        {
            throw new InvalidOperationException("Only a JSON object or array can be added to.");
        }

        public virtual void Add(JSONNode item)
        {
            throw new InvalidOperationException("Only a JSON array can be added to without a key.");
        }

        internal abstract void WriteTo(Utf8JsonWriter writer);

        // Compact JSON text, written by System.Text.Json.
        public override string ToString()
        {
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                WriteTo(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        // Empty text gives null; text that is not JSON throws (JsonException).
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            JsonDocumentOptions options = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };
            using (JsonDocument document = JsonDocument.Parse(text, options))
            {
                return FromElement(document.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj.Add(property.Name, FromElement(property.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(FromElement(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONString(element.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(element.GetDouble());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return new JSONNull();
            }
        }

        public static implicit operator JSONNode(string value)
        {
            return value == null ? (JSONNode)new JSONNull() : new JSONString(value);
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static implicit operator JSONNode(int value)
        {
            return new JSONNumber(value);
        }

        public static implicit operator int(JSONNode node)
        {
            return node == null ? 0 : node.AsInt;
        }

        public static implicit operator JSONNode(bool value)
        {
            return new JSONBool(value);
        }

        public static implicit operator bool(JSONNode node)
        {
            return node != null && node.AsBool;
        }
    }

    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode item;
                if (key != null && items.TryGetValue(key, out item))
                {
                    return item;
                }
                return new JSONNull();
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        // A key that is already there gets the new value in its old place.
        public override void Add(string key, JSONNode item)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            items[key] = item ?? new JSONNull();
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> pair in items)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.WriteTo(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index >= 0 && index < items.Count)
                {
                    return items[index];
                }
                return new JSONNull();
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        // An array has no keys: the key is ignored and the item goes on the end.
        public override void Add(string key, JSONNode item)
        {
            Add(item);
        }

        public override void Add(JSONNode item)
        {
            items.Add(item ?? new JSONNull());
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in items)
            {
                item.WriteTo(writer);
            }
            writer.WriteEndArray();
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string value;

        public JSONString(string value)
        {
            this.value = value ?? "";
        }

        public override string Value
        {
            get { return value; }
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStringValue(value);
        }
    }

    public class JSONNumber : JSONNode
    {
        private readonly double value;

        public JSONNumber(double value)
        {
            this.value = value;
        }

        private bool IsWhole
        {
            get { return value == Math.Floor(value) && Math.Abs(value) < 1e15; }
        }

        public override string Value
        {
            get
            {
                return IsWhole
                    ? ((long)value).ToString(CultureInfo.InvariantCulture)
                    : value.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        public override int AsInt
        {
            get { return (int)value; }
        }

        public override bool AsBool
        {
            get { return value != 0; }
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            if (IsWhole)
            {
                writer.WriteNumberValue((long)value);
            }
            else
            {
                writer.WriteNumberValue(value);
            }
        }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool value;

        public JSONBool(bool value)
        {
            this.value = value;
        }

        public override string Value
        {
            get { return value ? "true" : "false"; }
        }

        public override int AsInt
        {
            get { return value ? 1 : 0; }
        }

        public override bool AsBool
        {
            get { return value; }
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteBooleanValue(value);
        }
    }

    /// <summary>
    /// A null node's Value is null in this stub, whereas SimpleJSON's JSONNull gives the text null.
    /// </summary>
    public class JSONNull : JSONNode
    {
        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }
}
