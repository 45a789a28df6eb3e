// Stand-in for FullSerializer's JSON value, `fsData`; holds a Newtonsoft.Json token.
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public sealed class fsData
	{
		internal fsData(JToken token)
		{
			Token = token ?? JValue.CreateNull();
		}

		internal JToken Token { get; private set; }

		public override string ToString()
		{
			return fsJsonPrinter.CompressedJson(this);
		}
	}

	/// <summary>Stand-in for FullSerializer's JSON reader.</summary>
	public static class fsJsonParser
	{
		/// <summary>Parses JSON text; malformed text throws.</summary>
		public static fsData Parse(string input)
		{
			return new fsData(JToken.Parse(input));
		}
	}

	/// <summary>Stand-in for FullSerializer's JSON writer.</summary>
	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data)
		{
			return data.Token.ToString(Newtonsoft.Json.Formatting.None);
		}

		public static string PrettyJson(fsData data)
		{
			return data.Token.ToString(Newtonsoft.Json.Formatting.Indented);
		}
	}
}
