// Stand-in for MiniJSON: JSON text to and from Dictionary<string,object>, List<object>, string, long, double, bool and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>The value the text holds, or null when it is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					if (reader.Read()) return null;
					return ToPlain(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					return v is long ? v : (object)(double)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.String: return (string)token;
				case JTokenType.Boolean: return (bool)token;
				default: return null;
			}
		}

		/// <summary>JSON text of dictionaries, lists, strings, numbers, booleans and null; anything else is written as its ToString().</summary>
		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string || value is char) { WriteString(sb, value.ToString()); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			if (value is float) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is double) { sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is decimal)
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
				return;
			}
			WriteString(sb, value.ToString());
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
