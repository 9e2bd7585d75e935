using System;
using System.IO;
using System.Xml.Serialization;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    public class XmlSample
    {
        public string Name;
        public int Count;
        public double[] Values;
    }

    public class XmlTests
    {
        [Fact]
        public void ObjectGoesToAFileAndToAStringAndBack()
        {
            var obj = new XmlSample { Name = "spd", Count = 3, Values = new[] { 1.5, -2 } };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                XmlSerialUnserial.XmlSerialization(obj, path);
                var back = (XmlSample)XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), path);
                Assert.Equal("spd", back.Name);
                Assert.Equal(new[] { 1.5, -2 }, back.Values);
            }
            finally { File.Delete(path); }

            string text = XmlSerialUnserial.XmlSerialization(obj, false);
            var again = (XmlSample)new XmlSerializer(typeof(XmlSample)).Deserialize(new StringReader(text.Substring(text.IndexOf('<'))));
            Assert.Equal(3, again.Count);
            Assert.Contains("<Name>spd</Name>", XmlSerialUnserial.XmlSerialization(obj));
        }

        [Fact]
        public void MissingFileThrowsAndNullPathGivesNull()
        {
            Assert.Null(XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), null));
            Assert.Throws<FileNotFoundException>(() => XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));
        }
    }
}
