/*
 * Dictionary that reads and writes itself as XML: a "document" element holding one "item" per
 * entry, each with a "key" and a "value" child whose content comes from an XmlSerializer for that
 * type. WriteXml emits that element directly, and ReadXml expects it after one node that it skips.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

[XmlRoot("dictionary")]
public  class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	#region IXmlSerializable Members
	public System.Xml.Schema.XmlSchema GetSchema()
	{
		return null;
	}
	
	public void ReadXml(System.Xml.XmlReader reader)
	{
		
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
		
		// If the current node is an empty element, reading stops and the dictionary is left as it
		// is.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();
		
		if (wasEmpty)
			return;
		
		reader.ReadStartElement("document");
		// Loops until the closing document tag. After each item, MoveToContent skips whitespace so
		// the NodeType check sees either the next item or the end tag.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.ReadStartElement("item");
			
			reader.ReadStartElement("key");
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			
			reader.ReadStartElement("value");
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			
			// Add throws on a duplicate key, so a file with a repeated key fails to load.
			this.Add(key, value);
			
			reader.ReadEndElement();
			reader.MoveToContent();
			
		}
		reader.ReadEndElement();
	}
	
	public void WriteXml(System.Xml.XmlWriter writer)
	{
		
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
		
		writer.WriteStartElement("document");
		foreach (TKey key in this.Keys)
		{
			
			writer.WriteStartElement("item");  
			
			writer.WriteStartElement("key");
			keySerializer.Serialize(writer, key);
			writer.WriteEndElement();
			
			writer.WriteStartElement("value");
			TValue value = this[key];
			valueSerializer.Serialize(writer, value);
			writer.WriteEndElement();
			
			writer.WriteEndElement(); 
		}
		
		writer.WriteEndElement();
		
	}
	
	#endregion
}
