/*
 * Round-trips a plain public-field type through the XmlSerialUnserial and SHelper helpers, both
 * through a temporary file and through an in-memory string. Also checks that non-ASCII text
 * survives, that unindented output begins at its first tag, and how a null or a missing path is
 * handled.
 */
using System;
using System.IO;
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
            // A fresh GUID name keeps runs from sharing a file, and finally deletes it even when
            // an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                XmlSerialUnserial.XmlSerialization(obj, path);
                var back = (XmlSample)XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), path);
                Assert.Equal("spd", back.Name);
                // -2 is stored as the double -2.0, so the arrays compare equal after the round
                // trip.
                Assert.Equal(new[] { 1.5, -2 }, back.Values);
            }
            finally { File.Delete(path); }

            Assert.Contains("<Name>spd</Name>", XmlSerialUnserial.XmlSerialization(obj));
            var again = SHelper.LoadObjFromXML<XmlSample>(SHelper.SaveXmlFromObj(obj));
            Assert.Equal(3, again.Count);
            // Reuses the same path after the earlier delete.
            SHelper.XmlSerialization(obj, path);
            try { Assert.Equal("spd", SHelper.DeXmlSerialization<XmlSample>(path).Name); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void NonAsciiTextAndUnindentedStringsComeThroughWhole()
        {
            var obj = new XmlSample { Name = "温度" };
            Assert.Contains("<Name>温度</Name>", SHelper.SaveXmlFromObj(obj));
            Assert.Equal("温度", SHelper.LoadObjFromXML<XmlSample>("<?xml version=\"1.0\" encoding=\"utf-8\"?><XmlSample><Name>温度</Name></XmlSample>").Name);
            // With false, the text starts directly with '<', with no indentation or leading
            // whitespace.
            Assert.Equal('<', XmlSerialUnserial.XmlSerialization(obj, false)[0]);
        }

        [Fact]
        public void MissingFileThrowsAndNullPathGivesNull()
        {
            // A null path yields null rather than an exception, unlike the missing file below,
            // which throws.
            Assert.Null(XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), null));
            Assert.Throws<FileNotFoundException>(() => XmlSerialUnserial.DeXmlSerialization(typeof(XmlSample), Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));
        }
    }
}
