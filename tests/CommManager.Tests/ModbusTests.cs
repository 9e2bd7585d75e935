using System;
using VelriFen.ModbusBase;
using Xunit;

namespace CommManager.Tests
{
    public class ModbusTests
    {
        static byte[] Hex(string s)
        {
            string[] parts = s.Split(' ');
            byte[] b = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                b[i] = Convert.ToByte(parts[i], 16);
            return b;
        }

        static ModbusHostCmd Host(byte fc, ushort addr, ushort count, params ushort[] values)
        {
            return new ModbusHostCmd { slaveAddr = 0x11, fucCode = fc, memAddr = addr, rwCountOrCnt = count, memCnt = values };
        }

        [Fact]
        public void RequestsAndRepliesAreBuiltAndParsedAsModbusSpecifies()
        {
            // the examples of the Modbus specification, CRC low byte first
            Assert.Equal(Hex("11 01 00 13 00 25 0E 84"), Host(0x01, 0x13, 0x25).Bag2Bytes());
            Assert.Equal(Hex("11 05 00 AC FF 00 4E 8B"), Host(0x05, 0xAC, 0xFF00).Bag2Bytes());
            Assert.Equal(Hex("11 06 00 01 00 03 9A 9B"), Host(0x06, 1, 3).Bag2Bytes());
            Assert.Equal(Hex("11 0F 00 13 00 0A 02 CD 01 BF 0B"), Host(0x0F, 0x13, 10, 1, 0, 1, 1, 0, 0, 1, 1, 1, 0).Bag2Bytes());
            Assert.Equal(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F0"), Host(0x10, 1, 2, 0x000A, 0x0102).Bag2Bytes());

            var readReply = new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x03, addrCnt = new ushort[] { 0xAE41, 0x5652, 0x4340 } };
            Assert.Equal(Hex("11 03 06 AE 41 56 52 43 40 49 AD"), readReply.Bag2Bytes());
            Assert.Equal(Hex("11 10 00 01 00 02 12 98"), new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x10, iPara = 1, iPara1 = 2 }.Bag2Bytes());
            Assert.Equal(Hex("11 83 02 C1 34"), new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x83, iPara = 2 }.Bag2Bytes());

            var req = (ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F0"));
            Assert.True(req.bSuccess);
            Assert.Equal(new ushort[] { 0x000A, 0x0102 }, req.memCnt);
            Assert.False(((ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F1"))).bSuccess);

            var reply = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 03 06 AE 41 56 52 43 40 49 AD"));
            Assert.Equal(new ushort[] { 0xAE41, 0x5652, 0x4340 }, reply.addrCnt);
            var coils = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 0F 00 13 00 0A 26 99"));
            Assert.Equal(new[] { 0x13, 0x0A }, new[] { coils.iPara, coils.iPara1 });
            var exception = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 83 02 C1 34"));
            Assert.Equal(new[] { 0x83, 2 }, new[] { (int)exception.fucCode, exception.iPara });
        }
    }
}
