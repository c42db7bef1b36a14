using CommonUI.UserControls.DeviceTree;
using CommonUI.UserControls.PropertyGrid;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Pages;
using Solriro;
using Solriro.Models;
using Solriro.Types;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;
using StandIn = IOLinkMasterStandIn.IOLinkMasterStandIn;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// IO-Link master and its port devices against the stand-in master on 127.0.0.1: the master
    /// comes online with its ports, device parameters are read and written, process data, the
    /// events of a maintenance model, the master's label. (IOLinkDevice's images are left out
    /// under Mono, which has no WPF; the program's own paths run.)
    /// </summary>
    public class ModelIoLinkMasterTests
    {
        /// <summary>
        /// A master found as a simulated device (product 790274) whose address points at the
        /// stand-in, taken online by AppManager with the sample IODD registered. Port 1 holds the
        /// sample device, port 2 the same device reporting a maintenance model, ports 3 and 4 none.
        /// </summary>
        private sealed class OnlineMaster : IDisposable
        {
            private readonly string dir;

            public StandIn StandIn { get; } = new StandIn();

            public IOLinkMasterLG2 Master { get; }

            public OnlineMaster([CallerFilePath] string source = "")
            {
                StandIn.SetText(0x01000000 + 0x118, "M-0001");
                AddDevice(0, "SMP-1");
                AddDevice(1, "HG-C1030");
                // The IODD file is found next to this source file through CallerFilePath; Dispose
                // removes it again by its key.
                Assert.True(IODDManager.Instance.RegistIODD(Path.Combine(Path.GetDirectoryName(source), "ModelIoLinkTests.iodd.xml")));

                var ci = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.IO_LINK };
                ci.IPv4[0].IpAddress = "127.0.0.1";
                ci.IPv4[0].Port1.Number = (ushort)StandIn.Port;
                var code = new byte[] { 0x0C, 0x0F, 0x02, 0 }.Concat(Encoding.ASCII.GetBytes(Guid.NewGuid().ToString("N").Substring(0, 8))).ToArray();
                var mock = new Device(new DeviceId(code), "LG2", ci, new HardwareInfo(), new DeviceStatus());
                // The returned folder is deleted in Dispose.
                dir = ModelPxTests.MockFolder(mock);

                var manager = ModelHgTests.StartedAppManager();
                manager.UpdateDevices(ConetManager.UpdateTypes.Existence | ConetManager.UpdateTypes.State);
                // Single throws if discovery found no master with this id, or more than one.
                Master = manager.FoundDevices.OfType<IOLinkMasterLG2>().Single(m => m.Id == mock.DeviceId.Key);
                // The master must be online before its Children hold the port devices that Port
                // reads.
                Assert.True(manager.UpdateDeviceOf(Master));
            }

            /// <summary>
            /// Ports are counted from zero, so Port(0) is port 1; the cast throws if that child is
            /// not an IOLinkDevice.
            /// </summary>
            public IOLinkDevice Port(int port) => (IOLinkDevice)Master.Children[port];

            /// <summary>The sample device (vendor 310, device 1234) on a port: Mode 1, Setpoint 250, Tag, Threshold 75.</summary>
            private void AddDevice(int port, string productId)
            {
                // Keys are (port, index, subindex), with the port counted from zero like Port.
                var p = StandIn.Parameters;
                p[(port, 0x00, 0)] = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0x01, 0x36, 0x00, 0x04, 0xD2, 0, 0, 0, 0 };
                p[(port, 0x13, 0)] = Encoding.ASCII.GetBytes(productId);
                p[(port, 64, 0)] = new byte[] { 1 };
                p[(port, 65, 0)] = new byte[] { 0x00, 0xFA };
                // The text is padded to 16 bytes with NUL; the model shows it without the padding
                // (DevicePageOpensWithTheDeviceValues).
                p[(port, 66, 0)] = Encoding.ASCII.GetBytes("from-device".PadRight(16, '\0'));
                p[(port, 67, 0)] = new byte[] { 0x00, 0x4B };
                StandIn.Ranges[(port, 65, 0)] = (0, 1000);
                StandIn.Ranges[(port, 67, 0)] = (-500, 500);
            }

            public void Dispose()
            {
                StandIn.Dispose();
                IODDManager.Instance.Delete(IODDManager.Instance.Iodds.Single(x => x.Key == "310-1234-V1.1").Key);
                Directory.Delete(dir, true);
                // Unloading the mocks keeps this master out of the next test's discovery.
                DeviceMockManager.UnloadMocks();
            }
        }

        private static PropertyGridItemBase Item(IOLinkDevice device, ushort index)
        {
            // Group items have no Identity and are skipped; Single throws unless exactly one item
            // carries the index.
            return device.Parameters.SelectMany(Flatten).Single(x => x.Identity?.Index == index);
        }

        private static System.Collections.Generic.IEnumerable<PropertyGridItemBase> Flatten(PropertyGridItemBase item)
        {
            // Depth first with the parent before its children; a null Children counts as empty.
            return new[] { item }.Concat((item.Children ?? new System.Collections.ObjectModel.ObservableCollection<PropertyGridItemBase>()).SelectMany(Flatten));
        }

        [Fact]
        public void FoundMasterComesOnlineWithItsPorts()
        {
            using (var online = new OnlineMaster())
            {
                Assert.Equal("M-0001", online.Master.SerialNo);
                Assert.Equal(4, online.Master.Children.Count);
                Assert.Equal(AppManager.IOLinkDeviceProductId, online.Port(0).ProductInfo.Key);
                Assert.NotNull(online.Port(0).IODD);
                Assert.Equal(AppManager.HGC1030ProductId, online.Port(1).ProductInfo.Key);
                Assert.True(online.Port(1).IsLorvolinMaintenanceDevice);
                // Port 3 has no device, so it gets the product key for a port in IO-Link mode
                // without a device.
                Assert.Equal(AppManager.IOLinkPortModeIOLinkOfNotDeviceProductId, online.Port(2).ProductInfo.Key);
            }
        }

        [Fact]
        public void DevicePageOpensWithTheDeviceValues()
        {
            using (var online = new OnlineMaster())
            {
                AppManager.Instance.SelectedDevice = online.Port(0);
                var page = new IOLinkDeviceSettingTabPageVm();
                // Entering the page reads the device, so its values are there after ExitPage and
                // none counts as changed.
                page.EnterPage();
                page.ExitPage();

                Assert.Equal("from-device", Item(page.Device, 66).DisplayValue);
                Assert.Equal((short)75, Item(page.Device, 67).DisplayValue);
                Assert.DoesNotContain(page.Device.Parameters.SelectMany(Flatten), x => x.IsValueChanged);
            }
        }

        [Fact]
        public void ChangedParametersAreWrittenAndReadBack()
        {
            using (var online = new OnlineMaster())
            {
                var device = online.Port(0);
                // Parameters stay empty until a read (see
                // PasteBetweenUnreadDevicesWritesTheSourceValues), so Item would find nothing
                // without this call.
                Assert.True(device.ReadSettings());
                ((PropertyGridItemEnum<byte>)Item(device, 64)).SelectedItem = ((PropertyGridItemEnum<byte>)Item(device, 64)).Items.First(x => x.Name == "Off");
                ((PropertyGridItemNumeric<short>)Item(device, 65)).NumericValue = 12.3;
                Item(device, 66).DisplayValue = "line-B";
                Item(device, 67).DisplayValue = (short)-300;

                Assert.True(device.WriteSettings());
                Assert.DoesNotContain(device.Parameters.SelectMany(Flatten), x => x.IsValueChanged);
                Assert.Equal(new byte[] { 0 }, online.StandIn.Parameters[(0, 64, 0)]);
                Assert.Equal(new byte[] { 0x00, 0x7B }, online.StandIn.Parameters[(0, 65, 0)]);
                Assert.Equal(new byte[] { 0xFE, 0xD4 }, online.StandIn.Parameters[(0, 67, 0)]);

                Assert.True(device.ReadSettings());
                Assert.Equal((byte)0, Item(device, 64).DisplayValue);
                Assert.Equal((short)123, Item(device, 65).DisplayValue);
                Assert.Equal("line-B", Item(device, 66).DisplayValue);
                Assert.Equal((short)-300, Item(device, 67).DisplayValue);
            }
        }

        [Fact]
        public void PasteBetweenUnreadDevicesWritesTheSourceValues()
        {
            using (var online = new OnlineMaster())
            {
                // 0x012C is 300, set for port 1 before either device has been read.
                online.StandIn.Parameters[(0, 65, 0)] = new byte[] { 0x01, 0x2C };
                Assert.All(new[] { online.Port(0), online.Port(1) }, d => Assert.Empty(d.Parameters));

                // Neither device has been read, so the values pasted into port 2 are 300 read from
                // port 1 and not the fixture's 250.
                Assert.True(online.Port(0).Paste(online.Port(1)));
                Assert.True(online.Port(1).WriteSettings());
                Assert.Equal(new byte[] { 0x01, 0x2C }, online.StandIn.Parameters[(1, 65, 0)]);
            }
        }

        [Fact]
        public void RefusedValueMakesTheWriteFail()
        {
            using (var online = new OnlineMaster())
            {
                var device = online.Port(0);
                Assert.True(device.ReadSettings());
                Item(device, 67).DisplayValue = (short)900;

                Assert.False(device.WriteSettings());
                Assert.True(Item(device, 67).IsValueChanged);
                Assert.Equal(new byte[] { 0x00, 0x4B }, online.StandIn.Parameters[(0, 67, 0)]);
            }
        }

        [Fact]
        public void ProcessDataReadAndWritten()
        {
            using (var online = new OnlineMaster())
            {
                var device = online.Port(0);
                // The word 0x2C01 gives the bytes 0x01, 0x2C, read big-endian as 0x012C = 300; the
                // write below shows the same mapping, first byte into the low byte.
                online.StandIn.Memory[0] = 0x2C01;
                Assert.True(device.ReadTreeValue());
                Assert.Equal("300", device.MeasuredValueText);

                Assert.True(device.WriteProcessData(new byte[] { 0x12, 0x34 }));
                Assert.Equal(0x3412, online.StandIn.Memory[(uint)device.WriteIndexOut]);

                // Behind a unit whose I/O starts elsewhere, the write names that start as the reads do.
                device.XyTop = 0x20;
                var field = typeof(IOLinkDevice).GetField("sendCommand", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                var send = (Func<Solriro.Drivers.EZSocket.EZSCommandBase, bool>)field.GetValue(device);
                var tops = new System.Collections.Generic.List<int>();
                // The private sendCommand delegate is swapped for a wrapper that records each
                // command's XyTop and then sends it the usual way; the cast throws if any command
                // sent is not a CPUBufferMemoryCommand.
                field.SetValue(device, (Func<Solriro.Drivers.EZSocket.EZSCommandBase, bool>)(command => { tops.Add(((Solriro.Drivers.EZSocket.CPUBufferMemoryCommand)command).XyTop); return send(command); }));
                Assert.True(device.WriteProcessData(new byte[] { 0x12, 0x34 }));
                // Exactly one command was sent, and it carried the unit's start 0x20.
                Assert.Equal(new[] { 0x20 }, tops);
            }
        }

        [Fact]
        public void MaintenanceModelReadsItsEventsAndCounters()
        {
            using (var online = new OnlineMaster())
            {
                var device = online.Port(1);
                online.StandIn.Memory[(uint)device.ReadIndexIn] = 0xC000;
                online.StandIn.Parameters[(1, 0x25, 0)] = new byte[] { 0x42, 0x10 };
                // 0x42, 0x10 read big-endian is 0x4210 = 16912, the event code below; 0, 0, 0x01,
                // 0x00 gives 256, the operating time.
                online.StandIn.Parameters[(1, 0xA3, 0)] = new byte[] { 0, 0, 0x01, 0x00 };

                Assert.True(device.ReadErrorAndAlarm());
                Assert.True(device.ReadMaintenanceInfo());
                Assert.Equal(DisplayStates.Error, device.DisplayState);
                Assert.Equal(16912, device.EventCode);
                Assert.Equal("Lens dirty", device.EventText);
                Assert.Equal(256u, device.OperatingTime);
            }
        }

        [Fact]
        public void MasterLabelIsKept()
        {
            using (var online = new OnlineMaster())
            {
                // The info page's Label setter names the main window (WPF), so it does not load
                // under Mono; the master's own label keeping is run.
                Assert.True(online.Master.WriteLabel("line-M"));

                Assert.Equal("line-M", online.Master.Label);
                // A new master made from the same DeviceInfo shows the label as well, so the label
                // is kept in what DeviceInfo carries.
                Assert.Equal("line-M", new IOLinkMasterLG2(online.Master.DeviceInfo).Label);
            }
        }
    }
}
