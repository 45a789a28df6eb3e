// Stand-in for FullSerializer's `fsSerializer`, handing the JSON work on to Newtonsoft.Json: public
// fields, public auto-properties and [fsProperty] members (under its name), enums by name, the
// registered converters, and "$type" where a value's type is not the declared one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	/// <summary>
	/// All JSON goes through the one JsonSerializer that the constructor builds and AddConverter
	/// extends, whereas FullSerializer parses and prints JSON with its own code rather than
	/// Newtonsoft.Json; each registered converter is wrapped in a ConverterBridge, and an exception
	/// thrown while writing or reading comes back as a failed fsResult that carries its message.
	/// </summary>
	public class fsSerializer
	{
		private static readonly string[] s_MetadataKeys = { "$type", "$id", "$ref", "$version" };

		private readonly List<fsBaseConverter> m_Converters = new List<fsBaseConverter>();
		private readonly JsonSerializer m_Json;

		public fsSerializer()
		{
			m_Json = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = new MemberResolver(),
				TypeNameHandling = TypeNameHandling.Auto,
				SerializationBinder = new TypeNameBinder(),
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				MissingMemberHandling = MissingMemberHandling.Ignore,
			});
			m_Json.Converters.Add(new StringEnumConverter());
		}

		public void AddConverter(fsBaseConverter aConverter)
		{
			aConverter.Serializer = this;
			m_Converters.Add(aConverter);
			m_Json.Converters.Insert(0, new ConverterBridge(aConverter));
		}

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			try
			{
				data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, m_Json));
				if (instance != null && instance.GetType() != typeof(T) && data.Token is JObject)
					((JObject)data.Token).AddFirst(new JProperty("$type", instance.GetType().FullName));
				return fsResult.Success;
			}
			catch (Exception e)
			{
				data = new fsData(null);
				return fsResult.Fail(e.Message);
			}
		}

		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			object value = instance;
			fsResult result = TryDeserialize(data, typeof(T), ref value);
			if (!result.Failed)
				instance = (T)value;
			return result;
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				JObject obj = data.Token as JObject;
				JToken type = obj == null ? null : obj["$type"];
				if (type != null)
					storageType = TypeNameBinder.Find(type.ToString()) ?? storageType;
				result = data.Token.ToObject(storageType, m_Json);
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}

		/// <summary>Removes the "$type", "$id", "$ref" and "$version" entries at every depth.</summary>
		public static void StripDeserializationMetadata(ref fsData data)
		{
			foreach (JObject obj in data.Token.SelectTokens("$..*").Prepend(data.Token).OfType<JObject>().ToList())
			{
				foreach (string key in s_MetadataKeys)
					obj.Remove(key);
			}
		}

		private class MemberResolver : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				List<JsonProperty> properties = new List<JsonProperty>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (MemberInfo member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						fsPropertyAttribute attribute = member.GetCustomAttribute<fsPropertyAttribute>();
						if (attribute == null && !IsPlainMember(member))
							continue;
						JsonProperty property = CreateProperty(member, memberSerialization);
						property.PropertyName = attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : member.Name;
						property.Readable = true;
						property.Writable = true;
						if (!properties.Any(p => p.PropertyName == property.PropertyName))
							properties.Add(property);
					}
				}
				return properties;
			}

			private static bool IsPlainMember(MemberInfo member)
			{
				FieldInfo field = member as FieldInfo;
				if (field != null)
					return field.IsPublic && !field.IsNotSerialized && !field.IsDefined(typeof(CompilerGeneratedAttribute));
				PropertyInfo property = member as PropertyInfo;
				if (property == null || property.GetIndexParameters().Length > 0)
					return false;
				MethodInfo getter = property.GetGetMethod(), setter = property.GetSetMethod();
				return getter != null && setter != null && getter.IsDefined(typeof(CompilerGeneratedAttribute));
			}
		}

		private class TypeNameBinder : ISerializationBinder
		{
			internal static Type Find(string aName)
			{
				return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(aName)).FirstOrDefault(t => t != null);
			}

			public Type BindToType(string assemblyName, string typeName)
			{
				return Find(typeName);
			}

			public void BindToName(Type serializedType, out string assemblyName, out string typeName)
			{
				assemblyName = null;
				typeName = serializedType.FullName;
			}
		}

		private class ConverterBridge : JsonConverter
		{
			private readonly fsBaseConverter m_Converter;

			public ConverterBridge(fsBaseConverter aConverter)
			{
				m_Converter = aConverter;
			}

			public override bool CanConvert(Type objectType)
			{
				return m_Converter.ModelType.IsAssignableFrom(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				Dictionary<string, fsData> members = new Dictionary<string, fsData>();
				m_Converter.Write(value, members).AssertSuccess();
				JObject obj = new JObject();
				foreach (KeyValuePair<string, fsData> member in members)
					obj[member.Key] = member.Value.Token;
				obj.WriteTo(writer);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.Null)
					return null;
				fsData data = new fsData(token);
				Dictionary<string, fsData> members = ((JObject)token).Properties().ToDictionary(p => p.Name, p => new fsData(p.Value));
				object instance = m_Converter.CreateInstance(data, objectType);
				m_Converter.Read(members, ref instance).AssertSuccess();
				return instance;
			}
		}
	}
}
