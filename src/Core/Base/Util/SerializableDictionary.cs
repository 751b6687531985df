/*
 * Gives a generic Dictionary an XML form for XmlSerializer by writing each entry as a KeyValueItem
 * element with Key and Value children. WriteXml emits the entries inside whatever container
 * element the caller has opened, and ReadXml reads them back in document order, adding each one.
 * The Obsolete attribute marks it as unusable under the micro mscorlib stripping level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;

namespace Ixdalor.Core.Base.Util{

	[Obsolete( "it is not available in strippinglevel(Usemicromscorlib)")]
    [Serializable()]
    public class SerializableDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>, IXmlSerializable {
        public SerializableDictionary() { }

		/** IXmlSerializable impl */
        public XmlSchema GetSchema() { return null; }

		/** IXmlSerializable impl */
        public void ReadXml(XmlReader reader) {

            XmlSerializer keyValueSerializer = new XmlSerializer(typeof(KeyValueItem<TKey, TValue>));
            // IsEmptyElement must be read before Read moves past the start tag; an empty container
            // such as <Items /> has no end tag, so the method returns right after.
            bool isEmpty = reader.IsEmptyElement;
            // move past container
            reader.Read();

            if (isEmpty) { return; }

            try {
                while (reader.NodeType != XmlNodeType.EndElement) {

                    // Reading stops at the first child that is not a KeyValueItem element.
                    if (!keyValueSerializer.CanDeserialize(reader)) {
                        return;
                    }
                    KeyValueItem<TKey, TValue> kvp = keyValueSerializer.Deserialize(reader) as KeyValueItem<TKey, TValue>;
                    // Add throws ArgumentException on a repeated key, so XML listing a key twice
                    // fails to load.
                    Add(kvp.Key, kvp.Value);
                }
            }
            finally {
                reader.Read(); //Consume the end element
            }
        }

		/** IXmlSerializable impl */
        public void WriteXml(XmlWriter writer) {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding its
            // default xsi and xsd declarations to each item.
            namespaces.Add(string.Empty, string.Empty);
            XmlSerializer keyValueSerializer = new XmlSerializer(typeof(KeyValueItem<TKey, TValue>));
            foreach (KeyValueItem<TKey, TValue> item in Keys.Select(key => new KeyValueItem<TKey, TValue>(key, this[key]))) {
                keyValueSerializer.Serialize(writer, item, namespaces);
            }
        }

        [Serializable]
        [XmlTypeAttribute(TypeName = "KeyValueItem")]
        public class KeyValueItem<TItemKey, TItemValue> {
            public KeyValueItem(TItemKey key, TItemValue value) {
                Key = key;
                Value = value;
            }

            public KeyValueItem() { }

            public TItemKey Key { get; set; }
            public TItemValue Value { get; set; }
        }

        public override string ToString() {
          string s = "{\n";
          // Entries come out as "{\n a: 1;\n b: 2\n}", and each value must be non-null since
          // ToString is called on it.
          s += string.Join(";\n", this.Select((x) => { return x.Key + ": " + x.Value.ToString(); }).ToArray());
          return s + "\n}";
        }
    }
}
