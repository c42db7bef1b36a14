using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Drivers.PX.Commnad;
using Solriro.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using HgtCommand = HGEngineeringTool.Drivers.HGT.Command;
using HlgCommandBase = HGEngineeringTool.Drivers.HLG.Command.CommandBase;
using StandIn = HLG2ModbusTcpStandIn.HLG2ModbusTcpStandIn;

// The program's singletons (ComObject, PollingManager, AppManager) are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
        public void HlgMultiRegisterWriteFrameHoldsItsRegisters()
        {
            // The write constructor sets CodeType before RegisterCount; the frame still has room for
            // the four registers (7 + 4 * 2 bytes) and carries both thresholds.
            var frame = new ComThreshold(0x01020304, 5).GetData();

            Assert.Equal(15, frame.Length);
            Assert.Equal(new byte[] { 0x04, 0x03, 0x02, 0x01, 0x05, 0x00, 0x00, 0x00 }, frame.Skip(2).Take(8));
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
        public void HgtModbusFrameAndReplyParsedBack()
        {
            // read holding register 1052 (output mode) of unit 1; reply 01 03 02 | 00 01
            var command = new HgtCommand.ComOutputMode();

            Assert.Equal(new byte[] { 0x01, 0x03, 0x04, 0x1C, 0x00, 0x01 }, command.CreateModbusCommandHeader());
            Assert.Null(command.GetDataSection());
            Assert.Equal(4u, command.GetResponseSize(new byte[] { 0x01, 0x03, 0x02 }));
            Assert.True(command.SetDataSection(new byte[] { 0x00, 0x01 }));
            Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
        }

        [Fact]
        public void HgtMewtocolFrameCarriesBccAndReplyParsedBack()
        {
            var command = new HgtCommand.ComOutputMode();

            Assert.Equal("%01#RDD0105201052" + "55\r", Encoding.ASCII.GetString(command.GetData()));
            Assert.True(command.SetData(Encoding.ASCII.GetBytes("%01$RD0100" + "17\r")));
            Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
            // a reply whose BCC does not match is refused
            Assert.False(new HgtCommand.ComOutputMode().SetData(Encoding.ASCII.GetBytes("%01$RD0100" + "18\r")));
        }

        [Fact]
        public void HgtMewtocolWaveEdgesAndMeasuredValueRepliesParsedBack()
        {
            Func<string, byte[]> reply = body => Encoding.ASCII.GetBytes(body + body.Aggregate(0, (bcc, c) => bcc ^ c).ToString("X2") + "\r");
            var wave = new HgtCommand.ComReceivedWave(HgtCommand.WaveTypes.NormalWave, 1);
            var edges = new HgtCommand.ComReceivedWaveEdge();
            var measured = new HgtCommand.ComMeasuredValue();

            // 64 words from 3064 under the extension header; each word is sent low byte first
            Assert.StartsWith("<01#RDD0306403127", Encoding.ASCII.GetString(wave.GetData()));
            Assert.True(wave.SetData(reply("%01$RD" + string.Concat(Enumerable.Range(0, 64).Select(r => (2 * r + 1).ToString("X2") + (2 * r).ToString("X2"))))));
            Assert.Equal(Enumerable.Range(0, 128).Select(i => (byte)i), wave.Wave);
            Assert.True(edges.SetData(reply("%01$RD" + "0200" + "6000" + "A000" + string.Concat(Enumerable.Repeat("0000", 8)))));
            Assert.Equal(new[] { 96, 160 }, edges.Edges);
            Assert.True(measured.SetData(reply("%01$RD" + "C01DFEFF")));
            Assert.Equal(-123456, measured.MeasuredValue);
        }

        [Fact]
        public void PxFrameCarriesCrcAndReplyParsedBack()
        {
            // header "RD", word 0x1002, parameter size, end code; parameters from byte 8; CRC-16 high byte first
            var command = new ComZoneSet();

            Assert.Equal(new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x00, 0x00, 0x00, 0x00, 0xE6, 0xCC }, command.GetData());
            Assert.True(command.SetData(new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x02, 0x00, 0x00, 0x00, 0x05, 0x00, 0xD6, 0x61 }));
            Assert.Equal(ZoneSetTypes.SelectedZoneSet5, command.ZoneSetType);
        }

        [Fact]
        public void PxSystemDataSaveIsSentAsWrite()
        {
            // like the parameter save at 0x4000-0x4002, the system data save at 0x4003 is a WD request
            var frame = new ComSystemDataSave(0x1100, 0x0200).GetData();

            Assert.Equal(new byte[] { (byte)'W', (byte)'D', 0x03, 0x40 }, frame.Take(4));
        }

        [Fact]
        public void SimulatedUnitKeepsWrittenValue()
        {
            new ComOffSetValue(1234).DummyResponse("DRV-SIM");
            var read = new ComOffSetValue();
            read.DummyResponse("DRV-SIM");

            Assert.Equal(1234, read.OffSetValue);
        }
    }
}
