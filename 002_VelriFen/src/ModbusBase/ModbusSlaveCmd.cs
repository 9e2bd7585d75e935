/*
 * Builds and parses slave-side Modbus RTU frames made of slave address, function code, body and
 * CRC. The function code picks the body layout: read codes carry a byte count and data, the other
 * listed codes a 16-bit address and a 16-bit value or count, and codes with the high bit set a
 * single exception byte. Bag2Bytes writes a frame from the public fields. Bytes2Bag fills those
 * same fields from bytes and keeps the result only when the CRC and the length agree.
 */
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
    public class ModbusSlaveCmd : IProtocalBagBytesConvertible
	{
        public List<byte> byteFormatFucCode = new List<byte>() { 0x01, 0x02, 0x03, 0x04 };
        public List< byte> byteLenOfTwoByte = new List<byte>() { 0x10 };
        public List<byte> otherFunCodes = new List<byte>() { 0x0f, 0x06, 0x20, 0x05 };
		public byte slaveAddr, fucCode; //CR 06 10 
		public int wordCount; public ushort[] addrCnt; public byte[] byteCnt;  //( CR、 06 无此项)
		public UInt16 crcCode;
        public object para;
        public object para1;
        public object para2;
        public object para3;
        public int iPara;
        public int iPara1;

        // 返回长度 不包括从机地址和crc (含功能码)
        protected virtual int ProtocalFrameLen()
        {
            if (byteFormatFucCode.Contains(fucCode))
            {
                return 1 + 1 + this.byteCnt.Length;// 一个字节的字节数 数据
            }
            else if (byteLenOfTwoByte.Contains(fucCode))
            {
                return 1 + 2 + 2;// 000两个字节 元素个数２个字节 (应答回送地址和个数)
            } 
            else if (otherFunCodes.Contains(fucCode))
            {
                return 1 + 2 + 2;// 000两个字节 元素个数２个字节 
            }
            else if ((fucCode & 0x80) != 0)
                return 1 + 1;// 异常码
            else
                throw new Exception(String.Format("{0} modbus 帧无协议功能码",fucCode));
        }

        // 读应答: 字节数+数据(byteCnt为空时由寄存器值addrCnt高字节在前生成); 写应答: 地址iPara 数值或个数iPara1; 异常应答: 异常码iPara
        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt ,ref int iCount)
        {
            if ((fucCode & 0x80) != 0)
                cnt[iCount++] = (byte)iPara;
            else if (byteFormatFucCode.Contains(fucCode))
            {
                // Data bytes come from addrCnt only while byteCnt is null. Once built they are
                // reused, so a later change to addrCnt is not sent. Example: {0x1234} becomes
                // 0x12, 0x34.
                if (byteCnt == null)
                {
                    byteCnt = new byte[addrCnt.Length * 2];
                    for (int i = 0; i < addrCnt.Length; i++)
                    {
                        byteCnt[2 * i] = (byte)(addrCnt[i] >> 8);
                        byteCnt[2 * i + 1] = (byte)addrCnt[i];
                    }
                }
                cnt[iCount++] = (byte)byteCnt.Length;
                Array.Copy(byteCnt, 0, cnt, iCount, byteCnt.Length);
                iCount += byteCnt.Length;
            }
            else
            {
                // Addresses and values go high byte first.
                cnt[iCount++] = (byte)(iPara >> 8);
                cnt[iCount++] = (byte)iPara;
                cnt[iCount++] = (byte)(iPara1 >> 8);
                cnt[iCount++] = (byte)iPara1;
            }
        }
        public virtual byte[] Bag2Bytes()
        {
            byte[] cnt = new byte[256];
            int iCount = 0;
			cnt[iCount++] = this.slaveAddr;
            cnt[iCount++] = this.fucCode;
            FillCntOtherThanHeadAndCRC(ref  cnt ,ref iCount);
            // CRC低字节在前
            crcCode = CCommon.GenCRCCode(cnt, iCount);
            cnt[iCount++] = (byte)crcCode;
            cnt[iCount++] = (byte)(crcCode >> 8);
            // The 256-byte work buffer is cut down to the bytes actually written.
            return cnt.BytesSubArr(0, iCount);
        }

        protected virtual void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            if ((fucCode & 0x80) != 0)
                iPara = frameCnt[iCount++];
            else if (byteFormatFucCode.Contains(fucCode))
            {
                int byteNum = frameCnt[iCount++];
                byteCnt = frameCnt.BytesSubArr(iCount, byteNum);
                iCount += byteNum;
                // An odd byte count leaves the last byte out of addrCnt, so 5 bytes give 2 words.
                wordCount = byteNum / 2;
                addrCnt = new ushort[wordCount];
                for (int i = 0; i < wordCount; i++)
                    addrCnt[i] = (ushort)(byteCnt[2 * i] << 8 | byteCnt[2 * i + 1]);
            }
            else
            {
                iPara = frameCnt[iCount] << 8 | frameCnt[iCount + 1];
                iPara1 = frameCnt[iCount + 2] << 8 | frameCnt[iCount + 3];
                iCount += 4;
            }
        }

        protected virtual void ParseModbusHostCmdFrame(byte[] frameCnt)
		{
            int iCount = 0;
            slaveAddr = frameCnt[iCount++];
            fucCode = frameCnt[iCount++];
            ParseBsArr(ref frameCnt, ref iCount);
            // BitConverter reads the two CRC bytes in machine order, which matches the
            // low-byte-first layout on little-endian hardware.
            crcCode = BitConverter.ToUInt16(frameCnt, iCount);
		}
        /// <summary>
        /// 解析到本对象; CRC错误或帧长与内容不符时返回null
        /// </summary>
        public virtual object Bytes2Bag(byte[] protocalBytes)
        {
            // Frames under four bytes cannot hold address, code and CRC, so they are refused
            // before parsing.
            if (protocalBytes == null || protocalBytes.Length < 4 || !CCommon.CRCValidate(protocalBytes))
                return null;
            try
            {
                // Parsing comes before the length check, so the fields are overwritten even when
                // null is returned. An unknown function code or a short array throws here and also
                // gives null.
                ParseModbusHostCmdFrame(protocalBytes);
                return 1 + ProtocalFrameLen() + 2 == protocalBytes.Length ? this : null;
            }
            catch (Exception)
            {
                return null;
            }
		}
	}
}
