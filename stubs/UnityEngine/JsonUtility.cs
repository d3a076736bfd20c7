// Stand-in for the Unity engine's JsonUtility (UnityEngine): Unity's field rules over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		class UnityContractResolver : DefaultContractResolver
		{
			static bool Plain(Type t)
			{
				return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
			}

			static bool Serializable(Type t)
			{
				if (t.IsArray)
					return t.GetArrayRank() == 1 && Element(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					return Element(t.GetGenericArguments()[0]);
				return Element(t);
			}

			static bool Element(Type t)
			{
				return Plain(t) || !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
					&& (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(Object).Assembly);
			}

			protected override JsonContract CreateContract(Type objectType)
			{
				// Plain values, arrays and lists use Newtonsoft's own contracts, so a top-level
				// array or number is written and read as such, whereas Unity's JsonUtility only
				// handles an object at the top level.
				if (Plain(objectType) || objectType.IsArray || objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
					return base.CreateContract(objectType);
				var contract = CreateObjectContract(objectType);
				if (contract.DefaultCreator == null && !objectType.IsValueType)
					contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return contract;
			}

			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var fields = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => IsSerialized(f) && Serializable(f.FieldType)));
				return fields.Select(f =>
				{
					var p = CreateProperty(f, memberSerialization);
					p.Readable = p.Writable = true;
					p.Ignored = false;
					return p;
				}).ToList();
			}
		}
	}
}
