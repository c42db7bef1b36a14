using CommonUI.UserControls.DeviceTree;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Utilities.Helpers;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Items;
using HGEngineeringTool.ViewModel.Pages;
using Solriro.Models;
using Solriro.Types;
using Solriro;
using SolveRex;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// View-model rules that run without WPF: the device choice of the start-up and go-online
    /// dialogs, the firmware update result codes and the PX settings page's zones and scan view.
    /// (UnitSelectDialogVm's SelectType setter calls the Dispatcher, so that dialog does not load
    /// under Mono; DelegateCommand.Execute posts to the Dispatcher, so the PX page's command
    /// handlers are called by name.)
    /// </summary>
    public class ViewModelTests
    {
        private static DeviceSelectorItem DeviceRow(bool isSelected)
        {
            return new DeviceSelectorItem(new HGUnit(new Product { Key = 131584, Name = "HG-T" }), StyleType.Device) { IsSelected = isSelected };
        }

        /// <summary>
        /// Puts the given devices where DeviceMockManager loads its simulated units from (written
        /// here, since SaveMock sets a Windows ACL that Mono lacks) and points discovery at this
        /// machine. Returns the folder to delete.
        /// </summary>
        private static string MockStore(params Device[] devices)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            foreach (var device in devices)
            {
                using (var fs = File.Create(dir + device.DeviceId.DeviceCodeString + ".bin"))
                {
                    new BinaryFormatter().Serialize(fs, device);
                }
            }
            ConetManager.MockPath = dir;
            DeviceMockManager.UnloadMocks();
            Solriro.Drivers.Conet.ConetComm.BroadcastAddress = System.Net.IPAddress.Loopback;
            return dir;
        }

        [Fact]
        public void StartupReadDeviceTakesTheCheckedDevices()
        {
            var vm = new StartupDialogVm();
            var chosen = DeviceRow(true);
            vm.Items.Add(chosen);
            vm.Items.Add(DeviceRow(false));
            vm.Items.Add(new DeviceSelectorItem("COM3", StyleType.ComPort));

            vm.SelectedType = StartupDialogVm.SelectTypes.ReadDevice;

            Assert.True(vm.OkCommand.CanExecute(null));
            Assert.Equal(new[] { chosen }, vm.SelectedItems);
        }

        [Fact]
        public void GoOnlineOkTakesTheCheckedFoundDevice()
        {
            var vm = new GoOnlineDialogVm(new HGUnit(new Product { Key = 131584, Name = "HG-T" }), Solriro.Types.ConetEnums.ConnectionTypes.Usb_Hgt);
            var chosen = DeviceRow(true);
            vm.Items.Add(DeviceRow(false));
            vm.Items.Add(chosen);

            Assert.True(vm.OkCommand.CanExecute(null));
            Assert.Same(chosen, vm.SelectedItem);
        }

        /// <summary>
        /// The simulated units DeviceMockManager keeps (HG-T USB and PX300 on COM0, as CreateComMocks
        /// makes them) and an HG unit the RS-485 search added are each listed for their offline
        /// entry, and going online writes the offline PX's settings to the found one. (The HL-G2
        /// mock is left out: HLGController's constructors JIT Dispatcher.Invoke, which Mono lacks.)
        /// </summary>
        [Fact]
        public void GoOnlineListsTheFoundUnitOfEachOfflineEntryAndWritesIt()
        {
            var units = new[] { new byte[] { 0x02, 0x02, 0, 0, 0x47, 0x4F, 0x4E, 0x4C, 0x30, 0x30, 0x30, 0x31 }, new byte[] { 0x04, 0x03, 0, 0, 0x47, 0x4F, 0x4E, 0x4C, 0x30, 0x30, 0x30, 0x32 } };
            // The HL-G2 mock is kept as DeviceMockManager.CreateComMocks keeps it on IPv4.
            var hlgMock = new Device(new DeviceId(new byte[] { 0x00, 0x63, 0, 0, 0x47, 0x4F, 0x4E, 0x4C, 0x30, 0x30, 0x30, 0x33 }), "mock", new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.IPv4 }, new HardwareInfo(), new DeviceStatus());
            string dir = MockStore(units.Select(code => new Device(new DeviceId(code), "mock", new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.Usb, SerialOptions = { Port = "COM0" } }, new HardwareInfo(), new DeviceStatus())).Concat(new[] { hlgMock }).ToArray());
            var manager = ModelHgTests.StartedAppManager();
            try
            {
                manager.UpdateDevices(ConetManager.UpdateTypes.Existence | ConetManager.UpdateTypes.State);
                var searched = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485, SerialOptions = { Port = "COM7", DeviceAddress = 3 } };
                manager.AppendRs485Device(new Device(new DeviceId(new byte[] { 0x02, 0x03, 0, 0, 9, 8, 7, 6, 5, 4, 3, 2 }), "SC-HG1-485", searched, new HardwareInfo(), new DeviceStatus()));

                var online = new Dictionary<ConetDevice, ConetDevice>();
                var offlinePx = new PXController(new Product { Key = 262912, Name = "PX300" });
                var offlineHlg = new HLGController(new Product { Key = 25344, Name = "HLG2" }, Drivers.HLG.Command.HLG2ProductTypes.Hlg205);
                foreach (var offline in new ConetDevice[] { new HGUnit(new Product { Key = 131584, Name = "HG-T" }), new HGUnit(new Product { Key = 131840, Name = "SC-HG1-485" }), offlinePx, offlineHlg })
                {
                    var vm = new GoOnlineDialogVm(offline, ((IDeviceTreeItem)offline).ConnectionType);
                    // EnterDialog and the search timer run ItemsUpdate through the WPF dispatcher.
                    typeof(GoOnlineDialogVm).GetMethod("ItemsUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);
                    Assert.Equal(new[] { offline.ProductInfo.Key }, vm.Items.Where(i => i.Type == StyleType.Device).Select(i => i.ConetDevice.DeviceInfo.DeviceId.ProductId).Distinct());
                    online[offline] = vm.SelectedItem.ConetDevice;
                }

                // The OK step's body JITs Dispatcher.Invoke, which Mono lacks: its PX and HL-G2 steps run here.
                offlinePx.DisplaySettings.MountAngle = 12.5;
                var onlinePx = (PXController)online[offlinePx];
                Assert.True(manager.UpdateDeviceOf(onlinePx));
                Assert.True(offlinePx.Paste(onlinePx));
                Assert.True(onlinePx.WriteSettings());
                Assert.Equal(12.5, onlinePx.Settings.MountAngle);

                offlineHlg.DisplaySettings.ThresholdA = 2.5;
                var onlineHlg = (HLGController)online[offlineHlg];
                Assert.True(manager.UpdateDeviceOf(onlineHlg));
                Assert.True(offlineHlg.Paste(onlineHlg));
                Assert.True(onlineHlg.WriteSettings());
                Assert.Equal(2.5, onlineHlg.Settings.ThresholdA);
            }
            finally
            {
                Directory.Delete(dir, true);
                DeviceMockManager.UnloadMocks();
            }
        }

        private static PXControllerSettingTabPageVm EnteredPxSettingPage(PXController px)
        {
            ModelHgTests.StartedAppManager().SelectedDevice = px;
            var vm = new PXControllerSettingTabPageVm();
            vm.EnterPage();
            return vm;
        }

        private static void Run(PXControllerSettingTabPageVm vm, string handler)
        {
            typeof(PXControllerSettingTabPageVm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);
        }

        [Fact]
        public void PastedZoneScaledLeavesTheSourceAlone()
        {
            var px = new PXController(new Product { Key = 262912, Name = "PX300 (USB)", Thumbnail = "none.png" });
            var vm = EnteredPxSettingPage(px);
            var source = px.DisplaySettings.ZoneSetting[0].AreaSettings[0];

            Run(vm, "ExecuteZoneCopyCommand");
            vm.SelectedAreaIndex = 1;
            Run(vm, "ExecuteZonePasteCommand");
            vm.ScalingRate = 150;
            Run(vm, "ExecuteZoneScalingCommand");

            Assert.Equal(new[] { 1500.0, 1500, 1500 }, px.DisplaySettings.ZoneSetting[0].AreaSettings[1].DataPoints.Select(p => p.R));
            Assert.Equal(new[] { 1000.0, 1000, 1000 }, source.DataPoints.Select(p => p.R));
        }

        /// <summary>
        /// A zone saved as a preset keeps the preset apart from the zone, and one preset loaded
        /// into two zones leaves each its own points. (The load's confirmation names the main
        /// window, which Mono lacks, so the load after it is run by name.)
        /// </summary>
        [Fact]
        public void ZonePresetSavedAndLoadedHoldsItsOwnPoints()
        {
            var px = new PXController(new Product { Key = 262912, Name = "PX300 (USB)", Thumbnail = "none.png" });
            var area = px.DisplaySettings.ZoneSetting[0].AreaSettings[0];
            var dialog = new UserZoneDataDialogVm(px.DisplaySettings.ZoneSetting[0], false, 0) { ZoneDataNo = UserZoneDataNos.Data2, SaveName = "preset", CloseDialogWindow = () => { } };
            typeof(UserZoneDataDialogVm).GetMethod("ExecuteSaveCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
            area.DataPoints[0].R = area.ArcPoints[0].R = 1234;
            Assert.Equal(1000, AppSettings.Instance.PXUserZoneSetting.UserZoneDataPoints[3][0].R);
            Assert.Equal(1000, AppSettings.Instance.PXUserZoneSetting.UserZoneDataPointsArc[3][0].R);

            var vm = EnteredPxSettingPage(px);
            foreach (var zone in new[] { 1, 2 })
            {
                vm.SelectedZoneIndex = zone;
                typeof(PXControllerSettingTabPageVm).GetMethod("LoadUserZoneData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { 1 });
            }
            area = px.DisplaySettings.ZoneSetting[1].AreaSettings[0];
            area.DataPoints[0].R = area.ArcPoints[0].R = 1500;
            Assert.Equal(1000, px.DisplaySettings.ZoneSetting[2].AreaSettings[0].DataPoints[0].R);
            Assert.Equal(1000, px.DisplaySettings.ZoneSetting[2].AreaSettings[0].ArcPoints[0].R);
        }

        /// <summary>
        /// The write lock and its password, set as the option dialog sets them, are both in the
        /// settings file when it is next loaded, however the file watcher's own reload falls.
        /// </summary>
        [Fact]
        public void WriteLockAndItsPasswordOutlastTheSettingsReload()
        {
            var settings = AppSettings.Instance;
            try
            {
                for (int i = 0; i < 20; i++)
                {
                    settings.IsWriteLock = true;
                    settings.WriteLockPassword = "pass" + i;
                    System.Threading.Thread.Sleep(i * 5);

                    Assert.True(settings.Load());
                    Assert.True(settings.IsWriteLock);
                    Assert.Equal("pass" + i, settings.WriteLockPassword);
                }
            }
            finally
            {
                settings.IsWriteLock = false;
                settings.WriteLockPassword = string.Empty;
            }
        }

        /// <summary>
        /// The HL-G2 settings page keeps a manual shutter level it is given, shows it as manual
        /// adjustment, and its check box goes to Auto and back to that level. (The page's
        /// constructor sizes its columns with WPF, which Mono lacks, so it is made without it.)
        /// </summary>
        [Fact]
        public void HlgSettingsPageKeepsTheShutterLevelAndTogglesAuto()
        {
            var vm = (HLGControllerSettingTabPageVm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(HLGControllerSettingTabPageVm));
            vm.Settings = new HLGControllerSetting(Drivers.HLG.Command.HLG2RangeTypes.Range30) { ShutterValue = ShutterValueLevels.Speed3 };
            Assert.Equal(new object[] { ShutterValueLevels.Speed3, true }, new object[] { vm.DecisionLevel, vm.SenseAdjustment });

            var toggle = typeof(HLGControllerSettingTabPageVm).GetMethod("ExecuteSenseAdjustmentChangeCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            toggle.Invoke(vm, null);
            Assert.Equal(new object[] { ShutterValueLevels.Auto, false }, new object[] { vm.DecisionLevel, vm.SenseAdjustment });
            toggle.Invoke(vm, null);
            Assert.Equal(new object[] { ShutterValueLevels.Speed3, true }, new object[] { vm.DecisionLevel, vm.SenseAdjustment });
        }

        /// <summary>
        /// The settings file changes under the open PX settings page (a preset saved under another
        /// name): the page's preset buttons take the name the file now holds.
        /// </summary>
        [Fact]
        public void PxSettingPageTakesThePresetNamesOfTheChangedSettingsFile()
        {
            var vm = EnteredPxSettingPage(new PXController(new Product { Key = 262912, Name = "PX300 (USB)", Thumbnail = "none.png" }));
            var settings = AppSettings.Instance;
            var before = settings.PXUserZoneSetting;
            try
            {
                var changed = settings.PXUserZoneSetting;
                changed.UserZoneDataName[0] = "line B";
                settings.PXUserZoneSetting = changed;
                // The file watcher's handler: the file is read again and the change announced.
                typeof(AppSettings).GetMethod("FileWatcher_Changed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(settings, new object[] { null, null });

                Assert.Equal("line B", vm.UserZoneDataName1);
            }
            finally
            {
                settings.PXUserZoneSetting = before;
                settings.EventSettingsFileChanged -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), vm, "Instance_EventSettingsFileChanged");
            }
        }

        [Fact]
        public void PxSettingPageTellsItsViewOfEachNewScanFrame()
        {
            var px = new PXController(new Product { Key = 262912, Name = "PX300 (USB)", Thumbnail = "none.png" });
            var vm = EnteredPxSettingPage(px);
            vm.IsViewGraphUpdating = true;
            var changed = new List<string>();
            vm.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // The controller announces a new frame as it does after each view-data read.
            typeof(ViewModelBase).GetMethod("OnPropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null).Invoke(px, new object[] { "ViewDatas" });

            Assert.Same(px.ViewGraphDatas, vm.ViewDataItems);
            Assert.Contains(nameof(vm.ViewDataItems), changed);
        }

        [Fact]
        public void FirmwareWriteFailureIsToldApartFromSizeFailure()
        {
            Assert.NotEqual(FirmwareUpdateErrorTypes.SetSizeCRCFailed, FirmwareUpdateErrorTypes.WriteFailed);
        }
    }
}
