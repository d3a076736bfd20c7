// Stand-in for the SimpleJSON library (namespace SimpleJSON): the node tree the game reads; parsing is handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public abstract class JSONNode : IEnumerable<JSONNode>
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(); }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return ""; }
		}

		protected virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		public virtual double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		public virtual bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
			}
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public JSONObject AsObject
		{
			get { return this as JSONObject; }
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return Children.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return ToToken().ToString(Formatting.None);
		}

		protected abstract JToken ToToken();

		internal static JToken TokenOf(JSONNode node)
		{
			return node.ToToken();
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static implicit operator bool(JSONNode d)
		{
			return d == null ? false : d.AsBool;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
			if (aIsNull && bIsNull)
			{
				return true;
			}
			return !aIsNull && a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
			{
				return null;
			}
			using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
			{
				return FromToken(JToken.ReadFrom(reader));
			}
		}

		private static JSONNode FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					JSONObject obj = new JSONObject();
					foreach (JProperty p in ((JObject)token).Properties())
					{
						obj.Add(p.Name, FromToken(p.Value));
					}
					return obj;
				case JTokenType.Array:
					JSONArray arr = new JSONArray();
					foreach (JToken t in (JArray)token)
					{
						arr.Add(FromToken(t));
					}
					return arr;
				case JTokenType.Integer:
				case JTokenType.Float:
					return new JSONNumber(((JValue)token).ToString(CultureInfo.InvariantCulture));
				case JTokenType.Boolean:
					return new JSONBool((bool)token);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return new JSONNull();
				default:
					return new JSONString((string)token);
			}
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator() : m_List[aIndex]; }
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		protected override IEnumerable<JSONNode> Children
		{
			get { return m_List; }
		}

		public void Add(JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		protected override JToken ToToken()
		{
			return new JArray(m_List.Select(TokenOf));
		}
	}

	public class JSONObject : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string aKey]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
				{
					if (kv.Key == aKey)
					{
						return kv.Value;
					}
				}
				return new JSONLazyCreator();
			}
		}

		/// <summary>
		/// SimpleJSON gives null for an index out of range on an object. This stub gives a
		/// JSONLazyCreator, which still compares equal to null but reads as an empty value where a
		/// real null would throw on use.
		/// </summary>
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_Dict.Count ? new JSONLazyCreator() : m_Dict[aIndex].Value; }
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		protected override IEnumerable<JSONNode> Children
		{
			get { return m_Dict.Select(kv => kv.Value); }
		}

		/// <summary>
		/// SimpleJSON stores a value under an empty or null key with a new Guid as its key. Here
		/// the key is kept as given, and a repeated key drops its old value and moves to the end of
		/// the order.
		/// </summary>
		public void Add(string aKey, JSONNode aItem)
		{
			m_Dict.RemoveAll(kv => kv.Key == aKey);
			m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
		}

		protected override JToken ToToken()
		{
			JObject o = new JObject();
			foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
			{
				o[kv.Key] = TokenOf(kv.Value);
			}
			return o;
		}
	}

	public class JSONString : JSONNode
	{
		private readonly string m_Data;

		public JSONString(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
		}

		protected override JToken ToToken()
		{
			return new JValue(m_Data);
		}
	}

	public class JSONNumber : JSONNode
	{
		private readonly string m_Data;

		public JSONNumber(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
		}

		public override bool AsBool
		{
			get { return AsDouble != 0; }
		}

		protected override JToken ToToken()
		{
			return JToken.Parse(m_Data);
		}
	}

	public class JSONBool : JSONNode
	{
		private readonly bool m_Data;

		public JSONBool(bool aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data ? "true" : "false"; }
		}

		public override bool AsBool
		{
			get { return m_Data; }
		}

		protected override JToken ToToken()
		{
			return new JValue(m_Data);
		}
	}

	public class JSONNull : JSONNode
	{
		public override string Value
		{
			get { return "null"; }
		}

		public override bool AsBool
		{
			get { return false; }
		}

		protected override JToken ToToken()
		{
			return JValue.CreateNull();
		}
	}

	/// <summary>
	/// In SimpleJSON a JSONLazyCreator remembers the node and key it came from and adds itself
	/// there once something is assigned to it. This one keeps neither, and no indexer here has a
	/// setter, so it only reads as empty: Value gives an empty string, numbers give 0 and AsBool
	/// gives false.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		public override string Value
		{
			get { return ""; }
		}

		public override bool AsBool
		{
			get { return false; }
		}

		protected override JToken ToToken()
		{
			return JValue.CreateNull();
		}
	}
}
