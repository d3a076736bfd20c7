/*
 * XmlSerializer calls ReadXml and WriteXml in place of its own handling. Each key and value is
 * written by an XmlSerializer for its own type inside key and value tags. Reading walks those tags
 * back in the same order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

// A Dictionary that XmlSerializer can write and read: <item><key>...</key><value>...</value></item> per entry.
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	private const string ItemTag = "item";
	private const string KeyTag = "key";
	private const string ValueTag = "value";

	/// <summary>
	/// Returning null is what IXmlSerializable expects when no schema is offered.
	/// </summary>
	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		var keySerializer = new XmlSerializer(typeof(TKey));
		var valueSerializer = new XmlSerializer(typeof(TValue));
		// Read before ReadStartElement, since that call moves past the element; an empty wrapper
		// element has no end tag, so reading returns at once.
		bool isEmpty = reader.IsEmptyElement;
		reader.ReadStartElement();
		if (isEmpty)
		{
			return;
		}
		// MoveToContent skips whitespace; the loop ends when it reaches the wrapper's end tag.
		while (reader.MoveToContent() == XmlNodeType.Element)
		{
			reader.ReadStartElement(ItemTag);
			reader.ReadStartElement(KeyTag);
			var key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadStartElement(ValueTag);
			var value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadEndElement();
			// Add throws on a repeated key, so a document with two equal keys fails to load.
			Add(key, value);
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Writes only the items; XmlSerializer writes the wrapping element itself.
	/// </summary>
	public void WriteXml(XmlWriter writer)
	{
		var keySerializer = new XmlSerializer(typeof(TKey));
		var valueSerializer = new XmlSerializer(typeof(TValue));
		foreach (var pair in this)
		{
			writer.WriteStartElement(ItemTag);
			writer.WriteStartElement(KeyTag);
			keySerializer.Serialize(writer, pair.Key);
			writer.WriteEndElement();
			writer.WriteStartElement(ValueTag);
			valueSerializer.Serialize(writer, pair.Value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
