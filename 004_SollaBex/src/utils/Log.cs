/*
 * Forwards log messages to a logging class looked up by name through AssemblyTypeUtil, binding
 * once in the static constructor to a static one-string method for each level. A level whose
 * method is not found stays null, and calls to it do nothing. An exception during the lookup is
 * swallowed with the same result. The first use of Log therefore also starts AssemblyTypeUtil's
 * assembly scan.
 */
using System;
using System.Reflection;

namespace SollaBex.utils
{
	internal static class Log
	{
		static Log()
		{
			try
			{
				Type logClass = AssemblyTypeUtil.GetTypeFromClassName("allalor.common.log.Log");
				// GetTypeFromClassName returns typeof(object) rather than null for an unregistered
				// name, so this check always passes and the GetMethod calls then run against that
				// type.
				if (logClass != null)
				{
					Type[] argTypes = new Type[] { typeof(string) };
					traceMethodInfo = logClass.GetMethod("Trace", argTypes);
					debugMethodInfo = logClass.GetMethod("Debug", argTypes);
					infoMethodInfo = logClass.GetMethod("Info", argTypes);
					warningMethodInfo = logClass.GetMethod("Warning", argTypes);
					errorMethodInfo = logClass.GetMethod("Error", argTypes);
					fatalMethodInfo = logClass.GetMethod("Fatal", argTypes);
				}
			}
			catch (Exception)
			{
			}
		}

		private static MethodInfo traceMethodInfo;
		private static MethodInfo debugMethodInfo;
		private static MethodInfo infoMethodInfo;
		private static MethodInfo warningMethodInfo;
		private static MethodInfo errorMethodInfo;
		private static MethodInfo fatalMethodInfo;

		internal static void Trace(string msg)
		{
			if (traceMethodInfo != null)
			{
				// Invoke passes null as the target, so the bound methods must be static; an
				// exception they throw reaches the caller wrapped in TargetInvocationException.
				traceMethodInfo.Invoke(null, new object[] { msg });
			}
		}

		internal static void Debug(string msg)
		{
			if (debugMethodInfo != null)
			{
				debugMethodInfo.Invoke(null, new object[] { msg });
			}
		}

		internal static void Info(string msg)
		{
			if (infoMethodInfo != null)
			{
				infoMethodInfo.Invoke(null, new object[] { msg });
			}
		}

		internal static void Warning(string msg)
		{
			if (warningMethodInfo != null)
			{
				warningMethodInfo.Invoke(null, new object[] { msg });
			}
		}

		internal static void Error(string msg)
		{
			if (errorMethodInfo != null)
			{
				errorMethodInfo.Invoke(null, new object[] { msg });
			}
		}

		internal static void Fatal(string msg)
		{
			if (fatalMethodInfo != null)
			{
				fatalMethodInfo.Invoke(null, new object[] { msg });
			}
		}
	}
}
