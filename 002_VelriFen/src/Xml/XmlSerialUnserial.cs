/*
 * Wraps XmlSerializer to turn an object into an XML string or a file, and to read an object of a
 * given type back from a file. Indented output uses two spaces, and documents containing a DTD are
 * rejected on reading.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace VelriFen.Xml
{
    /// <summary>
    /// XML帮助类，完成序列化和去序列化的操作
    /// </summary>
    public class XmlSerialUnserial
    {
        /// <summary>
        /// 序列化为XML字符串
        /// </summary>
        /// <param name="obj">obj的类型必须可以被XML序列化</param>
        /// <param name="isIndented">是否需要换行和空格进行格式化，在不同的转换场合格式化效果不一样</param> 
        public static string XmlSerialization(object obj, bool isIndented = true)
        {
            string xmlStr;

            //创建MemoryStream流
            MemoryStream memoryStream = new MemoryStream();
            // The runtime type of obj picks the serializer, so a null obj throws here.
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            
            //序列化
            if (true == isIndented)
            {
                //格式化XML,带回车换行和空格的格式化
                XmlWriterSettings xmlSettings = new XmlWriterSettings();

                //自动为XML换行和增加空格，数据对比啥的可以，格式化完成后貌似不能反格式化
                xmlSettings.Indent = true;

                //指定内容用什么缩进。
                xmlSettings.IndentChars = "  ";   //2个空格

                //将obj序列化，按指定XML序列化格式器将对象转换为字符串
                using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlSettings))
                {
                    // Disposing the writer flushes it into memoryStream. By default the writer
                    // does not close the stream, so the stream can still be read.
                    xs.Serialize(xmlWriter, obj);
                }

                // The writer left the position at the end; without rewinding, ReadToEnd would
                // return an empty string.
                memoryStream.Position = 0;
                // The default writer settings emit a UTF-8 byte order mark, which StreamReader
                // detects and leaves out of the string.
                StreamReader streamReader = new StreamReader(memoryStream);

                xmlStr = streamReader.ReadToEnd();
            }
            else
            {
                //将obj序列化，按指定XML序列化格式器将对象转换为字符串
                using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    // UTF8Encoding(false) writes no byte order mark, so the decoded string starts
                    // directly with the XML declaration.
                    xs.Serialize(xmlWriter, obj);
                }

                //将内存流中的序列化结果按UTF8转换为字符串
                xmlStr = UTF8Encoding.UTF8.GetString(memoryStream.ToArray());
            }

            return xmlStr;
        }

         /// <summary>
        /// 序列化并保存到XML中
         /// </summary>
        /// <param name="obj">需要序列化类型的对象</param>
        /// <param name="xmlPath">保存Xml的文件路径</param>
        /// <param name="isIndented">是否需要换行缩进啥的，false的时候序列化带来的变化不容易反序列化</param> 
        public static void XmlSerialization(object obj, string xmlPath, bool isIndented = true)
        {
            // A null, empty or blank path writes nothing and reports nothing.
            if (string.IsNullOrWhiteSpace(xmlPath))
            {
                return;
            }
            // FileMode.Create replaces any existing file. The stream opens outside the try, so a
            // bad path or missing folder throws to the caller instead of reaching the message box.
            System.IO.FileStream afileStream = new System.IO.FileStream(xmlPath, System.IO.FileMode.Create); //保存到文件路径
            try
            {
                XmlSerializer xs = new XmlSerializer(obj.GetType());

                if (true == isIndented)
                {
                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.Indent = true;
                    xmlSettings.IndentChars = "  ";

                    using (XmlWriter xmlWriter = XmlWriter.Create(afileStream, xmlSettings))
                    {
                        xs.Serialize(xmlWriter, obj);
                    }
                }
                else
                {
                    xs.Serialize(afileStream, obj);
                }
            }
            catch (System.Exception e)
            {
                // Serialization errors are shown and then swallowed. The caller gets no failure
                // signal, and the file keeps whatever was written.
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
            finally
            {
                afileStream.Close();
            }
        }

        /// <summary>
        /// 反序列化XML,根据xmlPath路径获取保存在该路径中的XML
        /// </summary>
        /// <param name="type">需要反序列化的对象类型</param>
        /// <param name="xmlPath">保存Xml的文件路径</param>
        public static object DeXmlSerialization(Type type, string xmlPath)
        {
            object obj;
            FileStream fileStream;
            XmlSerializer xs = null;

            // Only null returns null; an empty path throws from the FileStream constructor.
            if (null == xmlPath)
                return null;
            else
                fileStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);

            xs = new XmlSerializer(type);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // A document with a DTD throws XmlException, and with no resolver no external
            // resources are fetched.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            using (XmlReader xmlReader = XmlReader.Create(fileStream, readerSettings))
            {
                // The caller must cast the result to type. Deserialization errors propagate to the
                // caller as exceptions.
                obj = xs.Deserialize(xmlReader);
            }
            fileStream.Close();
            return obj;

        } 
    }
}
