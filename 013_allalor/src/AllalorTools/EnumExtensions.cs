using System;
using System.Reflection;

namespace AllalorTools
{
  /// <summary>
  /// Reads attributes set on enumeration values.
  /// </summary>
  public static class EnumExtensions
  {
    /// <summary>
    /// The attribute of the given type set on this value, or null.
    /// </summary>
    public static T GetAttribute<T> (this Enum value) where T : Attribute
    {
      FieldInfo field = value.GetType ().GetField (value.ToString ());
      return field == null ? null : (T)Attribute.GetCustomAttribute (field, typeof (T), false);
    }
  }
}
