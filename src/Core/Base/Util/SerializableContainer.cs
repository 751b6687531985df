/*
 * Wraps any object as two XML-serializable strings, its full type name and its own XML, so it can
 * be rebuilt without knowing its type beforehand. Deserialize resolves that name with
 * Type.GetType, which without an assembly name searches only the calling assembly and mscorlib.
 */
using System;
using System.Xml.Serialization;

namespace Ixdalor.Core.Base.Util {
	[Serializable]
	public class SerializableContainer {
		[XmlElement("TypeName")]
		public string TypeName{ get; set;}

		[XmlElement("serializedXML")]
		public string serializedXML { get; set; }

		public SerializableContainer() {

		}

		public SerializableContainer (object serializableObj) {
			this.TypeName = serializableObj.GetType().FullName;
			this.serializedXML = SerializeXmlUtil.toXMLString(serializableObj);
		}

		public object Deserialize() {
			Type type = Type.GetType(TypeName);
			return SerializeXmlUtil.LoadFromXML(serializedXML, type);
		}
	}
}
