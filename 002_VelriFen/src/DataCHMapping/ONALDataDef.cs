/*
 * Describes data-channel mappings and the channel endpoints they join. MappingEntry is a
 * serializable record of two typed, identified ends with their parameters. ITransitionImp is a
 * base endpoint that keeps only an open flag and the receive callback. COMInterface builds serial
 * settings from its openPara text, opens CSerialPortForNoProtocal, sends bytes while the port is
 * open, and passes received bytes to RcvedEvent tagged with its own IID.
 */
using System;
using System.IO.Ports;
using VelriFen.Globals;


namespace VelriFen.DataCHMapping
{
    //设置成这样是为了可序列化和反序列化用
    [Serializable]
    public  class MappingEntry
    {
        public int ID;
        public ETransitionInterfaceType MAType; 
        public ETransitionInterfaceType MBType;
        public string MAID;
        public string MBID;
        public string MAPara;
        public string MBPara;


        /// <summary>
        /// 由两端的类型和ID组成, 如 COM:COM3<->COM:COM4
        /// </summary>
        public string KeyID
        {
            get
            {
                return MAType + ":" + MAID + "<->" + MBType + ":" + MBID;
            }
        }
    }

 

    public class ITransitionImp : ITransition
    {
        protected ETransitionInterfaceType iType ;
        protected string iid;

        public ETransitionInterfaceType IType { get { return iType; } set { iType = value; } }
        public string IID { get { return iid; } set { iid = value; } }



        /// <summary>
        /// The base endpoint discards data.
        /// </summary>
        public virtual void TransData(byte[] tranData)
        {
            
        }

        protected dataRcved rcvedEvent;
        public dataRcved RcvedEvent
        {
            get
            {
                return rcvedEvent;
            }
            set
            {
                rcvedEvent = value;
            }
        }

        /// <summary>
        /// Backs the virtual IsOpened property; subclasses may override IsOpened without
        /// reading this field.
        /// </summary>
        protected bool isOpened;
        public virtual bool Open()
        {
            isOpened = true;
            return true;
        }

        public virtual void Close()
        {
            isOpened = false;
        }

        /// <summary>
        /// COMInterface overrides it with its own getter and setter.
        /// </summary>
        public virtual bool IsOpened { get { return isOpened; } set { isOpened = value; } }
    }

    public class COMInterface : ITransitionImp
    {
        public string openPara;
        public CSerialPortForNoProtocal comPort;

        /// <param name="openPara">串口参数: 串口名[,波特率[,数据位[,停止位[,校验]]]], 如 COM3,9600,8,One,None</param>
        public COMInterface(string id, string openPara)
        {
            IID = id;
            IType = ETransitionInterfaceType.COM;
            this.openPara = openPara;
            comPort = new CSerialPortForNoProtocal();
        }

        /// <summary>
        /// Data is dropped silently while the port is closed.
        /// </summary>
        public override void TransData(byte[] tranData)
        {
            if (comPort.IsOpen)
                comPort.SendData(tranData, 0, tranData.Length);
        }

        /// <summary>
        /// comid is ignored; listeners get this interface's IID, not the port name.
        /// </summary>
        private void RecvData(string comid, byte[] recvData)
        {
            if (rcvedEvent != null)
                rcvedEvent(IID, recvData);
        }

        /// <summary>
        /// 打开失败(如串口不存在或参数有误)返回false
        /// </summary>
        public override bool Open()
        {
            // E.g. "COM3,9600,8,One,None": the baud is parsed, the data bits are cast from the
            // number, and the stop bits and parity are enum names matched case-insensitively.
            string[] ps = openPara.Split(',');
            CComParas para = new CComParas { strPort = ps[0].Trim() };
            try
            {
                if (ps.Length > 1) para.nBaud = int.Parse(ps[1]);
                if (ps.Length > 2) para.eDataBit = (EDataBit)int.Parse(ps[2]);
                if (ps.Length > 3) para.eStopBit = (StopBits)Enum.Parse(typeof(StopBits), ps[3].Trim(), true);
                if (ps.Length > 4) para.eVerifyBit = (Parity)Enum.Parse(typeof(Parity), ps[4].Trim(), true);
                // The handler is set before opening so data arriving right after the open is
                // forwarded.
                comPort.dataRcved = i => RecvData(i.strPort, i.rgus);
                return comPort.Open(para);
            }
            catch (Exception)
            {
                // Any bad parameter, or an exception from opening, closes the port and returns
                // false.
                comPort.Close();
                return false;
            }
        }

        public override void Close()
        {
            comPort.Close();
        }

        /// <summary>
        /// Follows the serial port; setting it has no effect.
        /// </summary>
        public override bool IsOpened
        {
            get
            {
                return comPort.IsOpen;
            }
            set
            {

            }
        }
    }

}
