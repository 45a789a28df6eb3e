// Stand-in for UnityEngine's Debug: writes to the console and to Application.RegisterLogCallback's handler; drawing does nothing.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class Debug
	{
		public static bool developerConsoleVisible { get; set; }
		/// <summary>
		/// Settable here and true by default, while Unity's is read-only and tells whether the
		/// build is a development build.
		/// </summary>
		public static bool isDebugBuild { get; set; } = true;

		private static void Write(LogType type, string message, string stackTrace)
		{
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine("[" + type + "] " + message);
			Application.LogCallback callback = Application.s_LogCallback;
			if (callback != null)
				callback(message, stackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString(), string.Empty); }
		public static void LogWarning(object message) { Write(LogType.Warning, message == null ? "Null" : message.ToString(), string.Empty); }
		public static void LogError(object message) { Write(LogType.Error, message == null ? "Null" : message.ToString(), Environment.StackTrace); }
		// The context object (what the console would select) is not shown.
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty); }

		/// <summary>
		/// Break does nothing here, while Unity's pauses the editor.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}
}
