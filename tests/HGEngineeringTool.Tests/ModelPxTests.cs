/*
 * Exercises the PX model against simulated units and in pure geometry. SimulatedPx builds a
 * controller on a mock USB device named by its serial; the tests rely on a writer and a later
 * reader with the same serial seeing the same settings. MockFolder writes a device file where
 * DeviceMockManager loads mocks, and its caller must delete the folder and unload the mocks in
 * finally. The other tests cover copying rows between controllers, forced outputs, the zone
 * polygon sampled into points, the inside test and the polar conversion with a mount angle.
 */
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using Solriro;
using Solriro.Drivers;
using Solriro.Models;
using Solriro.Types;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// PX model: zone settings through the PX commands of a simulated unit, and the zone geometry.
    /// </summary>
    public class ModelPxTests
    {
        private static PXController SimulatedPx(string serialNo)
        {
            // The device id is these four zero bytes followed by the ASCII bytes of the serial.
            var code = new byte[] { 0, 0, 0, 0 };
            var ci = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.Usb };
            var device = new Device(new DeviceId(code.Concat(Encoding.ASCII.GetBytes(serialNo)).ToArray()), "PX", ci, new HardwareInfo(), new DeviceStatus());
            return new PXController(device);
        }

        /// <summary>
        /// A folder holding the device as DeviceMockManager keeps its simulated devices, with the
        /// discovery pointed at it and at this machine.
        /// </summary>
        internal static string MockFolder(Device mock)
        {
            // A GUID-named folder keeps runs apart; the trailing separator lets file paths be
            // built by plain concatenation.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // The file is named after the device code string and holds the BinaryFormatter form of
            // the device.
            using (var fs = File.Create(dir + mock.DeviceId.DeviceCodeString + ".bin"))
            {
                new BinaryFormatter().Serialize(fs, mock);
            }
            ConetManager.MockPath = dir;
            // Unloading after the path is set makes the next update load mocks from this folder,
            // not ones loaded earlier.
            DeviceMockManager.UnloadMocks();
            Solriro.Drivers.Conet.ConetComm.BroadcastAddress = System.Net.IPAddress.Loopback;
            return dir;
        }

        [Fact]
        public void FoundMockPxUnitComesOnlineAndReadsItsSettings()
        {
            // A PX300 USB mock (product 262912), as DeviceMockManager keeps it, found through
            // ConetManager and taken in by AppManager as a PXController on the simulated unit.
            var ci = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.Usb, SerialOptions = { Port = "COM0" } };
            // FirmwareVersionForWd is the value the controller must later report as Version.
            var mock = new Device(new DeviceId(new byte[] { 0x04, 0x03, 0, 0, 0x50, 0x58, 0x54, 0x30, 0x30, 0x30, 0x30, 0x32 }), "PX300", ci, new HardwareInfo { FirmwareVersionForWd = "1.2.34" }, new DeviceStatus());
            string dir = MockFolder(mock);
            try
            {
                var manager = ModelHgTests.StartedAppManager();
                manager.UpdateDevices(ConetManager.UpdateTypes.Existence | ConetManager.UpdateTypes.State);

                // Single fails if no PXController, or more than one, carries the mock's code.
                var px = manager.FoundDevices.OfType<PXController>().Single(c => c.DeviceInfo.DeviceId.DeviceCodeString == mock.DeviceId.DeviceCodeString);
                Assert.True(px.ReadSettings());
                Assert.Equal("1.2.34", px.Version);
            }
            finally
            {
                Directory.Delete(dir, true);
                // Unloading as well as deleting keeps the mock from staying loaded for later
                // tests.
                DeviceMockManager.UnloadMocks();
            }
        }

        [Fact]
        public void ZoneSettingsWrittenToSimulatedUnitAreReadBack()
        {
            var writer = SimulatedPx("PXT00001");
            // A slot away from zone 0 and area 0 shows whether the read lands in the right place.
            var area = writer.DisplaySettings.ZoneSetting[2].AreaSettings[1];
            // Three vertices with distinct radii and angles; the 45.5 must come back without
            // rounding.
            area.DataPoints = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, 1500, 45.5, 0),
                new PXPoint(0, 0, 1, 2500, 180, 0),
                new PXPoint(0, 0, 2, 1200, 300, 0),
            };
            area.OnDelayTime = 7;
            writer.DisplaySettings.MountAngle = 12.5;

            // The changes are made in DisplaySettings, and the reader then finds them in Settings.
            Assert.True(writer.WriteSettings());

            var reader = SimulatedPx("PXT00001");
            Assert.True(reader.ReadSettings());
            var read = reader.Settings.ZoneSetting[2].AreaSettings[1];
            Assert.Equal(new[] { 1500.0, 2500, 1200 }, read.DataPoints.Select(p => p.R));
            Assert.Equal(new[] { 45.5, 180, 300 }, read.DataPoints.Select(p => p.Th));
            Assert.Equal((short)7, read.OnDelayTime);
            Assert.Equal(12.5, reader.Settings.MountAngle);
            // A fresh read must leave the reader counted as unmodified.
            Assert.False(reader.IsModified);
        }

        /// <summary>
        /// Select-paste copies the chosen rows from the copy source into the target: the PX
        /// Threshold row (each area's detection values), and an HL-G2's settings as one row.
        /// (HLGController's constructors JIT Dispatcher.Invoke, which Mono lacks, so the HL-G2s
        /// are made without them.)
        /// </summary>
        [Fact]
        public void SelectPasteGoesFromSourceToTarget()
        {
            // Offline controllers built from a Product, with no device behind them.
            var source = new PXController(new Product { Key = 262912, Name = "PX300" });
            var target = new PXController(new Product { Key = 262912, Name = "PX300" });
            source.DisplaySettings.ZoneSetting[3].AreaSettings[2].MinimumDetectionSize = 50;
            source.DisplaySettings.ZoneSetting[3].AreaSettings[2].OffDelayTime = 9;

            // Only the Threshold row is chosen, and it carries the area's MinimumDetectionSize and
            // OffDelayTime to the same zone and area.
            Assert.True(source.SelectPaste(target, new List<Enum> { ParameterTypes.Threshold }));
            Assert.Equal((short)50, target.DisplaySettings.ZoneSetting[3].AreaSettings[2].MinimumDetectionSize);
            Assert.Equal((short)9, target.DisplaySettings.ZoneSetting[3].AreaSettings[2].OffDelayTime);

            var hlgSource = new HLGController(new Product { Key = 25344, Name = "HLG2" }, Drivers.HLG.Command.HLG2ProductTypes.Hlg205);
            var hlgTarget = new HLGController(new Product { Key = 25344, Name = "HLG2" }, Drivers.HLG.Command.HLG2ProductTypes.Hlg205);
            hlgSource.DisplaySettings.ThresholdA = 2.5;
            Assert.True(hlgSource.SelectPaste(hlgTarget, new List<Enum> { ParameterTypes.Threshold }));
            Assert.Equal(2.5, hlgTarget.DisplaySettings.ThresholdA);
        }

        [Fact]
        public void ForcedOutputsStayForcedOnSimulatedUnit()
        {
            var px = SimulatedPx("PXT00002");
            // A separate output read on the same serial must return these four states.
            Assert.True(px.WriteForcedOutput(new[] { true, false, true, false }, true));

            // The output read that the I/O poll sends.
            var read = new ComTestOutput();
            read.DummyResponse(px.SerialNo);

            Assert.Equal(new[] { true, false, true, false }, read.Outputs);
        }

        [Fact]
        public void ZoneDataFollowsPolygonEdgesAndIsZeroWhenDisabled()
        {
            // A diamond with all four vertices 1000 from the origin at 90, 180, 270 and 0 degrees.
            var area = new PXAreaSetting(0);
            area.DataPoints = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, 1000, 90, 0),
                new PXPoint(0, 0, 1, 1000, 180, 0),
                new PXPoint(0, 0, 2, 1000, 270, 0),
                new PXPoint(0, 0, 3, 1000, 0, 0),
            };

            var zoneData = area.CreateZoneData();

            // The indices checked below imply half-degree steps from 40°, so 561 points reach 40 +
            // 560 / 2 = 320°; index 280 is 180° and index 190 is 135°.
            Assert.Equal(561, zoneData.Count);
            // 40° + 2 * 140 = 180°: straight ahead to the vertex; 135°: the edge of the diamond.
            Assert.Equal(1000.0, zoneData[280].R);
            // At 135° the ray meets the edge between the 90° and 180° vertices at 1000 / √2 ≈
            // 707.1, which the sample gives as 707.
            Assert.Equal(707.0, zoneData[190].R);
            area.IsEnable = false;
            // Every point of a disabled area has radius 0.
            Assert.All(area.CreateZoneData(), p => Assert.Equal(0.0, p.R));
        }

        [Fact]
        public void HitTestTellsInsideFromOutside()
        {
            var triangle = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, 1000, 40, 0),
                new PXPoint(0, 0, 1, 1000, 180, 0),
                new PXPoint(0, 0, 2, 1000, 320, 0),
            };

            // The point built from all zeros lies inside; the point at 1500 straight ahead lies
            // beyond the 1000 vertex.
            Assert.True(PXPoint.HitTest(new PXPoint(0, 0, 0, 0), triangle));
            Assert.False(PXPoint.HitTest(new PXPoint(0, 0, 0, 1500, 180, 0), triangle));
        }

        [Fact]
        public void PolarAngleFollowsTheMountAngle()
        {
            // 180° is straight ahead (up); the mount angle turns the point clockwise on screen.
            var ahead = new PXPoint(0, 0, 0, 1000, 180, 0);
            // Six-digit precision allows for the rounding of the sine and cosine.
            Assert.Equal(0, ahead.X, 6);
            Assert.Equal(1000, ahead.Y, 6);

            // A mount angle of 90 turns the point straight ahead to X 1000 and Y 0.
            ahead.Th0 = 90;
            Assert.Equal(1000, ahead.X, 6);
            Assert.Equal(0, ahead.Y, 6);

            // Round trip: ToDataPoint, then the constructor with mount angle 90, must give back Th
            // 180 and R 1000; R is checked to 3 digits only.
            var fromScreen = new PXPoint(ahead.ToDataPoint(), 0, 90);
            Assert.Equal(180, fromScreen.Th, 6);
            Assert.Equal(1000, fromScreen.R, 3);
        }
    }
}
