using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.WorkEnvironment;


namespace VelriFen.Xml
{
    /// <summary>
    /// xml序列化辅助类
    /// </summary>
    public class SHelper
    {
        /// <summary>
        /// 序列化xml
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="xmlPath"></param>
        public static void XmlSerialization<T>(T obj, string xmlPath)
        {
            // Creates or overwrites the file. The using block closes it even if Serialize throws,
            // which can leave a partial file.
            using (StreamWriter writer = new StreamWriter(xmlPath))
            {
                
            /**
             * 保存到文件
             */
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj);
            }
        }

        /// <summary>
        /// 反序列化xml
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public static T DeXmlSerialization<T>(string xmlPath)
        {
            // Throws if the file is missing. The reader picks the encoding from a byte order mark,
            // else UTF-8.
            using (StreamReader reader = new StreamReader(xmlPath))
            {
            /**
             * 从文件读取
             */
                XmlSerializer xs = new XmlSerializer(typeof(T));
                // A root element that does not match T throws InvalidOperationException.
                return (T)xs.Deserialize(reader);
            }
        }


        /// <summary>
        /// (序列化xml)
        /// xml序列化也可以不通过文件，而直接变成一个xmldocument
        /// 原理：先转换成一个字节数组再用入到，xmldocument里面的loadxml方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SaveXmlFromObj<T>(T obj)
        {
            XmlDocument xmlDoc    = new XmlDocument(); //创建一个xmldocument，用来接收序列化对象
            XmlSerializer serializer = new XmlSerializer(typeof(T)); 
            	
            
            using (MemoryStream stream = new MemoryStream()) //由于serializer.Serialize需要传入一个Stream对象，所以创建一个MenoryStream
            {
                serializer.Serialize(stream, obj); 
                // The serializer writes UTF-8, so the bytes are decoded as UTF-8 whatever the system code page.
                // LoadObjFromXML encodes with UTF-8 too.
                xmlDoc.LoadXml(Encoding.UTF8.GetString(stream.ToArray()));
            }
            // OuterXml returns the whole document, declaration included, as one string.
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// (反序列化xml)
        /// 由于反序列化过程中是不能直接传入一个xmldocument的，所以我们可以将xmldoument先转换为string,然后通过Encoding.UTF8.GetBytes(data)转换为字节数组，
        /// 接着创建一个MemoryStream对象，用Write方法将字节数组的内容写入到此对象里，并将Position设为0，这样它的数据就可以通过连接传递了。
        /// 通过将这一系列字符传递给XmlSerialize来分析为相应的对象了
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T LoadObjFromXML<T>(string data)
    {
        // A null data throws in GetBytes before anything is read.
        XmlSerializer xml = new XmlSerializer(typeof(T));

        using (MemoryStream memStream = new MemoryStream())        //创建一个MenoryStream
        {
            memStream.Write(Encoding.UTF8.GetBytes(data), 0, Encoding.UTF8.GetBytes(data).Length);
            // Write leaves Position at the end. Without the reset, Deserialize would see an empty
            // stream and throw.
            memStream.Position = 0;
            return (T)xml.Deserialize(memStream);            //将这一系列字符传递给XmlSerialize来分析
                                                            //为相应的对象了
        }

    }
    }
}
