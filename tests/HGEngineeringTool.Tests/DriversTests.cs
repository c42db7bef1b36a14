using HGEngineeringTool.Drivers.HGT;
using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Drivers.PX;
using HGEngineeringTool.Drivers.PX.Commnad;
using Solriro.Models;
using Solriro.Types;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;
using HgtCommand = HGEngineeringTool.Drivers.HGT.Command;
using HlgCommandBase = HGEngineeringTool.Drivers.HLG.Command.CommandBase;
using StandIn = HLG2ModbusTcpStandIn.HLG2ModbusTcpStandIn;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// HL-G2, HG-T and PX commands and their transports.
    /// </summary>
    public class DriversTests
    {
        private static HLGModbusTcpComm TcpTo(StandIn unit)
        {
            var options = new EthernetOptions { IpAddress = "127.0.0.1" };
            options.Port1.Number = (ushort)unit.Port;
            return new HLGModbusTcpComm(options);
        }

        [Fact]
        public void HlgCommandBaseBuildsReadRequest()
        {
            // unit 1, read holding registers, start 250, 2 registers
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0xFA, 0x00, 0x02 }, new ComMeasuredValue().GetData());
        }

        [Fact]
        public void HlgReadOverModbusTcp()
        {
            // The measured value is sent low word first.
            using (var unit = new StandIn(new Dictionary<int, ushort> { { 250, 0x0001 }, { 251, 0x0002 } }))
            {
                var comm = TcpTo(unit);
                var command = new ComMeasuredValue();

                Assert.True(comm.SendCommand(command));
                Assert.Equal(HlgCommandBase.CommandResultTypes.OkResponse, command.Result);
                Assert.Equal(0x00020001, command.MeasuredValue);
                comm.Close();
            }
        }

        [Fact]
        public void HlgWriteOverModbusTcp()
        {
            using (var unit = new StandIn(new Dictionary<int, ushort> { { 10, 0 } }))
            {
                var comm = TcpTo(unit);

                Assert.True(comm.SendCommand(new ComSensorStatus(true)));
                Assert.Equal(1, unit.Registers[10]);
                comm.Close();
            }
        }

        [Fact]
        public void HlgExceptionReplyFailsTheCommand()
        {
            using (var unit = new StandIn(new Dictionary<int, ushort>()))
            {
                var comm = TcpTo(unit);
                var command = new ComLabel();

                Assert.False(comm.SendCommand(command));
                Assert.Equal(HlgCommandBase.CommandResultTypes.DataAddressError, command.Result);
                comm.Close();
            }
        }

        [Fact]
        public void HgtAsciiFrameCarriesLrcAndReplyIsParsed()
        {
            // ":" 01 03 041C 0001 LRC CR LF; reply 01 03 02 0001 LRC
            using (var device = new PtyDevice(17, System.Text.Encoding.ASCII.GetBytes(":0103020001F9\r\n")))
            {
                var comm = new HGModbusAsciiComm(device.Options(ConetEnums.DataBits.SEVEN));
                var command = new HgtCommand.ComOutputMode();

                Assert.True(comm.SendCommand(command));
                Assert.Equal(":0103041C0001DB\r\n", System.Text.Encoding.ASCII.GetString(device.Request));
                Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
                comm.Close();
            }
        }

        [Fact]
        public void HgtRtuFrameCarriesCrcAndReplyIsParsed()
        {
            using (var device = new PtyDevice(8, new byte[] { 0x01, 0x03, 0x02, 0x00, 0x01, 0x79, 0x84 }))
            {
                var comm = new HGModbusRtuComm(device.Options(ConetEnums.DataBits.EIGTH));
                var command = new HgtCommand.ComOutputMode();

                Assert.True(comm.SendCommand(command));
                Assert.Equal(new byte[] { 0x01, 0x03, 0x04, 0x1C, 0x00, 0x01, 0x44, 0xFC }, device.Request);
                Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
                comm.Close();
            }
        }

        [Fact]
        public void PxFrameCarriesCrcAndReplyIsParsed()
        {
            // header "RD", word 0x1002, size, end code; parameters; CRC-16 high byte first
            var reply = new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x02, 0x00, 0x00, 0x00, 0x05, 0x00, 0xD6, 0x61 };
            using (var device = new PtyDevice(10, reply))
            {
                var comm = new PXComm(device.Options(ConetEnums.DataBits.EIGTH));
                var command = new ComZoneSet();

                Assert.True(comm.SendCommand(command));
                Assert.Equal(new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x00, 0x00, 0x00, 0x00, 0xE6, 0xCC }, device.Request);
                Assert.Equal(ZoneSetTypes.SelectedZoneSet5, command.ZoneSetType);
                comm.Close();
            }
        }

        [Fact]
        public void SimulatedUnitKeepsWrittenValue()
        {
            new ComOffSetValue(1234).DummyResponse("DRV-SIM");
            var read = new ComOffSetValue();
            read.DummyResponse("DRV-SIM");

            Assert.Equal(1234, read.OffSetValue);
        }

        /// <summary>
        /// A pseudo-terminal pair: the drivers open the slave as their serial port, and this side
        /// takes one request of a known length from the master and answers it.
        /// </summary>
        private sealed class PtyDevice : IDisposable
        {
            [DllImport("libc")] private static extern int posix_openpt(int flags);
            [DllImport("libc")] private static extern int grantpt(int fd);
            [DllImport("libc")] private static extern int unlockpt(int fd);
            [DllImport("libc")] private static extern IntPtr ptsname(int fd);
            [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern int close(int fd);

            private readonly int master;
            private readonly string portName;

            public byte[] Request { get; private set; }

            public PtyDevice(int requestLength, byte[] reply)
            {
                master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
                grantpt(master);
                unlockpt(master);
                portName = Marshal.PtrToStringAnsi(ptsname(master));
                new Thread(() =>
                {
                    var request = new byte[requestLength];
                    int done = 0;
                    while (done < requestLength)
                    {
                        var chunk = new byte[requestLength - done];
                        var n = (int)read(master, chunk, (IntPtr)chunk.Length);
                        if (n <= 0) return;
                        Array.Copy(chunk, 0, request, done, n);
                        done += n;
                    }
                    Request = request;
                    write(master, reply, (IntPtr)reply.Length);
                }) { IsBackground = true }.Start();
            }

            public SerialOptions Options(ConetEnums.DataBits dataBits)
            {
                return new SerialOptions { Port = portName, DeviceAddress = 1, DataBit = dataBits, ParityBit = ConetEnums.ParityBits.NO_PARITY, StopBit = ConetEnums.StopBits.ONE };
            }

            public void Dispose()
            {
                close(master);
            }
        }
    }
}
