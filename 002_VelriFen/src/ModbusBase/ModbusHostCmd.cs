/*
 * Encodes and decodes a Modbus RTU host request frame. Bag2Bytes writes the slave address,
 * function code, start address and count, then for 0x0F or 0x10 a byte count and the coil or
 * register data, then a CRC. Bytes2Bag checks the CRC, parses the same layout back into the
 * fields, and sets bSuccess. ProtocalFrameLen gives the body length for both directions, so
 * encoding and the length check agree. Subclasses can override each virtual step.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


using VelriFen.Globals;
using VelriFen.Communication;

namespace VelriFen.ModbusBase
{
    public class ModbusHostCmd : IProtocalBagBytesConvertible
    {
        public bool bSuccess;
	//从机地址
        public byte slaveAddr;
        public byte fucCode;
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

        // 返回长度 不包括头和crc: 地址两个字节 数量或数值两个字节, 0x0F/0x10另有一个字节的字节数和数据
        protected virtual int ProtocalFrameLen()
        {
            // Coils are packed eight per byte, for example 10 coils give 2 + 2 + 1 + 17 / 8 = 7.
            if (fucCode == 0x0F)
                return 2 + 2 + 1 + (rwCountOrCnt + 7) / 8;
            // For example, 3 registers give 2 + 2 + 1 + 6 = 11.
            if (fucCode == 0x10)
                return 2 + 2 + 1 + rwCountOrCnt * 2;
            // Other function codes carry only the address and the count or value.
            return 2 + 2;
        }

        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            cnt[iCount++] = (byte)(memAddr >> 8);
            cnt[iCount++] = (byte)memAddr;
            cnt[iCount++] = (byte)(rwCountOrCnt >> 8);
            cnt[iCount++] = (byte)rwCountOrCnt;
            if (fucCode == 0x0F)
            {
                // 线圈按位打包, 第一个线圈在最低位; memCnt[i]非0为ON
                int byteNum = (rwCountOrCnt + 7) / 8;
                // memCnt must hold at least rwCountOrCnt entries.
                cnt[iCount++] = (byte)byteNum;
                for (int i = 0; i < rwCountOrCnt; i++)
                    if (memCnt[i] != 0)
                        cnt[iCount + i / 8] |= (byte)(1 << (i % 8));
                // The loop wrote at offsets without moving iCount, so the cursor is advanced past
                // all data bytes here.
                iCount += byteNum;
            }
            else if (fucCode == 0x10)
            {
                cnt[iCount++] = (byte)(rwCountOrCnt * 2);
                for (int i = 0; i < rwCountOrCnt; i++)
                {
                    // Each register is written high byte first.
                    cnt[iCount++] = (byte)(memCnt[i] >> 8);
                    cnt[iCount++] = (byte)memCnt[i];
                }
            }
        }

        //=Bag2Bytes
        public virtual byte[] Bag2Bytes()
        {
            // The frame is the 2-byte head plus the body plus the 2-byte CRC, for example 15 bytes
            // for 0x10 with 3 registers.
            byte[] cnt = new byte[2 + ProtocalFrameLen() + 2];
            int iCount = 0;
            cnt[iCount++] = this.slaveAddr;
            cnt[iCount++] = this.fucCode;
            FillCntOtherThanHeadAndCRC(ref cnt, ref iCount);
            // CRC低字节在前
            crcCode = CCommon.GenCRCCode(cnt, iCount);
            cnt[iCount++] = (byte)crcCode;
            cnt[iCount++] = (byte)(crcCode >> 8);
            return cnt;
        }

        protected virtual void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            // The address and count are read high byte first, matching FillCntOtherThanHeadAndCRC.
            memAddr = (UInt16)(frameCnt[iCount] << 8 | frameCnt[iCount + 1]);
            rwCountOrCnt = (UInt16)(frameCnt[iCount + 2] << 8 | frameCnt[iCount + 3]);
            iCount += 4;
            if (fucCode == 0x0F || fucCode == 0x10)
            {
                // The frame's byte count is used only to advance the cursor. The number of values
                // comes from rwCountOrCnt.
                int byteNum = frameCnt[iCount++];
                memCnt = new UInt16[rwCountOrCnt];
                for (int i = 0; i < rwCountOrCnt; i++)
                    memCnt[i] = fucCode == 0x0F ? (UInt16)(frameCnt[iCount + i / 8] >> (i % 8) & 1)
                        : (UInt16)(frameCnt[iCount + 2 * i] << 8 | frameCnt[iCount + 2 * i + 1]);
                iCount += byteNum;
            }
        }

        protected virtual void ParseModbusHostCmdFrame(byte[] frameCnt)
        {
            int iCount = 0;
            slaveAddr = frameCnt[iCount++];
            fucCode = frameCnt[iCount++];
            ParseBsArr(ref frameCnt, ref iCount);
            // BitConverter uses machine byte order. On a little-endian machine it reads the low
            // byte first, as Bag2Bytes writes it.
            crcCode = BitConverter.ToUInt16(frameCnt, iCount);
        }

        /// <summary>
        /// 解析到本对象, bSuccess表示CRC正确且帧长与内容相符
        /// </summary>
        public virtual object Bytes2Bag(byte[] protocalBytes)
        {
            bSuccess = false;
            // Null input, fewer than 4 bytes, or a bad CRC returns at once with every field
            // unchanged.
            if (protocalBytes == null || protocalBytes.Length < 4 || !CCommon.CRCValidate(protocalBytes))
                return this;
            try
            {
                // A frame too short for its count throws while indexing. The exception is
                // swallowed, leaving bSuccess false and some fields already overwritten.
                ParseModbusHostCmdFrame(protocalBytes);
                // For example, a 0x10 frame with 3 registers must be exactly 15 bytes long.
                bSuccess = 2 + ProtocalFrameLen() + 2 == protocalBytes.Length;
            }
            catch (Exception)
            {
            }
            // This object is returned in every case, so callers must check bSuccess.
            return this;
        }
    }
}//endOfModbusBase
