/*
 * Exercises localization at three layers: the driver that loads compressed sections from resource
 * folders and applies replacement tags, the game's choice of language (device language, else the
 * config default, else English), and the Localizer and label components that fill widgets.
 * WriteSection builds section files under a temporary root. Tests put that root first in the
 * resource roots and remove it when they finish. ForgetLanguage resets static state shared by
 * Localizer, TGameLanguageHelper and the driver, so each test calls it before and after its work
 * to keep languages from leaking between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using allalor.localization.driver;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;
using allalor.localization.driver.utils;
using com.garrarel.dinotrux.config.@global;
using com.garrarel.dinotrux.language;
using Ionic.Zlib;
using SollaBex;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	/// <summary>
	/// Writes Localization/&lt;language&gt;/&lt;name&gt;.bytes under the resource root (a fresh one by default) as the
	/// loader reads it: zlib over the AMF3 form of a LocalizationSection whose guids are sorted ordinally.
	/// </summary>
	internal static string WriteSection(string aName, Dictionary<string, string> aStrings, string aLanguage = "en", string aRoot = null)
	{
		// Keys and values go into two separate byte blobs, and sortedByGuid holds, per entry, the
		// offsets where its key and its value start.
		var guids = new List<byte>();
		var strings = new List<byte>();
		var section = new allalor.localization.driver.messaging.LocalizationSection { sectionName = aName, cultureCode = aLanguage, sortedByGuid = new List<List<int>>(), sortedByUTF = new List<int>() };
		foreach (var pair in aStrings.OrderBy(aPair => aPair.Key, StringComparer.Ordinal))
		{
			// Offsets are taken before appending, so the first entry gets {0, 0} and the second
			// gets the byte lengths of the first key and value.
			section.sortedByGuid.Add(new List<int> { guids.Count, strings.Count });
			guids.AddRange(StringConvertion.ToAmfByteArray(pair.Key));
			strings.AddRange(StringConvertion.ToAmfByteArray(pair.Value));
		}
		section.guids = guids.ToArray();
		section.strings = strings.ToArray();

		// With no root given, each call gets a fresh folder; passing a root lets several languages
		// share one.
		string root = aRoot ?? Path.Combine(Path.GetTempPath(), "localization-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "Localization", aLanguage));
		File.WriteAllBytes(Path.Combine(root, "Localization", aLanguage, aName + ".bytes"), ZlibStream.CompressBuffer(AMF3.serialize(section)));
		return root;
	}

	[Fact]
	public void LoadedSectionGivesItsStringsWithReplacementTags()
	{
		string root = WriteSection("dino_ui", new Dictionary<string, string> { { "wash", "Wash {name}!" }, { "feed", "Feed" }, { "repair", "Repair" } });
		// Inserted at index 0 so this root is searched before any other.
		StandInEngine.ResourceRoots.Insert(0, root);
		LocalizationDriver driver = LocalizationDriver.Instance;
		// The driver is a shared singleton, so sections loaded by earlier tests are cleared first.
		driver.Reset();
		bool? loaded = null;
		try
		{
			// The callback has already run when LoadSection returns, since its result is asserted
			// without stepping a frame.
			driver.LoadSection("dino_ui", aSuccess => loaded = aSuccess);
			// The tag is added after loading and still applies, so replacement happens when a
			// string is read.
			driver.AddReplacementTag(new StringReplacementTag("{name}", "Ty Rux"));

			Assert.True(loaded);
			Assert.Equal("Wash Ty Rux!", driver.GetString("dino_ui", "wash"));
			Assert.Equal("Repair", driver.GetString("dino_ui", "repair"));
			// An unknown id comes back as the id itself, as does any id from a section never
			// loaded.
			Assert.Equal("unknown_id", driver.GetString("dino_ui", "unknown_id"));
			Assert.Equal("feed", driver.GetString("dino_parent", "feed"));
		}
		finally
		{
			StandInEngine.ResourceRoots.Remove(root);
			driver.Reset();
		}
	}

	[Fact]
	public void AMissingSectionFileFailsItsLoad()
	{
		LocalizationDriver driver = LocalizationDriver.Instance;
		driver.Reset();
		bool? loaded = null;
		driver.LoadSection("dino_missing", aSuccess => loaded = aSuccess);
		// A failed load reports false at once and records no section name.
		Assert.False(loaded);
		Assert.Empty(driver.LoadedSectionNames);
	}

	// The application starts anew: no text loaded, no language chosen, the device in English.
	internal static void ForgetLanguage()
	{
		// Private statics are cleared through reflection, so the next lookup picks the language
		// again from scratch.
		typeof(Localizer).GetField("m_IsLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(TGameLanguageHelper).GetField("m_SelectedGameLanguageShort", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
		LocalizationDriver.Instance.Reset();
		LocalizationDriver.Instance.Language = LocalizationDriver.DefaultLanguage;
		Application.systemLanguage = SystemLanguage.English;
	}

	// The game languages shipped with the CDN content, any more given, and a global config naming the default one.
	private static void LoadLanguages(string aDefaultId, (string, Type, string)[] aMore = null, [CallerFilePath] string aHere = "")
	{
		// CallerFilePath gives this source file's path, so cdn/templates is found two folders up
		// whatever the working directory is.
		string folder = Path.Combine(Path.GetDirectoryName(aHere), "..", "..", "cdn", "templates");
		List<(string, Type, string)> templates = new List<(string, Type, string)> { ("global", typeof(TGlobalConfig), "{\"defaultUnknowLanguage\":\"" + aDefaultId + "\"}") };
		foreach (string file in new[] { "language_en", "language_fr" })
			templates.Add((file, typeof(TGameLanguage), File.ReadAllText(Path.Combine(folder, file + ".json"))));
		templates.AddRange(aMore ?? new (string, Type, string)[0]);
		GameTemplates.Load(templates.ToArray());
	}

	// A widget of a screen shown now, with its localizer set in the inspector; it fills itself when it starts.
	private static T Show<T, TLocalizer>(string aId, bool aToUpperCase = false) where T : MonoBehaviour where TLocalizer : LabelLocalizer
	{
		GameObject widget = new GameObject(aId);
		// The widget stays inactive while its components are configured, so the localizer's fields
		// are set before it starts. Activating it and stepping a frame runs its start, which fills
		// the text.
		widget.SetActive(false);
		T shown = widget.AddComponent<T>();
		TLocalizer localizer = widget.AddComponent<TLocalizer>();
		localizer.m_Section = LocalizationSection.dino_ui;
		localizer.m_ID = aId;
		localizer.m_ToUpperCase = aToUpperCase;
		widget.SetActive(true);
		StandInEngine.Step();
		return shown;
	}

	[Fact]
	public void TheGameLoadsTheDevicesLanguageAndAChangeOfLanguageReachesTheLabelsShownAfterIt()
	{
		string root = WriteSection("dino_ui", new Dictionary<string, string> { { "UI_OPTIONS_MENU_TITLE", "Réglages" }, { "UI_LOGIN_USERNAME", "Nom" } }, "fr");
		WriteSection("dino_ui", new Dictionary<string, string> { { "UI_OPTIONS_MENU_TITLE", "Settings" }, { "UI_LOGIN_USERNAME", "User name" } }, "en", root);
		StandInEngine.Reset();
		StandInEngine.ResourceRoots.Insert(0, root);
		ForgetLanguage();
		LoadLanguages("language_en");
		Application.systemLanguage = SystemLanguage.French;
		try
		{
			LocalizationManager.Instance.LoadLocalization(false);
			StandInEngine.Step();
			// The device is French and French has a template, so both the Localizer and the driver
			// switch to fr.
			Assert.Equal(("fr", "fr"), (Localizer.CurrentLanguage, LocalizationDriver.Instance.Language));
			UILabel title = Show<UILabel, LabelLocalizer>("UI_OPTIONS_MENU_TITLE");
			UIInput user = Show<UIInput, UIInputLocalizer>("UI_LOGIN_USERNAME", true);
			// The input's localizer upper-cases, turning "Nom" into "NOM".
			Assert.Equal(("Réglages", "NOM"), (title.text, user.defaultText));

			// The cheat "Set Language en".
			TGameLanguageHelper.ForceChangeLanguageDebug("en");

			// Widgets shown after the change are filled in English.
			Assert.Equal("Settings", Show<UILabel, LabelLocalizer>("UI_OPTIONS_MENU_TITLE").text);
			Assert.Equal("User name", Show<UIInput, UIInputLocalizer>("UI_LOGIN_USERNAME").defaultText);
			// A label filled before the change keeps its French text.
			Assert.Equal("Réglages", title.text);
			Assert.Equal("UI_MISSING", Show<UILabel, LabelLocalizer>("UI_MISSING").text);
			// dino_parent was never written, so the id comes back unchanged.
			Assert.Equal("UI_PARENT_TITLE", Localizer.GetString(LocalizationSection.dino_parent, "UI_PARENT_TITLE"));
			Assert.Empty(StandInEngine.Errors);
		}
		finally
		{
			ForgetLanguage();
			StandInEngine.ResourceRoots.Remove(root);
		}
	}

	[Fact]
	public void TheLanguageIsTheDevicesWhenAvailableElseTheConfigsDefaultElseEnglish()
	{
		ForgetLanguage();
		try
		{
			// The extra German template is marked unavailable, which lets the device-language
			// fallback be tested.
			LoadLanguages("language_fr", new[] { ("language_de", typeof(TGameLanguage), "{\"available\":false,\"shortName\":\"de\",\"unitySystemLanguage\":15}") });
			Assert.Equal(new[] { "de", "en", "fr" }, TGameLanguageHelper.GetAllLanguageShortName().OrderBy(aName => aName));
			Application.systemLanguage = SystemLanguage.English;
			Assert.Equal("en", TGameLanguageHelper.SelectedGameLanguage);
			// A short name with no template is refused, and the current selection stays.
			Assert.False(TGameLanguageHelper.SetSelectedLanguage("it"));
			Assert.Equal("en", TGameLanguageHelper.SelectedGameLanguage);

			ForgetLanguage();
			Application.systemLanguage = SystemLanguage.German;
			// German is unavailable, so the config default, French, is chosen.
			Assert.Equal("fr", TGameLanguageHelper.SelectedGameLanguage);

			ForgetLanguage();
			// The default now names a template that is not loaded, so selection falls back to
			// English.
			LoadLanguages("language_it");
			Application.systemLanguage = SystemLanguage.Japanese;
			Assert.Equal("en", TGameLanguageHelper.SelectedGameLanguage);
		}
		finally
		{
			ForgetLanguage();
		}
	}

	[Fact]
	public void TextsAreAMarkerBeforeLoadingTakeTheirParamsAndTheStarLanguageMasksThem()
	{
		string root = WriteSection("dino_ui", new Dictionary<string, string> { { "UI_ORE_COUNT", "{0} ore" } });
		StandInEngine.ResourceRoots.Insert(0, root);
		ForgetLanguage();
		LoadLanguages("language_en");
		try
		{
			// Before Load, every lookup returns this marker instead of text.
			Assert.Equal("LOCALIZATION_NOT_LOADED_YET", Localizer.GetString(LocalizationSection.dino_ui, "UI_ORE_COUNT"));
			Localizer.Load();
			// The parameters fill the {0} placeholder.
			Assert.Equal("12 ore", Localizer.GetString(LocalizationSection.dino_ui, "UI_ORE_COUNT", new[] { "12" }));

			Localizer.SetLanguage("*");
			// "it" names no loaded language and does not replace the star language.
			Localizer.SetLanguage("it");

			// Under the star language the formatted text "12 ore" (six characters) becomes six
			// stars.
			Assert.Equal("******", new Localizer(LocalizationSection.dino_ui, "UI_ORE_COUNT").GetString(new[] { "12" }));
			// The driver keeps English while the Localizer reports the star language.
			Assert.Equal(("*", "en"), (Localizer.CurrentLanguage, LocalizationDriver.Instance.Language));
		}
		finally
		{
			ForgetLanguage();
			StandInEngine.ResourceRoots.Remove(root);
		}
	}
}
