// Stands in for the JSON helper class the game calls (JSON.JsonDecode / JSON.JsonEncode), handing the
// work to Newtonsoft.Json: objects are Hashtables, arrays ArrayLists, numbers doubles.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON
{
    // Hashtable / ArrayList / double / string / bool / null; null also for empty or invalid input.
    public static object JsonDecode(string json)
    {
        if (string.IsNullOrEmpty(json)) return null;
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read()) return null; // text after the value
                return FromToken(token);
            }
        }
        catch (JsonException) { return null; }
    }

    // Hashtable / IDictionary, IList, numbers, strings, bools and null; null if a value has another type.
    public static string JsonEncode(object json)
    {
        try { return ToToken(json).ToString(Formatting.None); }
        catch (ArgumentException) { return null; }
    }

    static object FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = FromToken(p.Value);
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token) list.Add(FromToken(item));
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.String:
                return (string)token;
            default:
                return null;
        }
    }

    static JToken ToToken(object value)
    {
        if (value == null) return JValue.CreateNull();
        if (value is string || value is char) return new JValue(value.ToString());
        if (value is IDictionary dictionary)
        {
            JObject obj = new JObject();
            foreach (DictionaryEntry e in dictionary) obj[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = ToToken(e.Value);
            return obj;
        }
        if (value is IList items)
        {
            JArray array = new JArray();
            foreach (object item in items) array.Add(ToToken(item));
            return array;
        }
        return new JValue(value); // bool and numbers; ArgumentException for any other type
    }
}
