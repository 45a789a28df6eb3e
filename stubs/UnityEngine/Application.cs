// Stand-in for UnityEngine's Application, Time, Screen, SystemInfo, Input, Handheld and Microphone: plain values, settable for tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static string s_PersistentDataPath;
		internal static LogCallback s_LogCallback;

		/// <summary>URLs passed to OpenURL, in order (nothing is opened).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>
		/// These are fixed values: isEditor is always false and isPlaying always true, whereas
		/// Unity reports whether the game runs in the editor and is in play mode.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// UNITY_PERSISTENT_DATA_PATH or StandInEngine.PersistentDataPath; by default a folder under the temp folder.
		public static string persistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(s_PersistentDataPath))
				{
					string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					s_PersistentDataPath = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-data") : env;
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Writes no file and does nothing, unlike Unity, which saves a PNG screenshot under the
		/// given name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }

		/// <summary>Loads the scene (StandInEngine.LoadScene) at once; the operation is done.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			StandInEngine.LoadScene(name);
			return new AsyncOperation();
		}

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
	}

	public static class Time
	{
		public static float time { get { return StandInEngine.s_Time; } }
		public static float deltaTime { get { return StandInEngine.s_DeltaTime; } }
		public static int frameCount { get { return StandInEngine.s_FrameCount; } }
		public static float realtimeSinceStartup { get { return StandInEngine.s_Realtime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; } = -2;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "StandIn";
		public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000000";
		public static string graphicsDeviceName { get; set; } = "None";
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>No touches and no mouse by default; tests set <see cref="Touches"/> and <see cref="MouseButtonsDown"/>.</summary>
	public static class Input
	{
		public static Touch[] Touches = new Touch[0];
		public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();

		public static Touch[] touches { get { return Touches; } }
		public static bool GetMouseButtonDown(int button) { return MouseButtonsDown.Contains(button); }

		internal static void Reset()
		{
			Touches = new Touch[0];
			MouseButtonsDown.Clear();
		}
	}

	public static class Handheld
	{
		/// <summary>Movies asked for, in order (nothing is played).</summary>
		public static readonly List<string> PlayedMovies = new List<string>();

		public static void PlayFullScreenMovie(string path)
		{
			PlayedMovies.Add(path);
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
		}
	}

	/// <summary>
	/// No microphone by default (settable <see cref="devices"/>); a recording is a clip of what the device hears:
	/// a steady signal of amplitude <see cref="InputLevel"/> (0, silence, by default) while a source plays it.
	/// </summary>
	public static class Microphone
	{
		public static string[] devices { get; set; } = new string[0];
		public static float InputLevel;

		private static bool s_Recording;

		/// <summary>
		/// deviceName, loop, lengthSec and frequency are all ignored here, while Unity's clip holds
		/// lengthSec times frequency samples taken from the named device.
		/// </summary>
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { s_Recording = true; return new AudioClip { m_MicrophoneLevel = () => InputLevel }; }
		public static void End(string deviceName) { s_Recording = false; }
		/// <summary>
		/// One flag serves every device name, so any name counts as recording after any Start,
		/// unlike Unity, which tracks each device.
		/// </summary>
		public static bool IsRecording(string deviceName) { return s_Recording; }
		/// <summary>
		/// Always 1, whatever the device or state, unlike Unity, which gives the current sample
		/// position in the recording buffer.
		/// </summary>
		public static int GetPosition(string deviceName) { return 1; }

		internal static void Reset()
		{
			devices = new string[0];
			InputLevel = 0f;
			s_Recording = false;
		}
	}
}
