using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Where the asset bundles are (root URL and the name of their list there) and which of them to keep up to
	/// date (regular expressions on the bundle names; none means all).
	/// </summary>
	public class AssetBundleSettings : ScriptableObject
	{
		public string m_AssetsBundleRoot;
		public string m_AssetsBundleName;
		public List<string> m_IncludedAssetbundles = new List<string>();
	}
}
