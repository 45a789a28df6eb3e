using System;
using SollaBex.utils;

namespace allalor.common.typeutils
{
  /// <summary>
  /// Class names as the remote-object serializer registers them (the [RemoteClass] alias, else the
  /// full type name).
  /// </summary>
  public static class TypeUtils
  {
    /// <summary>
    /// The type registered under the class name; object when none is.
    /// </summary>
    public static Type GetTypeFromClassName (this string className)
    {
      return AssemblyTypeUtil.GetTypeFromClassName (className);
    }

    /// <summary>
    /// The class name the type is registered under; empty when it is not registered.
    /// </summary>
    public static string GetRegisteredClassName (this Type type)
    {
      return AssemblyTypeUtil.GetRegisteredClassName (type);
    }
  }
}
