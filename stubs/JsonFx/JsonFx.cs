// Stand-in for JsonFx (no registry serves it): the reader and writer the save game uses, handing on
// to Newtonsoft.Json and honouring JsonFx's JsonIgnore and JsonName.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonNameAttribute : Attribute
	{
		public JsonNameAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, AttributeResolver.Value); }
	}

	public static class JsonReader
	{
		public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json, AttributeResolver.Value); }
	}

	internal sealed class AttributeResolver : DefaultContractResolver
	{
		public static readonly JsonSerializerSettings Value = new JsonSerializerSettings { ContractResolver = new AttributeResolver(), Formatting = Formatting.Indented };

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			JsonNameAttribute rename = member.GetCustomAttribute<JsonNameAttribute>();
			if (rename != null) property.PropertyName = rename.Name;
			if (member.IsDefined(typeof(JsonIgnoreAttribute))) property.Ignored = true;
			return property;
		}

		/// <summary>
		/// Private fields marked [SerializeField] are kept as well, after the public members, so on
		/// reading they win over the properties that wrap them.
		/// </summary>
		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (!field.IsDefined(typeof(UnityEngine.SerializeField)) || properties.Any(p => p.PropertyName == field.Name)) continue;
				JsonProperty property = CreateProperty(field, memberSerialization);
				property.Readable = property.Writable = true;
				properties.Add(property);
			}
			return properties;
		}
	}
}
