/*
 * TCP server that accepts clients on a port and handles each connection asynchronously. start
 * binds all local addresses and begins accepting; acceptconn registers each socket's session in
 * _sessiontable and sends the "!@#$%^" marker. It then raises clientconn, arms the next accept and
 * starts that client's receive loop. receivedata answers and strips heartbeat markers, may rewrite
 * a header frame as text, runs the optional resolver and raises recvdata_event before arming the
 * next receive. Any error closes only the affected client through closeclient, closesession and
 * clientclose, while send writes data in EachSendMaxLen chunks with a progress callback.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
using System.Data;
using System.Windows.Forms;


namespace VelriFen.NetWork
{
    /// <summary>
    /// 用s.start分派函数启动服务,会侦听指定的端口,当有客户端连接时,会激发clientconn事件,当客户端发送数据时会激发recvdata_event事
    /// 件,eventargs传送的对象是发送方的session对象和收到的数据,其中session对象存储处理事务中的全局变量,用
    /// session.appobj.若是多个session存在同一个obj中,最好使用同一个对象,使用system.Threading中的monitor方法加锁,用完后解锁
    /// 用完session后在clientclose事件发生时,将应用层的session.appobj赋值null,不然不能被垃圾处理了,切记,关于进度条增加功能,需要用户
    /// 在send时传入afterSend回调
    /// </summary>
    public class tcpsvr
    {
        #region 变量和常量定义

        /// <summary>
        /// Used as the maximum when the port-only constructor is called; acceptconn compares it
        /// with the session count.
        /// </summary>
        public const int defaultmaxclient = 100000;     //最大的连接数作为保护
        /// <summary>
        /// Size of the socket buffers and of each client's receive buffer in _recvbuffertable.
        /// </summary>
        public const int defaultbuffersize = 65536;     //1<<16;64k缓冲区
        public const int maxdatagramsize = 655360;      //数据报大小

        /// <summary>
        /// Chunk length for send; a change affects chains that start afterwards and the next chunk
        /// of running ones.
        /// </summary>
        public int EachSendMaxLen = 512;

        public bool BKeepAliveOnTcp = false;//一旦启动socket的KEEPALIVE选项，如果在此套接口的任一方向都没有数据交换
        /// <summary>
        /// This and DetectionInterval are applied to each accepted socket after its receive loop
        /// has started.
        /// </summary>
        public uint AfterHowlongToDetect = 3000;
        public uint DetectionInterval = 1000;//tcp将发送一个keepalive探针。这个探针是一个ACK。根据标准，tcp对方必须响应此ACK报文，
        //否则认为连接已经丢失，如果直到超时也没收到任何响应的ACK包，则认为连接已经丢失。它是否支持KEEPALIVE由实现者定义。

        private datagramresolver _resolver;                     //数据包解析器,由用户来确定
        private coder _coder;

        private ushort _port;                           //服务器监听端口
        private int _maxclient;                         //最大客户端连接数
        private bool _isrun;                            //服务器是否正在运行

        private byte[] _recvdatabuffer = null;        //接受数据缓冲区
        private Socket _svrsock;                        //服务器监听套接字
        /// <summary>
        /// Keyed by the client Socket and holding its session; the Synchronized wrapper makes
        /// single calls thread-safe, while enumeration here works on copies or under lock.
        /// </summary>
        private Hashtable _sessiontable;                //客户端对象和客户端套接字哈希表
        /// <summary>
        /// Filled on demand by getrecvbuffer and emptied per socket in closesession.
        /// </summary>
        private Hashtable _recvbuffertable;             //每个客户端套接字各自的接收缓冲区
        /// <summary>
        /// Counts accepts and wraps to 0 when it reaches _maxclient; with defaultmaxclient, 100000,
        /// that test can never pass for a ushort, which instead wraps to 0 after 65535.
        /// </summary>
        private ushort _clientcount;                    //客户端数计数器

        /// <summary>添加客户端连接事件</summary>
        public event netevent clientconn = null;

        /// <summary>客户端关闭事件</summary>
        public event netevent clientclose = null;

        /// <summary>服务器连接数已满事件</summary>
        public event netevent serverfull = null;

        /// <summary>从客户端接收数据准备好事件</summary>
        public event netevent recvdata_event = null;

        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging log = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();
        
        #endregion

        #region 初始化
        public tcpsvr(UInt16 port, Int32 maxclient, coder coder) 
        {
            // Port 0 is rejected here, before any socket exists.
            if (port == 0) throw new ArgumentOutOfRangeException("port");
            _port = port;
            _resolver = null;
            _coder = coder;
            if (_coder == null) _coder = new coder(coder.encodingmothord.Default);
            _maxclient = maxclient;
            _isrun = false;
            _clientcount = 0;
            // The initial capacity equals the client limit, with load factor 1.0.
            _sessiontable = Hashtable.Synchronized(new Hashtable(_maxclient, 1.0f));
            _recvbuffertable = Hashtable.Synchronized(new Hashtable());
            _recvdatabuffer = new byte[defaultbuffersize];
        }

        public tcpsvr(UInt16 port, Int32 maxclient)
        : this(port, maxclient, null)
        {
        }

        public tcpsvr(UInt16 port)
            :this(port, defaultmaxclient)
        {
        }
        #endregion

        #region 属性

        /// <summary>
        /// 取得服务器监听socket,以便高级操作
        /// </summary>
        public Socket serversocket
        {
            get{return _svrsock;}
        }

        /// <summary>取得设置解析器</summary>
        public datagramresolver resovlver
        {
            set { _resolver = value; }
            get { return _resolver; }
        }

        /// <summary> 取得客户端哈希表</summary>
        public Hashtable sessiontable
        {
            get { return _sessiontable; }
        }

        /// <summary>取得最大容纳客户端数</summary>
        public int capacity
        {
            get { return _maxclient; }
        }

        /// <summary>取得当前客户端连接数</summary>
         public int sessioncount  
         { 
             get{return _sessiontable.Count;  }
         }

        /// <summary>取得服务器运行状态</summary>
        public bool isrun
        {
            get { return _isrun; }
        }

        #endregion

        #region 方法
        public virtual void start()
        {
            //创建套接字
            _svrsock = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );

            //设置缓冲区
            _svrsock.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.SendBuffer, defaultbuffersize );
            // Buffer sizes are set before Bind, so they apply to accepted sockets as well.
            _svrsock.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer,defaultbuffersize  );


            //侦听  
            IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any,_port);
            // Bind throws when the port is taken; _isrun is still false then, so stop stays a
            // no-op.
            _svrsock.Bind( ipEnd );
            _svrsock.Listen( _maxclient );

            // Set before BeginAccept, because acceptconn returns at once while it is false.
            _isrun = true;

            _svrsock.BeginAccept( new AsyncCallback( acceptconn ), null );
        }

        public virtual void stop()
        {
            // Repeated calls after the first return here.
            if( !_isrun ) return;
            _isrun = false;

            // Closing the listener completes the pending accept; acceptconn sees _isrun false and
            // returns without rearming.
            _svrsock.Close();

            // Clients are closed without raising clientclose.
            closeallclient();
        }

        public virtual void closeallclient()
        {
            // Iterates over a copy because closesession removes entries from the live table.
            foreach (DictionaryEntry de in new Hashtable(_sessiontable))
            {
                closeclient(((session)de.Value).clientsocket, session.exittype.normalexit);
                closesession((session)de.Value);
            }
        }

        public virtual void closesession(session closeclient)
        {
            // The property returns the same wrapper object as _sessiontable, so this lock is the
            // one acceptconn takes during its sweep; Monitor is reentrant, so the sweep can call
            // this method.
            lock(sessiontable)
            {
                _sessiontable.Remove(closeclient.clientsocket);
            }
            // Skipped for a null socket, since it cannot be a key; the session is still closed
            // below.
            if (closeclient.clientsocket != null) _recvbuffertable.Remove(closeclient.clientsocket);
            closeclient.close();
        }

        /// <summary>
        /// offset counts bytes treated as already sent, and progress is reported relative to it.
        /// Trace with 1200 bytes, offset 0 and 512-byte chunks: reports 512, then 512, 1024 and
        /// 1200 while sending 512, 512, 176 and 0 bytes; then the chain stops.
        /// </summary>
        public virtual void send(session recvdataclient, byte[] datagram, int offset, afterSend callbak, object para)
        {

                byte[] newdatagram = _coder.getEncodedbytes(datagram);
                // The position travels in SendInfo inside the neteventargs state of each
                // BeginSend, not in a captured local.
                SendInfo info = new SendInfo();
                info.data = newdatagram;
                //自己画进度条,自己定义一个委托
                info.finishedLen = offset;
                // Assigned null first so newacb can capture it before sendcallback exists; the two
                // delegates then call each other.
                AsyncCallback sendcallback = null;
                netevent newacb = delegate(neteventargs args)
                {
                    if (((SendInfo)args.EventData).finishedLen < ((SendInfo)args.EventData).data.Length)//没有传完
                    {
                        ((SendInfo)args.EventData).finishedLen += EachSendMaxLen;
                        if (((SendInfo)args.EventData).finishedLen > ((SendInfo)args.EventData).data.Length)
                        {
                            ((SendInfo)args.EventData).finishedLen = ((SendInfo)args.EventData).data.Length;
                        }
                        
                        if (callbak != null) callbak(para, (((SendInfo)args.EventData).finishedLen - offset), ((SendInfo)args.EventData).data.Length - offset); 
                        args.client.clientsocket.BeginSend(((SendInfo)args.EventData).data, ((SendInfo)args.EventData).finishedLen, 
                                                Math.Min(EachSendMaxLen,(((SendInfo)args.EventData).data.Length-((SendInfo)args.EventData).finishedLen))
                        , SocketFlags.None, args.client.clientsocket.Connected ? sendcallback :
                            null, args);
                    }
                };
                sendcallback = delegate(IAsyncResult ar)
                {
                    try
                    {
                        senddataend(ar);
                        // After stop the chain ends here and the remaining chunks are not sent.
                        if (_isrun) newacb((neteventargs)ar.AsyncState);
                    }
                    catch (Exception ex)
                    {
                        // Send errors are only logged; the session stays open.
                        log.Error("send data err:" + ex.Message + ex.StackTrace);
                    }
                };
                // This object is the AsyncState of every chunk; senddataend takes the client from
                // it.
                neteventargs sendargs = new neteventargs(recvdataclient, info);

                // Taken when offset already reaches the encoded length; full progress is reported
                // before the remaining bytes are written.
                if (info.finishedLen >= newdatagram.Length)//如果一帧传完了
                {
                    if (callbak != null) callbak(para, newdatagram.Length - offset, newdatagram.Length - offset);
                    recvdataclient.clientsocket.BeginSend(info.data, info.finishedLen, info.data.Length - info.finishedLen, 
                                        SocketFlags.None, recvdataclient.clientsocket.Connected ? sendcallback 
                                        : null, sendargs);
                }
                else
                {
                    // The first report counts bytes from offset; for example 1200 bytes with
                    // offset 200 report 512 of 1000.
                    if (callbak != null) callbak(para, Math.Min(EachSendMaxLen, newdatagram.Length - offset), newdatagram.Length - offset);
                    recvdataclient.clientsocket.BeginSend(info.data, info.finishedLen, Math.Min(EachSendMaxLen,(info.data.Length-info.finishedLen)),
                                 SocketFlags.None, recvdataclient.clientsocket.Connected ? sendcallback 
                             : null, sendargs);
                }

        }

        //重载这个函数可以实现在有人连接时显示用户连接信息
        protected virtual void closeclient(Socket client, session.exittype exittype)
        {
        }

        //重载这个函数可以显示客户使用情况
        protected virtual void acceptconn(IAsyncResult iar)
        {
            // After stop, no EndAccept and no new BeginAccept, so the accept loop ends.
            if ( !_isrun ) return;      //防止服务器未启动而关闭

            Socket client = null;
            // Tells the catch block whether the next accept is already pending, so it never arms a
            // second one.
            bool bListening = false;        //是否已开始侦听下一个客户连接
            try
            {
                //接受客户端连接
                client = _svrsock.EndAccept(iar);
                _clientcount++;        //记数+1
                if (_clientcount >= _maxclient) //时间长了是会超出的，而且客户端对socket的分配机制也是比较简单，有的
                                                //socket一直占用在会话表里得不到释放，造成socket得不到充分利用，效率比较低下
                {
                    _clientcount = 0;
                }
                byte[] dgram;
                // When full, entries without a socket are dropped and sessions logged on more than
                // three days earlier are closed; for example one logged on four days ago is
                // closed, one from two days ago is kept.
                if (_sessiontable.Count >= _maxclient)
                {
                    lock (_sessiontable)
                    {
                        // Enumerates a copy because entries are removed during the loop.
                        foreach (DictionaryEntry de in new Hashtable(_sessiontable))
                        {
                            if (((session)de.Value).clientsocket == null)
                            {
                                _sessiontable.Remove(de.Key);
                                continue;
                            }

                            if (DateTime.Now.AddDays(- 3) > ((session)de.Value).logonTime)
                            {
                                closesession((session)de.Value);
                            }
                        }
                    }
                    // Still full after the sweep: the new socket gets an error text and is closed
                    // before it is ever added to the table.
                    if (_sessiontable.Count >= _maxclient)
                    {
                        dgram = _coder.getencodingbytes("err:too many clients\r\n");
                        int recount = client.Send(dgram);

                        closeclient(client, session.exittype.normalexit);
                        client.Close();      //关闭该客户端
                        // Listening resumes before serverfull is raised, with a null session in
                        // its arguments.
                        _svrsock.BeginAccept(new AsyncCallback(acceptconn), null);//再次侦听

                        if (serverfull != null) serverfull(new neteventargs(null));
                        return;
                    }
                }

                //根据客户端套接字生成套接session对象

                session newclient = new session(client);
                // Replaced in receivedata by a copy of each chunk; the receive itself uses the
                // buffer from getrecvbuffer.
                newclient.recvBuffer = new byte[defaultbuffersize];
                // The full-table sweep compares this time against a three-day limit.
                newclient.logonTime = DateTime.Now;
                // The containment check keeps a repeated socket key from making Add throw.
                if (!_sessiontable.ContainsKey(client)) _sessiontable.Add(client, newclient);
                byte[] recvbuffer = getrecvbuffer(client);

                // Passed as the state of every receive for this client; receivedata reads Session
                // and SocketCtx from it.
                RecvDataInfo rdInfo = new RecvDataInfo();
                rdInfo.Session                 = newclient;
                rdInfo.ClientCon               = clientconn;
                rdInfo.ReceCallBack            = new AsyncCallback(receivedata);
                rdInfo.SocketCtx               = client;

                // The marker is sent synchronously, before clientconn handlers run.
                int status = newclient.clientsocket.Send(System.Text.Encoding.Default.GetBytes("!@#$%^"),0,6,SocketFlags.None);

                //客户端连接事件
                if (clientconn != null) clientconn(new neteventargs(newclient));

                

                //开始侦听背后的另一个客户连接
                _svrsock.BeginAccept(new AsyncCallback(acceptconn), null);
                // From here on, the catch block no longer closes this client or arms another
                // accept.
                bListening = true;

                try
                {

                    //开始从客户端接受数据
                    Log.Info("begin recive data, timeout " + client.ReceiveTimeout);
                    // When the socket is no longer Connected, no callback is attached and this
                    // client never enters receivedata.
                    client.BeginReceive(recvbuffer, 0, recvbuffer.Length,
                        SocketFlags.None, newclient.clientsocket.Connected ? new AsyncCallback(receivedata) : null, rdInfo);
                }
                catch (Exception ex)
                {
                    log.Error("netWork err:" + ex.Message + ex.StackTrace);
                }

                    #region set in service
                    //设置保活
                    if (BKeepAliveOnTcp)
                    {
                        byte[] inValue = new byte[12];
                        byte[] outValue = new byte[12];
                        // Keepalive is set after the receive has started; a failure here falls to
                        // the outer catch, which only logs it because bListening is already true.
                        KeepAliveConst.setKeepAliveVals(inValue, outValue, true, AfterHowlongToDetect, DetectionInterval);
                        client.IOControl(IOControlCode.KeepAliveValues, inValue, outValue);
                    }
                    #endregion
            }
            catch( Exception ex)//其它异常只关闭出错的客户端,服务器继续侦听
            {
                log.Error("accept err:" + ex.Message + ex.StackTrace);
                if (!bListening)
                {
                    // A client already in the table is closed through its session; otherwise only
                    // the socket is closed.
                    if (client != null) { session s = findsession(client); if (s != null) closesession(s); else client.Close(); }
                    // ObjectDisposedException is ignored for the case where stop has already
                    // closed the listener.
                    try { _svrsock.BeginAccept(new AsyncCallback(acceptconn), null); } catch (ObjectDisposedException) { }
                }
            }
        }

        private byte[] getrecvbuffer(Socket client)
        {
            // Locking SyncRoot makes the lookup and insertion one step, so each socket gets
            // exactly one buffer.
            lock (_recvbuffertable.SyncRoot)
            {
                byte[] buffer = (byte[])_recvbuffertable[client];
                if (buffer == null)
                {
                    buffer = new byte[defaultbuffersize];
                    _recvbuffertable[client] = buffer;
                }
                return buffer;
            }
        }

        /// <summary>
        /// Linear scan matching the socket reference; it returns null when the session has already
        /// been removed.
        /// </summary>
        private session findsession(Socket client)
        {
            foreach (DictionaryEntry de in _sessiontable)
            {
                if (((session)de.Value).clientsocket == client)
                {
                    return (session)de.Value;
                }
            }
            return null;
        }

        //从客户端接受数据,可在此处加入会话机制判断 DateTime.Now.Ticks是客户端标志
        protected virtual void receivedata(IAsyncResult iar)
        {
            // After stop, pending receives end here without EndReceive.
            if (!_isrun) return; //没有运行服务器,可能先关闭服务器,导致不正常

            int readcount = 0;
            byte[] recvd = null;
            byte[] recvbuffer = null;
            try
            {

                //获取客户端对象 //从字象里取得的session，所以session对象在服务器发出异常关闭连接或客户端发来关闭connect后都会被从hashtable释放
                //在下面若有crash则同样需服务器自动关闭相应连接
                if (((RecvDataInfo)(iar.AsyncState)).Session == null)
                {
                    ((RecvDataInfo)(iar.AsyncState)).Session = findsession(((RecvDataInfo)(iar.AsyncState)).SocketCtx);
                    // The session is taken again from the table by socket when the state has none;
                    // a missing entry ends the loop.
                    if (((RecvDataInfo)(iar.AsyncState)).Session == null)
                        return;
                }

                session client = ((RecvDataInfo)(iar.AsyncState)).Session;
                if (client == null)
                {
                    return;
                }

                recvbuffer = getrecvbuffer(client.clientsocket);
                readcount = client.clientsocket.EndReceive(iar);//接受数据

                // Zero bytes means the peer has closed: the hook runs, the session is removed and
                // clientclose is raised, with no new receive.
                if( readcount == 0 )         //连接出错
                {
                    //关闭客户端套接字

                    log.Error(" EndReceive recive 0 byte!");

                    closeclient(client.clientsocket, session.exittype.normalexit);
                    closesession(client);
                    if (clientclose != null) clientclose(new neteventargs(client));

                    return;
                }

                byte[] namebyte = new byte [6];
                recvd = new byte [readcount];

                Buffer.BlockCopy(recvbuffer, 0, recvd, 0, readcount);
                client.recvBuffer = recvd;

                int j = 0;

       
                // The first four bytes as an Int32 from BitConverter, or 0 when fewer than four
                // arrived; it only decides whether the diagnostic below runs.
                int num = readcount >= 4 ? BitConverter.ToInt32(client.recvBuffer, 0) : 0;
                

                // Runs at most once because of the break: for chunks over 100 bytes it logs the
                // first 40 bytes as text and the 4-byte groups at 32 and 36, without changing the
                // data.
                while (j < readcount-4 && readcount>100 && num != 0x00930000)//浪涌会触发
                {
                    byte[] recvBuff = new byte[40];
                    string re = "";
                    int count1 = (readcount - j) > 40 ? 40 : readcount - j;
                    if (count1 > 0)
                    {
                        Buffer.BlockCopy(client.recvBuffer, j, recvBuff, 0, count1);
                        re = Encoding.Default.GetString(recvBuff);
                        j = j + count1;
                    }

                    byte[] inhexString = new byte[4];
                    Buffer.BlockCopy(client.recvBuffer, j - 8, inhexString, 0, 4);
                    string c1 = StringHelper.ConvertHex(StringHelper.ByteToString(inhexString));
                    Buffer.BlockCopy(client.recvBuffer, j - 4, inhexString, 0, 4);
                    string c2 = StringHelper.ConvertHex(StringHelper.ByteToString(inhexString));
                    string sqlstr = "";
                    sqlstr = c1 + "  " + c2 +"  "+ re;

                    log.Error("0 Byte recvdMsg, check transmission of GPRS  :  " + sqlstr + " "  + " " + readcount + " " + recvd.Length);
                    break;
                }

                int intId = 0;
                j = 0;
                int count = 0;

                //每个心跳标记回一个心跳,只去掉标记本身,数据按字节原样保留
                while ((j = new CusByteArray(recvd).find("!@#$%^")) >= 0)
                {
                    // One marker is sent back for each marker found, and its six bytes are
                    // removed; for example "AB!@#$%^CD" with a marker at 2 becomes "ABCD".
                    count = client.clientsocket.Send(System.Text.Encoding.ASCII.GetBytes("!@#$%^"), 0, 6, SocketFlags.None);
                    byte[] rest = new byte[recvd.Length - 6];
                    Buffer.BlockCopy(recvd, 0, rest, 0, j);
                    Buffer.BlockCopy(recvd, j + 6, rest, j, rest.Length - j);
                    recvd = rest;
                }


                    // A chunk over 8 bytes that starts with the six-byte name is rewritten;
                    // devType is byte 8.
                    if (recvd.Length>8 )
                    {
 
                        Buffer.BlockCopy(recvd, 0, namebyte, 0, 6);//取得前6个字符
                        string name = Encoding.Default.GetString(namebyte);
                        if (name.Trim() != null && name == "ywj:`~")
                        {
                            var devType = recvd[8];
                            byte[] ss = new byte[8];
                            // Copies the 8 bytes that end just before the last byte; for a 20-byte
                            // chunk these are bytes 11 to 18.
                            Buffer.BlockCopy(recvd, recvd.Length - 9, ss, 0, 8);

                            // ToInt32 reads the first four of them, and the shift into int drops
                            // their top byte; for example 0x1234 with devType 5 gives 0x123405.
                            intId = BitConverter.ToInt32(ss, 0) << 8 | devType;

                            recvd = System.Text.Encoding.Default.GetBytes(intId.ToString() + ";" + tempHelp.ConvertHexToString(Encoding.GetEncoding(28591).GetString(recvd), 16) + "\r\n");
                        }

                    }

                //有解析器时,把数据接到会话的剩余数据后解析出数据包,放在session.datagram
                if (_resolver != null)
                {
                    // Bytes are appended to the session's remainder so frames split across
                    // receives are joined; datagram becomes the new frames, or null when none is
                    // complete yet.
                    client.remainingBytes.Add(recvd);
                    List<object> bags = _resolver.resolve(client.remainingBytes);
                    // ProtocalBag frames are tagged with the session they came from.
                    if (bags != null) foreach (object bag in bags) if (bag is ProtocalBag) ((ProtocalBag)bag).FromWhere = client;
                    client.datagram = bags;
                }

            }
            catch( Exception ex)
            {
                //连接出错

                if(object.ReferenceEquals(iar.AsyncState, null)) return;
                try
                {
                    // Any error while handling the chunk closes this client and raises
                    // clientclose; a failure inside this cleanup is only logged.
                    RecvDataInfo rdInfo = (RecvDataInfo)(iar.AsyncState);
                    session client = rdInfo.Session;
                    if (client.clientsocket == null)
                    {
                        // With no socket on the session, the hook gets the socket saved in the
                        // receive state.
                        closeclient(rdInfo.SocketCtx, session.exittype.exceptionexit);
                        closesession(client);
                        if (clientclose != null) clientclose(new neteventargs(client));

                        log.Error(" EndReceive occur exception:" + ex.Message + ex.StackTrace);
                        return;
                    }
                    //关闭客户端连接
                    closeclient(client.clientsocket, session.exittype.exceptionexit);
                    closesession(client);
                    if (clientclose != null) clientclose(new neteventargs(client));

                    log.Error(" EndReceive occur exception:" + ex.Message + ex.StackTrace);
                }
                catch (Exception ex2)
                {
                    Log.Error("diep5 start err" + ex2.Message + ex2.StackTrace);
                }

                return;
            }

            try
            {
                if (readcount >= 0)//加一个非空判断，克服修改条件后的兼容
                {
                    //取得会话对象
                    if (recvdata_event != null) recvdata_event(new neteventargs(((RecvDataInfo)iar.AsyncState).Session, recvd));
                }
                //开始再次从客户端中读取数据
                    ((RecvDataInfo)(iar.AsyncState)).Session.clientsocket.BeginReceive(recvbuffer, 0,
                        recvbuffer.Length, SocketFlags.None,
                        ((RecvDataInfo)(iar.AsyncState)).Session.clientsocket.Connected ? new AsyncCallback(receivedata) : null, iar.AsyncState);
            }
            catch (Exception ex)
            {
                //客户端异常关闭,需要关闭这个客户端的连接，这步一定不能丢啊  ，把能用的socket都释放了不行啊
                session client = ((RecvDataInfo)(iar.AsyncState)).Session;
                // Failures of recvdata_event handlers also land here, so a throwing handler closes
                // that client.
                log.Error(" BeginReceive occur exception:" + ex.Message + ex.StackTrace);
                closeclient(client.clientsocket, session.exittype.exceptionexit);
                closesession(client);
                if (clientclose != null) clientclose(new neteventargs(client));
            }
        }

        //发送数据客户端回调,让我们知道发送情况
        protected virtual void senddataend(IAsyncResult iar)
        {
            // After stop, completions return without EndSend.
            if( !_isrun ) return;

            session client = ((neteventargs)iar.AsyncState).client;
            client.clientsocket.EndSend(iar);
        }

        class SendInfo
        {
            /// <summary>
            /// An absolute position in data, not a count relative to the send's offset.
            /// </summary>
            public int finishedLen;
            public byte[] data;
        }

        /// <summary>一个会话的接收状态,作为BeginReceive的AsyncState</summary>
        class RecvDataInfo
        {
            /// <summary>
            /// May be filled in later by findsession when it is null.
            /// </summary>
            public session Session;
            public Socket SocketCtx;
            public netevent ClientCon;
            public AsyncCallback ReceCallBack;
        }

        #endregion

    }
}
