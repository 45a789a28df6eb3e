// Stand-in for MiniJSON: JSON text to and from Dictionary<string,object>, List<object>, string, long, double, bool and null.
using System;
using System.Collections.Generic;
using System.IO;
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
					return v is long ? v : (double)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.String: return (string)token;
				case JTokenType.Boolean: return (bool)token;
				default: return null;
			}
		}

		/// <summary>JSON text of dictionaries, lists, strings, numbers, booleans and null.</summary>
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
