using System;
using System.IO;
using System.Windows.Forms;

using VelriFen.ModbusBase;
using VelriFen.NetWork;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace VelriFen.ModbusBase.TransRel
{
    /// <summary>
    /// Modbus传输处理基类,多协议处理接口实现
    /// </summary>
    public class MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType> : IMPTIBase where ModbusHostCmdType : ModbusHostCmd, new()
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()
    {
         /// <summary>
        /// 构建Modbus命令帧
        /// </summary>
        /// <param name="fucCode">功能码</param>
        /// <param name="addr">起始地址</param>
        /// <param name="rwcount">读写数量</param>
        /// <param name="bResponse">广播属性</param>
        /// <param name="cmdPara">命令自定义参数</param>
        /// <returns></returns>
        public virtual ModbusHostCmd ConstructCmd(byte fucCode = 0, ushort addr = 0, ushort rwcount = 0, bool bResponse = true, object cmdPara = null)
        {
            // 无应答(广播)的命令用从机地址0, 否则为默认从机地址1, 由调用者改为实际地址
            ModbusHostCmdType cmd = new ModbusHostCmdType();
            cmd.slaveAddr = bResponse ? (byte)1 : (byte)0;
            cmd.bDefaultSlaveAddr = true;
            cmd.fucCode = fucCode;
            cmd.memAddr = addr;
            cmd.rwCountOrCnt = rwcount;
            cmd.bHaveResponse = bResponse;
            cmd.para = cmdPara;
            return cmd;
        }

        public virtual ModbusSlaveCmd ConstructSlaveCmd()
        {
            return new ModbusSlaveCmdType();
        }

        /// <summary>
        /// 从主机的命令包中获得从机应答包的总长度
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <returns>从机的应答包长度</returns>
        public virtual int GetBackBagLen(ModbusHostCmd hostCmd, CusByteArray recvBuffer)
        {
            // A length of 0 here means the base does not know the frame size.
            // 异常应答: 地址 功能码|0x80 异常码 CRC
            if (recvBuffer != null && recvBuffer.Length >= 2 && (recvBuffer[1] & 0x80) != 0)
                return 5;
            switch (hostCmd.fucCode)
            {
                case 0x01:
                case 0x02:
                    return 5 + (hostCmd.rwCountOrCnt + 7) / 8;
                case 0x03:
                case 0x04:
                    return 5 + hostCmd.rwCountOrCnt * 2;
                case 0x05:
                case 0x06:
                case 0x0F:
                case 0x10:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 根据主机命令包验证从机的应答包
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <param name="bagBytes">从机的应答包</param>
        /// <returns>真:从机的应答包有效//假:从机的应答包无效</returns>
        public bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, byte[] bagBytes)
        {
            // Not virtual, so a subclass cannot override this through the base; it checks the
            // address, function code, CRC and the length the request implies.
            CusByteArray buf = new CusByteArray();
            buf.Add(bagBytes);
            return Validate(bagBytes, hostCmd) && bagBytes.Length == GetBackBagLen(hostCmd, buf);
        }

        /// <summary>
        /// 将从机的应答包转换为相应的命令结构
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <param name="slaveBytes">从机的应答包</param>
        /// <returns>命令结构体</returns>
        public virtual bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes,ref object retObj)
        {
            retObj = ConstructSlaveCmd().Bytes2Bag(slaveBytes);
            return retObj != null;
        }

        /// <summary>
        /// 获取主机命令对应的重试参数
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <param name="timeSetFileName">时间设置文件名</param>
        /// <param name="DataChIndex">通道号</param>
        /// <param name="tryTimes">重试次数</param>
        /// <param name="tryInterval">重试间隔</param>
        /// <param name="responseTime">响应时间</param>
        /// <remarks>
        /// timeSetFileName指向的文件存在时从该文件读, 否则从AppCfgFile读. 段[DataCh通道号]中的项TryTimes、TryInterval、
        /// ResponseTime(毫秒); 某功能码单独设定时项名加"_功能码"(两位十六进制), 如ResponseTime_10. 未设定的项保持传入值.
        /// </remarks>
        public virtual void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex,SimpleCfgFile AppCfgFile,ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            SimpleCfgFile cfg = AppCfgFile;
            if (!string.IsNullOrEmpty(timeSetFileName) && File.Exists(timeSetFileName))
            {
                cfg = new SimpleCfgFile();
                cfg.Open(timeSetFileName, false);
            }
            if (cfg == null)
                return;
            string section = "DataCh" + DataChIndex;
            tryTimes = ReadTryCondition(cfg, section, "TryTimes", hostCmd.fucCode, tryTimes);
            tryInterval = ReadTryCondition(cfg, section, "TryInterval", hostCmd.fucCode, tryInterval);
            responseTime = ReadTryCondition(cfg, section, "ResponseTime", hostCmd.fucCode, responseTime);
        }

        private static int ReadTryCondition(SimpleCfgFile cfg, string section, string key, byte fucCode, int def)
        {
            int ret;
            return int.TryParse(cfg.ReadString(section, key + "_" + fucCode.ToString("X2"), cfg.ReadString(section, key, null)), out ret) ? ret : def;
        }

        /// <summary>
        /// 解析网络与串口形式的接收包
        /// </summary>
        /// <param name="recvBuffer">接收的缓存</param>
        /// <returns></returns>
        public virtual int resolveRecvBuffForNetAndCom(CusByteArray recvBuffer,object para,ref object retObj)
        {
            // para为主机命令. 跳过应答帧头(从机地址 功能码)之前的数据(如网络心跳); 取出完整的一帧并验证,
            // 有效时retObj为解析出的从机应答, 无效时为null; 返回消耗的字节数, 0表示应答尚不完整.
            ModbusHostCmd hostCmd = para as ModbusHostCmd;
            if (hostCmd == null)
                return 0;
            int skip = 0;
            while (skip + 1 < recvBuffer.Length && !(recvBuffer[skip] == hostCmd.slaveAddr && (recvBuffer[skip + 1] & 0x7F) == hostCmd.fucCode))
                skip++;
            if (skip > 0)
                recvBuffer.CutFront(skip);
            int len = GetBackBagLen(hostCmd, recvBuffer);
            if (len == 0 || recvBuffer.Length < len)
                return 0;
            byte[] frame = recvBuffer.ToBytes(0, len);
            recvBuffer.CutFront(len);
            retObj = null;
            if (ValidateBagWithHostCmd(hostCmd, frame))
                SlaveBytes2Cmd(hostCmd, frame, ref retObj);
            return skip + len;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="hostCmd"></param>
        /// <returns></returns>
        public virtual bool Validate(Byte[] frame, ModbusHostCmd hostCmd)
        {
            // 地址、功能码(或异常应答的功能码|0x80)与CRC
            return frame != null && frame.Length >= 4 && frame[0] == hostCmd.slaveAddr && (frame[1] & 0x7F) == hostCmd.fucCode && CCommon.CRCValidate(frame);
        }
    }
}
