using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using allalor.common.log.listeners;
using Repackaged.JetBrains.Annotations;

namespace allalor.common.log
{
  // Creates a better descriptive logging system and avoid having to dependent on
  // Unity3D, Log4Net, NLog or any other third party.
  public static class Log
  {
    #region Fields


    private static readonly Dictionary<LogLevel, string> TagByLevel;
    private static Dictionary<Type, LogListener> _listenersByType;
    private static List<LogListener> _listeners;

    #endregion

    #region Ctor & Static Ctor

    /// <summary>
    /// Log is a static logger that filters by level and sends each message to every registered
    /// listener.
    /// </summary>
    static Log()
    {
      // Reset must run before anything else here. It sets Level to DEBUG and creates the listener
      // collections that the rest of Log relies on.
      Reset();

      Array levels = Enum.GetValues(typeof(LogLevel));
      TagByLevel = new Dictionary<LogLevel, string>(levels.Length);
      // Each tag is the enum member's name, so LogLevel.WARNING gives "WARNING".
      foreach(LogLevel level in levels) 
      {
        TagByLevel[level] = level.ToString();
      }
    }

    #endregion

		#region Public Properties

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    /// <value>The <see cref="LogLevel"/></value>
    public static LogLevel Level 
    { 
      get; 
      set; 
    }

		#endregion

    #region Methods

		#region Reset

    /// <summary>
    /// Resets the <see cref="Log"/> class to its initial values.
    /// </summary>
    public static void Reset()
    {
      // Messages ordered below DEBUG in LogLevel are dropped until Level is lowered.
      Level = LogLevel.DEBUG;

      _listenersByType = new Dictionary<Type, LogListener>();
      // On the first call, from the static constructor, the list is still null. Later calls
      // dispose every listener before it is dropped.
      if (_listeners != null) {
        foreach (var listener in _listeners) {
          listener.Dispose();
        }
        _listeners.Clear();
      }
      _listeners = new List<LogListener>();
    }

		#endregion
		#region Listeners

    /// <summary>
    /// Adds a listener of the specified type.
    /// </summary>
    /// <remarks>If a listener already exists of that type, nothing happens.</remarks>
    /// <returns>The added <see cref="LogListener"/></returns>
    public static T AddListener<T>() where T : LogListener, new()
    {
      // At most one listener exists per exact type. A repeated call returns the existing instance
      // and creates nothing.
      if (HasListener<T>()) 
      {
        return GetListener<T>();
      } 
      else 
      {
        var listener = new T();
        // The list and the map must stay in step. The list gives write order (order of addition),
        // and the map gives lookup by type.
        _listeners.Add(listener);
        _listenersByType.Add(typeof(T), listener);
        return listener;
      }
    }
    
    /// <summary>
    /// Gets a log listener if one exists.
    /// </summary>
    /// <returns>If a listener exists, its returned and null if not.</returns>
    public static T GetListener<T> () where T : LogListener
    {
      if (HasListener<T>()) 
      {
        // Lookup is by exact type. A ConsoleLogListener is not found through
        // GetListener<LogListener>().
        return (T) _listenersByType [typeof (T)];
      } 
      return null;
    }

    /// <summary>
    /// Determines whether there is a listener of the specified type.
    /// </summary>
    /// <returns><c>true</c> if there is a listener of this type, that is, an AddListeners was called for this type; otherwise, <c>false</c>.</returns>
    public static bool HasListener<T>() where T : LogListener
    {
      return _listenersByType.ContainsKey(typeof(T));
    }

    /// <summary>
    /// Removes a listener of the specified type.
    /// </summary>
    public static void RemoveListener<T>() where T : LogListener
    {
      if (HasListener<T>()) 
      {
        var type = typeof(T);
        var listener = _listenersByType[type];
        _listeners.Remove(listener);
        _listenersByType.Remove(type);
        // It is disposed only after leaving both collections, so Write no longer reaches it.
        listener.Dispose();
      }
    }

