using HGEngineeringTool.Model;
using HGEngineeringTool.Utilities.Helpers;
using HGEngineeringTool.ViewModel;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Items;
using Solriro.Models;
using System.Collections.Generic;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// View models whose rules run without WPF: the device choice of the start-up and unit
    /// selection dialogs, and the firmware update result codes.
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
        public void UnitSelectOnlineTakesTheCheckedConnectableDevices()
        {
            var vm = new UnitSelectDialogVm(AddUnitTypes.Offline);
            var chosen = DeviceRow(true);
            var alreadyInProject = DeviceRow(true);
            alreadyInProject.IsEnabled = false;
            vm.Items.Add(chosen);
            vm.Items.Add(alreadyInProject);

            Assert.Equal(new[] { chosen }, vm.SelectedItems);
        }

        [Fact]
        public void UnitSelectModeChangeNotifiesTheBoundProperty()
        {
            var vm = new UnitSelectDialogVm(AddUnitTypes.Offline);
            var names = new List<string>();
            vm.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            vm.SelectType = UnitSelectDialogVm.SelectTypes.Offline;

            Assert.Contains(nameof(UnitSelectDialogVm.SelectType), names);
        }

        [Fact]
        public void FirmwareWriteFailureIsToldApartFromSizeFailure()
        {
            Assert.NotEqual(FirmwareUpdateErrorTypes.SetSizeCRCFailed, FirmwareUpdateErrorTypes.WriteFailed);
        }
    }
}
