// Stand-in device, not product code: a small HL-G2 unit that answers Modbus TCP on 127.0.0.1
// from a register map, so that HLGModbusTcpComm runs for real in tests. It answers read holding
// registers (0x03), force single coil (0x05), preset single register (0x06) and preset multiple
// registers (0x10); an address outside the map gets exception reply 02 (illegal data address), a
// write whose byte count does not match exception 03, any other function code exception 01. Each
// request is framed by its MBAP length. Writes to the unit's command registers act on the map:
// 220 (bank) keeps the settings 150-189 of the bank left and loads those of the bank chosen,
// 4000 (zero set) takes the measured value 250-251 as the correction 255-256 (0 clears it), and
// 6000 (initialise) gives every register back the value it had when the stand-in started; coil
// 10 (laser) sets or clears the emitting bit 0x0400 of the sensor status 252.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HLG2ModbusTcpStandIn
{
    public sealed class HLG2ModbusTcpStandIn : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>Register map: address to 16-bit value (coils are 0 or 1).</summary>
        public Dictionary<int, ushort> Registers { get; }

        /// <summary>The registers as they were at start, and the settings kept per bank.</summary>
        private readonly Dictionary<int, ushort> initial;
        private readonly Dictionary<int, Dictionary<int, ushort>> banks = new Dictionary<int, Dictionary<int, ushort>>();

        /// <summary>The port it listens on (chosen by the system).</summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public HLG2ModbusTcpStandIn(Dictionary<int, ushort> registers)
        {
            Registers = registers;
            initial = new Dictionary<int, ushort>(registers);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var buffer = new byte[260];
                while (Read(stream, buffer, 0, 6) && Read(stream, buffer, 6, (buffer[4] << 8) | buffer[5]))
                {
                    var pdu = Answer(buffer, 6 + ((buffer[4] << 8) | buffer[5]));
                    var reply = new byte[6 + pdu.Count];
                    Array.Copy(buffer, 0, reply, 0, 4);
                    reply[4] = (byte)(pdu.Count >> 8);
                    reply[5] = (byte)pdu.Count;
                    pdu.CopyTo(reply, 6);
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }

        /// <summary>Reads count bytes into buffer from offset; false once the client has closed.</summary>
        private static bool Read(NetworkStream stream, byte[] buffer, int offset, int count)
        {
            for (int read; count > 0; offset += read, count -= read)
            {
                if ((read = stream.Read(buffer, offset, count)) == 0) return false;
            }
            return true;
        }

        /// <summary>Unit id + PDU of the answer to the request in frame[0..length).</summary>
        private List<byte> Answer(byte[] frame, int length)
        {
            byte unit = frame[6], function = frame[7];
            int address = (frame[8] << 8) | frame[9];
            int value = (frame[10] << 8) | frame[11];
            var answer = new List<byte> { unit, function };

            lock (Registers)
            {
                switch (function)
                {
                    case 0x03:
                        if (!Known(address, value)) return Exception(unit, function, 2);
                        answer.Add((byte)(value * 2));
                        for (int i = 0; i < value; i++)
                        {
                            answer.Add((byte)(Registers[address + i] >> 8));
                            answer.Add((byte)Registers[address + i]);
                        }
                        return answer;
                    case 0x05:
                    case 0x06:
                        if (!Known(address, 1)) return Exception(unit, function, 2);
                        if (function == 0x06) Act(address, (ushort)value);
                        Registers[address] = function == 0x05 ? (ushort)(value == 0xFF00 ? 1 : 0) : (ushort)value;
                        if (function == 0x05 && address == 10 && Known(252, 1)) Registers[252] = (ushort)(value == 0xFF00 ? Registers[252] | 0x0400 : Registers[252] & ~0x0400);
                        break;
                    case 0x10:
                        if (!Known(address, value)) return Exception(unit, function, 2);
                        if (frame[12] != value * 2 || length != 13 + value * 2) return Exception(unit, function, 3);
                        for (int i = 0; i < value; i++)
                        {
                            Registers[address + i] = (ushort)((frame[13 + i * 2] << 8) | frame[14 + i * 2]);
                        }
                        break;
                    default:
                        return Exception(unit, function, 1);
                }
            }

            // Writes echo address and value (or count).
            answer.AddRange(new[] { frame[8], frame[9], frame[10], frame[11] });
            return answer;
        }

        /// <summary>What a write of value to a command register does to the other registers.</summary>
        private void Act(int address, ushort value)
        {
            switch (address)
            {
                case 220:
                    banks[Registers[220]] = Registers.Where(r => r.Key >= 150 && r.Key < 190).ToDictionary(r => r.Key, r => r.Value);
                    foreach (var r in banks.ContainsKey(value) ? banks[value] : new Dictionary<int, ushort>()) Registers[r.Key] = r.Value;
                    break;
                case 4000:
                    Registers[255] = value == 1 ? Registers[250] : (ushort)0;
                    Registers[256] = value == 1 ? Registers[251] : (ushort)0;
                    break;
                case 6000:
                    foreach (var r in initial) Registers[r.Key] = r.Value;
                    break;
            }
        }

        private bool Known(int address, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (!Registers.ContainsKey(address + i)) return false;
            }
            return count > 0;
        }

        private static List<byte> Exception(byte unit, byte function, byte code)
        {
            return new List<byte> { unit, (byte)(function + 0x80), code };
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
