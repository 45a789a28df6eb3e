using System;
using System.Collections.Generic;
using System.Reflection;
using SollaBex;
using SollaBex.exception;

namespace allalor.common.objectutils
{
  /// <summary>
  /// Wraps AMF3 (de)serialization and copies member values by name between objects.
  /// </summary>
  public static class ObjectUtils
  {
    /// <summary>
    /// Serializes the given object in AMF3 binary format using its
    /// attributes to define its serialization.
    /// </summary>
    /// <param name="toSerialize">Object to serialize.</param>
    /// <returns>Object serialized in AMF3 (binary).</returns>
    /// <exception cref="AMFSerializedTypeNotDefinedException">
    /// If the object to serialize has no used class marked
    /// with alias.
    /// </exception>
    /// <exception cref="NotMatchingAMFAndClassTypesException">
    /// If the object to serialize has a property not matching
    /// the type of its alias class's property.
    /// </exception>
    public static byte[] SerializeObjectToAMF3(object toSerialize)
    {
      // Any exception from AMF3.serialize passes straight to the caller.
      return AMF3.serialize(toSerialize);
    }

    /// <summary>
    /// Deserializes the given object in AMF3 binary format
    /// using attributes method on the class as support and return it
    /// as an object.
    /// </summary>
    /// <param name="amf3Data">Object serialized in AMF3 (binary).</param>
    /// <returns>Object deserialized in AMF3 (binary).</returns>
    /// <exception cref="AMFSerializedTypeNotDefinedException">
    /// If the data given represents a class not marked with alias attribute.
    /// </exception>
    public static object DeserializeFromAMF3(byte[] amf3Data)
    {
      return AMF3.deserialize(amf3Data);
    }

    /// <summary>
    /// Deserializes the given object in AMF3 binary format
    /// using attributes method on the class as support and return it
    /// as an object.
    /// </summary>
    /// <param name="amf3Data">Object serialized in AMF3 (binary).</param>
    /// <returns>Object deserialized in AMF3 (binary).</returns>
    /// <exception cref="AMFSerializedTypeNotDefinedException">
    /// If the data given represents a class not marked with alias attribute.
    /// </exception>
    public static T DeserializeFromAMF3<T>(byte[] amf3Data)
    {
      // The cast throws InvalidCastException when the data holds another type. For a value-type T,
      // a null result throws NullReferenceException on unboxing.
      return (T) AMF3.deserialize(amf3Data);
    }

    /// <summary>
    /// Copies the value of each <see cref="PropertyInfo"/> and <see cref="FieldInfo"/> presents on the <c>from</c> object to the <c>to</c> object
    /// if a match is found on the name and the <see cref="PropertyInfo"/>/<see cref="FieldInfo"/> allows it (using the "Public" attribute).
    /// </summary>
    public static void CopyMembersValue (object from, object to)
    {
      if (from == null)
        throw new ArgumentNullException ("from");
      
      if (to == null)
        throw new ArgumentNullException ("to");

      // bank maps a member name to the value read from from. It holds public instance fields and
      // readable properties.
      Dictionary<string, object> bank = new Dictionary<string, object> ();

      Type fromType = from.GetType ();
      Type toType = to.GetType ();

      // Read
      MemberInfo[] fromMembers = fromType.GetMembers (BindingFlags.Public | BindingFlags.Instance);

      foreach (MemberInfo member in fromMembers) {
        if (member.MemberType == MemberTypes.Field) {
          FieldInfo field = (FieldInfo)member;
          object fromValue = field.GetValue (from);
          // A name read twice, such as a member hidden with new in a derived class, makes Add
          // throw ArgumentException.
          bank.Add (field.Name, fromValue);
        }
        else if (member.MemberType == MemberTypes.Property) {
          PropertyInfo property = (PropertyInfo)member;
          if (property.CanRead && property.GetIndexParameters ().Length == 0 && property.GetGetMethod () != null) {
            // The getter is invoked with no arguments.
            object fromValue = property.GetGetMethod ().Invoke (from, null);
            bank.Add (property.Name, fromValue);
          }
        }
      }

      // Write
      MemberInfo[] memberTo = toType.GetMembers ();

      // toType.GetMembers() returns public static and instance members. A matching public static
      // field or property on to is therefore assigned as well.
      foreach (MemberInfo memberInfo in memberTo) {
        string memberName = memberInfo.Name;

        // Members present on only one side are ignored. A method whose name matches is skipped,
        // because only fields and properties are handled below.
        if (bank.ContainsKey (memberName)) {
          object toValue = bank [memberName];

          if (memberInfo.MemberType == MemberTypes.Field) {
            FieldInfo field = (FieldInfo)memberInfo;
            // Values are assigned as read, not cloned, so reference-typed members end up shared by
            // both objects. A value of an incompatible type makes SetValue throw.
            field.SetValue (to, toValue);
          }
          else if (memberInfo.MemberType == MemberTypes.Property) {
            PropertyInfo property = (PropertyInfo)memberInfo;
            
            // A property without a setter is skipped silently. A matching field is always
            // assigned.
            if (property.CanWrite) {
              property.SetValue (to, toValue, null);
            }
          }
        }
      }
    }
  }
}
