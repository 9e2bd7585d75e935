/*
 * Wraps a System.IO.Ports.SerialPort for raw bytes with no framing. Open builds a fresh port from
 * CComParas settings, hooks DataReceived when dataRcved is set, and raises comOpened. Close
 * unhooks, closes and disposes the port, waits for the poll thread, then raises comClosed.
 * Incoming bytes reach dataRcved through serialPort_DataReceived, from the port's event or, under
 * Mono, from PollPort. SetPortPara, SendData, ReadBufferSize and ToString use serialPort with no
 * null check, so Open must run first, and the callbacks must be set before Open, which tests them
 * only then.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using VelriFen.LittleDB;

namespace VelriFen.Globals
{
    public class CSerialPortForNoProtocal
    {
        /// <summary>
        /// Null until the first Open; each Open replaces it, and Close leaves the disposed instance
        /// in place.
        /// </summary>
        SerialPort serialPort;
        /// <summary>
        /// Must be non-null before Open, or the port's incoming data is never handed on.
        /// </summary>
        public afterComRcved dataRcved;
        public afterComRcved comOpened;
        public afterComRcved comClosed;

        protected int readBufferSize;
        /// <summary>
        /// Mono never raises DataReceived, so there this thread polls the port and hands what arrives to
        /// serialPort_DataReceived.
        /// </summary>
        Thread pollThread;
        public void Close()
        {
            if (serialPort == null)
                return;
            // Detaches under the same dataRcved test Open used to attach; removal matches because
            // delegates with the same target and method compare equal.
            if (dataRcved != null)
                serialPort.DataReceived -= new SerialDataReceivedEventHandler(serialPort_DataReceived);

            if (serialPort.IsOpen)
            {
                serialPort.Close();
                serialPort.Dispose();
                // Closing ends PollPort's loop; the Join is skipped when Close runs on the poll
                // thread itself, since a thread joining itself never returns.
                if (pollThread != null && pollThread != Thread.CurrentThread)
                    pollThread.Join();

                // comClosed fires only when the port was actually open.
                if (comClosed != null)
                    comClosed();
            }
        }
        public void SetPortPara(CComParas para)
        {
            serialPort.PortName = para.strPort;
            serialPort.BaudRate = para.nBaud;
            serialPort.DataBits = (int)para.eDataBit;
            serialPort.StopBits = para.eStopBit;
            serialPort.Parity = para.eVerifyBit;
            serialPort.Encoding = Encoding.GetEncoding("GB2312");
        }
        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            int ret = 0;
            Array.Clear(Recvbuffer, 0, Recvbuffer.Length);    //清空数组
            // Spins without sleeping, so this timeout is a count of loop passes rather than a
            // time; on success ret is that count.
            while (HowMuchDataInPortBuffer() < ReadLength && ret < 9999999)
                ret++;
            if (ret >= 9999999 - 1)
                return -2;                //等待串口返回数据超时
            int result, got;
            try
            {
                // Reads every byte pending now; Read throws if they do not fit in Recvbuffer,
                // which turns into -3.
                got = ReadCurrentDataInPort(ref Recvbuffer);  //读串口缓存
            }
            catch (Exception e)
            {

                return -3;                //非超时的读串口数据
            }
            result = HowMuchDataInPortBuffer();     //判断串口缓存情况
            if (result != 0)                                 //有数据则读出全部数据
            {
                try
                {
                    // Bytes that arrived during the first read are placed right after the got
                    // bytes already taken.
                    result = ReadCurrentDataInPort(ref Recvbuffer, got);
                }
                catch (Exception e)
                {
                    return -3;                               //非超时的读串口数据
                }
            }
            return ret;

        }

        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            int ret = 0;
            Array.Clear(Recvbuffer, 0, Recvbuffer.Length);    //清空数组
            // Each pass sleeps 10 ms, so 250 ms gives 25 checks; under 10 ms the count is 0 and
            // the call returns -2 at once, even with data waiting.
            int totalSleepSecond = waitMiniSecond / 10;
            while (HowMuchDataInPortBuffer() < ReadLength && ret < totalSleepSecond)
            {
                Thread.Sleep(10);
                ret++;
            }
            if (ret >= totalSleepSecond)
                return -2;                //等待串口返回数据超时
            int result, got;
            try
            {
                got = ReadCurrentDataInPort(ref Recvbuffer);  //读串口缓存
            }
            catch (Exception e)
            {
                return -3;                //非超时的读串口数据
            }
            result = HowMuchDataInPortBuffer();     //判断串口缓存情况
            if (result != 0 && ret < 9999999)                                 //有数据则读出全部数据
            {
                try
                {
                    result = ReadCurrentDataInPort(ref Recvbuffer, got);
                }
                catch (Exception e)
                {
                    return -3;                               //非超时的读串口数据
                }
            }
            return ret;

        }

        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            int totalSleepSecond = waitMiniSecond / 10;
            int ret = 0;
            Array.Clear(Recvbuffer, 0, Recvbuffer.Length);    //清空数组
            // Waits for any data at all rather than a given length.
            while (HowMuchDataInPortBuffer() == 0 && ret < totalSleepSecond)
            {
                Thread.Sleep(10);
                ret++;
            }
            if (ret >= totalSleepSecond)
                return -2;                //等待串口返回数据超时
            int result, got;
            try
            {
                got = ReadCurrentDataInPort(ref Recvbuffer);  //读串口缓存
            }
            catch (Exception e)
            {

                return -3;                //非超时的读串口数据
            }
            result = HowMuchDataInPortBuffer();     //判断串口缓存情况
            if (result != 0 && ret < totalSleepSecond)                                 //有数据则读出全部数据
            {
                try
                {
                    result = ReadCurrentDataInPort(ref Recvbuffer, got);
                }
                catch (Exception e)
                {
                    return -3;                               //非超时的读串口数据
                }
            }
            return ret;

        }
        /// <summary>
        /// Returns the number of bytes actually read; they are placed from offset on.
        /// </summary>
        private int ReadCurrentDataInPort(ref byte[] Recvbuffer, int offset = 0)
        {
            // The count is whatever is pending at this moment, so Recvbuffer needs room for all of
            // it from offset on.
            return serialPort.Read(Recvbuffer, offset, serialPort.BytesToRead);
        }
        private int HowMuchDataInPortBuffer()
        {
            return serialPort.BytesToRead;    //串口读取缓冲区的字节数
        }
        private void EmptyPort()
        {
            serialPort.DiscardInBuffer();
        }

        public void SendData(byte[] sendBuffer, int offset, int count)
        {
            serialPort.Write(sendBuffer, offset, count);
        }


        public bool IsOpen
        {
            get
            {
                // False both before the first Open and after Close.
                return serialPort != null && serialPort.IsOpen;
            }
        }

        public int ReadBufferSize
        {
            get
            {
                return serialPort.ReadBufferSize;
            }
            set
            {
                // SerialPort refuses a new size while open, and Open replaces the SerialPort
                // object, so an earlier size does not carry over.
                serialPort.ReadBufferSize = value;
            }
        }
        public bool Open(CComParas openPara)
        {
            //in linux, after reboot the linux, if the com usb is open, then a null except is thrown, so we wait for a while
            // (up to 9 s, until the system lists the port; a path that exists opens at once)
            if (openPara.strPort.ToUpper().Contains("COM") == false)
            {
                // Stops as soon as the port is listed or its path exists; after 90 tries the code
                // goes on anyway and SerialPort.Open reports the failure.
                for (int i = 0; i < 90 && Array.IndexOf(SerialPort.GetPortNames(), openPara.strPort) < 0 && !System.IO.File.Exists(openPara.strPort); i++)
                    Thread.Sleep(100);
            }

            // A port still open from an earlier Open is closed first (raising comClosed).
            this.Close();
            // A new instance is needed because Close disposed the previous one.
            serialPort = new SerialPort();
            this.SetPortPara(openPara);

            // Attached before Open so no early event is missed.
            if (dataRcved != null)
                serialPort.DataReceived += serialPort_DataReceived;

            serialPort.Open();
            if (dataRcved != null && Type.GetType("Mono.Runtime") != null)
            {
                pollThread = new Thread(PollPort) { IsBackground = true };
                // The thread gets this particular port, so it stops when this port closes even if
                // a later Open replaces serialPort.
                pollThread.Start(serialPort);
            }

            if (comOpened != null)
                comOpened();

            // SerialPort.Open throws on failure rather than leaving the port closed, so false here
            // is uncommon.
            return serialPort.IsOpen;
        }
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Waits one second so the rest of a burst arrives and one call carries the whole
            // message; under PollPort this also pauses polling for that second.
            Thread.Sleep(1000);
            // Sized after the wait; if another read already emptied the buffer, an empty array is
            // passed on.
            byte[] ReDatas = new byte[serialPort.BytesToRead];
            serialPort.Read(ReDatas, 0, ReDatas.Length);

            dataRcved(new DataItems.DataRcvedInfo
            {
                portObject = serialPort,
                rgus = ReDatas,
                strPort = serialPort.PortName

            });
        }

        private void PollPort(object port)
        {
            SerialPort sp = (SerialPort)port;
            try
            {
                while (sp.IsOpen)
                {
                    if (sp.BytesToRead > 0)
                        serialPort_DataReceived(sp, null);
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
                // the port was closed while it was being read
            }
        }

        public override string ToString()
        {
            // Throws NullReferenceException before the first Open.
            return serialPort.PortName;
        }
    }
}
