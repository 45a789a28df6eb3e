/*
 * Keeps a two-way registry between class-name strings and .NET types in the static mAllTypes
 * dictionary, filled once by scanning assemblies when the class is first used. Lookup by name or
 * by type, instance creation and renaming all read or change that one dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SollaBex.attribute;
using SollaBex.exception;

namespace SollaBex.utils
{
	public static class AssemblyTypeUtil
	{
		/// <summary>
		/// Throws InvalidOperationException if the new name already maps to a different type.
		/// Otherwise it drops the type's current name and registers the type under the new one, so
		/// name lookups and GetRegisteredClassName both see the new name afterwards.
		/// </summary>
		public static void RebaseClass(Type type, string newCanonicalName)
		{
			if (mAllTypes.ContainsKey(newCanonicalName))
			{
				Type t = mAllTypes[newCanonicalName];
				if (t != type)
				{
					string msg = string.Format("Canonical name '{0}' already taken by type '{1}'.", newCanonicalName, t);
					throw new InvalidOperationException(msg);
				}
			}

			// remove existing entry
			string existingCanonicalName = GetRegisteredClassName(type);
			mAllTypes.Remove(existingCanonicalName);

			// register under new name
			mAllTypes[newCanonicalName] = type;
		}

		public static string GetRegisteredClassName(Type type)
		{
			if (mAllTypes.ContainsValue(type))
			{
				return mAllTypes[type];
			}

			return string.Empty;
		}

		public static Type GetTypeFromClassName(string className)
		{
			// An unknown name gives typeof(object), not null.
			if (!mAllTypes.ContainsKey(className))
			{
				return typeof(object);
			}

			return mAllTypes[className];
		}

		public static object CreateInstanceFromClassName(string className)
		{
			object obj = null;

			// An unknown name returns null without throwing. If a registered type fails to
			// construct, the failure is rethrown as InstantiationException carrying the original
			// error.
			if (mAllTypes.ContainsKey(className))
			{
				Type t = mAllTypes[className];
				try
				{
					obj = Activator.CreateInstance(t);
				}
				catch (Exception ex)
				{
					string msg = string.Format("Inistantiation failed for Type={0}. Check innerException for details.", t);
					throw new InstantiationException(msg, ex);
				}
			}

			return obj;
		}

		private static DoubleLinkDictionary<string, Type> mAllTypes = new DoubleLinkDictionary<string, Type>();


		private class InitDict
		{
			private List<Assembly> GetAssembliesToParse()
			{
				try
				{
					Assembly entryAsm = Assembly.GetEntryAssembly();
					if (entryAsm != null)
					{
						AssemblyName[] referencedAssemblies = entryAsm.GetReferencedAssemblies();
						List<AssemblyName> asms = new List<AssemblyName>(referencedAssemblies.Length + 1);
						asms.Add(entryAsm.GetName());
						asms.AddRange(referencedAssemblies);

						List<Assembly> asmList = new List<Assembly>();
						// Loads the entry assembly and its direct references only; any that cannot
						// be found, loaded or parsed is skipped.
						foreach (AssemblyName asmName in asms)
						{
							if (asmName != null)
							{
								try
								{
									asmList.Add(Assembly.Load(asmName));
								}
								catch (System.IO.FileNotFoundException)
								{
								}
								catch (System.IO.FileLoadException)
								{
								}
								catch (BadImageFormatException)
								{
								}
							}
						}

						return asmList;
					}
					else
					{
						// When there is no entry assembly, falls back to every assembly already
						// loaded in the current domain, as it also does on MethodAccessException.
						return new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
					}
				}
				catch (System.MethodAccessException)
				{
					return new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				}
			}

			public InitDict()
			{
				List<Assembly> asms = GetAssembliesToParse();

				foreach (Assembly asm in asms)
				{
					Type[] types = null;
					try
					{
						types = asm.GetTypes();
					}
					catch (ReflectionTypeLoadException ex)
					{
						// A partial type load still yields the types that did load; the failed
						// slots are null and are skipped below.
						types = ex.Types;
					}

					if (types != null)
					{
						Type attrType = typeof(RemoteClassAttribute);

						foreach (var type in types)
						{
							if (type != null)
							{
								string className = type.FullName;
								var remoteClassAttributes = type.GetCustomAttributes(attrType, false);
								// Exactly one RemoteClassAttribute with a non-empty alias replaces
								// FullName as the key. More than one aborts the scan with an
								// exception, which surfaces as a type initialization failure.
								if (remoteClassAttributes.Length == 1)
								{
									RemoteClassAttribute classAttr = (RemoteClassAttribute)remoteClassAttributes[0];
									if (!string.IsNullOrEmpty(classAttr.alias))
									{
										className = classAttr.alias;
									}
								}
								else if (remoteClassAttributes.Length > 1)
								{
									string msg = string.Format("Ambiguous class alias. Type '{0}' has multiple [RemoteClass] attribute and/or attributes derived from RemoteClassAttribute, attached.", type);
									throw new CustomAttributeFormatException(msg);
								}

								// The first type registered under a name keeps it, and later
								// duplicates are ignored.
								if (!mAllTypes.ContainsKey(className))
								{
									mAllTypes.Add(className, type);
								}
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// Static initializers run in declaration order, so mAllTypes exists before this InitDict
		/// constructor fills it.
		/// </summary>
		private static InitDict initDict = new InitDict();
	}

}
