// Stand-in device, not product code: a small IO-Link master that answers the SLMP frames of the
// EZSocket commands over UDP on 127.0.0.1, so that IOLinkMasterLG2 and IOLinkDevice run for real in
// tests. It answers buffer memory read 0x0613 / write 0x1613 (IOLinkSerialNumberCommand,
// CPUBufferMemoryCommand) from a word memory, and device parameter read 0x0614 / write 0x1614
// (IOLinkParameterCommand) from a parameter map per port, index and subindex. An unknown
// parameter, a write out of the item's range or longer than the item, and any other command get
// an error end code.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IOLinkMasterStandIn
{
    public sealed class IOLinkMasterStandIn : IDisposable
    {
        /// <summary>End code of a refused request</summary>
        public const ushort ErrorEndCode = 0xC051;

        private readonly UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        /// <summary>Word memory: word number to 16-bit value (unset words read 0).</summary>
        public Dictionary<uint, ushort> Memory { get; } = new Dictionary<uint, ushort>();

        /// <summary>Device parameters: (port, index, subindex) to the value's bytes as sent on the wire.</summary>
        public Dictionary<(int Port, ushort Index, byte Subindex), byte[]> Parameters { get; } = new Dictionary<(int, ushort, byte), byte[]>();

        /// <summary>Allowed range of a numeric parameter (the written bytes read as a big-endian number, signed when Min &lt; 0).</summary>
        public Dictionary<(int Port, ushort Index, byte Subindex), (long Min, long Max)> Ranges { get; } = new Dictionary<(int, ushort, byte), (long, long)>();

        /// <summary>The port it listens on (chosen by the system).</summary>
        public int Port => ((IPEndPoint)socket.Client.LocalEndPoint).Port;

        public IOLinkMasterStandIn()
        {
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Puts a text into the memory from a word on, two characters a word, low byte first.</summary>
        public void SetText(uint wordNo, string text)
        {
            for (int i = 0; i < text.Length; i += 2)
            {
                Memory[wordNo + (uint)(i / 2)] = (ushort)(text[i] | (i + 1 < text.Length ? text[i + 1] << 8 : 0));
            }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var request = socket.Receive(ref remote);
                    var reply = Answer(request, out ushort endCode);
                    var frame = new byte[15 + reply.Count];
                    frame[0] = 0xD4;
                    BitConverter.GetBytes((ushort)(2 + reply.Count)).CopyTo(frame, 11);
                    BitConverter.GetBytes(endCode).CopyTo(frame, 13);
                    reply.CopyTo(frame, 15);
                    socket.Send(frame, frame.Length, remote);
                }
            }
            catch (ObjectDisposedException)
            {
                // socket closed
            }
            catch (SocketException)
            {
                // socket closed
            }
        }

        /// <summary>The reply's data for a request frame (header of 19 bytes, then the body).</summary>
        private List<byte> Answer(byte[] frame, out ushort endCode)
        {
            endCode = ErrorEndCode;
            var data = new List<byte>();
            if (frame.Length < 19 || frame[0] != 0x54)
            {
                return data;
            }
            ushort command = BitConverter.ToUInt16(frame, 15);
            lock (Memory)
            {
                switch (command)
                {
                    case 0x0613:
                    case 0x1613:
                        uint first = BitConverter.ToUInt32(frame, 19);
                        int words = BitConverter.ToUInt16(frame, 23);
                        for (uint w = 0; w < words; w++)
                        {
                            if (command == 0x1613)
                            {
                                int at = 27 + (int)w * 2;
                                Memory[first + w] = (ushort)((at < frame.Length ? frame[at] : 0) | (at + 1 < frame.Length ? frame[at + 1] << 8 : 0));
                                continue;
                            }
                            Memory.TryGetValue(first + w, out ushort word);
                            data.Add((byte)word);
                            data.Add((byte)(word >> 8));
                        }
                        break;
                    case 0x0614:
                    case 0x1614:
                        var key = (Port: (int)frame[19], Index: BitConverter.ToUInt16(frame, 20), Subindex: frame[22]);
                        if (!Parameters.TryGetValue(key, out byte[] value))
                        {
                            return data;
                        }
                        if (command == 0x0614)
                        {
                            data.AddRange(value);
                            break;
                        }
                        var written = new byte[frame.Length - 23];
                        Array.Copy(frame, 23, written, 0, written.Length);
                        if (written.Length > value.Length || !InRange(key, written))
                        {
                            return data;
                        }
                        Parameters[key] = written;
                        break;
                    default:
                        return data;
                }
            }
            endCode = 0;
            return data;
        }

        private bool InRange((int, ushort, byte) key, byte[] written)
        {
            if (!Ranges.TryGetValue(key, out var range))
            {
                return true;
            }
            long number = range.Min < 0 && written.Length > 0 && (written[0] & 0x80) != 0 ? -1 : 0;
            foreach (var b in written)
            {
                number = (number << 8) | b;
            }
            return range.Min <= number && number <= range.Max;
        }

        public void Dispose()
        {
            socket.Close();
        }
    }
}
