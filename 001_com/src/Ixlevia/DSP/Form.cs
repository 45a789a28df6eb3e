using System;
using System.Collections.Generic;
using System.Text;

namespace Ixlevia.DSP {

/// <summary>
/// URL-encoded form body: fields are set by name and ToString gives "a=1&amp;b=2" in the order set.
/// </summary>
public class Form
{
	List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

	public string this[string key] {
		set {
			fields.RemoveAll(f => f.Key == key);
			fields.Add(new KeyValuePair<string, string>(key, value));
		}
	}

	public override string ToString()
	{
		StringBuilder body = new StringBuilder();
		foreach (KeyValuePair<string, string> field in fields) {
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? string.Empty));
		}
		return body.ToString();
	}
}

}
