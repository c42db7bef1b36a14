using HGEngineeringTool.Model;
using HGEngineeringTool.Utilities.Helpers;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Items;
using HGEngineeringTool.ViewModel.Pages;
using Solriro.Models;
using SolveRex;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
