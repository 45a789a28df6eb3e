/*
 * Makes FullSerializer write an ObjectId as a JSON object whose _inc, _machine and _time members
 * come straight from its fields, and read them back.
 */
using System.Collections.Generic;
using FullSerializer;
using org.bson.types;

namespace allalor.common.json
{
  public class ObjectIdConverter : fsDirectConverter<ObjectId>
  {
    private const string IncrementField = "_inc";
    private const string MachineIdField = "_machine";
    private const string TimeField = "_time";

    protected override fsResult DoDeserialize (Dictionary<string, fsData> data, ref ObjectId model)
    {
      fsResult result = fsResult.Success;
      // Each member's result is added to the running fsResult, so a missing member does not stop
      // the other members from being read, and the combined result reports the failure.
      result += DeserializeMember (data, IncrementField, out model._inc);
      result += DeserializeMember (data, MachineIdField, out model._machine);
      result += DeserializeMember (data, TimeField, out model._time);

      return result;
    }

    protected override fsResult DoSerialize (ObjectId model, Dictionary<string, fsData> serialized)
    {
      fsResult result = fsResult.Success;
      result += SerializeMember (serialized, IncrementField, model._inc);
      result += SerializeMember (serialized, MachineIdField, model._machine);
      result += SerializeMember (serialized, TimeField, model._time);

      return result;
    }

    public override object CreateInstance (fsData data, System.Type storageType)
    {
      // The generated id only provides an instance; DoDeserialize then overwrites all three of its
      // fields.
      return ObjectId.GenerateNewId ();
    }
  }
}
