using System;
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
            // The base returns null and fixed values; each subclass supplies the real protocol
            // behaviour.
            return null;
        }

        public virtual ModbusSlaveCmd ConstructSlaveCmd()
        {
            return null;
        }

        /// <summary>
        /// 从主机的命令包中获得从机应答包的总长度
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <returns>从机的应答包长度</returns>
        public virtual int GetBackBagLen(ModbusHostCmd hostCmd, CusByteArray recvBuffer)
        {
            // A length of 0 here means the base does not know the frame size.
            return 0;
        }

        /// <summary>
        /// 根据主机命令包验证从机的应答包
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <param name="bagBytes">从机的应答包</param>
        /// <returns>真:从机的应答包有效//假:从机的应答包无效</returns>
        public bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, byte[] bagBytes)
        {
            // Not virtual, so a subclass cannot override this through the base; it always returns
            // true.
            return true;
        }

        /// <summary>
        /// 将从机的应答包转换为相应的命令结构
        /// </summary>
        /// <param name="hostCmd">主机的命令包</param>
        /// <param name="slaveBytes">从机的应答包</param>
        /// <returns>命令结构体</returns>
        public virtual bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes,ref object retObj)
        {
            return true;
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
        public virtual void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex,SimpleCfgFile AppCfgFile,ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
        }

        /// <summary>
        /// 解析网络与串口形式的接收包
        /// </summary>
        /// <param name="recvBuffer">接收的缓存</param>
        /// <returns></returns>
        public virtual int resolveRecvBuffForNetAndCom(CusByteArray recvBuffer,object para,ref object retObj)
        {
            // The base consumes nothing and returns 0.
            return 0;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="hostCmd"></param>
        /// <returns></returns>
        public virtual bool Validate(Byte[] frame, ModbusHostCmd hostCmd)
        {
            return true;
        }
    }
}
