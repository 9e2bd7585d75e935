using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.QForA;
using VelriFen.WorkFlow;
using System.IO.Ports;

namespace VelriFen.ModbusBase
{
    /// <summary>
    /// serial port based Modbus driver
    /// </summary>
    public class CSeialPortModbus: IDataChannel
    {
        /// <summary>
        /// Serial port held by this channel, which Open and Close act on.
        /// </summary>
        private SerialPort serialPort;

        /// <summary>
        /// Thread-safe queue, because SerialPort raises DataReceived on a worker thread while reads
        /// come from the caller's thread.
        /// </summary>
        private CThreadSafeQueue<byte[]> recvBuffer;

        /// <summary>
        /// Public field, so callers can change port settings directly as well as through
        /// SetPortPara or Open(CComParas).
        /// </summary>
        public CComParas comPara;

        /// <summary>
        /// Modbus general buffer
        /// </summary>
        protected CusByteArray recvBuff;

        /// <summary>
        /// client provide resovler to resolve the buffer and return the interested data
        /// </summary>
        protected DelResolveRecvBuff _resolver;

        /// <summary>
        /// cancel a op
        /// </summary>
        protected bool _bOpCanceled;

        /// <summary>
        /// is busy doing some op
        /// </summary>
        protected bool _bIsBusy;

        /// <summary>
        /// Exposed through BNewOpened.
        /// </summary>
        protected bool bNewOpened;

        public void Close()
        {

        }

        public void SetPortPara(CComParas para)
        {
            
        }

        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            return 0;
        }

        /// <summary>
        /// recv buf  with controlable waiting time
        /// </summary>
        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            return 0;
        }

        /// <summary>
        /// recv data after waits some miniseconds
        /// </summary>
        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            return 0;
        }

        private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
        {
            return 0;
        }

        private int HowMuchDataInPortBuffer()
        {
           return 0;
        }

        private void EmptyPort()
        {
           
        }

        public bool SendDataBytes(byte[] sendBuffer)
        {
            return true;
        }

        public byte[] RecvDataBytes(int waitMiniSecond)
        {
            return null;
        }

        public bool IsOpened
        {
            get { return true; }
        }

        public bool Open()
        {
           return true;
        }

        public bool Open(CComParas openPara)
        {
            return true;
        }

        /// <summary>
        /// Runs on a SerialPort worker thread, not the UI thread, so any shared state it touches
        /// must be safe across threads.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
           
        }


        public int SendInterval
        {
            get { return 0; }
        }

        public void ClearRecvBuffer()
        {

        }

        /// <summary>
        /// send a defined data package
        /// </summary>
        public void SendData(object data)
        {
         
        }

        public DelResolveRecvBuff resolver
        {
            set { }
            get
            {
                return null;
            }
        }

        /// <summary>
        /// recv data from port with specified waiting time
        /// </summary>
        public object RecvData(int responseTime, object resolveRef)
        {
            return null;
        }

        public void ClearBrokenData()
        {
          
        }

        public bool bOpCanceled
        {
            set { }
            get { return true; }
        }

        public bool bIsBusy
        {
            set { }
            get { return true; }
        }



        /// <summary>
        /// Backing delegates for the custom add and remove accessors of AfterClosed and
        /// AfterOpened.
        /// </summary>
        private afterProcess afterClosedHandler;
        private afterProcess afterOpenedHandler;

        public event afterProcess AfterClosed
        {
            add {  }
            remove {  }
        }


        public event afterProcess AfterOpened
        {
            add { }
            remove {  }
        }

        public bool BNewOpened
        {
            set { }
            get
            {
               return true;
            }
        }
    }
}
