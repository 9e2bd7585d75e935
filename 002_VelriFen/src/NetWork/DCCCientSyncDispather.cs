using System;
using System.Text;

using System.Net.Sockets;

using VelriFen.WorkFlow;
using VelriFen.LittleDB;
using VelriFen.Globals;

namespace VelriFen.NetWork
{
    public class DCCCientSyncDispather : ClientBagDispather
    {
        protected int iIsWaitingRetBag;
        protected ProtocalBag curWaitBag;
        protected DateTime dtSendTime;
        protected int responseTime;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ProcessMsgInternal(CMsg msg)
        {
            if (msg.msgId == CMsg.NET_RECV_PROTOCAL_BAG &&
                msg.paramObj is ClientLinkXUC)
            {
                ClientLinkXUC sockLink = (ClientLinkXUC)msg.paramObj;
                ProtocalBag bag = (ProtocalBag)msg.param;
                if (bag.PackHeader.cmd == WXUCommand.RD && bag.PackHeader.datalen == 0)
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
                    if (curWaitBag != null && bag.PackHeader.cmd != curWaitBag.PackHeader.cmd)
                    {
                        ProtocalBag tmpBag = new ProtocalBag();
                        tmpBag.PackHeader.cmd = WXUCommand.COMMAND_ERROR;
                        tmpBag.dat = Encoding.Unicode.GetBytes("服务器的回应命令错误");
                        tmpBag.Parse();
                        syncClientRcvBag = tmpBag;
                        syncClientRcvBag.Prepare();
                        GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG_ERR, null, true);
                        return;
                    }
                }
                if (iIsWaitingRetBag > 0)
                {
                    iIsWaitingRetBag--;
                    if (iIsWaitingRetBag == 0)
                        curWaitBag = null;
                    syncClientRcvBag = bag;
                    syncClientRcvBag.Prepare();
                    GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG, null, true);

                    //如果是为了刷新设备配置信息,设置数据前,将发送界面刷新的信号
                    if (bag.PackHeader.cmd == WXUCommand.MACINFOMATION)
                    {
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESHING_MACDEVINFO);
                        return;
                    }


                    //加载用户配置文件，并且显示
                    if (bag.PackHeader.cmd == WXUCommand.COMMANDFASTFUC)
                    {
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESHING_FASTINFO);
                        return;
                    }

                    //如果是获取数据记录文件列表
                    if (bag.PackHeader.cmd == WXUCommand.DATARECORDFILES)
                    {
                        GlobalRef.globalRef.AddMsg(CMsg.REFRESH_DATARECFILELIST);
                        return;
                    }

                    //如果是获取数据记录文件显示显示--此时不允许主动设置刷新数据库显示，要由之后的显示给主动加上
                    if (bag.PackHeader.cmd == WXUCommand.DATARECFILEDATAS)
                    {
                        return;
                    }              
                }
                else
                {
                    //不再等待返回的包，直接异常通知有回应包，但是不再需要
                    ProtocalBag tmpBag = new ProtocalBag();
                    tmpBag.PackHeader.cmd = WXUCommand.COMMAND_ERROR;
                    tmpBag.dat = Encoding.Unicode.GetBytes("不必再等待服务器的回应命令");
                    tmpBag.Parse();
                    syncClientRcvBag = tmpBag;
                    syncClientRcvBag.Prepare();
                    GlobalRef.globalRef.AddMsg(CMsg.NET_RECV_PROTOCAL_BAG_ERR, null, true);
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToServer(ProtocalBag bag, int responseTimeScnds)
        {
            if (connected == false)
            {
                GlobalRef.globalRef.AddMsg(CMsg.CLI_NOT_READY, null, true);               
                return;
            }
            if (iIsWaitingRetBag > 0)
            {
                GlobalRef.globalRef.AddMsg(CMsg.BUSY_WAITTING, null, true);                
                return;
            }
            dtSendTime = DateTime.Now;
            this.responseTime = responseTimeScnds;
            syncServerSendBag.Prepare();
            dataLink.PushSendBag(bag);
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
            if (iIsWaitingRetBag > 0)
            {
                DateTime nowT = DateTime.Now;
                TimeSpan ts = nowT - dtSendTime;
                if (ts.TotalSeconds >= responseTime)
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
