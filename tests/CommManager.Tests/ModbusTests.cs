/*
 * Tests the Modbus RTU layer at three levels: frames built and parsed against the specification's
 * examples, reply search in a receive buffer, and serial channels talking over a virtual cable.
 * SocatPair runs socat to link two pseudo-terminals in a temporary folder. It can also start a
 * controller simulator on end B, or hand end B to the test so that the test writes raw reply bytes
 * itself. Channels are always opened on end A, and replies are resolved with the same MPTIBase
 * instance that builds the requests. The serial tests need socat, mono and ControllerSim.exe next
 * to the test binaries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.NetWork;
using VelriFen.QForA;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// A socat pty pair (a serial cable) in a temporary folder; Dispose kills what it started by process id.
    /// </summary>
    internal sealed class SocatPair : IDisposable
    {
        public readonly string A, B;
        /// <summary>
        /// A Guid in the folder name gives every pair its own device links, so pairs never share a
        /// path.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "vcom" + Guid.NewGuid().ToString("N"));
        readonly Process socat;
        Process sim;

        public SocatPair()
        {
            Directory.CreateDirectory(dir);
            A = Path.Combine(dir, "vCOM0");
            B = Path.Combine(dir, "vCOM1");
            // Raw mode with echo off passes bytes through unchanged in both directions; A and B
            // are the links socat creates.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { UseShellExecute = false });
            // Polls for both links, at most 100 times 20 ms, about two seconds.
            for (int i = 0; i < 100 && !(File.Exists(A) && File.Exists(B)); i++)
                Thread.Sleep(20);
        }

        /// <summary>The controller stand-in on end B; returns once it has opened the port.</summary>
        public SocatPair WithController()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ControllerSim.exe");
            // Standard input and output are redirected so the test can drive the simulator with
            // one line per command.
            sim = Process.Start(new ProcessStartInfo("mono", exe + " " + B) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
            // The first output line only signals that the port is open; its text is not used.
            sim.StandardOutput.ReadLine();
            return this;
        }

        /// <summary>A command line to the controller stand-in ("3=120", "3", "c0=1", "20!"); returns its answer line.</summary>
        public string Sim(string command)
        {
            // Each command must be answered with exactly one line, otherwise ReadLine blocks.
            sim.StandardInput.WriteLine(command);
            return sim.StandardOutput.ReadLine();
        }

        /// <summary>End B opened as a plain serial port, for a test that plays the device itself.</summary>
        public SerialPort OpenB()
        {
            SerialPort port = new SerialPort(B, 9600);
            port.Open();
            return port;
        }

        public void Dispose()
        {
            // sim is null unless WithController ran. Each process is killed and awaited before the
            // folder and its links are deleted.
            foreach (Process p in new[] { sim, socat })
                if (p != null && !p.HasExited)
                {
                    p.Kill();
                    p.WaitForExit();
                }
            Directory.Delete(dir, true);
        }
    }

    public class ModbusTests
    {
        static byte[] Hex(string s)
        {
            // Expects single spaces between two-digit hex bytes, as in "0E 84".
            string[] parts = s.Split(' ');
            byte[] b = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                b[i] = Convert.ToByte(parts[i], 16);
            return b;
        }

        static ModbusHostCmd Host(byte fc, ushort addr, ushort count, params ushort[] values)
        {
            // Slave 0x11 matches the specification examples; for single writes the count field
            // carries the value instead, such as 0xFF00 for coil on.
            return new ModbusHostCmd { slaveAddr = 0x11, fucCode = fc, memAddr = addr, rwCountOrCnt = count, memCnt = values };
        }

        /// <summary>
        /// xUnit creates a new test class instance for each test, so each test gets its own builder
        /// and resolver.
        /// </summary>
        readonly MPTIBase<ModbusHostCmd, ModbusSlaveCmd> mpti = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();

        IDataChannel OpenChannel(string port)
        {
            CSeialPortModbus ch = new CSeialPortModbus();
            Assert.True(ch.Open(new CComParas { strPort = port }));
            // The resolver is set after Open, and it is what turns received bytes into reply
            // objects.
            ch.resolver = mpti.resolveRecvBuffForNetAndCom;
            return ch;
        }

        [Fact]
        public void RequestsAndRepliesAreBuiltAndParsedAsModbusSpecifies()
        {
            // the examples of the Modbus specification, CRC low byte first
            Assert.Equal(Hex("11 01 00 13 00 25 0E 84"), Host(0x01, 0x13, 0x25).Bag2Bytes());
            Assert.Equal(Hex("11 05 00 AC FF 00 4E 8B"), Host(0x05, 0xAC, 0xFF00).Bag2Bytes());
            Assert.Equal(Hex("11 06 00 01 00 03 9A 9B"), Host(0x06, 1, 3).Bag2Bytes());
            // Ten coils packed low bit first: 1,0,1,1,0,0,1,1 gives 1+4+8+64+128 = 0xCD, and the
            // remaining 1,0 gives 0x01.
            Assert.Equal(Hex("11 0F 00 13 00 0A 02 CD 01 BF 0B"), Host(0x0F, 0x13, 10, 1, 0, 1, 1, 0, 0, 1, 1, 1, 0).Bag2Bytes());
            Assert.Equal(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F0"), Host(0x10, 1, 2, 0x000A, 0x0102).Bag2Bytes());

            var readReply = new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x03, addrCnt = new ushort[] { 0xAE41, 0x5652, 0x4340 } };
            Assert.Equal(Hex("11 03 06 AE 41 56 52 43 40 49 AD"), readReply.Bag2Bytes());
            // A write-multiple reply echoes the start address in iPara and the count in iPara1.
            Assert.Equal(Hex("11 10 00 01 00 02 12 98"), new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x10, iPara = 1, iPara1 = 2 }.Bag2Bytes());
            // An exception reply sets the high bit of the function code (0x03 becomes 0x83) and
            // carries the exception code in iPara.
            Assert.Equal(Hex("11 83 02 C1 34"), new ModbusSlaveCmd { slaveAddr = 0x11, fucCode = 0x83, iPara = 2 }.Bag2Bytes());

            var req = (ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F0"));
            Assert.True(req.bSuccess);
            Assert.Equal(new ushort[] { 0x000A, 0x0102 }, req.memCnt);
            // Changing only the last CRC byte makes the parse report failure through bSuccess.
            Assert.False(((ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(Hex("11 10 00 01 00 02 04 00 0A 01 02 C6 F1"))).bSuccess);

            var reply = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 03 06 AE 41 56 52 43 40 49 AD"));
            Assert.Equal(new ushort[] { 0xAE41, 0x5652, 0x4340 }, reply.addrCnt);
            var coils = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 0F 00 13 00 0A 26 99"));
            Assert.Equal(new[] { 0x13, 0x0A }, new[] { coils.iPara, coils.iPara1 });
            var exception = (ModbusSlaveCmd)new ModbusSlaveCmd().Bytes2Bag(Hex("11 83 02 C1 34"));
            Assert.Equal(new[] { 0x83, 2 }, new[] { (int)exception.fucCode, exception.iPara });
        }

        [Fact]
        public void RegistersWrittenAreReadBackFromTheControllerThroughTheSerialChannel()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                CSeialPortModbus ch = new CSeialPortModbus();
                int opened = 0, closed = 0;
                ch.AfterOpened += (p, r) => opened++;
                ch.AfterClosed += (p, r) => closed++;
                // This path sets comPara and calls the parameterless Open, while OpenChannel
                // passes the parameters to Open.
                ch.comPara = new CComParas { strPort = line.A, nBaud = 19200 };
                Assert.True(ch.Open());
                Assert.True(ch.IsOpened && ch.BNewOpened);
                ch.resolver = mpti.resolveRecvBuffForNetAndCom;

                ModbusHostCmd write = mpti.ConstructCmd(0x10, 100, 3);
                write.memCnt = new ushort[] { 0x1234, 0xABCD, 7 };
                ch.SendData(write);
                ModbusSlaveCmd echo = (ModbusSlaveCmd)ch.RecvData(1000, write);
                // The reply to a write-multiple echoes function 0x10, address 100 and count 3.
                Assert.Equal(new[] { 0x10, 100, 3 }, new[] { (int)echo.fucCode, echo.iPara, echo.iPara1 });

                ModbusHostCmd read = mpti.ConstructCmd(0x03, 99, 5);
                ch.SendData(read);
                ModbusSlaveCmd values = (ModbusSlaveCmd)ch.RecvData(1000, read);
                // Reading 99 to 103 brackets the three written registers, so the zeros on either
                // side show nothing else changed.
                Assert.Equal(new ushort[] { 0, 0x1234, 0xABCD, 7, 0 }, values.addrCnt);

                ch.Close();
                Assert.False(ch.IsOpened);
                Assert.Equal(new[] { 1, 1 }, new[] { opened, closed });
            }
        }

        [Fact]
        public void ExceptionReplyFromTheControllerIsParsed()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                IDataChannel ch = OpenChannel(line.A);
                ModbusHostCmd read = mpti.ConstructCmd(0x03, 990, 20);   // past the end of the register table
                ch.SendData(read);
                ModbusSlaveCmd reply = (ModbusSlaveCmd)ch.RecvData(1000, read);
                // Exception code 2 is the Modbus illegal data address.
                Assert.Equal(new[] { 0x83, 2 }, new[] { (int)reply.fucCode, reply.iPara });
                ch.Close();
            }
        }

        [Fact]
        public void ReplySplitOverTwoReadsIsFoundInTheBuffer()
        {
            ModbusHostCmd read = mpti.ConstructCmd(0x03, 0, 2);
            // 1 address byte + 1 function byte + 1 byte count + 2 registers × 2 bytes + 2 CRC
            // bytes = 9.
            Assert.Equal(9, mpti.GetBackBagLen(read, new CusByteArray()));
            byte[] reply = new ModbusSlaveCmd { slaveAddr = 1, fucCode = 3, addrCnt = new ushort[] { 5, 6 } }.Bag2Bytes();
            CusByteArray buf = new CusByteArray();
            object ret = null;

            buf.Add(new byte[] { 0x21, 0x40, reply[0], reply[1], reply[2], reply[3] });   // leading junk, then half a reply
            // An incomplete frame gives 0 and leaves ret null, so the caller keeps reading.
            Assert.Equal(0, mpti.resolveRecvBuffForNetAndCom(buf, read, ref ret));
            Assert.Null(ret);
            buf.Add(new byte[] { reply[4], reply[5], reply[6], reply[7], reply[8], 0x01 });
            // Once the frame is complete it returns 9, the frame length. The junk and the frame
            // leave the buffer, and only the trailing 0x01 stays.
            Assert.Equal(9, mpti.resolveRecvBuffForNetAndCom(buf, read, ref ret));
            Assert.Equal(new ushort[] { 5, 6 }, ((ModbusSlaveCmd)ret).addrCnt);
            Assert.Equal(1, buf.Length);
        }

        [Fact]
        public void RetrySettingsAreReadPerChannelAndCommand()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Settings sit in the section for channel 2; the suffix in ResponseTime_10 matches
                // function code 0x10.
                File.WriteAllLines(file, new[] { "[DataCh2]", "TryTimes=4", "ResponseTime=300", "ResponseTime_10=1500" });
                int tryTimes = 1, tryInterval = 50, responseTime = 100;
                mpti.GetHostCmdTryConditions(mpti.ConstructCmd(0x10, 0, 1), file, 2, null, ref tryTimes, ref tryInterval, ref responseTime);
                // TryInterval is not in the file, so the value passed in by ref, 50, is kept.
                Assert.Equal(new[] { 4, 50, 1500 }, new[] { tryTimes, tryInterval, responseTime });
                mpti.GetHostCmdTryConditions(mpti.ConstructCmd(0x03, 0, 1), file, 2, null, ref tryTimes, ref tryInterval, ref responseTime);
                // Function 0x03 has no suffixed key, so it gets the section's general
                // ResponseTime.
                Assert.Equal(300, responseTime);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NoAnswerWithinTheTimeoutGivesNull()
        {
            // No simulator is started, so nothing ever answers.
            using (SocatPair line = new SocatPair())
            {
                IDataChannel ch = OpenChannel(line.A);
                ModbusHostCmd read = mpti.ConstructCmd(0x03, 0, 1);
                ch.SendData(read);
                Stopwatch sw = Stopwatch.StartNew();
                Assert.Null(ch.RecvData(300, read));
                // The call waited about the full 300 ms timeout but not much longer.
                Assert.InRange(sw.ElapsedMilliseconds, 280, 2000);
                // With nothing received, a raw read also returns null when its timeout ends.
                Assert.Null(ch.RecvDataBytes(50));
                ch.Close();
            }
        }

        [Fact]
        public void ReplyWithWrongCrcIsDropped()
        {
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                IDataChannel ch = OpenChannel(line.A);
                ModbusHostCmd read = mpti.ConstructCmd(0x03, 0, 1);
                ch.SendData(read);
                byte[] reply = new ModbusSlaveCmd { slaveAddr = 1, fucCode = 3, addrCnt = new ushort[] { 9 } }.Bag2Bytes();
                // Inverting the last CRC byte makes the frame invalid.
                reply[reply.Length - 1] ^= 0xFF;
                device.Write(reply, 0, reply.Length);
                Stopwatch sw = Stopwatch.StartNew();
                Assert.Null(ch.RecvData(3000, read));
                // The bad frame ends the wait well before the 3000 ms timeout instead of holding
                // it open.
                Assert.True(sw.ElapsedMilliseconds < 2000);
                ch.Close();
            }
        }

        [Fact]
        public void CancelledOperationReturnsAtOnce()
        {
            using (SocatPair line = new SocatPair())
            {
                IDataChannel ch = OpenChannel(line.A);
                ModbusHostCmd read = mpti.ConstructCmd(0x03, 0, 1);
                bool busy = false;
                // A one-shot threading timer fires after 200 ms on another thread, records bIsBusy
                // during the pending RecvData, then sets the cancel flag.
                using (new Timer(_ => { busy = ch.bIsBusy; ch.bOpCanceled = true; }, null, 200, Timeout.Infinite))
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    Assert.Null(ch.RecvData(5000, read));
                    Assert.True(sw.ElapsedMilliseconds < 2000);
                }
                Assert.True(busy);
                // bIsBusy is set while RecvData runs and cleared once it returns.
                Assert.False(ch.bIsBusy);
                ch.Close();
            }
        }
    }
}
