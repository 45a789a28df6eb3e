// Stand-in for UniWeb's HTTP.Headers: header names (case-insensitive) with their values.
using System;
using System.Collections.Generic;

namespace HTTP
{
	public class Headers
	{
		private readonly Dictionary<string, List<string>> m_Values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public void Add(string name, string value)
		{
			List<string> values;
			if (!m_Values.TryGetValue(name, out values)) m_Values[name] = values = new List<string>();
			values.Add(value);
		}

		public void Set(string name, string value)
		{
			m_Values[name] = new List<string> { value };
		}

		/// <summary>The first value of the header, or null.</summary>
		public string Get(string name)
		{
			List<string> values;
			return m_Values.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
		}

		internal IEnumerable<KeyValuePair<string, List<string>>> All { get { return m_Values; } }
	}
}
