/*
 * Exercises the raw serial port wrapper, the port-to-port mapping bridge, the IPC byte mailbox and
 * the registry-based port lists against linked port pairs and real registry values. Each serial
 * test opens one end of a pair through the code under test and drives the other end with a plain
 * SerialPort, polling with ReadFrom to see what crossed. Callbacks set wait handles, so the test
 * thread blocks with a timeout instead of sleeping a fixed time. The IPC and registry tests use
 * unique names and remove what they register in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using Microsoft.Win32;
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
                // Only reads what is already buffered, so Read never blocks past the deadline.
                if (port.BytesToRead > 0)
                {
                    byte[] b = new byte[port.BytesToRead];
                    // Read can return fewer bytes than asked for, so the segment keeps just the
                    // count actually read.
                    got.AddRange(new ArraySegment<byte>(b, 0, port.Read(b, 0, b.Length)));
                }
                Thread.Sleep(10);
            }
            // On timeout the shorter array is returned, and the caller's equality check then
            // fails.
            return got.ToArray();
        }

        [Fact]
        public void RawPortSendsReceivesIntoTheCallbackAndReopensCleanly()
        {
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
                // Close before any Open must not throw and raises no comClosed, as the later count
                // of one shows.
                port.Close();   // before any Open: nothing to close
                int opened = 0, closed = 0;
                DataRcvedInfo rcved = null;
                ManualResetEvent arrived = new ManualResetEvent(false);
                port.comOpened = i => opened++;
                port.comClosed = i => closed++;
                port.dataRcved = i => { rcved = i; arrived.Set(); };
                CComParas para = new CComParas { strPort = line.A };
                Assert.True(port.Open(para));
                // The second Open closes the first port, so opened reaches 2 and closed reaches 1.
                Assert.True(port.Open(para));   // reopening closes the first port
                Assert.Equal(new[] { 2, 1 }, new[] { opened, closed });

                // Offset 1 and count 3 skip the 9 markers at both ends, so only 1, 2, 3 go out.
                port.SendData(new byte[] { 9, 1, 2, 3, 9 }, 1, 3);
                Assert.Equal(new byte[] { 1, 2, 3 }, ReadFrom(device, 3));
                // Bytes 0x80, 0xFF and 0 check that high bytes and zero bytes arrive unchanged.
                device.Write(new byte[] { 0x80, 0xFF, 0 }, 0, 3);
                Assert.True(arrived.WaitOne(4000));
                Assert.Equal(new byte[] { 0x80, 0xFF, 0 }, rcved.rgus);
                // The receive info names the port the bytes came in on.
                Assert.Equal(line.A, rcved.strPort);

                port.Close();
                Assert.False(port.IsOpen);
                // The explicit Close raises the second comClosed.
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
                // Side A gives only the port and baud, while side B gives the full port, baud,
                // data bits, stop bits and parity form. Both must open.
                MappingEntry entry = new MappingEntry
                {
                    MAType = ETransitionInterfaceType.COM, MAID = "meter", MAPara = lineA.A + ",9600",
                    MBType = ETransitionInterfaceType.COM, MBID = "pc", MBPara = lineB.A + ",9600,8,One,None"
                };
                MappingManager manager = new MappingManager();
                Assert.True(manager.Open(entry));
                Assert.True(manager.IsOpened(entry.KeyID));

                // Bytes written at device A must appear at device B, and the reverse, through the
                // two ports the manager holds open.
                deviceA.Write(new byte[] { 1, 2, 3 }, 0, 3);
                Assert.Equal(new byte[] { 1, 2, 3 }, ReadFrom(deviceB, 3));
                deviceB.Write(new byte[] { 0xFE, 0x00 }, 0, 2);
                Assert.Equal(new byte[] { 0xFE, 0x00 }, ReadFrom(deviceA, 2));

                manager.Close(entry.KeyID);
                Assert.False(manager.IsOpened(entry.KeyID));
            }
        }

        [Fact]
        public void PortNamedByItsPtyPathOpensAtOnce()
        {
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                // readlink -f resolves line.A to the device path it links to.
                Process readlink = Process.Start(new ProcessStartInfo("readlink", "-f " + line.A) { UseShellExecute = false, RedirectStandardOutput = true });
                string pty = readlink.StandardOutput.ReadLine();   // /dev/pts/N: no "COM", not in Mono's port list
                CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
                Stopwatch sw = Stopwatch.StartNew();
                Assert.True(port.Open(new CComParas { strPort = pty }));
                // Opening must finish within a second, so a name outside the port list has to go
                // straight to the device.
                Assert.InRange(sw.ElapsedMilliseconds, 0, 1000);
                port.SendData(new byte[] { 4, 5 }, 0, 2);
                Assert.Equal(new byte[] { 4, 5 }, ReadFrom(device, 2));
                port.Close();
            }
        }

        [Fact]
        public void BytesArrivingWhileTheCallbackRunsComeInTheNextCall()
        {
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
                List<byte> got = new List<byte>();
                ManualResetEvent second = new ManualResetEvent(false);
                // The first callback writes byte 2 and stalls for 300 ms. The byte that arrives
                // during the stall must come in a second call, not be dropped.
                port.dataRcved = i => { got.AddRange(i.rgus); if (got.Count == 1) { device.Write(new byte[] { 2 }, 0, 1); Thread.Sleep(300); } else second.Set(); };
                Assert.True(port.Open(new CComParas { strPort = line.A }));
                device.Write(new byte[] { 1 }, 0, 1);
                Assert.True(second.WaitOne(4000));
                Assert.Equal(new byte[] { 1, 2 }, got.ToArray());
                port.Close();
            }
        }

        [Fact]
        public void OpeningAMissingPortFails()
        {
            // A fresh GUID directory that is never created ensures the path does not exist.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "vCOM9");
            CSerialPortForNoProtocal port = new CSerialPortForNoProtocal();
            int opened = 0;
            port.comOpened = i => opened++;
            // Open throws an IOException or a subclass of it instead of returning false, and
            // comOpened is not raised.
            Assert.ThrowsAny<IOException>(() => port.Open(new CComParas { strPort = missing }));
            Assert.Equal(0, opened);
            Assert.False(port.IsOpen);

            // The mapping manager reports the same failure as false rather than as an exception.
            // The interface types are left at their defaults.
            MappingEntry entry = new MappingEntry { MAID = "a", MAPara = missing, MBID = "b", MBPara = missing };
            Assert.False(new MappingManager().Open(entry));
        }

        [Fact]
        public void MessagesGoBetweenTwoIpcChannels()
        {
            // The GUID in the name keeps concurrent runs from colliding on the channel name.
            string portName = "vfipc" + Guid.NewGuid().ToString("N");
            IpcServerChannel server = new IpcServerChannel("server" + portName, portName);
            IpcClientChannel client = new IpcClientChannel("client" + portName, new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(server, false);
            ChannelServices.RegisterChannel(client, false);
            try
            {
                // Singleton mode makes both proxies reach one shared IPCSender, so what side B
                // sends towards A, side A can read.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(IPCSender), "box", WellKnownObjectMode.Singleton);
                string url = "ipc://" + portName + "/box";
                IPCSender sideA = (IPCSender)CCommon.GetIpcChannelClientObj(typeof(IPCSender), url);
                IPCSender sideB = (IPCSender)CCommon.GetIpcChannelClientObj(typeof(IPCSender), url);
                Assert.True(RemotingServices.IsTransparentProxy(sideA));

                sideB.SendBytes2A(new byte[] { 1, 2 });
                sideB.SendBytes2A(new byte[] { 3 });
                sideA.SendBytes2B(new byte[] { 0xFF });
                // Each get returns one message in send order, so {1, 2} comes out before {3}.
                Assert.Equal(new byte[] { 1, 2 }, sideA.GetBytesFromA());
                Assert.Equal(new byte[] { 0xFF }, sideB.GetBytesFromB());
                sideB.ClearFromA();
                // Clearing drops the queued {3}, so the next get gives null.
                Assert.Null(sideA.GetBytesFromA());
            }
            finally
            {
                // Unregistering in finally frees the channel names even when an assertion fails.
                ChannelServices.UnregisterChannel(client);
                ChannelServices.UnregisterChannel(server);
            }
        }

        [Fact]
        public void GetFromAnEmptyQueueGivesNullAndClearLeavesTheOtherDirection()
        {
            // Used directly without remoting, the same queue rules hold.
            IPCSender box = new IPCSender();
            Assert.Null(box.GetBytesFromB());
            box.SendBytes2A(new byte[] { 7 });
            box.SendBytes2B(new byte[] { 8 });
            // Clearing the B direction leaves the A queue intact, so {7} is still there.
            box.ClearFromB();
            Assert.Null(box.GetBytesFromB());
            Assert.Equal(new byte[] { 7 }, box.GetBytesFromA());
        }

        [Fact]
        public void PortAndPairListsAreReadFromTheRegistry()
        {
            // Names ending in _0 and _1 with the same number form a virtual pair (78 with 79, 80
            // with 81). The plain Serial device counts as real.
            string[,] entries = { { @"\Device\Serial77", "COM77" }, { @"\Device\VSerial78_0", "COM78" },
                { @"\Device\VSerial78_1", "COM79" }, { @"\Device\VSerial80_0", "COM80" }, { @"\Device\VSerial80_1", "COM81" } };
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM"))
            {
                try
                {
                    for (int i = 0; i < entries.GetLength(0); i++)
                        key.SetValue(entries[i, 0], entries[i, 1]);
                    Assert.Contains("COM77", VirtualSerialPortOP.GetRealCOMs());
                    Assert.DoesNotContain("COM78", VirtualSerialPortOP.GetRealCOMs());
                    // Superset only requires these ports to be among the results, because the
                    // machine may list others as well.
                    Assert.Superset(new HashSet<string> { "COM77", "COM78", "COM81" }, new HashSet<string>(VirtualSerialPortOP.GetRealCOMsWithVCom()));
                    Assert.Superset(new HashSet<string> { "COM78", "COM79", "COM80", "COM81" }, new HashSet<string>(VirtualSerialPortOP.GetVirtualComs()));
                    Dictionary<string, string> pairs = VirtualSerialPortOP.GetAllVitualComPair();
                    Assert.Equal("COM79", pairs["COM78"]);
                    Assert.Equal("COM81", pairs["COM80"]);
                    // The pair lists split the two sides: the _0 port appears in
                    // GetVirtualComsPair and the _1 port in GetVirtualComsTPair.
                    Assert.Contains("COM80", VirtualSerialPortOP.GetVirtualComsPair());
                    Assert.Contains("COM81", VirtualSerialPortOP.GetVirtualComsTPair());
                    Assert.DoesNotContain("COM78", VirtualSerialPortOP.GetRealComsOtherThanVirtual());
                    // the pair driver (vspdctl.dll) is Windows-only: no pair is created here
                    Assert.False(VirtualSerialPortOP.CreatePairSuccessed("COM90", "COM91", 1));
                }
                finally
                {
                    // Removes the test values even on failure. Passing false means a value that is
                    // already gone is ignored.
                    for (int i = 0; i < entries.GetLength(0); i++)
                        key.DeleteValue(entries[i, 0], false);
                }
            }
        }
    }
}
