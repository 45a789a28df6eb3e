using System.Collections.Generic;
using System.Reflection;

namespace System {
  /// <summary>
  /// This class provides useful helpers methods that let us have better fine grained seeking of the different kind of members that we found in
  /// a <see cref="Type"/>.
  /// </summary>
  /// <remarks>
  /// Not all members can expose their attribute (constructors and types for example) so you must keep this in mind when using this class.
  /// </remarks>
  public static partial class TypeExtensions
  {
    /// <summary>
    /// <see cref="Type.GetFields()"/>
    /// </summary>
    public static FieldInfo[] GetFields<T> (this Type type) where T : Attribute
    {
      // Defaults to public instance fields, as the parameterless Type.GetFields does. Static or
      // non-public fields need the overload that takes BindingFlags.
      return GetFields (type, typeof (T), BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// <see cref="Type.GetFields(BindingFlags)"/>
    /// </summary>
    public static FieldInfo[] GetFields<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
    {
      return GetFields (type, typeof (T), bindingAttr);
    }

    /// <summary>
    /// <see cref="Type.GetFields()"/>
    /// </summary>
    public static FieldInfo[] GetFields (this Type type, Type attributeType)
    {
      return GetFields (type, attributeType, BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// Searchs for the fields which are marked with the specified attribut
    /// </summary>
    public static FieldInfo[] GetFields (this Type type, Type attributeType, BindingFlags bindingAttr)
    {
      FieldInfo[] fields;

      // The arguments are checked before any reflection, so a bad call fails with the parameter's
      // name.
      if (type == null) {
        throw new ArgumentNullException ("type");
      }
      if (attributeType == null) {
        throw new ArgumentNullException ("attributeType");
      }
      // attributeType must be Attribute itself or a subclass of it.
      if (!typeof (Attribute).IsAssignableFrom (attributeType)) {
        throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");
      }

      fields = type.GetFields (bindingAttr);
      List<FieldInfo> fList = new List<FieldInfo> (fields);
      // IsDefined also matches subclasses of attributeType. When no field matches, an empty array
      // is returned, never null.
      fList = fList.FindAll (fi => Attribute.IsDefined (fi, attributeType));
      fields = fList.ToArray ();

      return fields;
    }

    /// <summary>
    /// <see cref="Type.GetProperties()"/>
    /// </summary>
    public static PropertyInfo[] GetProperties<T> (this Type type) where T : Attribute
    {
      return GetProperties (type, typeof (T), BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// <see cref="Type.GetProperties(BindingFlags)"/>
    /// </summary>
    public static PropertyInfo[] GetProperties<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
    {
      return GetProperties (type, typeof (T), bindingAttr);
    }

    /// <summary>
    /// <see cref="Type.GetProperties()"/>
    /// </summary>
    public static PropertyInfo[] GetProperties (this Type type, Type propertyType)
    {
      // The second argument is passed on as the marker attribute type, whatever its name suggests.
      return GetProperties (type, propertyType, BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// Searchs for the properties which are marked with the specified attribut
    /// </summary>
    public static PropertyInfo[] GetProperties (this Type type, Type attributeType, BindingFlags bindingAttr)
    {
      PropertyInfo[] fields;

      if (type == null) {
        throw new ArgumentNullException ("type");
      }
      if (attributeType == null) {
        throw new ArgumentNullException ("attributeType");
      }
      if (!typeof (Attribute).IsAssignableFrom (attributeType)) {
        throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");
      }

      fields = type.GetProperties (bindingAttr);
      List<PropertyInfo> fList = new List<PropertyInfo> (fields);
      // Indexers are returned too if they carry the attribute, since GetProperties includes them.
      fList = fList.FindAll (fi => Attribute.IsDefined (fi, attributeType));
      fields = fList.ToArray ();

      return fields;
    }

    /// <summary>
    /// <see cref="Type.GetMembers()"/>
    /// </summary>
    public static MemberInfo[] GetMembers<T> (this Type type) where T : Attribute
    {
      return GetMembers (type, typeof (T), BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// <see cref="Type.GetMembers(BindingFlags)"/>
    /// </summary>
    public static MemberInfo[] GetMembers<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
    {
      return GetMembers (type, typeof (T), bindingAttr);
    }

    /// <summary>
    /// <see cref="Type.GetMembers()"/>
    /// </summary>
    public static MemberInfo[] GetMembers (this Type type, Type attributeType)
    {
      return GetMembers (type, attributeType, BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>
    /// Searchs for the members which are marked with the specified attribut
    /// </summary>
    public static MemberInfo[] GetMembers (this Type type, Type attributeType, BindingFlags bindingAttr)
    {
      MemberInfo[] members;

      if (type == null) {
        throw new ArgumentNullException ("type");
      }
      if (attributeType == null) {
        throw new ArgumentNullException ("attributeType");
      }
      if (!typeof (Attribute).IsAssignableFrom (attributeType)) {
        throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");
      }

      // GetMembers mixes fields, properties, methods, events, constructors and nested types. Each
      // kind is kept only if it carries the attribute.
      members = type.GetMembers (bindingAttr);
      List<MemberInfo> mList = new List<MemberInfo> (members);
      mList = mList.FindAll (mi => Attribute.IsDefined (mi, attributeType));
      members = mList.ToArray ();

      return members;
    }
  }
}
