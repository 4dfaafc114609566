/*
 * Extension methods that write a command's field-typed public properties as attributes of one XML
 * element, and read them back. Both directions go through GetSerializableFieldObjects. It uses
 * reflection to pair each public property whose type derives from FieldBase with the field object
 * it currently returns. Attribute names are therefore property names, and attribute values are
 * each field's string form.
 */
using DalleRex.CommonLib;
using Valmebex.Logger.DeltaSeries.Fields;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public static class CommandSerialization
	{
		private class SerializableFieldInfo
		{
			public string Name { get; set; }
			public FieldBase Field { get; set; }

			public SerializableFieldInfo(string name, FieldBase field)
			{
				this.Name = name;
				this.Field = field;
			}
		}

		public static void SerializeToXml(this DeltaCommand command, string elementName, XmlWriter writer)
		{
			List<SerializableFieldInfo> serializableFields = GetSerializableFieldObjects(command);
			writer.WriteStartElement(elementName);
			foreach (SerializableFieldInfo item in serializableFields)
			{
				writer.WriteAttributeString(item.Name, item.Field.ToString(false));
			}
			writer.WriteEndElement();
		}

		public static bool DeserializeFromXml(this DeltaCommand command, XmlReader reader)
		{
			// A reader that has not started yet is advanced once, so that it can sit on the first
			// node.
			if (reader.NodeType == XmlNodeType.None)
			{
				reader.Read();
			}

			if (reader.NodeType == XmlNodeType.Element)
			{
				List<SerializableFieldInfo> serializableFields = GetSerializableFieldObjects(command);
				// Attributes that match no property are ignored. Properties with no matching
				// attribute keep their current values.
				Dictionary<string, SerializableFieldInfo> dict = serializableFields.ToDictionary(p => p.Name);
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						if (dict.ContainsKey(reader.LocalName))
						{
							dict[reader.LocalName].Field.Parse(reader.Value);
						}
						
					} while (reader.MoveToNextAttribute());
				}
				// Returns true once an element is reached, however many attributes matched.
				return true;
			}
			// Returns false without touching the command when the reader is not on an element, for
			// example on whitespace or an end tag.
			return false;
		}

		static List<SerializableFieldInfo> GetSerializableFieldObjects(DeltaCommand command)
		{
			List<SerializableFieldInfo> retval = new List<SerializableFieldInfo>();
			foreach (PropertyInfo item in command.GetType().GetProperties())
			{
				if (typeof(FieldBase).IsAssignableFrom(item.PropertyType))
				{
					retval.Add(new SerializableFieldInfo(item.Name, (FieldBase)item.GetValue(command, null)));
				}
			}

			return retval;
		}
	}
}
