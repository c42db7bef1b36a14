/*
 * Tests of the HL-G2, HG-T and PX commands. HL-G2 commands are sent through HLGModbusTcpComm or
 * HLGController to a StandIn unit on a local port, and the tests preset and read back that unit's
 * Registers dictionary. HG-T and PX commands are checked only as frames built and replies parsed,
 * with no connection. Each HL-G2 test makes its own unit in a using block, sends its commands in
 * order on one connection and closes it, so later reads in a test see the writes made before them.
 * TcpTo, Unit, ControllerOn and Send build the connection, the unit, the controller and the
 * command sequence each test shares.
 */
using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using Solriro.Models;
using Solriro.Types;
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
            // Only the address and Port1 are set, so the connection reaches the StandIn unit on
            // the loopback address at the port it reports.
            var options = new EthernetOptions { IpAddress = "127.0.0.1" };
            options.Port1.Number = (ushort)unit.Port;
            return new HLGModbusTcpComm(options);
        }

        /// <summary>A unit whose registers 0-6000 all read 0.</summary>
        private static StandIn Unit()
        {
            // Range(0, 6001) yields the 6001 addresses 0 through 6000 inclusive. With every one
            // present, a read anywhere in that span gets zeros rather than the exception reply
            // that an empty dictionary gives.
            return new StandIn(Enumerable.Range(0, 6001).ToDictionary(address => address, address => (ushort)0));
        }

        /// <summary>An HL-G2 controller on the unit over TCP, as a found HL-G2 is made.</summary>
        private static HLGController ControllerOn(StandIn unit)
        {
            var connection = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Tcp };
            connection.IPv4[0].IpAddress = "127.0.0.1";
            connection.IPv4[0].Port1.Number = (ushort)unit.Port;
            // The controller is built from a Device with a TCP ConnectionInfo, so HLGController
            // opens its own connection to the unit, unlike the tests that use TcpTo.
            return new HLGController(new Device(new DeviceId(new byte[] { 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 }), "HL-G2", connection, new HardwareInfo(), new DeviceStatus()));
        }

        /// <summary>Sends the commands in order over one connection, as HLGController does; each must succeed.</summary>
        private static void Send(HLGModbusTcpComm comm, params HlgCommandBase[] commands)
        {
            foreach (var command in commands)
            {
                // The message names the failing command and its Result, so a failure inside a long
                // sequence shows which step broke.
                Assert.True(comm.SendCommand(command), command.GetType().Name + ": " + command.Result);
            }
        }

        /// <summary>
        /// Transaction and protocol ids in the header are zero; 0x00FA is register 250.
        /// </summary>
        [Fact]
        public void HlgCommandBaseBuildsReadRequest()
        {
            // unit 1, read holding registers, start 250, 2 registers
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0xFA, 0x00, 0x02 }, new ComMeasuredValue().GetData());
            // MBAP header: the length counts the unit id and the PDU, 6 bytes
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 6 }, new ComMeasuredValue().CreateModbusTcpHeader());
        }

        [Fact]
        public void HlgMultiRegisterWriteFrameHoldsItsRegisters()
        {
            // The write constructor sets CodeType before RegisterCount; the frame still has room for
            // the four registers: address 158, count 4, byte count 8, then A and B high word first.
            var frame = new ComThreshold(0x01020304, 5).GetData();

            // A = 0x01020304 becomes words 0x0102 and 0x0304, and B = 5 becomes 0x0000 and 0x0005.
            // That gives 7 header bytes plus 8 data bytes, 15 in all.
            Assert.Equal(new byte[] { 0x01, 0x10, 0x00, 0x9E, 0x00, 0x04, 0x08, 0x01, 0x02, 0x03, 0x04, 0x00, 0x00, 0x00, 0x05 }, frame);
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
                // With 250 = 0x0001 as the low word and 251 = 0x0002 as the high word, the value
                // is 0x00020001, that is 131073.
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
                // The write of true lands as 1 in register 10, read straight from the unit's
                // dictionary.
                Assert.Equal(1, unit.Registers[10]);
                comm.Close();
            }
        }

        [Fact]
        public void HlgExceptionReplyFailsTheCommand()
        {
            // The dictionary is empty, so no address exists and the label read gets a Modbus
            // exception reply.
            using (var unit = new StandIn(new Dictionary<int, ushort>()))
            {
                var comm = TcpTo(unit);
                var command = new ComLabel();

                Assert.False(comm.SendCommand(command));
                // SendCommand returns false, and the exception is kept in Result as
                // DataAddressError.
                Assert.Equal(HlgCommandBase.CommandResultTypes.DataAddressError, command.Result);
                comm.Close();
            }
        }

        [Fact]
        public void HlgSettingsWrittenAreReadBack()
        {
            using (var unit = Unit())
            {
                var comm = TcpTo(unit);
                // WriteSettings' order, preset on (zero set first), then ReadSettings' order
                Send(comm, new ComThreshold(12345, -8000), new ComHysteresis(300), new ComOffDelay(OffDelayLevels.Level_40),
                    new ComAlarmDigitalOutputType(AlarmDigitalOutputTypes.FixedValue), new ComAlarmDelayCount(5), new ComPanelDisplay(HLGDigitTypes.Digit4),
                    new ComOrganicElExtinctionTime(30), new ComOrganicElExtinctionluminance(LuminanceModes.High), new ComOrganicElExtinctionInversionMode(true),
                    new ComZeroSet(true), new ComZeroSetValue(), new ComOffSetValue(-70000), new ComPreSet(true));
                // Fresh commands built without values are reads. Their properties are filled only
                // by the second Send.
                var threshold = new ComThreshold();
                var hysteresis = new ComHysteresis();
                var offDelay = new ComOffDelay();
                var alarmType = new ComAlarmDigitalOutputType();
                var alarmDelay = new ComAlarmDelayCount();
                var panel = new ComPanelDisplay();
                var elTime = new ComOrganicElExtinctionTime();
                var elLuminance = new ComOrganicElExtinctionluminance();
                var elReverse = new ComOrganicElExtinctionInversionMode();
                var offSet = new ComOffSetValue();
                var preSet = new ComPreSet();
                Send(comm, threshold, hysteresis, offDelay, alarmType, alarmDelay, panel, elTime, elLuminance, elReverse, offSet, new ComZeroSetValue(), preSet);

                // Order and boxed types must match: the counts and times compare as ushort, the
                // thresholds and offset as int.
                Assert.Equal(new object[] { 12345, -8000, 300, OffDelayLevels.Level_40, AlarmDigitalOutputTypes.FixedValue, (ushort)5, HLGDigitTypes.Digit4, (ushort)30, LuminanceModes.High, true, -70000, true },
                    new object[] { threshold.ThresholdA, threshold.ThresholdB, hysteresis.Hysteresis, offDelay.OffDelay, alarmType.Type, alarmDelay.Count, panel.Type, elTime.Time, elLuminance.Mode, elReverse.IsReverse, offSet.OffSetValue, preSet.IsPreSetOn });
                comm.Close();
            }
        }

        [Fact]
        public void HlgControllerSendsMeasureCycleAndLaserStopAndReadsThemBack()
        {
            using (var unit = Unit())
            {
                // measure cycle 100μs, laser emitting
                unit.Registers[252] = 0x0400;
                // This unit answers every register from 0 to 6000, so ReadSettings succeeds from
                // the start.
                var hlg = ControllerOn(unit);
                Assert.True(hlg.ReadSettings());
                Assert.False(hlg.Settings.IsLaserStop);

                hlg.DisplaySettings.SamplingCycle = SamplingCycleModes.Cycle_1000;
                hlg.DisplaySettings.IsLaserStop = true;
                Assert.True(hlg.WriteSettings());
                // After a successful write, DisplaySettings and Settings agree again, so
                // IsModified is false.
                Assert.False(hlg.IsModified);

                // forget what was written, so the values read come from the unit
                hlg.Settings.SamplingCycle = SamplingCycleModes.Cycle_100;
                hlg.Settings.IsLaserStop = false;
                Assert.True(hlg.ReadSettings());
                // The test also checks that the write left register 150 at 3 and register 10 at 0.
                Assert.Equal(new object[] { SamplingCycleModes.Cycle_1000, true, (ushort)3, (ushort)0 },
                    new object[] { hlg.Settings.SamplingCycle, hlg.Settings.IsLaserStop, unit.Registers[150], unit.Registers[10] });
                Assert.False(hlg.IsModified);
            }
        }

        [Fact]
        public void HlgZeroSetTakesTheMeasuredValueAndZeroSetOffClearsIt()
        {
            using (var unit = Unit())
            {
                // measured value -8, low word first
                unit.Registers[250] = 0xFFF8;
                // Low word 0xFFF8 and high word 0xFFFF form 0xFFFFFFF8, which is -8 as a signed
                // 32-bit value.
                unit.Registers[251] = 0xFFFF;
                var comm = TcpTo(unit);
                var zeroSet = new ComZeroSetValue();
                // The threshold is written before zero set is turned on, and ComZeroSetValue then
                // reads the measured value -8 as the zero point.
                Send(comm, new ComThreshold(0, -8000), new ComZeroSet(true), zeroSet);
                Assert.Equal(-8, zeroSet.ZeroSetValue);

                var zeroSetOff = new ComZeroSetValue();
                var threshold = new ComThreshold();
                // Turning zero set off clears the zero value to 0 but leaves threshold B at the
                // -8000 written earlier.
                Send(comm, new ComZeroSet(false), threshold, zeroSetOff);
                Assert.Equal(0, zeroSetOff.ZeroSetValue);
                Assert.Equal(-8000, threshold.ThresholdB);
                comm.Close();
            }
        }

        [Fact]
        public void HlgBankLoadGivesBackThatBanksSettings()
        {
            using (var unit = Unit())
            {
                var comm = TcpTo(unit);
                var bank = new ComBankSetting();
                var threshold = new ComThreshold();
                // Bank 0 gets 100/-100, bank 1 gets 200/-200, then bank 0 is loaded again. The
                // read of 100 shows the unit keeps thresholds per bank.
                Send(comm, new ComThreshold(100, -100), new ComBankSetting(BankNumbers.Bank1), new ComThreshold(200, -200), new ComBankSetting(BankNumbers.Bank0), bank, threshold);

                Assert.Equal(BankNumbers.Bank0, bank.BankNumber);
                Assert.Equal(100, threshold.ThresholdA);
                comm.Close();
            }
        }

        /// <summary>
        /// The bank dialog's load on an HL-G2 that goes to bank 1 and straight back to bank 0,
        /// before an info poll has read the bank: the unit ends on bank 0.
        /// </summary>
        [Fact]
        public void HlgControllerLoadsTheBankItJustLeft()
        {
            using (var unit = Unit())
            {
                var hlg = ControllerOn(unit);
                // Both loads must succeed even though no poll has read the current bank in
                // between.
                Assert.True(hlg.ReadBank(BankNumbers.Bank1));
                Assert.True(hlg.ReadBank(BankNumbers.Bank0));

                // A separate connection reads the bank, so the result comes from the unit, not
                // from the controller's state.
                var comm = TcpTo(unit);
                var bank = new ComBankSetting();
                Send(comm, bank);
                Assert.Equal(BankNumbers.Bank0, bank.BankNumber);
                comm.Close();
            }
        }

        [Fact]
        public void HlgLabelWrittenIsReadBack()
        {
            using (var unit = Unit())
            {
                var comm = TcpTo(unit);
                var label = new ComLabel();
                // WriteLabel twice: label then save
                Send(comm, new ComLabel("Line 1 sensor"), new ComSave(), new ComLabel("ライン2"), new ComSave(), label);

                // The second label replaces the first, and non-ASCII text survives the round trip.
                Assert.Equal("ライン2", label.Label);
                // The test also checks that register 3000 holds 1 after the saves.
                Assert.Equal(1, unit.Registers[3000]);
                comm.Close();
            }
        }

        [Fact]
        public void HlgEthernetConfigWrittenIsReadBack()
        {
            using (var unit = Unit())
            {
                var comm = TcpTo(unit);
                var config = new ComEthernetConfig();
                Send(comm, new ComEthernetConfig(502, "192.168.10.20", "255.255.255.0", "192.168.10.1"), new ComSave(), config);

                // The port compares as ushort and the three addresses as dotted strings, so the
                // write and read encodings must match each other.
                Assert.Equal(new object[] { (ushort)502, "192.168.10.20", "255.255.255.0", "192.168.10.1" }, new object[] { config.PortNo, config.IpAddress, config.SubnetMask, config.DefaultGateway });
                comm.Close();
            }
        }

        [Fact]
        public void HlgInitializeGivesBackTheStartingSettings()
        {
            using (var unit = Unit())
            {
                var comm = TcpTo(unit);
                var threshold = new ComThreshold();
                // Initialize: reset, then the sensor status poll
                Send(comm, new ComThreshold(100, -100), new ComResetSetting(), new ComSensorStatus(), threshold);

                // The reset brings both thresholds back from 100/-100 to 0.
                Assert.Equal(new[] { 0, 0 }, new[] { threshold.ThresholdA, threshold.ThresholdB });
                comm.Close();
            }
        }

        [Fact]
        public void HlgWaveReadsWholeOnOneConnection()
        {
            using (var unit = Unit())
            {
                for (int cell = 0; cell < 512; cell++)
                {
                    // Cells 0 to 511 sit at registers 1000 to 1511, each holding its own index.
                    unit.Registers[1000 + cell] = (ushort)cell;
                }
                // Registers 1512 and 1513 are both set to 511, and the test expects block 4 to
                // report PeekCell 511.
                unit.Registers[1512] = 511;
                unit.Registers[1513] = 511;
                var comm = TcpTo(unit);
                // Blocks 0 to 4 together must return all 512 cells in order, so their split of the
                // range must cover it without gaps or overlap.
                var blocks = Enumerable.Range(0, 5).Select(block => new ComReceivedWave(block)).ToArray();
                // ReadRecievedWave's five blocks, then the next poll's measured value
                Send(comm, blocks);
                // The measured-value read after the wave blocks shows the connection still works
                // after the five-block read.
                Send(comm, new ComMeasuredValue());

                // Each block's cells are converted to double, and their concatenation must equal
                // 0.0 through 511.0.
                Assert.Equal(Enumerable.Range(0, 512).Select(cell => (double)cell), blocks.SelectMany(block => block.ReceivedWave));
                Assert.Equal(511, blocks[4].PeekCell);
                comm.Close();
            }
        }

        [Fact]
        public void HgtModbusFrameAndReplyParsedBack()
        {
            // read holding register 1052 (output mode) of unit 1; reply 01 03 02 | 00 01
            var command = new HgtCommand.ComOutputMode();

            // 0x041C is 1052; the trailing 0x00 0x01 asks for one register.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x04, 0x1C, 0x00, 0x01 }, command.CreateModbusCommandHeader());
            Assert.Null(command.GetDataSection());
            // From the first three reply bytes, whose byte count is 2, GetResponseSize gives 4
            // more bytes to read.
            Assert.Equal(4u, command.GetResponseSize(new byte[] { 0x01, 0x03, 0x02 }));
            // The data word 0x0001 parses as OutputModes.NC.
            Assert.True(command.SetDataSection(new byte[] { 0x00, 0x01 }));
            Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
        }

        [Fact]
        public void HgtMewtocolFrameCarriesBccAndReplyParsedBack()
        {
            var command = new HgtCommand.ComOutputMode();

            // The request reads from 01052 to 01052, one word. It is followed by the two-digit BCC
            // 55 and a carriage return.
            Assert.Equal("%01#RDD0105201052" + "55\r", Encoding.ASCII.GetString(command.GetData()));
            // The data "0100" is the word 1 sent low byte first, giving NC. The BCC 17 must match
            // the reply text for SetData to return true.
            Assert.True(command.SetData(Encoding.ASCII.GetBytes("%01$RD0100" + "17\r")));
            Assert.Equal(HgtCommand.OutputModes.NC, command.OutputMode);
            // a reply whose BCC does not match is refused
            Assert.False(new HgtCommand.ComOutputMode().SetData(Encoding.ASCII.GetBytes("%01$RD0100" + "18\r")));
        }

        [Fact]
        public void HgtMewtocolWaveEdgesAndMeasuredValueRepliesParsedBack()
        {
            // The helper builds a reply with a valid check: the XOR of every character of the body
            // as two hex digits, then a carriage return.
            Func<string, byte[]> reply = body => Encoding.ASCII.GetBytes(body + body.Aggregate(0, (bcc, c) => bcc ^ c).ToString("X2") + "\r");
            var wave = new HgtCommand.ComReceivedWave(HgtCommand.WaveTypes.NormalWave, 1);
            var edges = new HgtCommand.ComReceivedWaveEdge();
            var measured = new HgtCommand.ComMeasuredValue();

            // 64 words from 3064 under the extension header; each word is sent low byte first
            Assert.StartsWith("<01#RDD0306403127", Encoding.ASCII.GetString(wave.GetData()));
            // Word r is sent as the text of bytes 2r+1 then 2r. The parsed Wave must then be bytes
            // 0 through 127, so the first word "0100" yields bytes 0 then 1.
            Assert.True(wave.SetData(reply("%01$RD" + string.Concat(Enumerable.Range(0, 64).Select(r => (2 * r + 1).ToString("X2") + (2 * r).ToString("X2"))))));
            Assert.Equal(Enumerable.Range(0, 128).Select(i => (byte)i), wave.Wave);
            // Low byte first, "0200" is 2, "6000" is 96 and "A000" is 160. Only the two edges
            // appear in Edges, even though eight more zero words follow.
            Assert.True(edges.SetData(reply("%01$RD" + "0200" + "6000" + "A000" + string.Concat(Enumerable.Repeat("0000", 8)))));
            Assert.Equal(new[] { 96, 160 }, edges.Edges);
            // The bytes C0 1D FE FF read little endian give 0xFFFE1DC0, which is -123456.
            Assert.True(measured.SetData(reply("%01$RD" + "C01DFEFF")));
            Assert.Equal(-123456, measured.Value);
            // the reference range word 0x0AF0 (points 10 to 240) is sent as "F00A", as over Modbus
            var range = new HgtCommand.ComReferenceWaveInfo();
            Assert.True(range.SetData(reply("%01$RD" + "F00A" + "0000")));
            // From 0x0AF0 the high byte 0x0A is the first point, 10, and the low byte 0xF0 is the
            // end point, 240.
            Assert.Equal(new byte[] { 10, 240 }, new[] { range.FirstPoint, range.EndPoint });
        }

        [Fact]
        public void PxFrameCarriesCrcAndReplyParsedBack()
        {
            // header "RD", word 0x1002, parameter size, end code; parameters from byte 8; CRC-16 high byte first
            var command = new ComZoneSet();

            // The word 0x1002 is written low byte first as 02 10, followed by a zero parameter
            // size and zero end code. The CRC E6 CC covers the preceding eight bytes.
            Assert.Equal(new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x00, 0x00, 0x00, 0x00, 0xE6, 0xCC }, command.GetData());
            // The reply's parameter size is 2, and its parameter word 05 00 is 5, which parses as
            // SelectedZoneSet5. D6 61 is the CRC over the first ten bytes.
            Assert.True(command.SetData(new byte[] { (byte)'R', (byte)'D', 0x02, 0x10, 0x02, 0x00, 0x00, 0x00, 0x05, 0x00, 0xD6, 0x61 }));
            Assert.Equal(ZoneSetTypes.SelectedZoneSet5, command.ZoneSetType);
        }

        [Fact]
        public void PxSystemDataSaveIsSentAsWrite()
        {
            // like the parameter save at 0x4000-0x4002, the system data save at 0x4003 is a WD request
            var frame = new ComSystemDataSave(0x1100, 0x0200).GetData();

            // The address 0x4003 appears low byte first as 03 40 after "WD".
            Assert.Equal(new byte[] { (byte)'W', (byte)'D', 0x03, 0x40 }, frame.Take(4));
        }

        [Fact]
        public void SimulatedUnitKeepsWrittenValue()
        {
            // A simulated write under serial DRV-SIM must be seen by a later simulated read under
            // the same serial, so the simulated value is kept between command instances.
            new ComOffSetValue(1234).DummyResponse("DRV-SIM");
            var read = new ComOffSetValue();
            read.DummyResponse("DRV-SIM");

            Assert.Equal(1234, read.OffSetValue);
        }
    }
}
