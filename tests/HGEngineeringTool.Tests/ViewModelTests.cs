using HGEngineeringTool.Model;
using HGEngineeringTool.Utilities.Helpers;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Items;
using Solriro.Models;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// View-model rules that run without WPF: the device choice of the start-up and go-online
    /// dialogs and the firmware update result codes. (UnitSelectDialogVm's SelectType setter calls the
    /// Dispatcher, so that dialog does not load under Mono.)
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

        [Fact]
        public void FirmwareWriteFailureIsToldApartFromSizeFailure()
        {
            Assert.NotEqual(FirmwareUpdateErrorTypes.SetSizeCRCFailed, FirmwareUpdateErrorTypes.WriteFailed);
        }
    }
}
