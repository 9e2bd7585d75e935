/*
 * TCP client. connect opens a blocking connection, creates the session, raises connectedserver and
 * starts an asynchronous receive loop in recvdata. recvdata copies each chunk out of the shared
 * buffer, raises receiveddatagram and then arms the next receive. send passes data through
 * coder.getEncodedbytes and writes it in chunks of defaultbuffersize, where each completion starts
 * the next chunk and reports progress. close clears _isconnected, raises disconnectedserver and
 * closes the session, and the completion callbacks check _isconnected before using the socket.
 */
using System;
using System.Text;
using System.Net.Sockets;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
using System.Net;

namespace VelriFen.NetWork
{
    /// <summary>
    /// tcp客户端,参照tcpsvr,比较简单
    /// </summary>
    public class tcpcli
    {
        #region 变量及属性

        /// <summary>
        /// One size serves the socket send and receive buffers, the receive buffer and the chunk
        /// length in send.
        /// </summary>
        public const int defaultbuffersize = 5120;      //5k缓冲区
        private session _session;                       //客户端对象
        private bool _isconnected;                      //是否已经连接
        private datagramresolver _resolver;
        private coder _coder;
        /// <summary>
        /// A single buffer is reused by every receive; recvdata copies the bytes read out of it
        /// before raising events, because the next BeginReceive overwrites it.
        /// </summary>
        private byte[] _recvdatabuffer = null;        //接收数据缓冲区
        public object appObj;

        /// <summary>客户端连接服务器事件</summary>
        public event netevent connectedserver = null;

        /// <summary>收到服务器发送的信息事件</summary>
        public event netevent receiveddatagram = null;

        /// <summary>客户端与服务器端断开连接事件</summary>
        public event netevent disconnectedserver = null;

        /// <summary>取得客户端对象</summary>
        public session clientsession
        {
            get{ return _session;}
        }

        /// <summary>取得客户端连接状态</summary>
        public bool isconnected
        {
            get{ return _isconnected;}
        }

        /// <summary>取得和设置解析器</summary>
        public datagramresolver resovlver
        {
            set { _resolver = value; }
            get { return _resolver; }
        }

        /// <summary>取得服务器端编码方式</summary>
        public coder servercoder
        {
            get{return _coder;}
        }

        /// <summary>
        /// Read only inside connect, so changing it or the two timings below has no effect on a
        /// connection already open.
        /// </summary>
        public bool BKeepAliveOnTcp = false;//一旦启动socket的KEEPALIVE选项，如果2小时内在此套接口的任一方向都没有数据交换
        /// <summary>
        /// 2*60*60*1000 = 7,200,000, passed with DetectionInterval to
        /// KeepAliveConst.setKeepAliveVals.
        /// </summary>
        public uint AfterHowlongToDetect = 2 * 60 * 60 * 1000;
        public uint DetectionInterval=1000;//tcp将发送一个keepalive探针。这个探针是一个ACK。根据标准，tcp对方必须响应此ACK报文，
        //否则认为连接已经丢失，如果直到超时也没收到任何响应的ACK包，则认为连接已经丢失。它是否支持KEEPALIVE由实现者定义。

        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging log = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();

        #endregion

        #region 初始化
        public tcpcli()
            : this(new coder(coder.encodingmothord.Default))
        {}

        public tcpcli(coder coder) 
        {
            _session = null;
            _isconnected = false;
            _resolver = null;
            _coder = coder;
            _recvdatabuffer = new byte[defaultbuffersize];
            // A null coder is replaced, so _coder is never null in send or recvdata.
            if (_coder == null) _coder = new coder(coder.encodingmothord.Default);
        }
        #endregion

        #region 方法
        public virtual void connect(string ip, int port )
        {
            // A second call while connected returns without reconnecting, even with a different
            // address.
            if (_isconnected) return;

            Socket sessionsocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sessionsocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, defaultbuffersize);
            sessionsocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, defaultbuffersize );

            #region set in service
            //设置保活
            if (BKeepAliveOnTcp)
            {
                byte[] inValue = new byte[12];
                byte[] outValue = new byte[12];
                // setKeepAliveVals fills the 12-byte input buffer, which IOControl then applies to
                // this socket before it connects.
                KeepAliveConst.setKeepAliveVals(inValue, outValue, true, AfterHowlongToDetect, DetectionInterval);
                sessionsocket.IOControl(IOControlCode.KeepAliveValues, inValue, outValue);
            }

            // Disables Nagle batching, so small writes leave at once.
            sessionsocket.NoDelay = true;

            #endregion

            //连接服务器
            IPEndPoint ipEnd = new IPEndPoint(IPAddress.Parse(ip), port);
            try
            {

                // IPAddress.Parse runs outside this try, so a malformed ip string throws its own
                // exception instead of the wrapped one.
                sessionsocket.Connect(ipEnd);
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException; _session and _isconnected stay
                // unchanged on this path.
                throw new Exception("not can't connect to server:" + ex.Message, ex);   //不能连接到服务器
            }
            _session = new session(sessionsocket);
            // Set before the event, so connectedserver handlers can already send.
            _isconnected = true;

