using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.WorkFlow;
using System;
using System.Collections.Generic;
using System.Threading;

namespace VelriFen.NetWork
{
    /// <summary>
    /// transfer bin protocal bag 
    /// </summary>
    public class ClientCmdInfo
    {
        public int syncId;
        public WaitCallback postProc;
        /// <summary>
        /// Waiting limit in seconds; the waiting Send2Server overloads default it to 5.
        /// </summary>
        public int responseSecds;
        //C2Sbag
        public ProtocalBag bag;
        public ProtocalBag retBag;
        public ClientCmdResult result;
        public DateTime dtSend;
        public object para;
    }

    /// <summary>
    /// Sends client commands through ClientNetManager and keeps the waiting commands in cmdBags,
    /// keyed by syncId.
    /// </summary>
    public class ClientCmdDele: GeneralProcessFlowEnv, IMsgBroadCastor
    {
        protected ClientNetManager clientNetManager;

        /// <summary>
        ///  same cmd waiting queue per user logon
        /// </summary>
        protected Dictionary<int, ClientCmdInfo> cmdBags;


        public virtual ClientNetManager ClientNetManager
        {
            set {  }
            get
            {
                return null;
            }
        }

        /// <summary>
        /// send data to server without waiting for response
        /// </summary>
        public void Send2Server(object obj, byte bagType,int syncId)
        {
           
        }

        /// <summary>
        /// send data to server and wait respond
        /// </summary>
        public int Send2Server(object obj,byte bagType, WaitCallback postProc = null, object para = null, int responseSecds = 5, int syncId = -1)
        {
          
            return 0;
        }

        /// <summary>
        /// Overload for a bag the caller has already built. It has the same defaults as the object
        /// overload: a 5 second wait and syncId -1.
        /// </summary>
        public int Send2Server(ProtocalBag bag, WaitCallback postProc = null, object para = null, int responseSecds = 5,int syncId=-1)
        {
          
            return 0;
        }

        public void CancelWait(int syncId)
        {
           
        }

        public void BroadcastMsg(CMsg msg)
        {
          
        }

        /// <summary>
        /// Looks up a waiting entry by the same int key that cmdBags uses.
        /// </summary>
        protected ClientCmdInfo getDinfo(int syncId)
        {
            return null;
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
          
        }


        protected override void AfterProcessMsgQueue()
        {
           
        }
    }
}
