/*
 * Gives code a log4net logger whose calls can be stripped at compile time level by level, and
 * which can attach a UnityEngine.Object to a message. The constructor wraps a given ILog, or a
 * root logger when none is given, and caches its inner ILogger. Every log method then makes one
 * call, mLogger.Log(boundary type, level, message, exception), skipping the ILog convenience
 * layer. Each method's Conditional symbols run from its own level up to LOG_ALL, so defining one
 * symbol keeps that level and every more severe one. With none of the six symbols defined, no call
 * to these methods is compiled at all.
 */
using System;
using System.Diagnostics;
using AllalorTools.Reflection;
using log4net;
using log4net.Core;

using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// Instances carry no state beyond the wrapped logger and the boundary type, so one instance
    /// can be shared by every caller that logs through the same ILog.
    /// </summary>
    public class LogWrapper
    {
        #region fields

        /// <summary>
        /// Set once in the constructor and never null afterwards; the IsXxxEnabled properties read
        /// it, while the log methods go through mLogger.
        /// </summary>
        private ILog mLog;
        /// <summary>
        /// Taken from mLog.Logger in the constructor; every log method writes through this ILogger
        /// directly, passing the boundary type explicitly.
        /// </summary>
        private log4net.Core.ILogger mLogger;
        /// <summary>
        /// log4net uses this type to locate the caller: stack frames belonging to it are skipped
        /// when location info is computed. Defaulting to LogWrapper means the frame of the code
        /// that called Debug, Info and so on is reported, not this class.
        /// </summary>
        private Type mCallerStackBoundaryDeclaringType = typeof(LogWrapper);

        #endregion

        #region properties

        /// <summary>
        /// Read on every log call, so a change applies to all later messages from this instance. A
        /// type that wraps this class again would set it to itself, so its own frames are skipped
        /// as well.
        /// </summary>
        public Type CallerStackBoundaryDeclaringType
        {
            get { return mCallerStackBoundaryDeclaringType; }
            set { mCallerStackBoundaryDeclaringType = value; }
        }

        internal ILog Log { get { return mLog; } }

        internal log4net.Core.ILogger Logger { get { return mLogger; } }

        #endregion

        #region constructor

        /// <summary>
        /// Blocks parameterless construction, which would leave mLog and mLogger null and make
        /// every log call throw.
        /// </summary>
        private LogWrapper() { }

        /// <summary>
        /// Passing null is allowed and selects a fallback logger; any non-null ILog is used as
        /// given.
        /// </summary>
        public LogWrapper(ILog aLog)
        {
            // The field initializer has already run, so the assembly looked up here is always
            // LogWrapper's own, even though the setter might change the field later. The fallback
            // is the logger named "root" in that assembly's repository.
            mLog = aLog ?? LogManager.GetLogger(mCallerStackBoundaryDeclaringType.GetAssembly(), "root");
            // Caching the ILogger here lets every log method skip the ILog level checks and pass
            // the boundary type itself.
            mLogger = mLog.Logger;
        }

        #endregion

        #region log methods - LevelDebug

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Debug(object aMessage)
        {
            // The Conditional attributes are evaluated at the call site. Unless LOG_DEBUG or
            // LOG_ALL is defined there, the whole call, argument evaluation included, is left out.
            // IsDebugEnabled still reports log4net's runtime setting, so it can return true while
            // calls are compiled out.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, aMessage, null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Debug(object aMessage, Exception aException)
        {
            // The exception goes as the fourth argument, so log4net stores it on the event
            // separately from the message object.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, aMessage, aException);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void DebugFormat(string aFormat, params object[] aArgs)
        {
            // Formatting happens here, before log4net checks whether Debug is enabled. The string
            // is built even when the event is then dropped. A format string whose placeholders
            // exceed the arguments makes string.Format throw at the caller.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void DebugFormat(string aFormat, object aArg0)
        {
            // The fixed-arity overloads avoid allocating a params array. For example,
            // DebugFormat("{0} items", 3) produces "3 items".
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void DebugFormat(string aFormat, object aArg0, object aArg1)
        {
            // With two arguments, DebugFormat("{0} of {1}", 3, 5) renders "3 of 5" before logging.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0, aArg1), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            // Three arguments map to {0}, {1} and {2} in order. Unused arguments are ignored, and
            // missing ones throw.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0, aArg1, aArg2), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            // The provider controls culture-sensitive formatting of numbers and dates in the
            // arguments; the other overloads use the current culture.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aProvider, aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Debug(object aMessage, Object aContext)
        {
            // Instead of the bare message, a LogMessageWithContext built from the message and the
            // Unity object is handed to log4net as the event's message object.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, new LogMessageWithContext(aMessage, aContext), null);
        }

        /// <exclude/>
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Debug(object aMessage, Object aContext, Exception aException)
        {
            // Same wrapping as the two-argument context overload, with the exception attached to
            // the event as well.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, new LogMessageWithContext(aMessage, aContext), aException);
        }

        /// <exclude/>
        public bool IsDebugEnabled { get { return mLog.IsDebugEnabled; } }

        #endregion

        #region log methods - LevelInfo

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Info(object aMessage)
        {
            // Info calls survive when LOG_INFO, LOG_DEBUG or LOG_ALL is defined. Defining only
            // LOG_DEBUG therefore keeps both Debug and Info calls.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, aMessage, null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Info(object aMessage, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, aMessage, aException);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void InfoFormat(string aFormat, params object[] aArgs)
        {
            // As with the Debug variants, the message is formatted eagerly, whatever level log4net
            // is configured for at runtime.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void InfoFormat(string aFormat, object aArg0)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void InfoFormat(string aFormat, object aArg0, object aArg1)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0, aArg1), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0, aArg1, aArg2), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aProvider, aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Info(object aMessage, Object aContext)
        {
            // The Unity object travels inside the message object, so the exception slot stays null
            // here.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, new LogMessageWithContext(aMessage, aContext), null);
        }

        /// <exclude/>
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Info(object aMessage, Object aContext, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, new LogMessageWithContext(aMessage, aContext), aException);
        }

        /// <exclude/>
        public bool IsInfoEnabled { get { return mLog.IsInfoEnabled; } }

        #endregion

        #region log methods - LevelWarn

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Warn(object aMessage)
        {
            // Warn calls are kept under LOG_WARN or any more verbose symbol. For example, with
            // LOG_WARN alone, Warn, Error and Fatal compile while Info and Debug calls vanish.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, aMessage, null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Warn(object aMessage, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, aMessage, aException);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void WarnFormat(string aFormat, params object[] aArgs)
        {
            // Eager string.Format, as in the other Format overloads. A null format throws before
            // anything is logged.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void WarnFormat(string aFormat, object aArg0)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void WarnFormat(string aFormat, object aArg0, object aArg1)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0, aArg1), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0, aArg1, aArg2), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aProvider, aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Warn(object aMessage, Object aContext)
        {
            // Attaches the Unity object through LogMessageWithContext, like the Debug and Info
            // context overloads.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, new LogMessageWithContext(aMessage, aContext), null);
        }

        /// <exclude/>
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Warn(object aMessage, Object aContext, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, new LogMessageWithContext(aMessage, aContext), aException);
        }

        /// <exclude/>
        public bool IsWarnEnabled { get { return mLog.IsWarnEnabled; } }

        #endregion

        #region log methods - LevelError

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Error(object aMessage)
        {
            // Error adds LOG_ERROR to the symbol list. Only LOG_FATAL alone would strip these
            // calls.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, aMessage, null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Error(object aMessage, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, aMessage, aException);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void ErrorFormat(string aFormat, params object[] aArgs)
        {
            // Formatting errors surface at the call as exceptions and are not logged, since
            // string.Format runs before mLogger.Log.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void ErrorFormat(string aFormat, object aArg0)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void ErrorFormat(string aFormat, object aArg0, object aArg1)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0, aArg1), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0, aArg1, aArg2), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aProvider, aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Error(object aMessage, Object aContext)
        {
            // Context overload at Error level, built the same way as the lower levels.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, new LogMessageWithContext(aMessage, aContext), null);
        }

        /// <exclude/>
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Error(object aMessage, Object aContext, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, new LogMessageWithContext(aMessage, aContext), aException);
        }

        /// <exclude/>
        public bool IsErrorEnabled { get { return mLog.IsErrorEnabled; } }

        #endregion

        #region log methods - LevelFatal

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Fatal(object aMessage)
        {
            // Fatal carries all six symbols, so it is the last level to be compiled out. It
            // disappears only when none of them is defined.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, aMessage, null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Fatal(object aMessage, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, aMessage, aException);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void FatalFormat(string aFormat, params object[] aArgs)
        {
            // Same eager formatting as the other levels, at Fatal.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void FatalFormat(string aFormat, object aArg0)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void FatalFormat(string aFormat, object aArg0, object aArg1)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0, aArg1), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0, aArg1, aArg2), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aProvider, aFormat, aArgs), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Fatal(object aMessage, Object aContext)
        {
            // Context overload at Fatal level; the wrapped message object replaces the plain
            // message.
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, new LogMessageWithContext(aMessage, aContext), null);
        }

        /// <exclude/>
        [Conditional("LOG_FATAL")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_ALL")]
        public void Fatal(object aMessage, Object aContext, Exception aException)
        {
            mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, new LogMessageWithContext(aMessage, aContext), aException);
        }

        /// <exclude/>
        public bool IsFatalEnabled { get { return mLog.IsFatalEnabled; } }

        #endregion
    }
}
