/*
 * Base for objects serialized to XML. ID and Volatile are written as attributes, and MakeACopy
 * returns null unless a subclass overrides it.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace VelriFen.Xml
{
    public class XmlSerializeBase
    {
        protected string id = "";
        [XmlAttribute]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        [XmlAttribute]
        public string Volatile;
        public virtual XmlSerializeBase MakeACopy() { return null; }
    }
}
