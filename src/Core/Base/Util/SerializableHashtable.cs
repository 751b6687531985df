/*
 * Lets a Hashtable go through XmlSerializer by writing it as a dictionary element holding item
 * elements, each with key and value text. Keys and values are written with ToString and read back
 * with ReadElementString, so after a round trip every key and value is a string whatever types
 * were stored.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Ixdalor.Core.Base.Util{
	[Serializable]
	public class SerializableHashtable 	: System.Collections.Hashtable ,IXmlSerializable 
	{
   
		public SerializableHashtable(){
		}
		public SerializableHashtable(System.Collections.IDictionary d):base(d){
   		}
		protected SerializableHashtable(SerializationInfo info,StreamingContext ctx) : base(info,ctx){
   		}
		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;   //Not conform to the Schema; 
		}   
		public void ReadXml(XmlReader reader)
		{   //Deserialization
			// The first Read moves past the wrapper element the serializer positioned the reader
			// on, so the next call can find the inner dictionary element.
			reader.Read();
			reader.ReadStartElement("dictionary");
         
			while (reader.NodeType!=XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item"); 
				string strKey = reader.ReadElementString("key");
				string strValue = reader.ReadElementString("value");
				reader.ReadEndElement();
				// MoveToContent skips whitespace so the EndElement test sees the next real node.
				reader.MoveToContent();
				this.Add(strKey,strValue);
			}
			reader.ReadEndElement();
		}
		public void WriteXml(XmlWriter writer)
		{//Serialization.
			writer.WriteStartElement("dictionary");
			foreach (object key in base.Keys)
			{
				object value=base[key];
            
				writer.WriteStartElement("item");
				writer.WriteElementString("key",key.ToString());
				// Each value must be non-null, since ToString is called on it.
				writer.WriteElementString("value",value.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();   
		}
		#endregion
	}
}
