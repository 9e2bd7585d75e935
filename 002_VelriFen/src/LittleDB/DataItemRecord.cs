/*
 * Stores items and whole databases as XML. DataItemRecord is the saved form of one item: From
 * takes the item's key, type full name and string list, and Create rebuilds an empty item from its
 * type name. DbFile.Save writes a database object as XML and, when asked, encrypts the UTF-8
 * bytes. Load reads the root element name first, so a file written by another type can still be
 * deserialized into the requested type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using VelriFen.Globals;
using VelriFen.Xml;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// 库文件里的一个数据项：键、类型全名和它的字符串表（Object2Lstr）
    /// </summary>
    public class DataItemRecord
    {
        [XmlAttribute]
        public string Key;
        [XmlAttribute]
        public string Type;
        [XmlElement("S")]
        public List<string> Strs = new List<string>();

        public static DataItemRecord From(string key, IDataItem item)
        {
            return new DataItemRecord { Key = key, Type = item.GetType().FullName, Strs = item.Value as List<string> };
        }

        // 按类型全名建数据项，不认识的类型为null
        public static IDataItem Create(string type)
        {
            // A name without an assembly is found only in the calling assembly and the core
            // library; a type not found, or not an IDataItem, gives null.
            Type t = System.Type.GetType(type ?? "");
            return t == null ? null : Activator.CreateInstance(t) as IDataItem;
        }
    }

    /// <summary>
    /// 每种库（DbBase、DBListBase及其派生）的文件都是整个库对象的XML（经XmlSerialUnserial），
    /// 数据项在Item元素里；bEncrypt时经加密层SecurityCls
    /// </summary>
    public static class DbFile
    {
        public static void Save(object db, string filePath, bool bEncrypt)
        {
            if (!bEncrypt)
            {
                XmlSerialUnserial.XmlSerialization(db, filePath);
                return;
            }
            ArraySegment<byte> encBytes = SecurityCls.Encrypt(Encoding.UTF8.GetBytes(XmlSerialUnserial.XmlSerialization(db)));
            using (FileStream fs = File.Create(filePath))
            {
                // Offset and count are honoured, since the encrypted bytes need not fill the whole
                // backing array.
                fs.Write(encBytes.Array, encBytes.Offset, encBytes.Count);
            }
        }

        // 文件不存在时为null；根元素可以是别的库类型（例如把导出的列表导入另一种列表）
        public static object Load(Type type, string filePath, bool bEncrypt)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            string text = bEncrypt ? SecurityCls.Decrypt(filePath) : File.ReadAllText(filePath);
            string root;
            using (XmlReader reader = XmlReader.Create(new StringReader(text)))
            {
                // MoveToContent skips the declaration and whitespace, so LocalName is the root
                // element's name.
                reader.MoveToContent();
                root = reader.LocalName;
            }
            return new XmlSerializer(type, new XmlRootAttribute(root)).Deserialize(new StringReader(text));
        }
    }
}