		#endregion
		#region Write

    private static void Write (string message, LogLevel level, params object[] formatArgs)
    {
      // Levels are compared by their numeric enum order.
      if (level < Level) 
        return;

      // Formatting happens only when arguments are given. A message with no arguments passes
      // through untouched, braces included.
      if (formatArgs != null && formatArgs.Length > 0)
        message = string.Format (message, formatArgs);

      // Skipping one frame drops Write itself. The search below then skips the public Log wrappers
      // to find the real caller. false means no file or line data is collected.
      var trace = new StackTrace (1, false);
      var frames = trace.GetFrames();

      if (frames != null) 
      {
        var caller = frames.FirstOrDefault (s => s.GetMethod ().DeclaringType != typeof (Log));
        if (caller != null) 
        {
          var method = caller.GetMethod ();
          var type = GetTypeDisplayName (method.DeclaringType);

          // For example "WARNING Player::Update - low health".
          message = string.Format ("{0} {1}::{2} - {3}", TagByLevel [level], type, method.Name, message);
        } 
        else 
        {
          message = string.Format ("{0} - {1}", TagByLevel [level], message);
        }
      }

      // Every listener gets every message that passed Level, along with its level, for any further
      // filtering of its own.
      foreach (var listener in _listeners) {
        listener.Write (message, level);
      }   
    }

    /// <summary>
    /// Nested types are named with their enclosing types and no namespace. For example Inner inside
    /// Outer gives "Outer.Inner".
    /// </summary>
    static string GetTypeDisplayName(Type type)
    {
      if (type.IsNested)
      {
        var result = new StringBuilder(type.Name);

        while(type.IsNested)
        {
          type = type.DeclaringType;

          result.Insert(0, string.Format("{0}.", type.Name));
        }

        return result.ToString();
      }
      return type.Name; // Class is not nested (no outter class)
    }

		#endregion
		#region Methodes

		#region Trace

    /// <summary>
    /// StringFormatMethod lets the annotation tooling check args against the placeholders in
    /// format.
    /// </summary>
    [StringFormatMethod ("format")]
    public static void Trace (string format, params object[] args)
    {
      Log.Write (format, LogLevel.TRACE, args);
    }

    /// <summary>
    /// This overload never formats, so braces in message are written as given.
    /// </summary>
    public static void Trace (string message)
    {
      Log.Write (message, LogLevel.TRACE);
    }

		#endregion
		#region Debug

    [StringFormatMethod ("format")]
    public static void Debug (string format, params object[] args)
    {
      Log.Write (format, LogLevel.DEBUG, args);
    }

    public static void Debug (string message)
    {
      Log.Write (message, LogLevel.DEBUG);
    }

		#endregion
		#region Info

    [StringFormatMethod ("format")]
    public static void Info (string format, params object[] args)
    {
      Log.Write (format, LogLevel.INFO, args);
    }

    public static void Info (string message)
    {
      Log.Write (message, LogLevel.INFO);
    }

    #endregion
    #region Warning

    [StringFormatMethod ("format")]
    public static void Warning (string format, params object[] args)
    {
      Log.Write (format, LogLevel.WARNING, args);
    }

    public static void Warning (string message)
    {
      Log.Write (message, LogLevel.WARNING);
    }

		#endregion
		#region Error

    [StringFormatMethod ("format")]
    public static void Error (string format, params object[] args)
    {
      Log.Write (format, LogLevel.ERROR, args);
    }

    public static void Error (string message)
    {
      Log.Write (message, LogLevel.ERROR);
    }

		#endregion
		#region Fatal

    [StringFormatMethod ("format")]
    public static void Fatal (string format, params object[] args)
    {
      Log.Write (format, LogLevel.FATAL, args);
    }

    public static void Fatal (string message)
    {
      Log.Write (message, LogLevel.FATAL);
    }

		#endregion

    #endregion

    #endregion
  }
}
