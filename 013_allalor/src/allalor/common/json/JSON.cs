/*
 * Wraps one shared fsSerializer, set up in the static constructor with the ObjectId converter, to
 * turn objects into JSON text and back. The upper-case JSON methods only forward to the Json ones.
 */
using System;
using FullSerializer;

namespace allalor.common.json
{
  /// <summary>
  /// Helper class around the full serializer implemention upon which our JSON relies on.
  /// </summary>
  public static class JSON
  {
    public static fsSerializer Serializer { get; private set; }

    static JSON ()
    {
      Serializer = new fsSerializer ();
      // The converter is registered before any call can run, so every ObjectId passes through
      // ObjectIdConverter.
      Serializer.AddConverter (new ObjectIdConverter ());
    }

    [Obsolete ("Use 'ToJson(T)' instead.")]
    public static string ToJSON<T> (T obj) where T : class
    {
      return ToJson (obj);
    }

    [Obsolete ("Use 'FromJson<T>(string)' instead.")]
    public static T FromJSON<T> (string json) where T : class
    {
      return FromJson<T> (json);
    }

    [Obsolete ("Use 'FromJson(string, Type)' instead.")]
    public static object FromJSON (string json, Type objectType)
    {
      return FromJson (json, objectType);
    }

    /// <summary>
    /// Serializes the specified object int JSON
    /// </summary>
    /// <param name="obj">Object.</param>
    public static string ToJson<T> (T obj, bool prettyPrint = false, bool stripMetaData = true) where T : class
    {
      fsData data;
      Serializer.TrySerialize (obj, out data);

      // Stripping removes the type and reference metadata that FullSerializer adds, so the text is
      // plain JSON unless stripMetaData is false.
      if (stripMetaData)
        fsSerializer.StripDeserializationMetadata (ref data);

      return
        prettyPrint
        ? fsJsonPrinter.PrettyJson (data)
        : fsJsonPrinter.CompressedJson (data);
    }

    public static T FromJson<T> (string json) where T : class
    {
      fsData data = fsJsonParser.Parse (json);
      T obj = null;
      // AssertSuccess throws when deserialization fails, so a caller gets an exception rather than
      // a half-filled or null result.
      Serializer.TryDeserialize<T> (data, ref obj).AssertSuccess ();
      return obj;
    }

    public static object FromJson (string json, Type objectType)
    {
      fsData data = fsJsonParser.Parse (json);
      object obj = null;
      Serializer.TryDeserialize (data, objectType, ref obj).AssertSuccess ();
      return obj;
    }
  }
}