            //连接到服务器事件
            if (connectedserver != null) connectedserver(new neteventargs(_session));

            //开始从服务器接收数据
            sessionsocket.BeginReceive( _recvdatabuffer , 0, _recvdatabuffer.Length, SocketFlags.None, sessionsocket.Connected ? new AsyncCallback(recvdata) : null, null);
        }

        /// <summary>
        /// Progress trace for 12000 bytes: the callback reports 5120 and the first 5120 bytes are
        /// sent; the completions then report 5120, 10240 and 12000 while sending 5120, 1760 and
        /// finally 0 bytes; the next completion finds finishedLen equal to the length and stops.
        /// </summary>
        public virtual void send(byte[] datagram,afterSend callback,object para)
        {
            byte[] newdatagram = _coder.getEncodedbytes(datagram);
            int eachSendMaxLen = defaultbuffersize;
            int finishedLen = 0;
            AsyncCallback newacb = null;
            // The anonymous method captures finishedLen, so every completion of this one send
            // shares and advances the same position.
            newacb = delegate(IAsyncResult ar) 
            {
                try
                {
                    // EndSend comes before the next chunk starts; after close, senddataend returns
                    // early and the chain goes on from the captured position.
                    senddataend(ar);
                    if (finishedLen < newdatagram.Length)//没有传完
                    {
                        finishedLen += eachSendMaxLen;
                        if (finishedLen > newdatagram.Length)
                        {
                            finishedLen = newdatagram.Length;
                        }

                        if (callback != null)
                        {
                            callback(para, finishedLen, newdatagram.Length);
                        }
                        // When the socket no longer reports Connected, the chunk is sent without a
                        // callback, and the chain ends there.
                        _session.clientsocket.BeginSend(newdatagram, finishedLen, 
                            Math.Min(eachSendMaxLen,
                            (newdatagram.Length - finishedLen)), SocketFlags.None, _session.clientsocket.Connected ? newacb : null, null);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged: the remaining chunks are dropped and the connection
                    // stays open.
                    log.Error("send data err:" + ex.Message + ex.StackTrace);
                }
            };

            // Taken only for empty data, where the callback reports 0 of 0 before a zero-length
            // send.
            if (finishedLen >= newdatagram.Length)//如果一帧传完了
            {
                if (callback != null)
                {
                    callback(para, newdatagram.Length, newdatagram.Length);
                }
                _session.clientsocket.BeginSend(newdatagram, finishedLen, newdatagram.Length,    
                SocketFlags.None, _session.clientsocket.Connected ? newacb : null, null);

            }
            else
            {
                // Progress for the first chunk is reported before its send starts, not when it
                // completes.
                if (callback != null)
                {
                    callback(para, Math.Min(eachSendMaxLen, newdatagram.Length), newdatagram.Length);
                }
                _session.clientsocket.BeginSend(newdatagram, finishedLen, 
                    Math.Min(eachSendMaxLen, newdatagram.Length - finishedLen ), 
                      SocketFlags.None, _session.clientsocket.Connected ? newacb : null, null);

                
            }

        }

        /// <summary>
        /// Clearing the flag first makes repeated calls return at once; the event runs before the
        /// socket is closed.
        /// </summary>
        public virtual void close()
        {
            if (!_isconnected) return;
            _isconnected = false;

            if (disconnectedserver != null) disconnectedserver(new neteventargs(_session));
            _session.close();
        }

        //发送数据返回接口
        protected virtual void senddataend(IAsyncResult iar)
        {
            if (!_isconnected) return;

            int sentDataLen = _session.clientsocket.EndSend(iar);

        }

        //接受连接事件
        protected virtual void connected(IAsyncResult iar)
        {
            // Expects the socket as AsyncState, as a BeginConnect caller would pass it; unlike
            // connect, it raises connectedserver before setting _isconnected.
            Socket connsocket = (Socket)iar.AsyncState;
            try
            {
                connsocket.EndConnect(iar);
                _session = new session(connsocket);

                //发射连接服务器事件
                if (connectedserver != null) connectedserver(new neteventargs(_session));
                _isconnected = true;

                //开始侦听从服务器发送的信息
                connsocket.BeginReceive(_recvdatabuffer
                    , 0, _recvdatabuffer.Length, SocketFlags.None, connsocket.Connected ? new AsyncCallback(recvdata) : null, null);
            }
            catch (Exception)
            {
                // Any failure in the block, including one thrown by a connectedserver handler, is
                // replaced by this timeout message, and the original exception is not kept.
                throw new Exception("timeout occored,can not connect to server ");    //连接超时,不能连接到服务器
            }
            return;
        }

        //接收数据
        protected virtual void recvdata(IAsyncResult iar)
        {
            session client = null;
            // After close, a pending receive completes here and returns without EndReceive or
            // rearming.
            if (!_isconnected) return;
            int readcount = 0;
            byte[] recvd = null;
            try
            {
                client = _session;
                readcount = client.clientsocket.EndReceive(iar);//接受数据
                //备份一下数据
                recvd = new byte[readcount];
                // The copy keeps this chunk after the shared buffer is reused; session.recvBuffer
                // and recvd both hold it.
                Buffer.BlockCopy(_recvdatabuffer,0,recvd,0,readcount);
                client.recvBuffer = recvd;

                // Zero bytes means the peer has closed: the client closes, receiveddatagram is not
                // raised and no new receive is armed.
                if (readcount == 0)         //对方已经关闭
                {
                    log.Error(" recive 0 byte!");
                    close();
                    return;
                }


                byte[] namebyte = new byte[6];

                // Longer chunks are logged as ASCII without their last two bytes; shorter ones are
                // logged whole with the default encoding.
                if (client.recvBuffer.Length > 100 && readcount > 100)
                    Log.Info("recvBuffer00: " + Encoding.ASCII.GetString(client.recvBuffer, 0, readcount - 2) + ", count = " + readcount);
                else
                    Log.Info("recvBuffer2: " + Encoding.Default.GetString(client.recvBuffer) + ", count = " + readcount + "  srcLen:" + client.recvBuffer.Length);

                int i = 0, j = 0;
                // The header test always reads the first six bytes of recvd, whatever j is; i caps
                // it at six passes, and j steps by two until it comes within two bytes of
                // readcount. A carriage return at recvd[j] skips the test for that step.
                while (readcount > 5)
                {
                    while (i < 6 && j < readcount)
                    {
                        //倒数两个为换行字符
                        if (recvd[j] == '\r') break;
                        Buffer.BlockCopy(recvd, 0, namebyte, 0, 6);//取得前6个字符
                        var name = Encoding.ASCII.GetString(namebyte);
                        if (name.Trim() != null && name == "ywj:`~")
                        {
                            // devType is the first byte that StringHelper.HexToBytes returns for
                            // the text CRCHelper.retbytesStr builds from recvd with arguments 4
                            // and 5.
                            var devType = (uint)(StringHelper.HexToBytes(CRCHelper.CRCHelper.retbytesStr(recvd, 4, 5))[0]);
                            byte[] ss = new byte[10];//id  10
                            // Takes the 10 bytes that end just before the last byte; for a 30-byte
                            // chunk these are bytes 19 to 28.
                            Buffer.BlockCopy(recvd, recvd.Length - 11, ss, 0, 10);

                            long loginId = 0;
                            try
                            {
                                // Bytes 2 to 9 of that copy form a long, which is shifted left by
                                // 8 with devType placed in the low byte; for example 0x1234 and
                                // devType 5 give 0x123405.
                                loginId = BitConverter.ToInt64(ss, 2) << 8 | devType;

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("\n" + DateTime.Now + ex.Message + "----------accept---" + name + "\n" + _coder.getencodingstring(recvd, recvd.Length)+"\r\n");
                                // Setting readcount to 0 ends the outer loop after this pass,
                                // while recvd is still rewritten below with loginId 0.
                                readcount = 0;

                            }
                            // From here receivers get text of the form id;converted-content
                            // followed by "\r\n" instead of the raw bytes, and later passes test
                            // this new array.
                            recvd = System.Text.Encoding.Default.GetBytes(loginId.ToString() + ";" + tempHelp.ConvertHexToString(Encoding.GetEncoding(28591).GetString(recvd), 16) + "\r\n");
                        }
                        i++;
                        break;
                    }
                    if (j + 2 >= readcount) break;
                    j += 2;
                }
            }
            catch( Exception ex)
            {
                // Any failure in parsing or receiving closes the connection, which raises
                // disconnectedserver, and no further receive is armed.
                log.Error(" EndReceive occ exception:" + ex.Message + ex.StackTrace);
                close();
                return;
            }
            
            // Handlers get the copied chunk, or its rewritten text form, never the shared buffer.
            if (receiveddatagram != null) receiveddatagram(new neteventargs(client, recvd));
            
            Log.Info("recvBuffer2: " + Encoding.Default.GetString(_recvdatabuffer) + ", count = " + readcount);
            try
            {
      
                // If the socket no longer reports Connected, no callback is attached and the
                // receive loop ends quietly; errors here are only logged and do not close the
                // client.
                _session.clientsocket.BeginReceive(_recvdatabuffer, 0, _recvdatabuffer.Length, SocketFlags.None, _session.clientsocket.Connected ? new AsyncCallback(recvdata) : null, null);
            }
            catch (Exception ex)
            {
                log.Error("recv data catched:" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
