// Serializable Dictionary - Wraps a standard dictionary adding serialization capabilities

using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

[XmlRoot ("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	
	#region 'IXmlSerializable Members'
	
	public XmlSchema GetSchema ()
	{
		return null;
	}
	
	public void ReadXml (XmlReader reader)
	{
		XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));
		
		// A self-closing element has no end tag, so after stepping past it the method returns
		// before ReadEndElement would fail.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read ();
		
		if (wasEmpty)
			return;
		
		while (reader.NodeType != XmlNodeType.EndElement) {
			// Each entry is expected as item, then key, then value elements, each wrapping the
			// XmlSerializer output for its type.
			reader.ReadStartElement ("item");
			
			reader.ReadStartElement ("key");
			TKey key = (TKey)keySerializer.Deserialize (reader);
			reader.ReadEndElement ();
			
			reader.ReadStartElement ("value");
			TValue value = (TValue)valueSerializer.Deserialize (reader);
			reader.ReadEndElement ();
			
			// Add throws on a key that already exists, so a document with a repeated key stops
			// reading there.
			this.Add (key, value);
			
			reader.ReadEndElement ();
			// MoveToContent skips whitespace so that the loop test sees the next item or the
			// closing tag.
			reader.MoveToContent ();
		}
		reader.ReadEndElement ();
	}
	
	public void WriteXml (XmlWriter writer)
	{
		XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));
		
		// Only the items are written; the enclosing element is written by the serializer that
		// calls this.
		foreach (TKey key in this.Keys) {
			writer.WriteStartElement ("item");

			writer.WriteStartElement ("key");
			keySerializer.Serialize (writer, key);
			writer.WriteEndElement ();

			writer.WriteStartElement ("value");
			TValue value = this [key];
			valueSerializer.Serialize (writer, value);
			writer.WriteEndElement ();
			writer.WriteEndElement ();
		}
	}
	
	#endregion
}
