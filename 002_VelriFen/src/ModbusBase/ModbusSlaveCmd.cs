using System;
using System.Collections.Generic;

using VelriFen.Globals;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Communication;
using VelriFen.NetWork;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.Comm;

namespace VelriFen.ModbusBase
{
    /// <summary>
    /// Base Modbus frame: subclasses fill the bytes between the slave address and function code and
    /// the CRC.
    /// </summary>
    public class ModbusSlaveCmd : IProtocalBag22BARR
	{
        public List<byte> byteFormatFucCode;
        public List< byte> byteLenOfTwoByte = new List<byte>() { 0x10 };
        public List<byte> otherFunCodes = new List<byte>() { 0x0f, 0x06, 0x20 };
		public byte slaveAddr, fucCode; //CR 06 10 
		public int wordCount; public ushort[] addrCnt; public byte[] byteCnt;  //( CR、 06 无此项)
		public UInt16 crcCode;
        public object para;
        public object para1;
        public object para2;
        public object para3;
        public int iPara;
        public int iPara1;

        // 返回长度 不包括头和crc
        protected virtual int ProtocalFrameLen()
        {
            // byteFormatFucCode has no default, so it must be set before this runs.
            if (byteFormatFucCode.Contains(fucCode))
            {
                // byteCnt[0] is the high byte, so the pair is swapped into BitConverter's
                // little-endian order. Example: 0x00 0x05 gives 5.
                int wCnt = BitConverter.ToUInt16(new byte[] { this.byteCnt[1], this.byteCnt[0] }, 0);

                return 1 + 2 + 2 + this.byteCnt[6] + wCnt * 2;
            }
            else if (byteLenOfTwoByte.Contains(fucCode))
            {
                int wCnt = BitConverter.ToUInt16(new byte[] { this.byteCnt[1], this.byteCnt[0] }, 0);

                // Example: 5 elements give 1 + 2 + 2 + 1 + 10 = 16.
                return 1 + 2 + 2 + 1 + wCnt * 2;// 000两个字节 元素个数２个字节 一个字节的字节数 每个元素两个字节
            } 
            else if (otherFunCodes.Contains(fucCode))
            {
                return 1 + 2 + 2;// 000两个字节 元素个数２个字节 
            }
            else
                throw new Exception(String.Format("{0} modbus 帧无协议功能码",fucCode));
        }

        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt ,ref int iCount)
        {
        }
        public virtual byte[] Bag2Bytes()
        {
            // Frames are assembled in a 256-byte scratch array and trimmed to iCount, so
            // subclasses must write no more than 254 bytes after the two header bytes.
            byte[] cnt = new byte[256];
            int iCount = 0;
			cnt[iCount++] = this.slaveAddr;
            cnt[iCount++] = this.fucCode;
            FillCntOtherThanHeadAndCRC(ref  cnt ,ref iCount);
            return cnt.BytesSubArr(0, iCount);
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
}
