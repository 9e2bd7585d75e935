/*
 * Runs a Modbus master as a workflow loop. Queued messages are handled first: a memory-changed
 * message that carries a MemAddress is written to the controller, and a ModbusBusRW instruction is
 * bound to this bus before normal processing. After each pass over the queue, once the loop period
 * has passed, ReadLoop polls every configured unit. It stores changed values in Mems and lastRead
 * and hands the affected control tables to Con. Request is the only path to the channel; it
 * applies the retry settings and updates the link state that Con shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBase.ModbusBusRWs;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.QForA;
using VelriFen.WorkFlow;

namespace VelriFen.ModbusBus
{
    /// <summary>
    /// Modbus总线工作流：每个循环（周期为LoopTime.Work()毫秒）把寄存器定义（ConfigFileManager.Current）所列的
    /// 寄存器从控制器读入内存，变了的寄存器交给Con刷新所绑定的控件；交给它的内存变化消息（控件改了的寄存器）
    /// 写往控制器，读写指令（ModbusBusRW）在本线程执行。通道没打开时每个循环重新打开；
    /// 请求没有应答或通道打不开为链接断开，由Con显示
    /// </summary>
    public class CModbusBus : GeneralProcessFlowEnv, IMsgBroadCastor
    {
        /// <summary>
        /// 数据通道：串口（CSeialPortModbus）或经数据中心（CNetModbusChannel）
        /// </summary>
        public IDataChannel Channel;
        /// <summary>
        /// Memory image shared with the bound controls; reads from the controller and writes to it
        /// both pass through it.
        /// </summary>
        public MemsManager Mems;
        /// <summary>
        /// Stamped on every command as the slave address.
        /// </summary>
        public byte SlaveAddr = 1;
        /// <summary>
        /// 通道号：重试次数、间隔与应答时间取设置的段[DataCh通道号]（MPTIBase.GetHostCmdTryConditions）
        /// </summary>
        public int DataChIndex;
        /// <summary>
        /// 给出循环的周期（毫秒）
        /// </summary>
        public IWorkAndRet LoopTime;
        public ModbusBusCon Con;
        /// <summary>
        /// 链接的名字（串口名，或数据中心的地址），显示链接状态时用
        /// </summary>
        public string LinkName;

        /// <summary>
        /// Null until the first result, so the first SetLinked call always notifies Con, whether
        /// the link is up or down.
        /// </summary>
        protected bool? bLinked;
        /// <summary>
        /// MinValue makes the first AfterProcessMsgQueue call run a read loop at once.
        /// </summary>
        protected DateTime nextLoop = DateTime.MinValue;
        /// <summary>
        /// Builds commands, supplies the retry settings, and serves as the channel's resolver once
        /// InitialRoute has run.
        /// </summary>
        protected MPTIBase<ModbusHostCmd, ModbusSlaveCmd> mpti = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();

        public bool Linked
        {
            get { return bLinked == true; }
        }

        public void BroadcastMsg(CMsg msg)
        {
            // Broadcasting and adding both execute the instruction at once, so GlobalRef's choice
            // between them makes no difference here.
            ExeInstruction(msg);
        }

        public void AddMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }

        public override void Stop()
        {
            base.Stop();
            Channel.Close();
        }

        protected override void InitialRoute()
        {
            // RecvData parses replies through this resolver, so it must be set before any request.
            Channel.resolver = mpti.resolveRecvBuffForNetAndCom;
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            MemChangedMsg mMsg = msg as MemChangedMsg;
            // Only a table holding a MemAddress under "memAddress" is written; every other message
            // falls through to base processing.
            if (mMsg != null && mMsg.ctrlDic["memAddress"] is MemAddress)
            {
                WriteMem((MemAddress)mMsg.ctrlDic["memAddress"]);
                return;
            }
            if (msg is ModbusBusRW)
            {
                ((ModbusBusRW)msg).Bus = this;
            }
            base.ProcessEachMsg(msg);
        }

        protected override void AfterProcessMsgQueue()
        {
            if (DateTime.Now < nextLoop)
            {
                return;
            }
            // The next deadline is set before reading, so the period counts from the start of this
            // loop. With a 200 ms period and a 300 ms read, the next loop starts on the following
            // pass.
            nextLoop = DateTime.Now.AddMilliseconds(Convert.ToInt32(LoopTime.Work()));
            ReadLoop();
        }

        /// <summary>
        /// 读入寄存器定义所列的寄存器（只写的除外，控制器拒绝的跳过）；没有应答时本循环不再读，已读到的照样刷新
        /// </summary>
        protected void ReadLoop()
        {
            // An unopened channel is retried every loop; if opening fails, the link is marked lost
            // and the read is skipped.
            if (!Channel.IsOpened && !Channel.Open())
            {
                SetLinked(false);
                return;
            }
            ConfigFile cfg = (ConfigFile)ConfigFileManager.Current;
            List<string> changed = new List<string>();
            bool bNoAnswer = false;
            foreach (MemPage page in cfg.Pages)
            {
                foreach (MemUnit unit in page.Units)
                {
                    string memName = unit.AddrType.ToString();
                    // A unit length of 0 or less is read as one register.
                    int n = Math.Max(unit.Len, 1);
                    // The function code is the position in ReadFucCodes plus one: COIL 1, DISCRETE
                    // 2, HOLDTREG 3, INPREG 4. An unknown space gives 0 and is skipped.
                    byte fucCode = (byte)(Array.IndexOf(ReadFucCodes, memName) + 1);
                    // After one unanswered request the remaining units are skipped for this loop,
                    // so a dead link costs only one request's retries per loop.
                    if (unit.RWRight == RWPermission.WRITE || fucCode == 0 || bNoAnswer)
                    {
                        continue;
                    }
                    ModbusSlaveCmd reply = Request(fucCode, (ushort)unit.Offset, (ushort)n);
                    if (reply == null)
                    {
                        bNoAnswer = true;
                        continue;
                    }
                    // An exception reply has the 0x80 bit set in its function code; that unit is
                    // skipped but the other units are still read.
                    if ((reply.fucCode & 0x80) != 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < n; i++)
                    {
                        // Codes 1 and 2 return packed bits, lowest bit first in each byte: item i
                        // is bit i%8 of byte i/8, so i=10 is bit 2 of byte 1. Codes 3 and 4 give
                        // one register per element.
                        ulong v = fucCode <= 2 ? (ulong)(reply.byteCnt[i / 8] >> (i % 8) & 1) : reply.addrCnt[i];
                        ulong was;
                        // 只有控制器这边变了的才进内存，控件改了还没写出去的值不被旧值盖掉
                        if (!lastRead.TryGetValue(memName + (unit.Offset + i), out was) || was != v)
                        {
                            // Keys join the space name and address, for example "HOLDTREG12".
                            lastRead[memName + (unit.Offset + i)] = v;
                            Mems.SetAlignmentValue(memName, unit.Offset + i, v);
                            changed.Add(memName + (unit.Offset + i));
                        }
                    }
                }
            }
            // 绑定在变了的寄存器上的地址（所有已绑定的控件，也有不经dicUIRef登记的）把内存的值带给控件（ValueT），交给Con刷新
            List<MemAddress> addrs = new List<MemAddress>();
            List<Hashtable> ctrlDics = new List<Hashtable>();
            // The tables are copied into a list first, so the loop does not walk the live
            // collection.
            foreach (Hashtable ctrlDic in new List<Hashtable>(UCsExCollection.GetInstance().ucCollection.Values))
            {
                MemAddress a = ctrlDic["memAddress"] as MemAddress;
                // addrs keeps a MemAddress shared by two tables from being sent twice. The address
                // must be among this loop's changes, and Mems must return true before addrValue is
                // used.
                if (a != null && !addrs.Contains(a) && changed.Contains(a.MemName + a.Addr) && Mems.GetAlignmentOrBitLenValue(a))
                {
                    // The raw 64-bit value is formatted into the display value before Con passes
                    // it to the UI thread.
                    a.ValueT.Value = a.Enty.Format.GetDataValue(a.addrValue.u64);
                    addrs.Add(a);
                    ctrlDics.Add(ctrlDic);
                }
            }
            if (ctrlDics.Count > 0)
            {
                Con.ShowMems(ctrlDics);
            }
        }

        /// <summary>
        /// 读四种寄存器空间的功能码依次为1到4
        /// </summary>
        /// <summary>
        /// 上次从控制器读到（或写成）的各寄存器的值，键为空间名加地址
        /// </summary>
        protected Dictionary<string, ulong> lastRead = new Dictionary<string, ulong>();

        protected static readonly string[] ReadFucCodes = { "COIL", "DISCRETE", "HOLDTREG", "INPREG" };

        /// <summary>
        /// 地址的值（ValueT）写进内存，再把它所在的线圈或保持寄存器从内存写往控制器；返回ResultOf的结果，
        /// 离散量和输入寄存器不能写（1，非法功能）
        /// </summary>
        public int WriteMem(MemAddress addr)
        {
            // A null ValueT is written as 0.
            Mems.SetAlignmentOrBitLenValue(addr, addr.ValueT.Value ?? 0);
            ulong value = 0;
            // The value sent is read back from Mems at the address, so it is the stored register
            // content after the write above.
            Mems.GetAlignmentValue(addr.MemName, addr.Addr, ref value);
            int result = 1;
            if (addr.MemName == "COIL")
            {
                // Function 0x05 writes one coil: 0xFF00 turns it on and 0 turns it off; any
                // nonzero memory value counts as on.
                result = ResultOf(Request(0x05, (ushort)addr.Addr, (ushort)(value != 0 ? 0xFF00 : 0)));
            }
            if (addr.MemName == "HOLDTREG")
            {
                // Function 0x06 writes one holding register, using the low 16 bits of the value.
                result = ResultOf(Request(0x06, (ushort)addr.Addr, (ushort)value));
            }
            // 写成了：控制器里就是这个值；没写成：下次读时取回控制器的值
            if (result == 0)
            {
                lastRead[addr.MemName + addr.Addr] = value;
            }
            else
            {
                lastRead.Remove(addr.MemName + addr.Addr);
            }
            return result;
        }

        /// <summary>
        /// 应答的结果：0成功，异常应答为其异常码，没有应答为-1
        /// </summary>
        public static int ResultOf(ModbusSlaveCmd reply)
        {
            // Example: a reply with fucCode 0x86 and iPara 2 gives 2; a normal 0x06 reply gives 0.
            return reply == null ? -1 : ((reply.fucCode & 0x80) != 0 ? reply.iPara : 0);
        }

        /// <summary>
        /// 发一条命令（读为地址与个数，0x05、0x06为地址与值）并等应答；没有应答（或通道没打开、出错）时为null，
        /// 并记为链接断开；异常应答的功能码带0x80
        /// </summary>
        public ModbusSlaveCmd Request(byte fucCode, ushort addr, ushort rwCountOrCnt)
        {
            ModbusHostCmd cmd = mpti.ConstructCmd(fucCode, addr, rwCountOrCnt);
            cmd.slaveAddr = SlaveAddr;
            // These defaults stand unless the settings change them: one try, no pause, and a 500
            // ms wait.
            int tryTimes = 1, tryInterval = 0, responseTime = 500;
            mpti.GetHostCmdTryConditions(cmd, null, DataChIndex, env.AppCfg, ref tryTimes, ref tryInterval, ref responseTime);
            ModbusSlaveCmd reply = null;
            try
            {
                // Stops at the first reply or when the channel closes. With 3 tries and a 100 ms
                // interval, a silent slave costs three waits and two 100 ms pauses.
                for (int i = 0; i < tryTimes && reply == null && Channel.IsOpened; i++)
                {
                    if (i > 0)
                    {
                        Thread.Sleep(tryInterval);
                    }
                    // Clearing first drops late replies to an earlier command, so they are not
                    // taken as this command's answer.
                    Channel.ClearRecvBuffer();
                    Channel.SendData(cmd);
                    reply = Channel.RecvData(responseTime, cmd) as ModbusSlaveCmd;
                }
            }
            catch (Exception)
            {
                // 通道坏了（如串口被拔掉）：关闭，下个循环重新打开
                Channel.Close();
            }
            // Every request updates the link state; SetLinked tells Con only when that state
            // changes.
            SetLinked(reply != null);
            return reply;
        }

        protected void SetLinked(bool bOk)
        {
            if (bLinked != bOk)
            {
                bLinked = bOk;
                Con.ShowLink(this);
            }
        }
    }
}
