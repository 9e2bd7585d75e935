/*
 * Contract for the Modbus transfer layer. It builds host and slave commands and tells from the
 * receive buffer how long a reply is. It checks and parses a reply against its command and gives
 * the retry count, interval and reply wait. It also resolves a reply out of the receive buffer
 * shared by serial and network channels.
 */
using VelriFen.Globals;
using VelriFen.NetWork;

namespace VelriFen.ModbusBase.TransRel
{
    /// <summary>
    /// Modbus传输处理接口: 构建命令, 应答长度, 验证与解析应答, 重试参数, 从接收缓存中找出应答
    /// </summary>
    public interface IMPTIBase
    {
        ModbusHostCmd ConstructCmd(byte fucCode = 0, ushort addr = 0, ushort rwcount = 0, bool bResponse = true, object cmdPara = null);
        ModbusSlaveCmd ConstructSlaveCmd();
        int GetBackBagLen(ModbusHostCmd hostCmd, CusByteArray recvBuffer);
        bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, byte[] bagBytes);
        bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj);
        void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile, ref int tryTimes, ref int tryInterval, ref int responseTime);
        int resolveRecvBuffForNetAndCom(CusByteArray recvBuffer, object para, ref object retObj);
        bool Validate(byte[] frame, ModbusHostCmd hostCmd);
    }
}
