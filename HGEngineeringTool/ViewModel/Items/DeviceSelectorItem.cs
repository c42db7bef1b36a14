/*
 * Row of the device selector list, built either from a found device or from a COM port not yet
 * checked. For a device row, Protocol shows the connection type. For a port row, Protocol shows
 * the port name and ConetDevice stays null, so code reading a row must check ConetDevice before
 * using it.
 */
using SolveRex;
using HGEngineeringTool.Model;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// デバイス選択リストの行（見つかったデバイス、または未確認のCOMポート）
    /// </summary>
    public class DeviceSelectorItem : ViewModelBase
    {
        /// <summary>
        /// Rows start selectable and not selected.
        /// </summary>
        private bool isEnabled = true;
        private bool isSelected;

        /// <summary>
        /// コンストラクタ（デバイスの行）
        /// </summary>
        /// <param name="conetDevice">デバイス</param>
        /// <param name="type">行の種類</param>
        public DeviceSelectorItem(ConetDevice conetDevice, StyleType type)
        {
            this.ConetDevice = conetDevice;
            // conetDevice must not be null. A device without DeviceInfo gives a null Protocol.
            // When DeviceInfo exists, its ConnectionInfo is dereferenced without a null check, and
            // the enum's name becomes the text.
            this.Protocol = conetDevice.DeviceInfo?.ConnectionInfo.Type.ToString();
            this.Type = type;
        }

        /// <summary>
        /// コンストラクタ（COMポートの行）
        /// </summary>
        /// <param name="comPort">COMポート名</param>
        /// <param name="type">行の種類</param>
        public DeviceSelectorItem(string comPort, StyleType type)
        {
            // The port name goes straight into Protocol, for example "COM3", so it shows in the
            // same column as a connection type. ConetDevice is left null.
            this.Protocol = comPort;
            this.Type = type;
        }

        /// <summary>
        /// デバイス（COMポートの行ではnull）
        /// </summary>
        public ConetDevice ConetDevice { get; }

        /// <summary>
        /// 接続方法（COMポートの行ではポート名）
        /// </summary>
        public string Protocol { get; }

        /// <summary>
        /// 行の種類
        /// </summary>
        public StyleType Type { get; }

        /// <summary>
        /// 選択可能か
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// 選択されているか
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }
    }
}
