namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    /// IO-LinkマスタユニットのIO-Linkデバイスのステータス情報
    /// 詳細は下記
    /// [ステータス情報(32 点)]
    /// </summary>
    public class IOLinkDeviceStatus
    {
        /// <summary>ポートモードをを指定または取得します</summary>
        public PortModes PortMode { get; set; }
        /// <summary>Master cycle time を指定または取得します</summary>
        public byte MasterCycle { get; set; }
        /// <summary>通信モードをを指定または取得します</summary>
        public CommModes CommMode { get; set; }
        /// <summary>検知状態を指定または取得します</summary>
        public SensorStatusTypes SensorState { get; set; }
        /// <summary>Vendor ID を指定または取得します</summary>
        public ushort VendorId { get; set; }
        /// <summary>Device ID を指定または取得します</summary>
        public uint DeviceId { get; set; }
    }
}
