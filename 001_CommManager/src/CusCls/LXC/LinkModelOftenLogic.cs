/*
 * Builds the link to the controller from the settings and runs a Modbus bus over it.
 * LoadFromAppCfg reads the link mode and slave address, creates the bus, and attaches either a
 * serial-port channel or a network channel to the data center, with a display name for the link.
 * Start must follow LoadFromAppCfg because it uses Bus. Start wires the register memory, the bus
 * controller and the loop timer into the bus and makes the bus the outlet for writes from both,
 * then starts it.
 */
using System;
using System.IO.Ports;

using VelriFen.ControllerFrame;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBus;
using VelriFen.WorkFlow;
using CommManager.CusCls.General;

namespace CommManager.CusCls.LXC
{
	/// <summary>
	/// 与控制器的链接方式：串口，或经数据中心（DCC）
	/// </summary>
	public enum LinkModel { COM, DCC }

	/// <summary>
	/// 链接的常用逻辑：按设置选定链接方式，建起其数据通道与通道上的Modbus总线工作流，启动与停止
	/// </summary>
	public class LinkModelOftenLogic
	{
		public LinkModel LinkModel;
		public CModbusBus Bus;

		/// <summary>
		/// 设置：LinkModel=COM|DCC，SlaveAddr（从机地址，默认1）；串口为ComPort、ComBaud、ComDataBits、
		/// ComStopBits（None/One/Two/OnePointFive）、ComParity（None/Odd/Even/Mark/Space）；
		/// 数据中心为LinkOptions所读的地址、端口、用户和密码
		/// </summary>
		public void LoadFromAppCfg(SimpleCfgFile appCfg, CusStrResourceCulture res)
		{
			// The parse ignores case, so "dcc" also works; an unknown name throws
			// ArgumentException, which goes back to the caller.
			LinkModel = (LinkModel)Enum.Parse(typeof(LinkModel), appCfg["LinkModel", "COM"], true);
			// byte.Parse throws on text that is not a number or is outside 0–255.
			Bus = new CModbusBus { SlaveAddr = byte.Parse(appCfg["SlaveAddr", "1"]) };
			if (LinkModel == LinkModel.COM)
			{
				CSeialPortModbus com = new CSeialPortModbus();
				// A bad number throws FormatException. Data bits are cast from the number, so "8"
				// becomes the EDataBit with value 8. Stop bits and parity are parsed
				// case-sensitively.
				com.comPara = new CComParas
				{
					strPort = appCfg["ComPort", "COM1"],
					nBaud = int.Parse(appCfg["ComBaud", "9600"]),
					eDataBit = (EDataBit)int.Parse(appCfg["ComDataBits", "8"]),
					eStopBit = (StopBits)Enum.Parse(typeof(StopBits), appCfg["ComStopBits", "One"]),
					eVerifyBit = (Parity)Enum.Parse(typeof(Parity), appCfg["ComParity", "None"])
				};
				Bus.Channel = com;
				Bus.LinkName = com.comPara.strPort;
			}
			else
			{
				LinkOptions lo = new LinkOptions();
				lo.LoadFromAppCfg(appCfg, res);
				// isIpOrDsn chooses ipAddr, otherwise dsnIP; ushort.Parse throws OverflowException
				// for ports above 65535.
				CNetModbusChannel net = new CNetModbusChannel { ip = lo.isIpOrDsn ? lo.ipAddr : lo.dsnIP, port = ushort.Parse(lo.dccPort), user = lo.dccUserName, pwd = lo.dccPwd };
				Bus.Channel = net;
				Bus.LinkName = "DCC " + net.ip + ":" + net.port;
			}
		}

		/// <summary>
		/// 总线读写mems，经con刷新控件并显示链接状态；控件改了的寄存器由con、其余的写请求经mems.commMsgPipe交给总线
		/// </summary>
		public void Start(MemsManager mems, ModbusBusCon con, IWorkAndRet loopTime)
		{
			Bus.Mems = mems;
			Bus.Con = con;
			Bus.LoopTime = loopTime;
			// From here on, both the controller's messages and the memory's write requests go to
			// the same bus.
			con.MsgToOtherController = Bus;
			mems.commMsgPipe = Bus;
			// Runs only after memory, controller and loop time are set, so the running workflow
			// sees all of them.
			Bus.Start();
		}

		public void Stop()
		{
			Bus.Stop();
		}
	}
}
