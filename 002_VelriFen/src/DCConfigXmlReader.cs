using System;
using System.Xml;

using System.Windows.Forms;

namespace VelriFen
{
    /// <summary>
    /// Binary serialization carries only the settings fields. The XML document and its file name
    /// are skipped, so both are null in a deserialized copy.
    /// </summary>
    [Serializable]
    public class DCConfigXmlReader    
    {
        /// <summary>
        /// XmlDocument is not marked serializable, so this field has to be excluded or
        /// BinaryFormatter throws when serializing this class.
        /// </summary>
        [NonSerialized()]
        private XmlDocument doc;
        /// <summary>
        /// Excluded along with the document, so a deserialized copy is tied to no file.
        /// </summary>
        [NonSerialized()]
        private string docName;
        private bool _bNetServicesBootedWithServer;
        private ushort _timesOfCurHBInterval;
        private ushort _intervalDetectedNoChangeTimes;
        private string _DTULinkMode;
        /// <summary>
        /// Held as ushort, which matches the 0 to 65535 range of a TCP/UDP port, so no port value
        /// can fall outside it.
        /// </summary>
        private ushort _DTUListeningPort;
        private string _DTULogonPwd;
        private bool _BListenDCC;
        /// <summary>
        /// Same ushort port range as the DTU listening port.
        /// </summary>
        private ushort _DCCListeningPort;
        private bool _BValidatingDCC;
        private string _DCCUserName;
        private string _DCCLogonPwd;
        private int _DCCLinkAmounts;
        private string _ServiceName;
        private ushort _HBInterval;//Heart beat package period interval
        private ushort _HBTimeout;// heart beat wait timeout

        public void LoadXml(string name)
        {
        }

        public void SaveXml()
        {
         }

        public bool BNetServicesBootedWithServer
        {
            set
            {
            }
            get
            {
                return true;
            }
        }

        public ushort TimesOfCurHBInterval
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public ushort IntervalDetectedNoChangeTimes
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public string DTULinkMode
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public UInt16 DTUListeningPort
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public string DTULogonPwd
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public Boolean BListenDCC
        {
            set
            {
            }
            get
            {
                return true;
            }
        }

        public UInt16 DCCListeningPort
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public Boolean BValidatingDCC
        {
            set
            {
            }
            get
            {
                return true;
            }
        }
       
        public string DCCUserName
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public string DCCLogonPwd
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public int DCCLinkAmounts
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public string ServiceName
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public ushort HBInterval
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public ushort HBTimeout
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public void CopyTo(DCConfigXmlReader c)
        {
            
        }
    }
} //end namespace VelriFen
