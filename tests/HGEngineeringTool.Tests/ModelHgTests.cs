using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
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
        /// command's own builders, answers it from a register map per controller, and hands the
        /// reply data section back to the command.
        /// </summary>
        private sealed class ModbusUnitPeer : IHGComm
        {
            public Dictionary<int, Dictionary<int, ushort>> Controllers { get; } = new Dictionary<int, Dictionary<int, ushort>>();

            public int TargetControllerId { get; set; }

            public bool SendCommand(CommandBase command)
            {
                var frame = command.CreateModbusCommandHeader().Concat(command.GetDataSection() ?? new byte[0]).ToArray();
                var registers = Controllers[TargetControllerId];
                int address = frame[2] << 8 | frame[3];
                var reply = new List<byte>();
                switch (frame[1])
                {
                    case 0x03:
                        for (int r = 0; r < (frame[4] << 8 | frame[5]); r++)
                        {
                            reply.Add((byte)(registers[address + r] >> 8));
                            reply.Add((byte)registers[address + r]);
                        }
                        break;
                    case 0x06:
                        registers[address] = (ushort)(frame[4] << 8 | frame[5]);
                        break;
                    case 0x10:
                        for (int r = 0; r < (frame[4] << 8 | frame[5]); r++)
                        {
                            registers[address + r] = (ushort)(frame[7 + r * 2] << 8 | frame[8 + r * 2]);
                        }
                        break;
                }

                command.Result = CommandBase.CommandResultTypes.OkResponse;
                return command.SetDataSection(reply.ToArray());
            }

            public void Close()
            {
            }
        }

        [Fact]
        public void HgtControllerSettingsReadAndWrittenThroughItsUnit()
        {
            var peer = new ModbusUnitPeer();
            peer.Controllers[1] = new Dictionary<int, ushort>
            {
                { 1052, 1 }, { 1128, 1 }, { 1130, 0xE240 }, { 1131, 0x0001 }, { 1132, 1 }, { 1134, 0 },
                { 2550, 1 }, { 2572, 10000 }, { 2573, 0 }, { 3275, 1 },
            };
            var connection = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485 };
            var unit = new HGUnit(new Device(new DeviceId(new byte[] { 2, 3, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 }), "SC-HG1-485", connection, new HardwareInfo(), new DeviceStatus()), peer);
            var controller = new HGController((Product)null) { ControllerNo = 1 };
            unit.AddController(controller);

            Assert.True(controller.ReadSettings());
            Assert.Equal(OutputModes.NC, controller.Settings.OutputMode);
            Assert.True(controller.Settings.Preset);
            Assert.Equal(12.3456, controller.Settings.PresetValue);
            Assert.Equal(PresetDataTypes.Judge, controller.Settings.PresetData);
            Assert.True(controller.Settings.IsExInReferenceWaveMemory);
            Assert.Equal(1.0, controller.Settings.TabThresholdValue);
            Assert.Equal(WorkInsertDirections.Bottom, controller.WorkInsertDirection);
            Assert.False(controller.IsModified);

            // The preset value goes out as two registers, low word first; the key lock has no
            // HG-T command and comes back as an unsupported parameter.
            controller.DisplaySettings.PresetValue = -0.5;
            controller.DisplaySettings.IsAutoKeyLock = true;
            controller.SetWorkInsertDirection(WorkInsertDirections.Top);
            var unsupported = new List<string>();
            Assert.True(controller.WriteSettings(unsupported));
            Assert.Equal(0xEC78, peer.Controllers[1][1130]);
            Assert.Equal(0xFFFF, peer.Controllers[1][1131]);
            Assert.Equal(0, peer.Controllers[1][3275]);
            Assert.Single(unsupported);
            Assert.False(controller.IsModified);
        }

        private static HGController ControllerOn(IHGComm comm, ConetEnums.ConnectionTypes type)
        {
            var connection = new ConnectionInfo { Type = type };
            var unit = new HGUnit(new Device(new DeviceId(new byte[] { 2, 2, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 }), "SC-HG1", connection, new HardwareInfo(), new DeviceStatus()), comm);
            var controller = new HGController((Product)null) { ControllerNo = 1 };
            unit.AddController(controller);
            return controller;
        }

        [Fact]
        public void HgtReceivedAndReferenceWavesReadThroughItsUnit()
        {
            // Two points a register, the earlier in the high byte: received wave i, reference 255 - i,
            // edges at 96 and 160; the reference range register 0x0AF0 is points 10 to 240.
            var registers = new Dictionary<int, ushort> { { 2890, 0x0AF0 }, { 2891, 0 }, { 3256, 2 }, { 3257, 96 }, { 3258, 160 } };
            for (int r = 0; r < 128; r++)
            {
                registers[3000 + r] = (ushort)(2 * r << 8 | 2 * r + 1);
                registers[3128 + r] = (ushort)~registers[3000 + r];
            }
            Enumerable.Range(3259, 8).ToList().ForEach(r => registers[r] = 0);
            var peer = new ModbusUnitPeer();
            peer.Controllers[1] = registers;
            var controller = ControllerOn(peer, ConetEnums.ConnectionTypes.SC_HG1_485);

            Assert.True(controller.ReadRecievedWave());
            Assert.Equal(Enumerable.Range(0, 256).Select(i => (double)i), controller.RecievedWave.Select(p => p.Y));
            Assert.Equal(new[] { 96.0, 160 }, controller.RecievedWaveEdges.Select(p => p.X));
            Assert.True(controller.ReadReferenceWave());
            Assert.Equal(10, controller.ReferenceWaveFirstPoint);
            Assert.Equal(240, controller.ReferenceWaveLastPoint);
            Assert.Equal(231, controller.ReferenceWave.Count);
            Assert.Equal(new OxyPlot.DataPoint(10, 245), controller.ReferenceWave[0]);
        }

        [Fact]
        public void HgtMeasuredValuesAlarmAndSpeedEdgeThroughItsUnit()
        {
            var peer = new ModbusUnitPeer();
            peer.Controllers[1] = new Dictionary<int, ushort>
            {
                { 3270, 0xE240 }, { 3271, 0x0001 }, { 3272, 0x2710 }, { 3273, 0 }, { 3274, 0 }, { 3276, 0 },
            };
            var controller = ControllerOn(peer, ConetEnums.ConnectionTypes.SC_HG1_485);
            var path = Path.GetTempFileName();

            // the tree, the logging slot as the setting page fills it, and its CSV
            Assert.True(controller.ReadTreeValue());
            Assert.Equal("12.3456[mm]", controller.MeasuredValueText);
            controller.ClearLoggingDataList();
            Assert.True(controller.ReadAlarmInfoForLogging() && controller.ReadMeasuredValueForLogging());
            controller.UpdateLoggingData(0, controller.MeasuredValue, controller.AlarmInfo, true);
            Assert.Equal(MeasuredValuePropertyType.Valid, controller.LoggingDataList[0].MeasuredValueProperty);
            Assert.True(controller.OutputLoggingCsvData(path));
            Assert.EndsWith("12.3456", File.ReadAllLines(path).Last());
            File.Delete(path);

            Assert.True(controller.ReadNormalValue());
            Assert.Equal(1.0, controller.NormalValue);
            Assert.True(controller.WriteSpeedEdgeConfig(true));
            Assert.Equal(1, peer.Controllers[1][3276]);
        }

        [Fact]
        public void SimulatedHgtUnitAnswersWaveValuesAndInsertDirection()
        {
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
        /// The program's AppManager as its start leaves it. Under the test host there is no entry
        /// assembly, so its constructor stops where it looks for the program's folder (its fields
        /// are set up by then); the database is opened from beside the tests instead.
        /// </summary>
        internal static AppManager StartedAppManager()
        {
            var instance = typeof(AppManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (instance.GetValue(null) == null)
            {
                var manager = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
                try
                {
                    typeof(AppManager).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(manager, null);
                }
                catch (TargetInvocationException)
                {
                }
                var database = new DordeLin.Database(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Cache"));
                database.Open("Default.db");
                Solriro.ConetManager.Instance.ProductInfo = database.GetProducts();
                instance.SetValue(null, manager);
            }
            return AppManager.Instance;
        }

        [Fact]
        public void HgtProjectWithTwoControllersSavedAndOpenedBackEqual()
        {
            var unit = new HGUnit(new Product { Key = 131840, Name = "SC-HG1-485", Thumbnail = "none.png" });
            var parent = new HGController(new Product { Key = 204800, Name = "HG-TC101", Thumbnail = "none.png" }) { ControllerNo = 0 };
            var child = new HGController(new Product { Key = 204802, Name = "HG-TC111", Thumbnail = "none.png" }) { ControllerNo = 1 };
            parent.WriteLabel("line-1");
            child.WriteLabel("line-2");
            child.DisplaySettings.HighValue = 0.25;
            child.DisplaySettings.MeasureMode = MeasureModes.OpeCEN;
            unit.AddController(child);
            unit.AddController(parent);

            var path = Path.Combine(Path.GetTempPath(), "modelhg-" + Guid.NewGuid().ToString("N") + ".xml");
            StartedAppManager().ClearDevices();
            AppManager.Instance.AddDevice(unit);
            try
            {
                Assert.True(AppManager.Instance.ProjectFileSave(path));
                Assert.True(AppManager.Instance.ProjectFileOpen(path, error => true));

                var opened = AppManager.Instance.EditDevices.OfType<HGUnit>().Single();
                Assert.NotSame(unit, opened);
                Assert.Equal(new[] { "line-1", "line-2" }, opened.Children_.Select(c => c.Label));
                Assert.Equal(new[] { 204800, 204802 }, opened.Children_.Select(c => c.ProductInfo.Key));
                Assert.True(opened.Children_.Zip(unit.Children_, (o, s) => EqualsHelper.ValueEquals(o.Settings, s.DisplaySettings)).All(equal => equal));
                Assert.False(opened.Children_[1].IsModified);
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
