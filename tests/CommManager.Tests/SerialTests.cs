using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using VelriFen.DataCHMapping;
using VelriFen.Globals;
using VelriFen.Globals.DataItems;
using Xunit;

namespace CommManager.Tests
{
    public class SerialTests
    {
        /// <summary>Reads from a device end until count bytes have come or 4 s have passed.</summary>
        static byte[] ReadFrom(SerialPort port, int count)
        {
            List<byte> got = new List<byte>();
            DateTime end = DateTime.Now.AddSeconds(4);
            while (got.Count < count && DateTime.Now < end)
            {
                if (port.BytesToRead > 0)
                {
                    byte[] b = new byte[port.BytesToRead];
                    got.AddRange(new ArraySegment<byte>(b, 0, port.Read(b, 0, b.Length)));
                }
                Thread.Sleep(10);
            }
            return got.ToArray();
        }

        [Fact]
        public void RawPortSendsReceivesIntoTheCallbackAndReopensCleanly()
        {
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
                port.Close();   // before any Open: nothing to close
                int opened = 0, closed = 0;
                DataRcvedInfo rcved = null;
                ManualResetEvent arrived = new ManualResetEvent(false);
                port.comOpened = i => opened++;
                port.comClosed = i => closed++;
                port.dataRcved = i => { rcved = i; arrived.Set(); };
                CComParas para = new CComParas { strPort = line.A };
                Assert.True(port.Open(para));
                Assert.True(port.Open(para));   // reopening closes the first port
                Assert.Equal(new[] { 2, 1 }, new[] { opened, closed });

                port.SendData(new byte[] { 9, 1, 2, 3, 9 }, 1, 3);
                Assert.Equal(new byte[] { 1, 2, 3 }, ReadFrom(device, 3));
                device.Write(new byte[] { 0x80, 0xFF, 0 }, 0, 3);
                Assert.True(arrived.WaitOne(4000));
                Assert.Equal(new byte[] { 0x80, 0xFF, 0 }, rcved.rgus);
                Assert.Equal(line.A, rcved.strPort);

                port.Close();
                Assert.False(port.IsOpen);
                Assert.Equal(2, closed);
            }
        }

        [Fact]
        public void MappingBridgesBytesBetweenTwoPortsBothWays()
        {
            using (SocatPair lineA = new SocatPair())
            using (SocatPair lineB = new SocatPair())
            using (SerialPort deviceA = lineA.OpenB())
            using (SerialPort deviceB = lineB.OpenB())
            {
                MappingEntry entry = new MappingEntry
                {
                    MAType = ETransitionInterfaceType.COM, MAID = "meter", MAPara = lineA.A + ",9600",
                    MBType = ETransitionInterfaceType.COM, MBID = "pc", MBPara = lineB.A + ",9600,8,One,None"
                };
                MappingManager manager = new MappingManager();
                Assert.True(manager.Open(entry));
                Assert.True(manager.IsOpened(entry.KeyID));

                deviceA.Write(new byte[] { 1, 2, 3 }, 0, 3);
                Assert.Equal(new byte[] { 1, 2, 3 }, ReadFrom(deviceB, 3));
                deviceB.Write(new byte[] { 0xFE, 0x00 }, 0, 2);
                Assert.Equal(new byte[] { 0xFE, 0x00 }, ReadFrom(deviceA, 2));

                manager.Close(entry.KeyID);
                Assert.False(manager.IsOpened(entry.KeyID));
            }
        }

        [Fact]
        public void OpeningAMissingPortFails()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "vCOM9");
            CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
            int opened = 0;
            port.comOpened = i => opened++;
            Assert.ThrowsAny<IOException>(() => port.Open(new CComParas { strPort = missing }));
            Assert.Equal(0, opened);
            Assert.False(port.IsOpen);

            MappingEntry entry = new MappingEntry { MAID = "a", MAPara = missing, MBID = "b", MBPara = missing };
            Assert.False(new MappingManager().Open(entry));
        }
    }
}
