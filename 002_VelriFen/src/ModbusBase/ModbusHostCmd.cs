using System;
using System.Collections.Generic;
using System.Security.Cryptography;


using VelriFen.Globals;
using VelriFen.Communication;

namespace VelriFen.ModbusBase
{
    public class ModbusHostCmd : IProtocalBag22BARR
    {
        public bool bSuccess;
	//从机地址
        public byte slaveAddr;
        /// <summary>
        /// One byte: Modbus function codes run 1 to 127. A slave's exception reply returns the code
        /// plus 0x80, e.g. 0x03 comes back as 0x83.
        /// </summary>
        public byte fucCode;
        /// <summary>
        /// Modbus sends register addresses as 16 bits, high byte first.
        /// </summary>
        public UInt16 memAddr;
        public UInt16 rwCountOrCnt;
        public UInt16 crcCode;

        public List<byte> funcCodes;
        public bool bHaveResponse;//主机指令发送后是否需要响应
        public bool bDefaultSlaveAddr;

        public UInt16[] memCnt;
        public List<ModbusHostCmd> lsSubCmd;

        public object para;
        public object para1;
        public object para2;
        public object para3;

        public ModbusHostCmd()
        {           
        }

        protected virtual int ProtocalFrameLen()
        {
            return 0;
        }

        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
        }

        //=Bag2Bytes
        public virtual byte[] Bag2Bytes()
        {
            return null;
        }

        protected virtual void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
        }

        protected virtual void ParseModbusHostCmdFrame(byte[] frameCnt)
        {
        }

        public virtual object Bytes2Bag(byte[] protocalBytes)
        {
            return null;
        }
    }
}//endOfModbusBase
