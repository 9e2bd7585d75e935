/*
 * Loads the strings of one UI language from an XML resource file into a lookup table and serves
 * them by key. It can also write a table back out in the same layout. SetCurrentCulture picks the
 * table: for zh-CN it uses the shared table from GlobalConfig. For any other culture it builds a
 * fresh Hashtable from the value text of each data element, mapping each text to itself or, with
 * bEncrypt set, to its decoded form. GetString reads from whichever table was set last, and
 * WriteKey2File writes that table out as data elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace VelriFen.Globals
{
    public class CusStrResourceCulture : ResourceCulture
    {
        /// <summary>
        /// Value texts read from the file on the last SetCurrentCulture call; they become the
        /// table's keys.
        /// </summary>
        protected List<string> lsStrKey;

        /// <summary>
        /// Current lookup table. It stays null until SetCurrentCulture first runs, so GetString
        /// needs that call first.
        /// </summary>
        public Hashtable htStrTable;
        public bool bEncrypt = false;

        protected string curCultureName;

        public CusStrResourceCulture()
        {
        }

        public CusStrResourceCulture(bool bEncrypt)
        {
            this.bEncrypt = bEncrypt;
        }

        public bool BEncrypt
        {
            get { return bEncrypt; }
            set { bEncrypt = value; }
        }

        public override string CurCultureName
        {
            get { return curCultureName; }
        }
     
        public override void SetCurrentCulture(string resPath,string cultureName)
        {
            // For zh-CN no table is built from the file, so on a change of culture htStrTable
            // takes the shared table here; other cultures then replace it with the file's table.
            if (cultureName != curCultureName)
            {
                if (cultureName == "zh-CN")
                {
                    this.htStrTable = GlobalConfig.ChsStringTb;
                }
                else
                {
                    this.htStrTable = GlobalConfig.StringTb;
                }
            }

            // lsStrKey is emptied on every call, so keys of an earlier language do not stay.
            if(lsStrKey ==null)
            {
                lsStrKey = new List<string>();
            }
            lsStrKey.Clear();
            XmlDocument doc = null;


                doc = new XmlDocument();
                    // The file is loaded for every culture, zh-CN included, so resPath must name a
                    // readable XML file even though the zh-CN branch reads nothing from it.
                    doc.Load(resPath);

            if (cultureName != "zh-CN")
            {

                    // Only the inner text of each data element's value child is kept and the name
                    // attribute is ignored, so the text itself becomes the lookup key. Repeated
                    // texts collapse into one table entry because the indexer overwrites.
                    foreach (XmlElement xe in doc.GetElementsByTagName("data"))
                    {
                        XmlNode node = xe.SelectSingleNode("value");

                        lsStrKey.Add(node.InnerText);
                    }
                    htStrTable = new Hashtable();

                if (bEncrypt)
                {
                    DESSecurity dS = new DESSecurity();
                    foreach (string s in lsStrKey)
                    {
                        // With bEncrypt set, the stored text stays the key and its decoded form is
                        // the value, so callers pass the encoded string to GetString.
                        htStrTable[s] = dS.Decode(s);
                    }

                }
                else
                {
                    foreach (string s in lsStrKey)
                    {
                        htStrTable[s] = s;
                    }
                }

                // Font caches are reset only when visual styles are on and the OS major version is
                // 6. The zh-CN branch calls the other variant under the same test.
                if (Application.RenderWithVisualStyles && System.Environment.OSVersion.Version.Major == 6)
                {
                    FontFamilyMySystem.ClearBmpFontFamily();
                }

            }
            else
            {
                if (Application.RenderWithVisualStyles && System.Environment.OSVersion.Version.Major == 6)
                {
                    FontFamilyMySystem.ClearBmpFontFamily_Conv();
                }
            }
            // Recorded last, so the change test at the top of the next call compares against this
            // culture.
            curCultureName = cultureName;
        }





        public override string GetString(string id)
        {
            // A missing id gives null rather than an exception, because the Hashtable indexer
            // returns null for absent keys.
            return (string)htStrTable[id] ;
        }

        /// <summary>
        /// Writes each table entry as a data element named by its key, under one Language root. The
        /// text is the key itself when bEncrypt is set (it stays hidden), and the value otherwise.
        /// Uses the system default encoding.
        /// </summary>
        public void WriteKey2File(string path)
        {
            XmlTextWriter xml = new XmlTextWriter(path, System.Text.Encoding.Default);
            xml.Formatting = Formatting.Indented;
            xml.WriteStartDocument(true);//true指定standalone为"yes"
            xml.WriteStartElement("Language");

            xml.WriteStartElement("root");//编写根元素

            xml.WriteStartElement("xsd:schema");
            //Attribute一定要在WriteEndElement()之前执行,因为Attribute是包含在数据元素之内的，之后的话标签就关闭了，就不能添加Attribute了
            xml.WriteAttributeString("id", "root");
            xml.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            xml.WriteAttributeString("xmlns", "msdata", null, "urn:schemas-microsoft-com:xml-msdata");
            xml.WriteEndElement();
            // Fixed leading entry named sAlias with value resourceId. SetCurrentCulture reads it
            // back like any other data element.
            xml.WriteStartElement("data");
            xml.WriteAttributeString("name", "sAlias");
            xml.WriteAttributeString("xml", "name", null, "preserve");
            xml.WriteStartElement("value");
            xml.WriteString("resourceId");
            xml.WriteEndElement();
            xml.WriteEndElement();


            foreach (DictionaryEntry de in htStrTable)                  //遍历hashtable中的每一个元素，并且赋值到XML文件中
            {
                {
                    xml.WriteStartElement("data");
                    xml.WriteAttributeString("name", (string)de.Key);
                    xml.WriteAttributeString("xml", "name", null, "preserve");
                    xml.WriteStartElement("value");
                    // Writing the key when encrypted keeps the encoded form in the file, so
                    // reloading with bEncrypt set rebuilds the same keys.
                    xml.WriteString(bEncrypt ?
                                            (string)de.Key
                                            : (string)de.Value);

                    xml.WriteEndElement();

                    xml.WriteEndElement();
                }
            }
            // Closes root, then Language; Close flushes and releases the file.
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.Close();




        }
    }
}
