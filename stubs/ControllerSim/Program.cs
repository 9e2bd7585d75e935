// Stand-in for the controller device: a Modbus RTU slave on a serial line, which this machine lacks.
// It answers requests from its own coil and register tables (inputs 0x02/0x04 read the same tables as
// 0x01/0x03, so reads return what was written). A frame is what arrives before a silence. A bad CRC or
// another slave address gets no answer; a broadcast (address 0) is carried out without an answer; an
// unknown function, an address outside the tables or a malformed frame gets the exception reply func|0x80.
// Usage: mono ControllerSim.exe <port> [slave address, default 1]
// Standard input takes one command a line, each answered with one line "addr=value" on standard output:
// "addr=value" sets a register (as the device's own measurement would), "addr" shows it, a leading "c" means a
// coil (value 0 or 1), and "addr!" makes a register refuse writes (exception 4, as a protected parameter does).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace ControllerSim
{
    static class Program
    {
        const int TableSize = 1000;
        static readonly ushort[] registers = new ushort[TableSize];
        static readonly bool[] coils = new bool[TableSize];
        static readonly bool[] refuses = new bool[TableSize];

        static int Main(string[] args)
        {
            byte slave = args.Length > 1 ? byte.Parse(args[1]) : (byte)1;
            SerialPort port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 20 };
            port.Open();
            Console.WriteLine("controller stand-in: slave {0} on {1}", slave, args[0]);
            new Thread(Commands) { IsBackground = true }.Start();
            List<byte> frame = new List<byte>();
            byte[] buf = new byte[256];
            while (true)
            {
                try
                {
                    int n = port.Read(buf, 0, buf.Length);
                    for (int i = 0; i < n; i++)
                        frame.Add(buf[i]);
                    continue;
                }
                catch (TimeoutException) { }
                catch (IOException) { return 0; }   // the pty pair went away
                if (frame.Count == 0)
                    continue;
                byte[] f = frame.ToArray();
                frame.Clear();
                if (f.Length < 4 || Crc(f, f.Length - 2) != (f[f.Length - 2] | f[f.Length - 1] << 8))
                    continue;
                if (f[0] != slave && f[0] != 0)
                    continue;
                byte[] reply;
                lock (registers)
                    reply = Answer(f);
                if (f[0] != 0)
                    port.Write(reply, 0, reply.Length);
            }
        }

        // the whole reply frame for request f, CRC included
        static byte[] Answer(byte[] f)
        {
            List<byte> r = new List<byte> { f[0], f[1] };
            int addr = f.Length >= 8 ? f[2] << 8 | f[3] : -1, cnt = f.Length >= 8 ? f[4] << 8 | f[5] : 0;
            int exception = 0;
            switch (f[1])
            {
                case 0x01: case 0x02: case 0x03: case 0x04:
                    bool bits = f[1] <= 0x02;
                    if (f.Length != 8 || cnt < 1 || cnt > (bits ? 2000 : 125)) { exception = 3; break; }
                    if (addr + cnt > TableSize) { exception = 2; break; }
                    r.Add((byte)(bits ? (cnt + 7) / 8 : cnt * 2));
                    for (int i = 0; i < cnt; i++)
                    {
                        if (!bits) { r.Add((byte)(registers[addr + i] >> 8)); r.Add((byte)registers[addr + i]); }
                        else if (i % 8 == 0) r.Add(0);
                        if (bits && coils[addr + i]) r[r.Count - 1] |= (byte)(1 << (i % 8));
                    }
                    break;
                case 0x05: case 0x06:
                    if (f.Length != 8 || (f[1] == 0x05 && cnt != 0xFF00 && cnt != 0)) { exception = 3; break; }
                    if (addr >= TableSize) { exception = 2; break; }
                    if (f[1] == 0x06 && refuses[addr]) { exception = 4; break; }
                    if (f[1] == 0x05) coils[addr] = cnt == 0xFF00; else registers[addr] = (ushort)cnt;
                    r.AddRange(new[] { f[2], f[3], f[4], f[5] });
                    break;
                case 0x0F: case 0x10:
                    bool coil = f[1] == 0x0F;
                    if (f.Length < 9 || cnt < 1 || f[6] != (coil ? (cnt + 7) / 8 : cnt * 2) || f.Length != 9 + f[6]) { exception = 3; break; }
                    if (addr + cnt > TableSize) { exception = 2; break; }
                    if (!coil && Array.IndexOf(refuses, true, addr, cnt) >= 0) { exception = 4; break; }
                    for (int i = 0; i < cnt; i++)
                    {
                        if (coil) coils[addr + i] = (f[7 + i / 8] >> (i % 8) & 1) == 1;
                        else registers[addr + i] = (ushort)(f[7 + 2 * i] << 8 | f[8 + 2 * i]);
                    }
                    r.AddRange(new[] { f[2], f[3], f[4], f[5] });
                    break;
                default:
                    exception = 1;
                    break;
            }
            if (exception != 0)
                r = new List<byte> { f[0], (byte)(f[1] | 0x80), (byte)exception };
            ushort crc = Crc(r.ToArray(), r.Count);
            r.Add((byte)crc);
            r.Add((byte)(crc >> 8));
            return r.ToArray();
        }

        static void Commands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                bool coil = line.StartsWith("c");
                string[] kv = line.TrimStart('c').TrimEnd('!').Split('=');
                int addr;
                if (!int.TryParse(kv[0], out addr) || addr < 0 || addr >= TableSize)
                {
                    Console.WriteLine("? " + line);
                    continue;
                }
                lock (registers)
                {
                    refuses[addr] |= !coil && line.EndsWith("!");
                    if (kv.Length > 1 && coil) coils[addr] = kv[1].Trim() == "1";
                    else if (kv.Length > 1) registers[addr] = ushort.Parse(kv[1].Trim());
                    Console.WriteLine("{0}{1}={2}", coil ? "c" : "", addr, coil ? (coils[addr] ? 1 : 0) : registers[addr]);
                }
            }
        }

        // CRC-16/MODBUS as the device computes it: init 0xFFFF, reflected polynomial 0xA001
        static ushort Crc(byte[] data, int len)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }
    }
}
