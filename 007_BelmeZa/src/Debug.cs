/*
 * Routes Unity-style debug calls into log4net. The static constructor gets a logger for this class
 * and then runs the configuration step. When nothing has configured the repository of this class's
 * assembly yet, that step falls back to a default setup with a Unity appender and a console
 * appender. The Log, LogWarning, LogError and LogException methods pass this class to log4net as
 * the stack boundary, so the recorded location is their caller. Those methods, like the drawing
 * methods, are conditional and vanish from builds that define none of their listed symbols. The
 * remaining members forward to UnityEngine.Debug or wrap log4net loggers for other code.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using AllalorTools.Reflection;
using UnityEngine;
using BelmeZa;

using Object = UnityEngine.Object;

	/// <summary>
	/// Exposes logging capabilities with named method groups to facilitate log-control.
	/// Typically you log an exception using LogException() and log important state about your game using 
	/// Log() and LogWarning().<br />
	/// This integrates into Unity's detailed filtering by allowing you to disable groups of log messages 
	/// by defining constants in BuildSettings.<br />
	/// See https://unity3d.com/learn/tutorials/topics/best-practices/debugging-tips?playlist=17141 for
	/// details
	///  
	/// USAGE
	/// <code>
	/// Debug.Log("A debug message");
	/// void MyMethod() {
	/// 	q = Quaternion.identity;
	/// 	Debug.Log("A debug message with context: ", this);
	/// 	Debug.Log("An obtrusive debug pause message with context: ", this);
	/// }
	/// </code>
	/// 
	/// <para>
	/// Used Unity's Debug class to render wrapper methods based on:
	/// http://answers.unity3d.com/questions/1001627/define-debuglog.html
	/// http://answers.unity3d.com/questions/1074006/how-to-write-a-wrapper-around-unitys-debugdrawline.html
	/// </para>
	/// </summary>
	/// <remarks>
	/// Further Refernces: http://answers.unity3d.com/questions/1142214/previously-obsolete-classes-and-class-members.html
	/// </remarks>
	public sealed class Debug
	{
		/// <summary>
		/// Gives the Log4Net.UnityEditorConfigurator script capability to override its config-file path via this reference.
		/// </summary>
		/// <see cref="BelmeZa.UnityEditorConfigurator">
		/// BelmeZa.UnityEditorConfigurator
		/// </see>
		public readonly static string LOG4NET_CONFIG_PATH = "Configs/" + typeof(UnityEditorConfigurator).Name;

		/// <summary>
		/// Shared by every logging method here and assigned before any configuration runs; the
		/// fallback path replaces it with a freshly fetched logger.
		/// </summary>
		private static log4net.Core.ILogger s_Logger;

		/// <summary>
		/// Passed to log4net as the caller stack boundary, so location info skips the frames of
		/// this wrapper class and points at the code that called it.
		/// </summary>
		private readonly static Type DECLARING_TYPE = typeof(Debug);

		static Debug()
		{
			s_Logger = s_Logger ?? LogManager.GetLogger(typeof(Debug)).Logger;
			// Must follow the assignment above, because DefaultLog4NetSetup writes its "Using
			// default" message through s_Logger.
			LoadConfig();
		}

		private static void LoadConfig()
		{
			UnityEditorConfigurator config = null;

			if (config != null)
			{
				try {
					config.Init();
				}
				catch (Exception ex) {
					DefaultLog4NetSetup();

					// Fetch this logger again because it's current instance is nulled out before this method call is made
					s_Logger = LogManager.GetLogger(typeof(Debug)).Logger;
					s_Logger.Log(DECLARING_TYPE, Level.Severe, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", ex);
				}
			}
			else
				// Fall back on default log4net configuration if the editor config object couldn't be found
				DefaultLog4NetSetup();
		}

		#region INTERNAL MEMBERS
		
		/// <summary>
		/// Lets other code hand in a configurator. A null one goes straight to the default setup.
		/// If Init throws, the default setup runs and the exception is logged through a newly
		/// fetched logger, so the exception is recorded and not passed on to the caller.
		/// </summary>
		internal static void LoadConfig(UnityEditorConfigurator aConfig)
		{
			if (aConfig != null)
			{
				try {
					aConfig.Init();
				}
				catch (Exception ex) {
					DefaultLog4NetSetup();

					// Fetch this logger again because it's current instance is nulled out before this method call is made
					s_Logger = LogManager.GetLogger(typeof(Debug)).Logger;
					s_Logger.Log(DECLARING_TYPE, Level.Log4Net_Debug, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", ex);
				}
			}
			else
				// Fall back on default log4net configuration if the editor config object couldn't be found
				DefaultLog4NetSetup();
		}// LoadConfig()

		/// <summary>
		/// Default setup with two appenders, one for Unity's built-in logging, and one for VS Debug messages.
		/// <para>
		/// This method uses a ConsolePlusAppender which appends to OutputDebugEx without allocating new mem per log-call.
		/// </para>
		/// </summary>
		private static void DefaultLog4NetSetup()
		{
			// The repository is keyed by this class's assembly, the same one that
			// GetLogger(string) below uses.
			var repo = LogManager.GetRepository(typeof(Debug).GetAssembly());

			// Runs only when the repository is not yet configured. A configuration made by Init,
			// or an earlier default setup, is kept as is, and no second pair of appenders is
			// added.
			if (!repo.Configured)
			{
				// %-4timestamp pads the milliseconds since startup to four characters, and
				// %-5level pads the level to five. A warning at 12 ms therefore begins "* 12
				// [thread] WARN  ".
				var unityLayout = new PatternLayout() { ConversionPattern = "* %-4timestamp [%thread] %-5level %logger - %message%newline" };
				// Log4net layouts and appenders take effect only after ActivateOptions, so each
				// one is called right after its properties are set.
				unityLayout.ActivateOptions();

				var unityAppender = new UnityDebugAppender() {
					Name      = "DefaultUnityDebugAppender",
					Threshold = Level.All,
					Layout    = unityLayout
				};
				unityAppender.ActivateOptions();

				var consoleLayout = new PatternLayout() { ConversionPattern = "* %-4timestamp [%thread] %-5level %logger - %message%newline" };
				consoleLayout.ActivateOptions();

				var consoleAppender = new ConsolePlusAppender() {
					Name           = "DefaultConsolePlusAppender",
					Threshold      = Level.All,
					Layout         = consoleLayout,
					FixLocationInfo = true
				};
				consoleAppender.ActivateOptions();

				// Attaches both appenders to the repository's root, which marks the repository as
				// configured.
				BasicConfigurator.Configure(repo, unityAppender, consoleAppender);
				s_Logger.Log(DECLARING_TYPE, Level.Info, "Using default log4net configuration.", null);
			}// configured
		}// DefaultLog4NetSetup()

		/// <summary>
		/// Each Conditional attribute names a symbol. A call is compiled into the calling assembly
		/// when any one of them is defined there, and is dropped entirely, arguments included, when
		/// none is.
		/// </summary>
		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration, bool aDepthTest) {
			UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration, aDepthTest);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration) {
			UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor) {
			UnityEngine.Debug.DrawLine(aStart, aEnd, aColor);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd) {
			UnityEngine.Debug.DrawLine(aStart, aEnd);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration) {
			UnityEngine.Debug.DrawRay(aStart, aDir, aColor, aDuration);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor) {
			UnityEngine.Debug.DrawRay(aStart, aDir, aColor);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir) {
			UnityEngine.Debug.DrawRay(aStart, aDir);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration, bool aDepthTest) {
			UnityEngine.Debug.DrawRay(aStart, aDir, aColor, aDuration, aDepthTest);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void Log(object aMessage) {
			// Plain messages go out at Debug level with no exception attached.
			s_Logger.Log(DECLARING_TYPE, Level.Debug, aMessage, null);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void Log(object aMessage, Object aContext) {
			// The object handed to log4net is a LogMessageWithContext built from the message and
			// the Unity object, not the raw message itself.
			s_Logger.Log(DECLARING_TYPE, Level.Debug, new LogMessageWithContext(aMessage, aContext), null);
		}

		/// <summary>
		/// This compiles in under more symbols than Log, including LOG_ERROR, LOG_FATAL and
		/// LOG_WARN, so errors survive builds that strip debug output. The exception's Message
		/// becomes the log text, and the exception itself goes along for appenders to render.
		/// </summary>
		[Conditional("LOG_DEBUG"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogException(Exception aException) {
			s_Logger.Log(DECLARING_TYPE, Level.Error, aException.Message, aException);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogException(Exception aException, Object aContext) {
			s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aException.Message, aContext), aException);
		}

		/// <summary>
		/// Warnings compile in under LOG_WARN as well, but not under LOG_ERROR or LOG_FATAL alone.
		/// </summary>
		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogWarning(object aMessage) {
			s_Logger.Log(DECLARING_TYPE, Level.Warn, aMessage, null);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogWarning(object aMessage, Object aContext) {
			s_Logger.Log(DECLARING_TYPE, Level.Warn, new LogMessageWithContext(aMessage, aContext), null);
		}

		/// <summary>
		/// Same symbol set as LogException, at Error level but without an exception object.
		/// </summary>
		[Conditional("LOG_DEBUG"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogError(object aMessage) {
			s_Logger.Log(DECLARING_TYPE, Level.Error, aMessage, null);
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
		public static void LogError(object aMessage, Object aContext) {
			s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aMessage, aContext), null);
		}

		/// <summary>
		/// Pauses the editor through Unity. It is compiled only under the debug, info or all
		/// symbols.
		/// </summary>
		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void Break() {
			UnityEngine.Debug.Break();
		}

		[Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
		public static void ClearDeveloperConsole() {
			UnityEngine.Debug.ClearDeveloperConsole();
		}

		/// <summary>
		/// Forwards to the configurator's static method, and it is not conditional, so the call
		/// stays in every build.
		/// </summary>
		[Obsolete("Starting at Unity v4.5.5, This call is no longer necessary.")]
		public static void StartListeningToUnityNativeMessages() {
			BelmeZa.UnityEditorConfigurator.StartListeningToUnityNativeMessages();
		}

		/// <summary>
		/// Unlike the log methods, this property and isDebugBuild carry no Conditional attribute
		/// and always read or write Unity's values.
		/// </summary>
		public static bool developerConsoleVisible
		{
			get {
				return UnityEngine.Debug.developerConsoleVisible;
			}
			set {
				UnityEngine.Debug.developerConsoleVisible = value;
			}
		}

		public static bool isDebugBuild
		{
			get {
				return UnityEngine.Debug.isDebugBuild;
			}
		}

		#endregion INTERNAL

		#region LOGGER WRAPPERS

		/// <summary>
		/// Each call wraps the log4net logger in a new LogWrapper. The name is looked up in the
		/// repository of this class's assembly.
		/// </summary>
		public static LogWrapper GetLogger(string aName) {
			return new LogWrapper(LogManager.GetLogger(typeof(Debug).GetAssembly(), aName));
		}

		public static LogWrapper GetLogger(string aRepository, string aName) {
			return new LogWrapper(LogManager.GetLogger(aRepository, aName));
		}

		public static LogWrapper GetLogger(Assembly aRepositoryAssembly, string aName) {
			return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
		}

		public static LogWrapper GetLogger(Type aType) {
			return new LogWrapper(LogManager.GetLogger(aType));
		}

		public static LogWrapper GetLogger(string aRepository, Type aType) {
			return new LogWrapper(LogManager.GetLogger(aRepository, aType));
		}

		public static LogWrapper GetLogger(Assembly aRepositoryAssembly, Type aType) {
			return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
		}

		/// <summary>
		/// With only a name, log4net picks the repository from the assembly that calls it, here
		/// this one. The internal overloads return DefaultLogWrapper instances typed as
		/// InternalLogWrapper.
		/// </summary>
		internal static InternalLogWrapper GetInternalLogger(string aName) {
			return new DefaultLogWrapper(LogManager.GetLogger(aName));
		}

		internal static InternalLogWrapper GetInternalLogger(string aRepository, string aName) {
			return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aName));
		}

		internal static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, string aName) {
			return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
		}

		internal static InternalLogWrapper GetInternalLogger(Type aType) {
			return new DefaultLogWrapper(LogManager.GetLogger(aType));
		}

		internal static InternalLogWrapper GetInternalLogger(string aRepository, Type aType) {
			return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aType));
		}

		internal static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, Type aType) {
			return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
		}

		#endregion LOGGER WRAPPERS

		#region UTILITIES

		/// <summary>
		/// Builds "assembly.Type[.name]". Type Foo in assembly Game with aName "AI" gives
		/// "Game.Foo.AI", and with the default empty name it gives "Game.Foo". If reading the
		/// assembly name throws, only the type name is used, giving "Foo.AI".
		/// </summary>
		internal static string GenerateLoggerName(Type aType, string aName = "") {
			string rootNamespace;
			try {
				rootNamespace = aType.GetAssembly().GetName().Name + "." + aType.Name;
			}
			catch {
				rootNamespace = aType.Name;
			}
			return rootNamespace + (string.IsNullOrEmpty(aName) ? "" : "." + aName);
		}
		#endregion UTILITIES
	}
