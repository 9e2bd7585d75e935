// Stand-in for the data-centre ("DCC") server, a host this machine lacks (the real one relays
// between this program and remote controllers). A plain console server that speaks what the
// client code (VelriFen.NetWork) speaks:
//   - it listens at DataCenterIP (default 127.0.0.1) : DataCenterPort (default 6005) read from the
//     settings file given as the first argument (the Name=Value file UCDCCLinkOption saves);
//   - it greets each client with the heartbeat token "!@#$%^" and answers each token it receives
//     with one token;
//   - it reads bags [type u8][length int32][syncId int32][content] (GeneralNetBag, BagResover) and
//     answers each with a bag of the same type and syncId;
//   - bag type 1 logs in: content "user\tpassword" (UTF-8), compared with DCCUsername/DCCPassword
//     of the settings (defaults: ClientResource "username"/"password"); answer "OK", or "ERR:..."
//     when refused (UTF-8 text). Other bags are refused until the session has logged in;
//   - bag type 2 (CNetModbusChannel.BAG_MODBUS) carries a Modbus RTU request: when the settings name
//     ComPort (and ComBaud), it is relayed over that serial port to the controller (the controller
//     stand-in's end of its socat pair) and the controller's reply frame is the answer; no reply gives
//     an empty answer.
// Bag handlers are kept by type in Handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Comm;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.ModbusBus;
using VelriFen.NetWork;
using VelriFen.Resources;

namespace DccServer
{
    class Session
    {
        public Socket Socket;
        public bool Logined;
    }

    static class Program
    {
        public const byte LOGIN = 1;
        static readonly byte[] Token = Encoding.ASCII.GetBytes("!@#$%^");
        static string user, password;

        /// <summary>
        /// Bag type -> handler giving the answer for a logged-in session.
        /// </summary>
        static readonly Dictionary<byte, Func<Session, ProtocalBag, byte[]>> Handlers = new Dictionary<byte, Func<Session, ProtocalBag, byte[]>>();

        static CSeialPortModbus controller;
        static readonly MPTIBase<ModbusHostCmd, ModbusSlaveCmd> mpti = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();

        static void Main(string[] args)
        {
            SimpleCfgFile cfg = new SimpleCfgFile();
            if (args.Length > 0) cfg.Open(args[0], false);
            user = cfg["DCCUsername", ClientResource.GetString("username")];
            password = cfg["DCCPassword", ClientResource.GetString("password")];
            if (cfg.Contains("ComPort"))
            {
                controller = new CSeialPortModbus { comPara = new CComParas { strPort = cfg["ComPort"], nBaud = int.Parse(cfg["ComBaud", "9600"]) } };
                controller.resolver = mpti.resolveRecvBuffForNetAndCom;
                Handlers[CNetModbusChannel.BAG_MODBUS] = Relay;
            }
            TcpListener listener = new TcpListener(IPAddress.Parse(cfg["DataCenterIP", "127.0.0.1"]), int.Parse(cfg["DataCenterPort", "6005"]));
            listener.Start();
            Console.WriteLine("DCC stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                Session s = new Session { Socket = listener.AcceptSocket() };
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Session s)
        {
            BagResover resolver = new BagResover();
            CusByteArray buf = new CusByteArray();
            byte[] rd = new byte[4096];
            int n;
            try
            {
                s.Socket.Send(Token);
                while ((n = s.Socket.Receive(rd)) > 0)
                {
                    byte[] data = rd.BytesSubArr(0, n);
                    int j;
                    while ((j = new CusByteArray(data).find("!@#$%^")) >= 0)
                    {
                        s.Socket.Send(Token);
                        data = data.Take(j).Concat(data.Skip(j + Token.Length)).ToArray();
                    }
                    buf.Add(data);
                    foreach (ProtocalBag bag in resolver.resolve(buf) ?? new List<object>())
                    {
                        byte[] answer = Handle(s, bag);
                        Console.WriteLine(s.Socket.RemoteEndPoint + " bag " + bag.MsgType + " #" + bag.syncId + ": " +
                            (bag.MsgType == CNetModbusChannel.BAG_MODBUS ? BitConverter.ToString(answer) : Encoding.UTF8.GetString(answer)));
                        GeneralNetBag reply = new GeneralNetBag { MsgType = bag.MsgType, syncId = bag.syncId, Cnt = answer };
                        reply.CntLen = reply.Cnt.Length;
                        s.Socket.Send(reply.GetBytes());
                    }
                }
            }
            catch (SocketException ex)
            {
                Console.WriteLine("session ended: " + ex.Message);
            }
            s.Socket.Close();
        }

        static byte[] Handle(Session s, ProtocalBag bag)
        {
            if (bag.MsgType == LOGIN)
            {
                string[] up = Encoding.UTF8.GetString(bag.Cnt).Split('\t');
                s.Logined = up.Length == 2 && up[0] == user && up[1] == password;
                return Encoding.UTF8.GetBytes(s.Logined ? "OK" : "ERR:wrong user or password");
            }
            if (!s.Logined) return Encoding.UTF8.GetBytes("ERR:not logged in");
            Func<Session, ProtocalBag, byte[]> handler;
            return Handlers.TryGetValue(bag.MsgType, out handler) ? handler(s, bag) : Encoding.UTF8.GetBytes("ERR:unknown bag type " + bag.MsgType);
        }

        /// <summary>
        /// One request frame to the controller and its reply frame back; the sessions take turns on the line.
        /// </summary>
        static byte[] Relay(Session s, ProtocalBag bag)
        {
            ModbusHostCmd cmd = (ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(bag.Cnt);
            lock (controller)
            {
                if (!controller.IsOpened && !controller.Open()) return new byte[0];
                controller.ClearRecvBuffer();
                controller.SendDataBytes(bag.Cnt);
                ModbusSlaveCmd reply = controller.RecvData(1000, cmd) as ModbusSlaveCmd;
                return reply == null ? new byte[0] : reply.Bag2Bytes();
            }
        }
    }
}
