// Stand-in for FullSerializer's converter bases: a converter writes and reads one type's JSON object.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public abstract class fsBaseConverter
	{
		public fsSerializer Serializer { get; internal set; }

		public abstract Type ModelType { get; }

		public virtual object CreateInstance(fsData data, Type storageType)
		{
			return Activator.CreateInstance(storageType, true);
		}

		internal abstract fsResult Write(object instance, Dictionary<string, fsData> serialized);

		internal abstract fsResult Read(Dictionary<string, fsData> data, ref object instance);

		protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, string name, T value)
		{
			fsData member;
			fsResult result = Serializer.TrySerialize(value, out member);
			if (!result.Failed)
				data[name] = member;
			return result;
		}

		protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value)
		{
			fsData member;
			value = default(T);
			if (!data.TryGetValue(name, out member))
				return fsResult.Fail("Unable to find member \"" + name + "\"");
			return Serializer.TryDeserialize(member, ref value);
		}
	}

	/// <summary>Converter for one model type, reading and writing its members by name.</summary>
	public abstract class fsDirectConverter<TModel> : fsBaseConverter
	{
		public override Type ModelType { get { return typeof(TModel); } }

		protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

		protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);

		internal override fsResult Write(object instance, Dictionary<string, fsData> serialized)
		{
			return DoSerialize((TModel)instance, serialized);
		}

		internal override fsResult Read(Dictionary<string, fsData> data, ref object instance)
		{
			TModel model = (TModel)instance;
			fsResult result = DoDeserialize(data, ref model);
			instance = model;
			return result;
		}
	}
}
