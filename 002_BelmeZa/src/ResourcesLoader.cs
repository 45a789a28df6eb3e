using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Loader behind the RData (they load on it) and keeper of the asset bundles. At the bundle root (a URL) the
	/// file named by the settings lists the bundles: <c>{"version": 12, "bundles": [{"name": "ui_HD", "size": 1234,
	/// "hash": "..."}]}</c>. The bundles the settings include that are missing or changed on the device are downloaded
	/// with WWW under persistentDataPath/AssetBundles, where config.json keeps the same list for what is there. A
	/// bundle's assets come from Resources, as the build ships them, but while a downloaded bundle is open (OpenBundle)
	/// the assets it holds are loaded from it (LoadFromOpenBundles).
	/// </summary>
	public class ResourcesLoader : MonoSingleton<ResourcesLoader>
	{
		public enum AssetBundleError
		{
			NotEnoughSpace,
			DownloadFailed,
		}

		/// <summary>
		/// An error with the asset bundles: kind, file, error text.
		/// </summary>
		public static event Action<AssetBundleError, string, string> OnAssetBundleError;

		private const string CONFIG_FILE = "config.json";

		private Dictionary<string, object> m_Local;
		private Dictionary<string, object> m_Remote;
		private string m_Root;
		private readonly List<Dictionary<string, object>> m_ToUpdate = new List<Dictionary<string, object>>();
		private readonly Dictionary<string, WWW> m_OpenBundles = new Dictionary<string, WWW>();

		/// <summary>
		/// Version of the bundles on the device (0 when there are none).
		/// </summary>
		public int AssetBundleVersion { get; private set; }

		/// <summary>
		/// Bytes to download, as found by CheckForUpdates.
		/// </summary>
		public int UpdateSize { get; private set; }

		/// <summary>
		/// Share of UpdateSize downloaded so far, from 0 to 1.
		/// </summary>
		public float DownloadProgress { get; private set; }

		private static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
		}

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Reads what the device holds (config.json); AssetBundleVersion follows it.
		/// </summary>
		public void LoadConfig()
		{
			string file = Path.Combine(Folder, CONFIG_FILE);
			m_Local = (File.Exists(file) ? MiniJSON.Json.Deserialize(File.ReadAllText(file)) : null) as Dictionary<string, object>;
			m_Local = m_Local ?? new Dictionary<string, object> { { "version", 0L }, { "bundles", new List<object>() } };
			AssetBundleVersion = Convert.ToInt32(m_Local["version"]);
		}

		/// <summary>
		/// Reads the list of the bundles at the settings' root, which says what the RData may now come from.
		/// </summary>
		public Coroutine UpdateRData(AssetBundleSettings aSettings)
		{
			return StartCoroutine(ReadRemoteList(aSettings));
		}

		private IEnumerator ReadRemoteList(AssetBundleSettings aSettings)
		{
			m_Root = aSettings.m_AssetsBundleRoot;
			WWW www = new WWW(m_Root + aSettings.m_AssetsBundleName);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				RaiseError(AssetBundleError.DownloadFailed, aSettings.m_AssetsBundleName, www.error);
				yield break;
			}
			m_Remote = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
			if (m_Remote == null)
				RaiseError(AssetBundleError.DownloadFailed, aSettings.m_AssetsBundleName, "not a bundle list");
		}

		/// <summary>
		/// Finds the included bundles that are missing or changed on the device, and their size (UpdateSize);
		/// raises NotEnoughSpace when the drive cannot hold them.
		/// </summary>
		public Coroutine CheckForUpdates(AssetBundleSettings aSettings)
		{
			m_ToUpdate.Clear();
			UpdateSize = 0;
			if (m_Local == null)
				LoadConfig();
			if (m_Remote != null)
			{
				foreach (object item in (List<object>)m_Remote["bundles"])
				{
					Dictionary<string, object> bundle = (Dictionary<string, object>)item;
					string name = (string)bundle["name"];
					if (IsIncluded(aSettings, name) && !Equals(Find(m_Local, name), bundle["hash"]))
					{
						m_ToUpdate.Add(bundle);
						UpdateSize += Convert.ToInt32(bundle["size"]);
					}
				}
				DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath)));
				if (UpdateSize > drive.AvailableFreeSpace)
					RaiseError(AssetBundleError.NotEnoughSpace, aSettings.m_AssetsBundleName, "Disk full: " + UpdateSize + " bytes needed");
			}
			return StartCoroutine(Done());
		}

		/// <summary>
		/// Downloads the bundles CheckForUpdates found, then records the new version on the device.
		/// </summary>
		public Coroutine UpdateAllBundle()
		{
			return StartCoroutine(Download());
		}

		private IEnumerator Download()
		{
			if (m_Remote == null)
				yield break;
			Directory.CreateDirectory(Folder);
			int done = 0;
			DownloadProgress = 0f;
			List<object> local = (List<object>)m_Local["bundles"];
			foreach (Dictionary<string, object> bundle in m_ToUpdate.ToArray())
			{
				string name = (string)bundle["name"];
				WWW www = new WWW(m_Root + name);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					RaiseError(AssetBundleError.DownloadFailed, name, www.error);
					yield break;
				}
				try
				{
					File.WriteAllBytes(Path.Combine(Folder, name), www.bytes);
				}
				catch (IOException e)
				{
					RaiseError(AssetBundleError.DownloadFailed, name, e.Message);
					yield break;
				}
				local.RemoveAll(b => (string)((Dictionary<string, object>)b)["name"] == name);
				local.Add(bundle);
				m_ToUpdate.Remove(bundle);
				done += Convert.ToInt32(bundle["size"]);
				DownloadProgress = UpdateSize > 0 ? (float)done / UpdateSize : 1f;
			}
			m_Local["version"] = m_Remote["version"];
			AssetBundleVersion = Convert.ToInt32(m_Remote["version"]);
			File.WriteAllText(Path.Combine(Folder, CONFIG_FILE), MiniJSON.Json.Serialize(m_Local));
			DownloadProgress = 1f;
		}

		/// <summary>
		/// Reads a downloaded bundle (yield on the WWW); it stays open until CloseBundle.
		/// </summary>
		public WWW OpenBundle(string aBundleName)
		{
			WWW bundle;
			if (!m_OpenBundles.TryGetValue(aBundleName, out bundle))
			{
				bundle = new WWW("file://" + Path.Combine(Folder, aBundleName));
				m_OpenBundles[aBundleName] = bundle;
			}
			return bundle;
		}

		/// <summary>
		/// The asset at the resource path in one of the open bundles; null when none holds it.
		/// </summary>
		public UnityEngine.Object LoadFromOpenBundles(string aPath, Type aType)
		{
			foreach (WWW bundle in m_OpenBundles.Values)
			{
				UnityEngine.Object found = bundle.isDone && bundle.assetBundle != null ? bundle.assetBundle.Load(aPath, aType) : null;
				if (found != null)
					return found;
			}
			return null;
		}

		public void CloseBundle(string aBundleName)
		{
			WWW bundle;
			if (m_OpenBundles.TryGetValue(aBundleName, out bundle))
			{
				bundle.Dispose();
				m_OpenBundles.Remove(aBundleName);
			}
		}

		private static bool IsIncluded(AssetBundleSettings aSettings, string aName)
		{
			List<string> patterns = aSettings.m_IncludedAssetbundles;
			return patterns == null || patterns.Count == 0 || patterns.Exists(p => Regex.IsMatch(aName, p));
		}

		// The hash of a bundle in a list, null when the list lacks it.
		private static object Find(Dictionary<string, object> aList, string aName)
		{
			foreach (object item in (List<object>)aList["bundles"])
			{
				Dictionary<string, object> bundle = (Dictionary<string, object>)item;
				if ((string)bundle["name"] == aName)
					return bundle["hash"];
			}
			return null;
		}

		private static void RaiseError(AssetBundleError aError, string aFile, string aText)
		{
			UnityEngine.Debug.LogWarning("ResourcesLoader: " + aError + " on " + aFile + ": " + aText);
			if (OnAssetBundleError != null)
				OnAssetBundleError(aError, aFile, aText);
		}

		private static IEnumerator Done()
		{
			yield break;
		}
	}
}
