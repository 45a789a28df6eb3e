/*
 * Boots the first scene frame by frame until TitleScreen is loaded, with content served by
 * FolderServer from the repository's cdn folder or from an edited copy of it. The constructor
 * points persistent data at a fresh temp folder, registers the first and title scene builders, and
 * clears the static version config. Dispose quits the game, restores the shipped CDN address,
 * empties the census and template caches, and deletes the temp folder. Quit is also called partway
 * through a test, so a second boot runs over the same saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.versioning.census;
using UnityEngine;
using Xunit;

/// <summary>
/// The program's first scene booting through the engine's frame step, against the repository's cdn/ content served
/// on loopback (the CDN entry of the ServerConnections asset is pointed at the test's server) or against nothing.
/// </summary>
public class BootTests : IDisposable
{
	/// <summary>
	/// Frame limit for each boot wait; a boot that needs more frames fails its assertion.
	/// </summary>
	private const int MAX_FRAMES = 3000;
	/// <summary>
	/// Save names that Quit unregisters, so a second boot in the same test starts with none of them
	/// registered.
	/// </summary>
	private static readonly string[] s_Saves = { "PlayerProfile", "CharacterProfiles", "Unlocks", "TimeProfile" };

	/// <summary>
	/// A unique folder for each test instance holds both the persistent data and any copied CDN.
	/// </summary>
	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
	private readonly string m_ShippedCdn;

	public BootTests()
	{
		// Saved because tests overwrite Cdn.m_CDNTemplate with their server's URL, and Dispose
		// puts this value back.
		m_ShippedCdn = Cdn.m_CDNTemplate;
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		StandInEngine.SceneBuilders[Program.TITLE_SCENE] = Program.BuildTitleScene;
		// As in a new process, no versions data is loaded yet.
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		Quit();
		Cdn.m_CDNTemplate = m_ShippedCdn;
		CensusCache.Instance.Clear();
		TemplateManager.Instance.TemplateCache.Clear();
		Directory.Delete(m_Root, true);
	}

	internal static CensusInfo Cdn
	{
		// The first census entry of the first server; its m_CDNTemplate is the address the tests
		// point at their server.
		get { return ServerConnectionsAcess.Instance.m_Servers[0].m_Server.m_CensusInfo[0]; }
	}

	internal static string CdnFolder([CallerFilePath] string aThisFile = null)
	{
		// CallerFilePath supplies this source file's own path, so the cdn folder is found two
		// levels above the test folder whatever the working directory.
		return Path.Combine(Path.GetDirectoryName(aThisFile), "..", "..", "cdn");
	}

	// The game's process ends: every object goes, and its saves let go of the profiles.
	internal static void Quit()
	{
		StandInEngine.Reset();
		foreach (string save in s_Saves)
			ProfileManager.InstanceQuick.Unregister(save, true);
		LocalizationTests.ForgetLanguage();
	}

	private static bool BootToTitle()
	{
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		// True only if TitleScreen is loaded within MAX_FRAMES frames.
		return StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", MAX_FRAMES);
	}

	[Fact]
	public void BootReachesTheTitleSceneWithTheShippedContentAndGrantsTheFirstLaunchItemsOnce()
	{
		using (FolderServer server = new FolderServer(CdnFolder()))
		{
			Cdn.m_CDNTemplate = server.Url;
			Assert.True(BootToTitle());
			Assert.Empty(StandInEngine.Errors);
			// The first launch must yield localized text, the ui_SD bundle saved under persistent
			// data, 10 ore, Tyrux as the current dino and the Crane prop unlocked.
			Assert.Equal("Options", Localizer.GetString(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_TITLE"));
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles", "ui_SD")));
			Assert.Equal(10, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.Equal("Tyrux", PlayerProfile.Instance.GetCurrentDino());
			Assert.True(Unlocks.Instance.IsPropUnlocked("Crane"));

			// Booting again over the same persistent folder must find saved data with ore still at
			// 10, so the first-launch grant is not added a second time.
			Quit();
			Assert.True(BootToTitle());
			Assert.True(PlayerProfile.Instance.HaveSavedData);
			Assert.Equal(10, PlayerProfile.Instance.GetCurrentOreQuantity());
		}
	}

	[Fact]
	public void ANewerAppVersionPromptsForTheUpdateAndTheBootGoesOnAfterItsButton()
	{
		using (FolderServer server = new FolderServer(CdnListingVersion11First(true)))
		{
			Cdn.m_CDNTemplate = server.Url;
			StandInEngine.LoadScene(Program.FIRST_SCENE);
			ConfirmMessagePopupSceen popup = null;
			// With a released newer version listed, the boot stops at a confirm popup whose text
			// mentions 1.1.
			Assert.True(StandInEngine.RunUntil(() => (popup = ScreenManager.Instance.GetComponentInChildren<ConfirmMessagePopupSceen>()) != null, MAX_FRAMES));
			Assert.Contains("1.1", popup.m_TextLabel.text);
			// Thirty more frames without a press show that the boot waits for the button and does
			// not reach the title by itself.
			StandInEngine.RunFrames(30);
			Assert.NotEqual("TitleScreen", StandInEngine.LoadedScene);

			// Sends OnClick to the button named OK, the event NGUI sends when the button is
			// tapped.
			UICamera.Notify(Array.Find(popup.GetComponentsInChildren<UIButton>(), b => b.name == "OK").gameObject, "OnClick", null);

			Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", MAX_FRAMES));
			// The button must open the store URL, and then the boot goes on to the title.
			Assert.Contains("market://details?id=com.ixlevia.dinotrux", Application.OpenedURLs);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void BootReachesTheTitleSceneOnADeviceWithAnotherCalendar()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// th-TH uses the Thai Buddhist calendar by default, so any date formatting or parsing
		// during the boot sees year numbers that differ from Gregorian ones.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
		try
		{
			using (FolderServer server = new FolderServer(CdnFolder()))
			{
				Cdn.m_CDNTemplate = server.Url;
				Assert.True(BootToTitle());
			}
		}
		finally
		{
			// Restored in finally so that a failing boot does not leave the Thai culture set for
			// other tests.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AnUnreleasedVersionListedFirstPromptsForNoUpdate()
	{
		using (FolderServer server = new FolderServer(CdnListingVersion11First(false)))
		{
			Cdn.m_CDNTemplate = server.Url;
			Assert.True(BootToTitle());
			// An unreleased 1.1 is passed over, so no update popup appears.
			Assert.Null(ScreenManager.Instance.GetComponentInChildren<ConfirmMessagePopupSceen>());
		}
	}

	// A copy of the shipped CDN whose version list names 1.1, released or not, before the app's own 1.0.
	private string CdnListingVersion11First(bool aReleased)
	{
		string cdn = Path.Combine(m_Root, "cdn");
		CopyFolder(CdnFolder(), cdn);
		string versions = Path.Combine(cdn, "census", "3", "versions.json");
		// Adds the new entry at the head of androidVersions by plain text replacement, so [ {1.0}
		// ] becomes [ {1.1}, {1.0} ]. The file must contain that exact unspaced text for this to
		// work.
		File.WriteAllText(versions, File.ReadAllText(versions).Replace("\"androidVersions\":[", "\"androidVersions\":[{\"major\":1,\"minor\":1,\"revision\":0,\"released\":" + (aReleased ? "true" : "false") + "},"));
		return cdn;
	}

	private static void CopyFolder(string aFrom, string aTo)
	{
		foreach (string file in Directory.GetFiles(aFrom, "*", SearchOption.AllDirectories))
		{
			// Keeps each file's path relative to the source folder and creates its subfolders
			// first.
			string to = Path.Combine(aTo, Path.GetRelativePath(aFrom, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
	}

	/// <summary>Serves a folder's files over HTTP on a free loopback port, the JSON files naming it in place of the
	/// shipped CDN's address, and keeps the paths asked for.</summary>
	internal sealed class FolderServer : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly List<string> m_Requests = new List<string>();

		/// <summary>
		/// The port is picked once, when the server is constructed, and the listener prefix uses
		/// it.
		/// </summary>
		public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

		/// <summary>The paths asked for under images/, in order.</summary>
		public string[] Images
		{
			// Taken under the lock because requests are recorded on the serving task's thread.
			get { lock (m_Requests) return m_Requests.FindAll(aPath => aPath.StartsWith("/images/")).ToArray(); }
		}

		public FolderServer(string aFolder)
		{
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			// Answers one request at a time on a background task until GetContext throws, which
			// happens once Dispose closes the listener.
			Task.Run(() =>
			{
				while (true)
				{
					HttpListenerContext context;
					try
					{
						context = m_Listener.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					lock (m_Requests)
						m_Requests.Add(context.Request.Url.LocalPath);
					string file = Path.Combine(aFolder, context.Request.Url.LocalPath.TrimStart('/'));
					if (File.Exists(file))
					{
						// In JSON files the shipped CDN address is replaced by this server's URL,
						// so links in the content lead back here. Other files are sent as stored
						// bytes.
						byte[] bytes = file.EndsWith(".json") ? Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace(ShopSession.SHIPPED_CDN, Url)) : File.ReadAllBytes(file);
						context.Response.ContentLength64 = bytes.Length;
						// HEAD requests get the length but no body.
						if (context.Request.HttpMethod != "HEAD")
							context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					else
					{
						// A missing file gets a 404 and no body.
						context.Response.StatusCode = 404;
					}
					context.Response.Close();
				}
			});
		}

		public static int FreePort()
		{
			// Binding to port 0 makes the system pick a free loopback port, which is read back and
			// released at once.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			m_Listener.Close();
		}
	}
}
