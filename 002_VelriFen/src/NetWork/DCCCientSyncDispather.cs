/*
 * Lets the client have one request outstanding at a time and pairs the next reply with it.
 * SendToServer refuses to send while a reply is pending; otherwise it sends the bag and marks one
 * reply as awaited. Incoming bags, whether they arrive as messages or from the queue, go through
 * ProcessMsgInternal, which stores the reply or an error bag in syncClientRcvBag and posts a
 * receive or error message to the global queue. After each pass over the message queue,
 * AfterProcessMsgQueue ends the wait with a timeout message once responseTime seconds have passed,
 * and CancelOp ends it silently.
 */
using System;
using System.Text;

using System.Net.Sockets;

using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace VelriFen.NetWork
{
    public class DCCCientSyncDispather : ClientBagDispather
    {
        /// <summary>
        /// Counts the replies still awaited; SendToServer sets it to 1, so in practice it is 0 or
        /// 1.
        /// </summary>
        protected int iIsWaitingRetBag;
        protected ProtocalBag curWaitBag;
        protected DateTime dtSendTime;
        protected int responseTime;
        /// <summary>收到的回应包 / 正在等待回应的请求包</summary>
        public ProtocalBag syncClientRcvBag;
        public ProtocalBag syncServerSendBag;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ProcessMsgInternal(CMsg msg)
        {
            if (msg.msgId == CMsg.NET_RECV_PROTOCAL_BAG &&
                msg.paramObj is ClientNetManager)
            {
                ClientNetManager sockLink = (ClientNetManager)msg.paramObj;
                ProtocalBag bag = (ProtocalBag)msg.param;
                // An RD bag with no content only uses up the wait; it posts nothing and leaves
                // syncClientRcvBag unchanged.
                if (bag.MsgType == WXUCommand.RD && bag.CntLen == 0)
                {
                    if (iIsWaitingRetBag > 0)
                    {
                        iIsWaitingRetBag--;
                        if (iIsWaitingRetBag == 0)
                            curWaitBag = null;
                    }
                    return;
                }
                else
                {
                    // A reply whose command differs from the request's produces an error bag. The
                    // wait stays armed, so the matching reply can still arrive before the timeout.
                    if (curWaitBag != null && bag.MsgType != curWaitBag.MsgType)
                    {
                        ProtocalBag tmpBag = new GeneralNetBag();
                        tmpBag.MsgType = WXUCommand.COMMAND_ERROR;
                        tmpBag.Cnt = Encoding.Unicode.GetBytes("服务器的回应命令错误");
                        tmpBag.CntLen = tmpBag.Cnt.Length;
                        syncClientRcvBag = tmpBag;
                        GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG_ERR, null, true);
                        return;
                    }
                }
                // With no request pending, after a timeout, after CancelOp or when nothing was
                // sent, the bag is not delivered and an error bag takes its place.
                if (iIsWaitingRetBag > 0)
                {
                    iIsWaitingRetBag--;
                    if (iIsWaitingRetBag == 0)
                        curWaitBag = null;
                    // The bag is stored before the message is posted, so the receive handler finds
                    // it already in place.
                    syncClientRcvBag = bag;
                    GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG, null, true);

                    //如果是为了刷新设备配置信息,设置数据前,将发送界面刷新的信号
                    if (bag.MsgType == WXUCommand.MACINFOMATION)
                    {
                        // For these commands an extra refresh message follows the receive message.
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESHING_MACDEVINFO);
                        return;
                    }


                    //加载用户配置文件，并且显示
                    if (bag.MsgType == WXUCommand.COMMANDFASTFUC)
                    {
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESHING_FASTINFO);
                        return;
                    }

                    //如果是获取数据记录文件列表
                    if (bag.MsgType == WXUCommand.DATARECORDFILES)
                    {
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESH_DATARECFILELIST);
                        return;
                    }

                    //如果是获取数据记录文件显示显示--此时不允许主动设置刷新数据库显示，要由之后的显示给主动加上
                    if (bag.MsgType == WXUCommand.DATARECFILEDATAS)
                    {
                        return;
                    }              
                }
                else
                {
                    //不再等待返回的包，直接异常通知有回应包，但是不再需要
                    ProtocalBag tmpBag = new GeneralNetBag();
                    tmpBag.MsgType = WXUCommand.COMMAND_ERROR;
                    tmpBag.Cnt = Encoding.Unicode.GetBytes("不必再等待服务器的回应命令");
                    tmpBag.CntLen = tmpBag.Cnt.Length;
                    syncClientRcvBag = tmpBag;
                    GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG_ERR, null, true);
                }
            }
            else
            {
                base.ProcessMsgInternal(msg);
            }
        }

        /// <summary>
        /// 排队的包逐个作为 NET_RECV_PROTOCAL_BAG 处理
        /// </summary>
        protected override void ProcessProtocalBag(ProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.msgId = CMsg.NET_RECV_PROTOCAL_BAG;
            msg.param = bag;
            // Passing netManager keeps the ClientNetManager check satisfied; when netManager is
            // null, the bag goes to the base handler instead.
            msg.paramObj = netManager;
            ProcessMsgInternal(msg);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToServer(ProtocalBag bag, int responseTimeScnds)
        {
            if (netManager == null || !netManager.IsConnected)
            {
                GlobalRef.globalRef.AddMsg(CMsg.CLI_NOT_READY, null, true);               
                return;
            }
            if (iIsWaitingRetBag > 0)
            {
                GlobalRef.globalRef.AddMsg(CMsg.BUSY_WAITTING, null, true);                
                return;
            }
            // The send time and limit are recorded first. If netManager.SendToServer throws, the
            // wait is never armed.
            dtSendTime = DateTime.Now;
            this.responseTime = responseTimeScnds;
            syncServerSendBag = bag;
            netManager.SendToServer(bag);
            iIsWaitingRetBag = 1;
            curWaitBag = bag;
        }

       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CancelOp()
        {
            iIsWaitingRetBag = 0;
            curWaitBag = null;            
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void AfterProcessMsgQueue()
        {
            base.AfterProcessMsgQueue();
            if (iIsWaitingRetBag > 0)
            {
                // responseTime is in seconds. With 5, the first queue pass at least 5 s after
                // sending posts the timeout; with 0, the first pass does.
                if ((DateTime.Now - dtSendTime).TotalSeconds >= responseTime)
                {
                    GlobalRef.globalRef.AddMsg(CMsg.BUSY_WAITTING_TIMEOUT, null, true);                    
                    iIsWaitingRetBag = 0;
                    curWaitBag = null;
                    return;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DCCCientSyncDispather()
        {
            
        }
    }
}
