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
                Dictionary<int, ushort> registers;
                if (!Controllers.TryGetValue(TargetControllerId, out registers))
                {
                    // No controller at this number: the request times out, as on the bus.
                    command.Result = CommandBase.CommandResultTypes.Timeout;
                    return false;
                }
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
                { 2550, 1 }, { 2572, 10000 }, { 2573, 0 },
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
            Assert.False(controller.IsModified);

            // The preset value goes out as two registers, low word first; the key lock has no
            // HG-T command and comes back as an unsupported parameter.
            controller.DisplaySettings.PresetValue = -0.5;
            controller.DisplaySettings.IsAutoKeyLock = true;
            var unsupported = new List<string>();
            Assert.True(controller.WriteSettings(unsupported));
            Assert.Equal(0xEC78, peer.Controllers[1][1130]);
            Assert.Equal(0xFFFF, peer.Controllers[1][1131]);
            Assert.Single(unsupported);
            Assert.False(controller.IsModified);
        }

        /// <summary>
        /// Going online reads an HG unit's controllers up to the first number that does not answer;
        /// that probe's timeout must not leave the unit in Error, or the exit write skips it.
        /// </summary>
        [Fact]
        public void OnlineHgUnitReadUpToItsLastControllerStaysWritable()
        {
            var peer = new ModbusUnitPeer();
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

            Assert.True(StartedAppManager().UpdateDeviceOf(unit));

            Assert.NotEmpty(unit.Children_);
            Assert.Equal(ConetEnums.ConnectionStatus.UsbConvertor, unit.DeviceInfo.ConnectionInfo.ConnectionState);
        }

        /// <summary>
        /// An address the RS-485 search has added is not offered to the next search of that port.
        /// </summary>
        [Fact]
        public void SearchedRs485AddressIsNotOfferedAgain()
        {
            var manager = StartedAppManager();
            var searched = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485, SerialOptions = { Port = "COM8", DeviceAddress = 5 } };
            manager.AppendRs485Device(new Device(new DeviceId(new byte[] { 2, 3, 0, 0, 5, 5, 5, 5, 5, 5, 5, 5 }), "SC-HG1-485", searched, new HardwareInfo(), new DeviceStatus()));

            Assert.Equal(new[] { 5 }, manager.GetScannedRs485DeviceAddresses("COM8"));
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
