/*
 * Drives a serial port for Modbus traffic. The DataReceived handler copies arriving bytes into a
 * locked queue of chunks. The receive methods poll every 10 ms, then drain that queue, followed by
 * any bytes still in the port, into one array. RecvData(int, object) appends each read to recvBuff
 * and passes it to the client's resolver until a frame is recognised, the deadline passes or
 * bOpCanceled is set. Every send first waits the RTU silent interval. Open must succeed before
 * sending or receiving: it rebuilds the port from the given parameters and raises AfterOpened,
 * while Close unhooks, disposes and raises AfterClosed.
 */
using System;
using System.Threading;
using VelriFen.Communication;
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
        private SerialPort serialPort;

        /// <summary>
        /// Filled by serialPort_DataReceived on the port's event thread and drained by
        /// ReadCurrentDataInPort. Both take a lock on this queue, so the chunks keep their arrival
        /// order.
        /// </summary>
        private CThreadSafeQueue<byte[]> recvBuffer;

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

        protected bool bNewOpened;

        public CSeialPortModbus()
        {
            recvBuffer = new CThreadSafeQueue<byte[]>();
            recvBuff = new CusByteArray();
        }

        public void Close()
        {
            if (serialPort == null)
                return;
            // The handler is detached before closing, so it cannot run against a port that is
            // being disposed.
            serialPort.DataReceived -= serialPort_DataReceived;
            bool bWasOpen = serialPort.IsOpen;
            if (bWasOpen)
                serialPort.Close();
            serialPort.Dispose();
            serialPort = null;
            // The event fires only if the port was actually open. A Close triggered by a failed
            // Open, or a second Close, raises nothing.
            if (bWasOpen && afterClosedHandler != null)
                afterClosedHandler(this, comPara);
        }

        /// <summary>
        /// 串口已打开时, 新参数在下次Open时生效
        /// </summary>
        public void SetPortPara(CComParas para)
        {
            comPara = para;
            // If no port exists yet, the parameters are only stored. Open later creates a fresh
            // port and applies them through this same method.
            if (serialPort == null || serialPort.IsOpen)
                return;
            serialPort.PortName = para.strPort;
            serialPort.BaudRate = para.nBaud;
            serialPort.DataBits = (int)para.eDataBit;
            serialPort.StopBits = para.eStopBit;
            serialPort.Parity = para.eVerifyBit;
        }

        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            // Uses the port's ReadTimeout as the wait, so serialPort must already exist.
            return RecvData(Recvbuffer, ReadLength, serialPort.ReadTimeout);
        }

        /// <summary>
        /// recv buf  with controlable waiting time
        /// 每10ms查询一次, 直到有ReadLength个字节或超时(负数为不限时)或操作被取消; 返回读到的字节数, -2超时, -3读串口出错
        /// </summary>
        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            // A negative wait means no deadline. For example, a 50 ms wait allows about five 10 ms
            // polls before giving up.
            DateTime end = waitMiniSecond < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(waitMiniSecond);
            while (HowMuchDataInPortBuffer() < ReadLength)
            {
                // The cancel flag is checked on every poll. Another thread setting bOpCanceled
                // therefore ends the wait within about 10 ms, with the same −2 result as a
                // timeout.
                if (DateTime.Now >= end || _bOpCanceled)
                    return -2;
                Thread.Sleep(10);
            }
            try
            {
                // Any exception from reading the port is reported as −3 rather than thrown.
                return ReadCurrentDataInPort(ref Recvbuffer);
            }
            catch (Exception)
            {
                return -3;
            }
        }

        /// <summary>
        /// recv data after waits some miniseconds
        /// 等到有任意数据(最多waitMiniSecond)后读出
        /// </summary>
        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            return RecvData(Recvbuffer, 1, waitMiniSecond);
        }

        /// <summary>
        /// 先取DataReceived已读入队列的数据, 再读串口中现有的数据, 从0开始放入Recvbuffer(不够时加大); 返回字节数
        /// </summary>
        private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
        {
            // Holding the same lock as the DataReceived handler stops new chunks from being queued
            // mid-drain. Queued chunks arrived earlier than the bytes still in the port, so they
            // are copied first to keep the byte order.
            lock (recvBuffer)
            {
                int iCount = 0;
                byte[] chunk;
                while (recvBuffer.TryDequeue(out chunk))
                {
                    // The target grows only when needed. With a 5-byte array and chunks of 4 and 3
                    // bytes, the first chunk fits and the second resizes the array to 7.
                    if (Recvbuffer.Length < iCount + chunk.Length)
                        Array.Resize(ref Recvbuffer, iCount + chunk.Length);
                    Array.Copy(chunk, 0, Recvbuffer, iCount, chunk.Length);
                    iCount += chunk.Length;
                }
                int inPort = serialPort.BytesToRead;
                if (Recvbuffer.Length < iCount + inPort)
                    Array.Resize(ref Recvbuffer, iCount + inPort);
                // Read may return fewer bytes than inPort, so the actual count is added to the
                // queued total.
                return iCount + (inPort > 0 ? serialPort.Read(Recvbuffer, iCount, inPort) : 0);
            }
        }

        /// <summary>
        /// 串口中等待的字节数, 加上DataReceived已读入队列的数据块数
        /// </summary>
        private int HowMuchDataInPortBuffer()
        {
           return serialPort.BytesToRead + recvBuffer.Count;
        }

        private void EmptyPort()
        {
           serialPort.DiscardInBuffer();
        }

        public bool SendDataBytes(byte[] sendBuffer)
        {
            if (!IsOpened)
                return false;
            try
            {
                // Exceptions from the write, such as a port closed underneath, are reported as
                // false.
                serialPort.Write(sendBuffer, 0, sendBuffer.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 最多等waitMiniSecond, 返回收到的全部数据; 没有数据时为null
        /// </summary>
        public byte[] RecvDataBytes(int waitMiniSecond)
        {
            if (!IsOpened)
                return null;
            byte[] buf = new byte[serialPort.ReadBufferSize];
            int len = RecvDataAfterWait(buf, waitMiniSecond);
            // Timeout (−2), read error (−3) and zero bytes all come back as null.
            if (len <= 0)
                return null;
            Array.Resize(ref buf, len);
            return buf;
        }

        public bool IsOpened
        {
            get { return serialPort != null && serialPort.IsOpen; }
        }

        public bool Open()
        {
           return Open(comPara);
        }

        /// <summary>
        /// 先关闭已打开的串口; 打开失败(如串口不存在)返回false
        /// </summary>
        public bool Open(CComParas openPara)
        {
            // Closing first lets Open be called repeatedly: each call starts from a brand-new
            // SerialPort.
            Close();
            try
            {
                serialPort = new SerialPort();
                // The new port is not open yet, so the parameters are applied. comPara also
                // becomes openPara, which a later parameterless Open reuses.
                SetPortPara(openPara);
                // The handler is attached before opening, so no early data is missed.
                serialPort.DataReceived += serialPort_DataReceived;
                serialPort.Open();
            }
            catch (Exception)
            {
                // Disposes the half-built port. AfterClosed is not raised because the port never
                // opened.
                Close();
                return false;
            }
            // Drops anything left from an earlier session, so a new session starts with empty
            // buffers.
            recvBuffer.Clear();
            recvBuff.Clear();
            // Stays true until a caller clears it through BNewOpened.
            bNewOpened = true;
            if (afterOpenedHandler != null)
                afterOpenedHandler(this, comPara);
            return true;
        }

        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (recvBuffer)
            {
                SerialPort port = (SerialPort)sender;
                // The port may have closed, or another read may have emptied it, between the event
                // being raised and the handler running.
                if (!port.IsOpen || port.BytesToRead == 0)
                    return;
                byte[] chunk = new byte[port.BytesToRead];
                // The chunk is trimmed to the count Read actually returned.
                Array.Resize(ref chunk, port.Read(chunk, 0, chunk.Length));
                recvBuffer.Enqueue(chunk);
            }
        }


        /// <summary>
        /// RTU帧间隔: 3.5个字符(每字符11位)的时间, 毫秒
        /// </summary>
        public int SendInterval
        {
            // Gives 3.5 characters of 11 bits each, rounded up to whole milliseconds. At 9600 baud
            // this is 38500 / 9600 ≈ 4.01, giving 5 ms. At 115200 baud it gives 1 ms. With no
            // parameters set, the delay is 0.
            get { return comPara == null ? 0 : (int)Math.Ceiling(3.5 * 11 * 1000 / comPara.nBaud); }
        }

        public void ClearRecvBuffer()
        {
            // The lock keeps DataReceived from queuing a chunk between these clears. The driver's
            // input buffer is discarded only when the port is open.
            lock (recvBuffer)
            {
                recvBuffer.Clear();
                recvBuff.Clear();
                if (IsOpened)
                    EmptyPort();
            }
        }

        /// <summary>
        /// send a defined data package
        /// 协议包(如ModbusHostCmd)或字节数组, 发送前留出帧间隔
        /// </summary>
        public void SendData(object data)
        {
            // Protocol bags are converted to bytes and byte arrays are sent as they are. Anything
            // else is silently ignored.
            IProtocalBagBytesConvertible bag = data as IProtocalBagBytesConvertible;
            byte[] bytes = bag != null ? bag.Bag2Bytes() : data as byte[];
            if (bytes == null)
                return;
            // The result of the write is not reported back to the caller.
            Thread.Sleep(SendInterval);
            SendDataBytes(bytes);
        }

        public DelResolveRecvBuff resolver
        {
            set { _resolver = value; }
            get
            {
                return _resolver;
            }
        }

        /// <summary>
        /// recv data from port with specified waiting time
        /// 收到的数据累积在recvBuff中交给resolver, 解析出一帧(resolver返回消耗的字节数大于0)即返回其结果(无效的应答为null);
        /// 超时、被取消或未打开时返回null. 没有resolver时返回收到的字节数组
        /// </summary>
        public object RecvData(int responseTime, object resolveRef)
        {
            // Without a resolver, the call behaves like RecvDataBytes and returns the raw bytes or
            // null.
            if (_resolver == null)
                return RecvDataBytes(responseTime);
            DateTime end = DateTime.Now.AddMilliseconds(responseTime);
            object retObj = null;
            byte[] buf = new byte[256];
            // bIsBusy stays true for the whole loop and is reset in finally, even if the resolver
            // throws.
            _bIsBusy = true;
            try
            {
                // Nothing resets the cancel flag here. While it is set, this loop returns null at
                // once.
                while (IsOpened && !_bOpCanceled)
                {
                    int len = RecvDataAfterWait(buf, 10);
                    if (len > 0)
                    {
                        byte[] chunk = new byte[len];
                        Array.Copy(buf, chunk, len);
                        // Chunks accumulate in recvBuff, so a frame split across several reads is
                        // joined before being resolved.
                        recvBuff.Add(chunk);
                    }
                    // A positive return means the resolver consumed a frame. retObj is then
                    // returned as it stands, even when it is null.
                    if (recvBuff.Length > 0 && _resolver(recvBuff, resolveRef, ref retObj) > 0)
                        return retObj;
                    // The deadline is checked after the first pass, so a responseTime of 0 still
                    // polls and resolves once.
                    if (DateTime.Now >= end)
                        break;
                }
                return null;
            }
            finally
            {
                _bIsBusy = false;
            }
        }

        /// <summary>
        /// 丢弃未解析完的残帧
        /// </summary>
        public void ClearBrokenData()
        {
            recvBuff.Clear();
        }

        public bool bOpCanceled
        {
            set { _bOpCanceled = value; }
            get { return _bOpCanceled; }
        }

        public bool bIsBusy
        {
            set { _bIsBusy = value; }
            get { return _bIsBusy; }
        }



        /// <summary>
        /// Backing delegates for the explicit event accessors below. They are invoked by Close and
        /// Open with comPara as the argument.
        /// </summary>
        private afterProcess afterClosedHandler;
        private afterProcess afterOpenedHandler;

        public event afterProcess AfterClosed
        {
            add { afterClosedHandler = (afterProcess)Delegate.Combine(afterClosedHandler, value); }
            remove { afterClosedHandler = (afterProcess)Delegate.Remove(afterClosedHandler, value); }
        }


        public event afterProcess AfterOpened
        {
            add { afterOpenedHandler = (afterProcess)Delegate.Combine(afterOpenedHandler, value); }
            remove { afterOpenedHandler = (afterProcess)Delegate.Remove(afterOpenedHandler, value); }
        }

        public bool BNewOpened
        {
            set { bNewOpened = value; }
            get
            {
               return bNewOpened;
            }
        }
    }
}
