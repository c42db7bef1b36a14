/*
 * Tests that drive HG-T controllers through an HGUnit. Most answer over a fake IHGComm
 * (ModbusUnitPeer) that serves Modbus register reads and writes from one register map per
 * controller; others use a Mock connection with no link. There are also project-file save and open
 * round trips. Values are checked by writing through one controller object and reading back
 * through another at the same controller number, so the register map (or the mock unit) is the
 * only shared state between them. Tests that need product or notification data first call
 * StartedAppManager. That sets up the AppManager and ConetManager singletons once per test
 * process, and later tests reuse them.
 */
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Pages;
using Solriro.Models;
using Solriro.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// HG-T model: a controller's settings through its unit's link, and the project file.
    /// </summary>
    public class ModelHgTests
    {
        /// <summary>
        /// Test peer on the IHGComm level (Mono's SerialPort cannot open a pseudo-terminal, so the
        /// serial transport itself is not used): it takes each command's Modbus frame from the
        /// command's own builders, answers it as a unit at address 1 from a register map per
        /// controller (the frame's station number less the unit's address), and hands the reply
        /// data section back to the command.
        /// </summary>
        private sealed class ModbusUnitPeer : IHGComm
        {
            /// <summary>
            /// Register maps keyed by controller number, which is the frame's station byte minus
            /// one. A register absent from a map reads back as 0, and a write adds it.
            /// </summary>
            public Dictionary<int, Dictionary<int, ushort>> Controllers { get; } = new Dictionary<int, Dictionary<int, ushort>>();

            /// <summary>
            /// Every frame sent, in order, including ones no controller answered; tests inspect
            /// station bytes, function codes and addresses here.
            /// </summary>
            public List<byte[]> Frames { get; } = new List<byte[]>();

            /// <summary>
            /// Passed to SetUnitId with unit address 1 before each frame is built; none of the
            /// tests below set it, so it stays 0.
            /// </summary>
            public int TargetControllerId { get; set; }

            public bool SendCommand(CommandBase command)
            {
                // The header is built after SetUnitId, so the station byte comes from the
                // command's own ids, not from this peer.
                command.SetUnitId(1, TargetControllerId);
                // The frame has no CRC: the header followed by the data section, or by nothing if
                // the command has none.
                var frame = command.CreateModbusCommandHeader().Concat(command.GetDataSection() ?? new byte[0]).ToArray();
                Frames.Add(frame);
                Dictionary<int, ushort> registers;
                // With unit address 1, station 2 maps to controller 1. An unknown station leaves
                // the frame recorded in Frames but unanswered.
                if (!Controllers.TryGetValue(frame[0] - 1, out registers))
                {
                    // No controller at this station: nothing answers.
                    command.Result = CommandBase.CommandResultTypes.Timeout;
                    return false;
                }
                // Start register, big-endian in bytes 2 and 3. For example, 0x04 0x6A gives 1130.
                int address = frame[2] << 8 | frame[3];
                var reply = new List<byte>();
                switch (frame[1])
                {
                    // Read holding registers: bytes 4 and 5 hold the count. For example, count 2
                    // from 1130 with 0xE240 and 0x0001 replies E2 40 00 01.
                    case 0x03:
                        // The count is re-read from the frame on each pass; it does not change
                        // during the loop.
                        for (int r = 0; r < (frame[4] << 8 | frame[5]); r++)
                        {
                            ushort value;
                            // The TryGetValue result is ignored, so a missing register replies as
                            // 0.
                            registers.TryGetValue(address + r, out value);
                            reply.Add((byte)(value >> 8));
                            reply.Add((byte)value);
                        }
                        break;
                    // Write single register: bytes 4 and 5 are the value itself, not a count.
                    case 0x06:
                        registers[address] = (ushort)(frame[4] << 8 | frame[5]);
                        break;
                    // Write multiple registers: bytes 4 and 5 are the count, byte 6 is the byte
                    // count, and the values start at byte 7.
                    case 0x10:
                        for (int r = 0; r < (frame[4] << 8 | frame[5]); r++)
                        {
                            // Register r is taken from bytes 7+2r (high) and 8+2r (low); for the
                            // second register, bytes 9 and 10.
                            registers[address + r] = (ushort)(frame[7 + r * 2] << 8 | frame[8 + r * 2]);
                        }
                        break;
                }

                // Every answered frame counts as OK, including any function code not handled
                // above; writes return an empty data section.
                command.Result = CommandBase.CommandResultTypes.OkResponse;
                // The command parses the reply data and decides the return value; no header or CRC
                // is added.
                return command.SetDataSection(reply.ToArray());
            }

            public void Close()
            {
            }
        }

        /// <summary>
        /// An online SC-HG1-485 unit over the given link. The id's first four bytes are fixed and
        /// the rest are random, so each call makes a unit with its own id.
        /// </summary>
        private static HGUnit OnlineUnit(IHGComm comm, ConetEnums.ConnectionTypes type = ConetEnums.ConnectionTypes.SC_HG1_485)
        {
            // Eight bytes of a new Guid make each unit's DeviceId differ from every other unit in
            // the run.
            var code = new byte[] { 2, 3, 0, 0 }.Concat(Guid.NewGuid().ToByteArray().Take(8)).ToArray();
            return new HGUnit(new Device(new DeviceId(code), "SC-HG1-485", new ConnectionInfo { Type = type }, new HardwareInfo(), new DeviceStatus()), comm);
        }

        /// <summary>
        /// A controller with no product, added to the unit under the given number, which selects
        /// the register map the peer answers from (the number plus one as station).
        /// </summary>
        private static HGController ControllerOf(HGUnit unit, byte no)
        {
            var controller = new HGController(null) { ControllerNo = no };
            unit.AddController(controller);
            return controller;
        }

        [Fact]
        public void EveryHgtSettingWrittenIsReadBackThroughItsUnit()
        {
            var peer = new ModbusUnitPeer();
            // Preset 0x0001E240 = 123456, low word at 1130 and high word at 1131, which reads as
            // 12.3456 (a scale of 10000).
            peer.Controllers[1] = new Dictionary<int, ushort> { { 1130, 0xE240 }, { 1131, 0x0001 } };
            var unit = OnlineUnit(peer);
            var writer = ControllerOf(unit, 1);
            // Reading first gives the writer its current settings before they are changed below.
            Assert.True(writer.ReadSettings());
            Assert.Equal(12.3456, writer.Settings.PresetValue);

            // Every setting away from its default (an enum to its last value), written, and read
            // back by another controller object at the same place.
            foreach (var property in typeof(HGControllerSetting).GetProperties())
            {
                var type = property.PropertyType;
                // Any property type other than bool, int or double is assumed to be an enum;
                // Enum.GetValues throws for any other type.
                property.SetValue(writer.DisplaySettings, type == typeof(bool) ? true : type == typeof(int) ? 7 : type == typeof(double) ? -0.5 : Enum.GetValues(type).Cast<object>().Last());
            }
            writer.SetWorkInsertDirection(WorkInsertDirections.Bottom);
            var unsupported = new List<string>();
            // The list collects settings the controller could not write; it must stay empty.
            Assert.True(writer.WriteSettings(unsupported));
            Assert.Empty(unsupported);
            Assert.False(writer.IsModified);
            // The preset value goes out as two registers, low word first.
            Assert.Equal(0xEC78, peer.Controllers[1][1130]);
            // -0.5 becomes -5000 at the same scale, which is 0xFFFFEC78 as a 32-bit value, so the
            // high word is 0xFFFF and the low word is 0xEC78.
            Assert.Equal(0xFFFF, peer.Controllers[1][1131]);

            // A new controller object at the same number reads the registers the writer left, so
            // nothing is shared between the two objects except the peer's map.
            var reader = ControllerOf(unit, 1);
            Assert.True(reader.ReadSettings());
            Assert.True(EqualsHelper.ValueEquals(writer.DisplaySettings, reader.Settings));
            Assert.Equal(WorkInsertDirections.Bottom, reader.WorkInsertDirection);
        }

        [Fact]
        public void FoundHgtControllersAreAddressedEachAndCarryTheirReportedProducts()
        {
            StartedAppManager();
            var peer = new ModbusUnitPeer();
            // An HG-TC101 (204800 = 0x32000) with a 1.05 head, an HG-TC111-P (0x32003) without one.
            peer.Controllers[0] = new Dictionary<int, ushort> { { 3400, 0x2000 }, { 3401, 3 }, { 3402, 0x0101 }, { 3403, 0x0105 } };
            // 0x2003 low and 3 high give 0x32003 = 204803. With no 3402 or 3403 this controller's
            // versions read as 0.
            peer.Controllers[1] = new Dictionary<int, ushort> { { 3400, 0x2003 }, { 3401, 3 } };
            var unit = OnlineUnit(peer);

            // The search probes stations 1, 2 and 3. Station 3 has no map and times out, which
            // ends the search at two controllers.
            Assert.True(unit.UpdateUnit());
            Assert.Equal(new[] { 204800, 204803 }, unit.Children_.Select(c => c.ProductInfo.Key));
            // Only stations 1 to 3 appear in the frames, so the search asked no further than the
            // first controller that did not answer.
            Assert.Equal(new byte[] { 1, 2, 3 }, peer.Frames.Select(f => f[0]).Distinct());
            var parent = unit.Children_[0];
            Assert.Equal("1.01", parent.Version);
            Assert.Equal("1.05", parent.HeadVersion);
            Assert.Equal(HGController.VersionModes.CEN, parent.VersionMode);
            // This controller's head version register is absent and reads as 0.
            Assert.False(unit.Children_[1].IsHeadOnline);
        }

        [Fact]
        public void HgtMaintenanceErrorsInitialiseAndBanksReachTheController()
        {
            StartedAppManager();
            var peer = new ModbusUnitPeer();
            // 3404/3405 give 120, and 3406/3407 (low word first, 3406 absent) give 1 × 65536. The
            // errors in 3408 are 0x0005, which is 1 | 4, and 3301 is read by the bank read below.
            peer.Controllers[0] = new Dictionary<int, ushort> { { 3400, 0x2000 }, { 3401, 3 }, { 3404, 120 }, { 3407, 1 }, { 3408, 0x0005 }, { 3301, 5 } };
            var controller = ControllerOf(OnlineUnit(peer), 0);

            // ReadInfo sets the product 0x32000, and the errors below are looked up among that
            // product's notifications.
            Assert.True(controller.ReadInfo());
            Assert.True(controller.UpdateMaintenanceInfo());
            Assert.Equal(120, controller.ControllerOperatingTime);
            // Only the high word (3407 = 1) is set, so the value is 65536.
            Assert.Equal(65536, controller.HeadOperatingTime);
            // Error bits 1 and 4 come from the database's notifications for the HG-TC101.
            Assert.True(controller.ReadErrorAndAlarm());
            Assert.Equal(new[] { "E01", "E03" }, controller.ErrorItems.Select(e => e.DisplayCode));
            Assert.Equal(2, controller.ErrorCount);

            // Initialize is seen here only as the write of 1 to 3409.
            Assert.True(controller.Initialize());
            Assert.Equal(1, peer.Controllers[0][3409]);
            // The bank number goes to 3410, and the settings then read back come from 3301 onward.
            Assert.True(controller.ReadBank(BankNumbers.Bank2));
            Assert.Equal(2, peer.Controllers[0][3410]);
            Assert.Equal(MeasureModes.OpeCEN, controller.Settings.MeasureMode);
            controller.DisplaySettings.HighValue = 1;
            Assert.True(controller.WriteBank(BankNumbers.Bank3));
            // HighValue 1 is written as 10000, the same scale of 10000 as the preset value.
            Assert.Equal(10000, peer.Controllers[0][3314]);
            Assert.Equal(3, peer.Controllers[0][3411]);
        }

        [Fact]
        public void HgtAdjustmentIsRunningOnlyWhileTheAxisStateIsNotNormal()
        {
            var peer = new ModbusUnitPeer();
            // The state is the top three bits of register 2730: 1 Normal, 7 Dirty.
            peer.Controllers[0] = new Dictionary<int, ushort> { { 2730, 1 << 13 } };
            var controller = ControllerOf(OnlineUnit(peer), 0);

            Assert.True(controller.ReadOpticalAxisAdjustmentAndCalibrationStatus());
            // State 1 (Normal), so no adjustment is reported as running.
            Assert.Equal(Status2.Non, controller.OpticalAxisAdjustmentAndCalibrationStatus);
            peer.Controllers[0][2730] = 7 << 13;
            Assert.True(controller.ReadOpticalAxisAdjustmentAndCalibrationStatus());
            // State 7, held in the top three bits as 7 << 13 = 57344, is reported as an axis
            // adjustment in progress.
            Assert.Equal(Status2.ExecuteOpticalAxisAdjustment, controller.OpticalAxisAdjustmentAndCalibrationStatus);
        }

        [Theory]
        [InlineData(ReferenceWaveRegistStatus.Done)]
        [InlineData(ReferenceWaveRegistStatus.Failure)]
        public void HgtAxisAdjustmentGivesTheInternalReferenceWaveMemoryBack(ReferenceWaveRegistStatus outcome)
        {
            // Internal memory (2550 = 0); the registration state (2734) ends as given.
            var peer = new ModbusUnitPeer();
            // Only these two registers exist; any other register the dialog reads comes back as 0.
            peer.Controllers[0] = new Dictionary<int, ushort> { { 2550, 0 }, { 2734, (ushort)outcome } };
            var controller = ControllerOf(OnlineUnit(peer), 0);
            var closed = new System.Threading.ManualResetEventSlim();
            string message = null;
            // The dialog's constructor clears the graph's arrows, whose count the WPF graph control
            // holds, which Mono can't load: the dialog is set up as its constructor leaves it, with
            // its graph timer running at an interval it never reaches.
            var vm = (AxisAdjustmentDialogVm)FormatterServices.GetUninitializedObject(typeof(AxisAdjustmentDialogVm));
            // An interval of int.MaxValue milliseconds (about 24.8 days) keeps the timer enabled
            // without it firing during the test.
            typeof(AxisAdjustmentDialogVm).GetField("graphUpdateTimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, new System.Timers.Timer(int.MaxValue) { Enabled = true });
            typeof(AxisAdjustmentDialogVm).GetProperty("HgController").SetValue(vm, controller);
            vm.ShowSplash = (text, cancel) => { };
            vm.CloseSplash = () => { };
            // The last message shown is kept so the success or failure text can be checked.
            vm.ShowMessageDialog = (text, type) => { message = text; return System.Windows.MessageBoxResult.OK; };
            // The command runs asynchronously; closing the window signals this event, which the
            // test waits on.
            vm.CloseDialogWindow = closed.Set;

            // The method is private and is invoked with no arguments; its work continues after
            // Invoke returns.
            typeof(AxisAdjustmentDialogVm).GetMethod("ExecuteWriteReferenceWaveCommandAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

            // Up to ten seconds for the command to finish and close the dialog.
            Assert.True(closed.Wait(10000));
            // A write-single frame to 2550 whose low byte is 1 was sent at some point, in addition
            // to the final value checked next.
            Assert.Contains(peer.Frames, f => f[1] == 0x06 && (f[2] << 8 | f[3]) == 2550 && f[5] == 1);
            Assert.Equal(0, peer.Controllers[0][2550]);
            Assert.False(controller.Settings.IsExInReferenceWaveMemory);
            Assert.Equal(outcome == ReferenceWaveRegistStatus.Done ? Properties.Resources.MsgAdjustmentRegistSuccess : Properties.Resources.MsgAdjustmentRegistFailure, message);

            // The window's close runs ExitDialog (the count it gives back raised as EnterDialog
            // raises it): with nothing registered the controller leaves axis-adjustment mode (2736).
            var left = new System.Threading.ManualResetEventSlim();
            vm.CloseSplash = left.Set;
            // ExitDialog lowers this counter, so it is raised first to keep the polling manager's
            // count balanced.
            PollingManager.Instance.ReadDeviceErrorAndAlarm++;
            vm.ExitDialog();
            // On failure the test waits up to ten seconds for the splash to close. On success it
            // waits only 500 ms and expects no signal.
            Assert.Equal(outcome == ReferenceWaveRegistStatus.Failure, left.Wait(outcome == ReferenceWaveRegistStatus.Failure ? 10000 : 500));
            // A frame to 2736 appears only in the failure case.
            Assert.Equal(outcome == ReferenceWaveRegistStatus.Failure, peer.Frames.Any(f => (f[2] << 8 | f[3]) == 2736));
        }

        [Fact]
        public void HgtSettingsPageKeepsPresetHysteresisAndDelayWithinTheirLimits()
        {
            var peer = new ModbusUnitPeer();
            peer.Controllers[0] = new Dictionary<int, ushort>();
            var controller = ControllerOf(OnlineUnit(peer), 0);
            var vm = new ControllerSettingTabPageVm();
            // The page's controller, as entering it sets it (entering also starts the polling, which
            // another test watches).
            typeof(ControllerSettingTabPageVm).GetProperty("ConetDevice").SetValue(vm, controller);

            // Each value is out of range: preset above its maximum, hysteresis below zero, and
            // delay above 9999.
            vm.PresetValue = 300000;
            vm.Hysteresis = -5;
            vm.DelayTimer = 70000;
            Assert.True(controller.WriteSettings(new List<string>()));

            // A second unit over the same peer reads controller 0's map, so only the values that
            // reached the registers are compared.
            var reader = ControllerOf(OnlineUnit(peer), 0);
            Assert.True(reader.ReadSettings());
            // The stored values are the clamped ones: 199.999, 0 and 9999.
            Assert.Equal(199.999, reader.Settings.PresetValue);
            Assert.Equal(0, reader.Settings.Hysteresis);
            Assert.Equal(9999, reader.Settings.DelayTimer);
        }

        [Fact]
        public void SimulatedHgtUnitKeepsEachControllersSettingsAndReportsItsProduct()
        {
            StartedAppManager();
            // A null link with a Mock type: the unit answers without a Modbus peer.
            var unit = OnlineUnit(null, ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.SC_HG1_485);
            var writer = ControllerOf(unit, 1);
            writer.DisplaySettings.HighValue = 2.5;
            Assert.True(writer.WriteSettings());

            var again = ControllerOf(unit, 1);
            // Controller 0 never had settings written, so its HighValue stays 0; the mock keeps
            // settings separately per controller number.
            var other = ControllerOf(unit, 0);
            Assert.True(again.ReadSettings() && other.ReadSettings() && other.ReadInfo());
            Assert.Equal(2.5, again.Settings.HighValue);
            // Controller 1's 2.5 does not show through controller 0.
            Assert.Equal(0, other.Settings.HighValue);
            Assert.Equal(204800, other.ProductInfo.Key);
        }

        /// <summary>
        /// A unit with a fixed id and controller number 1, so over a ModbusUnitPeer it answers from
        /// map 1 (station 2).
        /// </summary>
        private static HGController ControllerOn(IHGComm comm, ConetEnums.ConnectionTypes type)
        {
            var connection = new ConnectionInfo { Type = type };
            // Unlike OnlineUnit, the id is the same on every call.
            var unit = new HGUnit(new Device(new DeviceId(new byte[] { 2, 2, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 }), "SC-HG1", connection, new HardwareInfo(), new DeviceStatus()), comm);
            var controller = new HGController(null) { ControllerNo = 1 };
            unit.AddController(controller);
            return controller;
        }

        [Fact]
        public void HgtReceivedAndReferenceWavesReadThroughItsUnit()
        {
            // Two points a register, the earlier in the high byte: received wave i, reference 255 - i,
            // edges at 96 and 160; the reference range register 0x0AF0 is points 10 to 240.
            var registers = new Dictionary<int, ushort> { { 2890, 0x0AF0 }, { 2891, 0 }, { 3256, 2 }, { 3257, 96 }, { 3258, 160 } };
            // 128 registers hold 256 points, two per register with the earlier point in the high
            // byte.
            for (int r = 0; r < 128; r++)
            {
                registers[3000 + r] = (ushort)(2 * r << 8 | 2 * r + 1);
                // The complement turns each byte b into 255 − b. For example, 0x0001 becomes
                // 0xFFFE: points 255 and 254.
                registers[3128 + r] = (ushort)~registers[3000 + r];
            }
            // Registers 3259 to 3266 are set to zero explicitly.
            Enumerable.Range(3259, 8).ToList().ForEach(r => registers[r] = 0);
            var peer = new ModbusUnitPeer();
            peer.Controllers[1] = registers;
            var controller = ControllerOn(peer, ConetEnums.ConnectionTypes.SC_HG1_485);

            Assert.True(controller.ReadRecievedWave());
            // Register 3000 + r gives Y values 2r and 2r+1, so the points run 0 to 255 in order.
            Assert.Equal(Enumerable.Range(0, 256).Select(i => (double)i), controller.RecievedWave.Select(p => p.Y));
            Assert.Equal(new[] { 96.0, 160 }, controller.RecievedWaveEdges.Select(p => p.X));
            Assert.True(controller.ReadReferenceWave());
            Assert.Equal(10, controller.ReferenceWaveFirstPoint);
            Assert.Equal(240, controller.ReferenceWaveLastPoint);
            // Points 10 to 240 inclusive: 240 − 10 + 1 = 231.
            Assert.Equal(231, controller.ReferenceWave.Count);
            // Point 10 of the reference is 255 − 10 = 245.
            Assert.Equal(new OxyPlot.DataPoint(10, 245), controller.ReferenceWave[0]);
        }

        [Fact]
        public void HgtMeasuredValuesAlarmAndSpeedEdgeThroughItsUnit()
        {
            var peer = new ModbusUnitPeer();
            // 3270/3271 give 123456 → 12.3456, and 3272/3273 give 10000 → 1.0. 3274 and 3276 start
            // at 0.
            peer.Controllers[1] = new Dictionary<int, ushort>
            {
                { 3270, 0xE240 }, { 3271, 0x0001 }, { 3272, 0x2710 }, { 3273, 0 }, { 3274, 0 }, { 3276, 0 },
            };
            var controller = ControllerOn(peer, ConetEnums.ConnectionTypes.SC_HG1_485);
            var path = Path.GetTempFileName();

            // the tree, the logging slot as the setting page fills it, and its CSV
            Assert.True(controller.ReadTreeValue());
            // The tree text carries the value scaled by 10000 with the unit.
            Assert.Equal("12.3456[mm]", controller.MeasuredValueText);
            controller.ClearLoggingDataList();
            Assert.True(controller.ReadAlarmInfoForLogging() && controller.ReadMeasuredValueForLogging());
            // Slot 0 is filled with the values just read, and the final argument is passed as
            // true.
            controller.UpdateLoggingData(0, controller.MeasuredValue, controller.AlarmInfo, true);
            Assert.Equal(MeasuredValuePropertyType.Valid, controller.LoggingDataList[0].MeasuredValueProperty);
            Assert.True(controller.OutputLoggingCsvData(path));
            // The last CSV line ends with the measured value.
            Assert.EndsWith("12.3456", File.ReadAllLines(path).Last());
            File.Delete(path);

            Assert.True(controller.ReadNormalValue());
            // 10000 at the 1/10000 scale gives 1.0.
            Assert.Equal(1.0, controller.NormalValue);
            Assert.True(controller.WriteSpeedEdgeConfig(true));
            // Enabling the speed edge writes 1 to 3276.
            Assert.Equal(1, peer.Controllers[1][3276]);
        }

        [Fact]
        public void SimulatedHgtUnitAnswersWaveValuesAndInsertDirection()
        {
            // With a Mock USB unit and no link, the wave, alarm, value and direction answers all
            // come from the mock.
            var controller = ControllerOn(null, ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.Usb);

            Assert.True(controller.ReadRecievedWave() && controller.ReadReferenceWave());
            Assert.Equal(256, controller.RecievedWave.Count);
            Assert.Equal(256, controller.ReferenceWave.Count);
            Assert.Equal(255, controller.ReferenceWaveLastPoint);
            Assert.Equal(new[] { 96.0, 160 }, controller.RecievedWaveEdges.Select(p => p.X));
            Assert.True(controller.ReadAlarmInfoForLogging() && controller.ReadMeasuredValueForLogging() && controller.ReadNormalValue());
            Assert.Equal(0, controller.AlarmInfo);
            Assert.Equal(5.0, controller.MeasuredValue);
            Assert.True(controller.ReadWorkInsertDirection());
            Assert.Equal(WorkInsertDirections.Top, controller.WorkInsertDirection);
            Assert.True(controller.WriteSpeedEdgeConfig(true));
        }

        /// <summary>
        /// Going online reads an HG unit's controllers up to the first number that does not answer;
        /// that probe's timeout must not leave the unit in Error, or the exit write skips it.
        /// </summary>
        [Fact]
        public void OnlineHgUnitReadUpToItsLastControllerStaysWritable()
        {
            var peer = new ModbusUnitPeer();
            // Both controllers get the same register values; station 3 has no map and is the probe
            // that times out.
            foreach (var id in new[] { 0, 1 })
            {
                peer.Controllers[id] = new Dictionary<int, ushort>
                {
                    { 1052, 1 }, { 1128, 1 }, { 1130, 0 }, { 1131, 0 }, { 1132, 1 }, { 1134, 0 },
                    { 2550, 1 }, { 2572, 10000 }, { 2573, 0 },
                };
            }
            var connection = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485 };
            var unit = new HGUnit(new Device(new DeviceId(new byte[] { 2, 3, 0, 0, 1, 2, 3, 4, 5, 6, 7, 9 }), "SC-HG1-485", connection, new HardwareInfo(), new DeviceStatus()), peer);

            // Going online must succeed even though its last probe timed out.
            Assert.True(StartedAppManager().UpdateDeviceOf(unit));

            Assert.NotEmpty(unit.Children_);
            // After the timed-out probe the unit is reported as connected, not in an error state.
            Assert.Equal(ConetEnums.ConnectionStatus.UsbConvertor, unit.DeviceInfo.ConnectionInfo.ConnectionState);
        }

        /// <summary>
        /// An address the RS-485 search has added is not offered to the next search of that port.
        /// </summary>
        [Fact]
        public void SearchedRs485AddressIsNotOfferedAgain()
        {
            var manager = StartedAppManager();
            // SerialOptions is filled through an object initializer on the existing options
            // object.
            var searched = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485, SerialOptions = { Port = "COM8", DeviceAddress = 5 } };
            manager.AppendRs485Device(new Device(new DeviceId(new byte[] { 2, 3, 0, 0, 5, 5, 5, 5, 5, 5, 5, 5 }), "SC-HG1-485", searched, new HardwareInfo(), new DeviceStatus()));
            var searchedHlg = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.UsbHLG2, SerialOptions = { Port = "COM8", DeviceAddress = 6 } };
            manager.AppendRs485Device(new Device(new DeviceId(new byte[] { 3, 0x40, 0, 0, 6, 6, 6, 6, 6, 6, 6, 6 }), "HL-G2", searchedHlg, new HardwareInfo(), new DeviceStatus()));
            // A unit of a product this tool does not know is not kept.
            manager.AppendRs485Device(new Device(new DeviceId(new byte[] { 9, 9, 0, 0, 7, 7, 7, 7, 7, 7, 7, 7 }), "?", searched, new HardwareInfo(), new DeviceStatus()));

            // Only addresses 5 and 6 come back. The unknown product shared address 5, so keeping
            // it would make 5 appear twice.
            Assert.Equal(new[] { 5, 6 }, manager.GetScannedRs485DeviceAddresses("COM8").OrderBy(address => address));
        }

        /// <summary>
        /// The program's AppManager as its start leaves it. Under the test host there is no entry
        /// assembly, so its constructor stops where it looks for the program's folder (its fields
        /// are set up by then); the database is opened from beside the tests instead.
        /// </summary>
        internal static AppManager StartedAppManager()
        {
            // The private static field that backs AppManager.Instance.
            var instance = typeof(AppManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            // Set up only once: later calls, from any test, reuse the same manager.
            if (instance.GetValue(null) == null)
            {
                // The object is allocated first so the constructor can run on it; the fields it
                // sets before throwing stay on this instance.
                var manager = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
                try
                {
                    // The private parameterless constructor is run on the already-allocated
                    // object; its exception arrives wrapped in TargetInvocationException and is
                    // ignored.
                    typeof(AppManager).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(manager, null);
                }
                catch (TargetInvocationException)
                {
                }
                // The database is opened from System/Cache beside the test binaries.
                var database = new DordeLin.Database(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Cache"));
                database.Open("Default.db");
                Solriro.ConetManager.Instance.ProductInfo = database.GetProducts();
                Solriro.ConetManager.Instance.NotificationInfo = database.GetNotifications();
                // Storing the instance here is what makes AppManager.Instance return this manager.
                instance.SetValue(null, manager);
            }
            return AppManager.Instance;
        }

        [Fact]
        public void ProjectFileOfHgUnitsOnlyWrittenBeforeStillOpens()
        {
            // A unit built from product data only, with no link.
            var unit = new HGUnit(new Product { Key = 131840, Name = "SC-HG1-485", Thumbnail = "none.png" });
            unit.AddController(new HGController(new Product { Key = 204800, Name = "HG-TC101", Thumbnail = "none.png" }) { ControllerNo = 0 });
            var path = Path.Combine(Path.GetTempPath(), "modelhg-" + Guid.NewGuid().ToString("N") + ".xml");
            // The file is written as a serialized Dictionary of unit id to unit, with a given
            // format version.
            Assert.True(FileHelper.Serialize(new Dictionary<string, HGUnit> { { unit.Id, unit } }, path, FileHelper.SerializeFormat.Indent, new Version("1.1.0.0")));
            StartedAppManager().ClearDevices();
            try
            {
                // The error callback returns false; the file must still open with one unit and one
                // controller.
                Assert.True(AppManager.Instance.ProjectFileOpen(path, error => false));
                Assert.Equal(204800, AppManager.Instance.EditDevices.OfType<HGUnit>().Single().Children_.Single().ProductInfo.Key);
            }
            finally
            {
                AppManager.Instance.ClearDevices();
                File.Delete(path);
                // Any .lock file beside the project file is removed too; File.Delete does nothing
                // when a file is absent.
                File.Delete(Path.ChangeExtension(path, ".lock"));
            }
        }

        [Fact]
        public void ProjectOfHgUnitPxAndHlg2SavedAndOpenedBackEqual()
        {
            var unit = new HGUnit(new Product { Key = 131840, Name = "SC-HG1-485", Thumbnail = "none.png" });
            var parent = new HGController(new Product { Key = 204800, Name = "HG-TC101", Thumbnail = "none.png" }) { ControllerNo = 0 };
            var child = new HGController(new Product { Key = 204802, Name = "HG-TC111", Thumbnail = "none.png" }) { ControllerNo = 1 };
            // Labels are set before the controllers are added, and the controllers are added child
            // first.
            parent.WriteLabel("line-1");
            child.WriteLabel("line-2");
            child.DisplaySettings.HighValue = 0.25;
            child.DisplaySettings.MeasureMode = MeasureModes.OpeCEN;
            unit.AddController(child);
            // Opening still returns the parent first (line-1, then line-2).
            unit.AddController(parent);
            var px = new PXController(new Product { Key = 262912, Name = "PX300", Thumbnail = "none.png" });
            px.WriteLabel("px-1");
            px.DisplaySettings.MountAngle = 30;
            var hlg = new HLGController(new Product { Key = 25344, Name = "HLG2", Thumbnail = "none.png" }, Drivers.HLG.Command.HLG2ProductTypes.Hlg205);
            hlg.WriteLabel("hlg-1");
            hlg.DisplaySettings.ThresholdA = 2.5;

            var path = Path.Combine(Path.GetTempPath(), "modelhg-" + Guid.NewGuid().ToString("N") + ".xml");
            StartedAppManager().ClearDevices();
            AppManager.Instance.AddDevice(unit);
            AppManager.Instance.AddDevice(px);
            AppManager.Instance.AddDevice(hlg);
            try
            {
                Assert.True(AppManager.Instance.ProjectFileSave(path));
                // This time the error callback returns true.
                Assert.True(AppManager.Instance.ProjectFileOpen(path, error => true));

                var opened = AppManager.Instance.EditDevices.OfType<HGUnit>().Single();
                Assert.NotSame(unit, opened);
                Assert.Equal(new[] { "line-1", "line-2" }, opened.Children_.Select(c => c.Label));
                Assert.Equal(new[] { 204800, 204802 }, opened.Children_.Select(c => c.ProductInfo.Key));
                // Each opened controller's settings must equal the saved controller's display
                // settings, pairwise in child order.
                Assert.True(opened.Children_.Zip(unit.Children_, (o, s) => EqualsHelper.ValueEquals(o.Settings, s.DisplaySettings)).All(equal => equal));
                Assert.False(opened.Children_[1].IsModified);
                var openedPx = AppManager.Instance.EditDevices.OfType<PXController>().Single();
                Assert.Equal("px-1", openedPx.Label);
                Assert.Equal(30, openedPx.Settings.MountAngle);
                Assert.False(openedPx.IsModified);
                var openedHlg = AppManager.Instance.EditDevices.OfType<HLGController>().Single();
                Assert.NotSame(hlg, openedHlg);
                Assert.Equal("hlg-1", openedHlg.Label);
                Assert.Equal(2.5, openedHlg.Settings.ThresholdA);
                Assert.False(openedHlg.IsModified);
            }
            finally
            {
                AppManager.Instance.ClearDevices();
                File.Delete(path);
                File.Delete(Path.ChangeExtension(path, ".lock"));
            }
        }
    }
}
