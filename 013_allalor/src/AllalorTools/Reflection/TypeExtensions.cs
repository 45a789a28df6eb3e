using System;
using System.Reflection;

namespace AllalorTools.Reflection
{
  /// <summary>
  /// Reflection helpers on types.
  /// </summary>
  public static class TypeExtensions
  {
    /// <summary>
    /// The assembly that declares the type.
    /// </summary>
    public static Assembly GetAssembly (this Type type)
    {
      return type.Assembly;
    }
  }
}
