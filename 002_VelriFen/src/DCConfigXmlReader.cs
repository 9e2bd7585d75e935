/*
 * Holds the server's network and heartbeat settings as public properties and maps them to an XML
 * file by reflection. LoadXml loads the file, keeps the document and its name, and fills each
 * property from the root's child element of the same name. SaveXml writes every property back into
 * that kept document and saves it under the same name. CopyTo copies all property values to
 * another instance. Because any public property takes part, adding one adds an XML element.
 */
using System;
using System.Xml;

using System.Windows.Forms;

namespace VelriFen
{
    /// <summary>
    /// Binary serialization carries the setting fields but not the loaded XmlDocument or its file
    /// name.
    /// </summary>
    [Serializable]
    public class DCConfigXmlReader    
    {
        /// <summary>
        /// The loaded tree is kept so SaveXml updates it in place, and elements that match no
        /// property survive a save.
        /// </summary>
        [NonSerialized()]
        private XmlDocument doc;
        [NonSerialized()]
        private string docName;
        /// <summary>
        /// Reflection works on the properties, not on these backing fields, so the field names
        /// never reach the XML.
        /// </summary>
        private bool _bNetServicesBootedWithServer;
        private ushort _timesOfCurHBInterval;
        private ushort _intervalDetectedNoChangeTimes;
        private string _DTULinkMode;
        private ushort _DTUListeningPort;
        private string _DTULogonPwd;
        private bool _BListenDCC;
        private ushort _DCCListeningPort;
        private bool _BValidatingDCC;
        private string _DCCUserName;
        private string _DCCLogonPwd;
        private int _DCCLinkAmounts;
        private string _ServiceName;
        private ushort _HBInterval;//Heart beat package period interval
        private ushort _HBTimeout;// heart beat wait timeout

        /// <summary>
        /// 根元素下每个设置一个子元素，元素名即属性名（如&lt;DCCListeningPort&gt;6005&lt;/DCCListeningPort&gt;）；缺的元素保留原值
        /// </summary>
        public void LoadXml(string name)
        {
            docName = name;
            doc = new XmlDocument();
            // Load throws for a missing file or malformed XML before any property changes, but
            // docName is already set by then.
            doc.Load(name);
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
            {
                // The property name is used as an XPath relative to the root, so only direct
                // children named exactly after the property match.
                XmlNode node = doc.DocumentElement.SelectSingleNode(p.Name);
                if (node != null)
                {
                    // ChangeType parses the element text into the property's type, for example
                    // "6005" into ushort 6005 and "True" into a bool. Text like "70000" for a
                    // ushort throws OverflowException, and properties set earlier in the loop keep
                    // their new values.
                    p.SetValue(this, Convert.ChangeType(node.InnerText, p.PropertyType), null);
                }
            }
        }

        public void SaveXml()
        {
            // Without a loaded document, a new tree with root DCConfig is built. The file name
            // still comes only from LoadXml.
            if (doc == null)
            {
                doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("DCConfig"));
            }
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
            {
                // An existing element is reused; otherwise one is appended under the root, so a
                // save fills in settings the file lacked.
                XmlNode node = doc.DocumentElement.SelectSingleNode(p.Name) ?? doc.DocumentElement.AppendChild(doc.CreateElement(p.Name));
                // Null strings are written as empty text. Bools are written as "True" or "False",
                // which LoadXml reads back.
                node.InnerText = Convert.ToString(p.GetValue(this, null));
            }
            doc.Save(docName);
         }

        public bool BNetServicesBootedWithServer
        {
            set
            {
                _bNetServicesBootedWithServer = value;
            }
            get
            {
                return _bNetServicesBootedWithServer;
            }
        }

        public ushort TimesOfCurHBInterval
        {
            set
            {
                _timesOfCurHBInterval = value;
            }
            get
            {
                return _timesOfCurHBInterval;
            }
        }

        public ushort IntervalDetectedNoChangeTimes
        {
            set
            {
                _intervalDetectedNoChangeTimes = value;
            }
            get
            {
                return _intervalDetectedNoChangeTimes;
            }
        }

        public string DTULinkMode
        {
            set
            {
                _DTULinkMode = value;
            }
            get
            {
                return _DTULinkMode;
            }
        }

        public UInt16 DTUListeningPort
        {
            set
            {
                _DTUListeningPort = value;
            }
            get
            {
                return _DTUListeningPort;
            }
        }

        public string DTULogonPwd
        {
            set
            {
                _DTULogonPwd = value;
            }
            get
            {
                return _DTULogonPwd;
            }
        }

        public Boolean BListenDCC
        {
            set
            {
                _BListenDCC = value;
            }
            get
            {
                return _BListenDCC;
            }
        }

        public UInt16 DCCListeningPort
        {
            set
            {
                _DCCListeningPort = value;
            }
            get
            {
                return _DCCListeningPort;
            }
        }

        public Boolean BValidatingDCC
        {
            set
            {
                _BValidatingDCC = value;
            }
            get
            {
                return _BValidatingDCC;
            }
        }
       
        public string DCCUserName
        {
            set
            {
                _DCCUserName = value;
            }
            get
            {
                return _DCCUserName;
            }
        }

        public string DCCLogonPwd
        {
            set
            {
                _DCCLogonPwd = value;
            }
            get
            {
                return _DCCLogonPwd;
            }
        }

        public int DCCLinkAmounts
        {
            set
            {
                _DCCLinkAmounts = value;
            }
            get
            {
                return _DCCLinkAmounts;
            }
        }

        public string ServiceName
        {
            set
            {
                _ServiceName = value;
            }
            get
            {
                return _ServiceName;
            }
        }

        public ushort HBInterval
        {
            set
            {
                _HBInterval = value;
            }
            get
            {
                return _HBInterval;
            }
        }

        public ushort HBTimeout
        {
            set
            {
                _HBTimeout = value;
            }
            get
            {
                return _HBTimeout;
            }
        }

        /// <summary>
        /// c must not be null. Every public property is copied, while c's own loaded document and
        /// file name stay as they are.
        /// </summary>
        public void CopyTo(DCConfigXmlReader c)
        {
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
            {
                p.SetValue(c, p.GetValue(this, null), null);
            }
        }
    }
} //end namespace VelriFen
