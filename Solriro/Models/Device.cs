/*
 * Bundles one device's identity, name, connection, hardware and status into a serializable record.
 * The constructor fills five members, while ResponseFilter stays null and NotFoundCnt stays 0
 * until they are set.
 */
using System;
using System.Runtime.Serialization;

namespace Solriro.Models
{
    /// <summary>
    /// 接続機器の情報。BinaryFormatter(Mock)、DataContract(JSON)、DeepCopyで複製されます。
    /// </summary>
    [Serializable]
    [DataContract]
    public class Device
    {
        /// <summary>
        /// The constructor keeps the references it is given, so the caller's ConnectionInfo,
        /// HardwareInfo and DeviceStatus objects are shared with this device rather than copied.
        /// </summary>
        public Device(DeviceId deviceId, string name, ConnectionInfo connectionInfo, HardwareInfo hardwareInfo, DeviceStatus status)
        {
            DeviceId = deviceId;
            Name = name;
            ConnectionInfo = connectionInfo;
            HardwareInfo = hardwareInfo;
            Status = status;
        }

        /// <summary>機器ID</summary>
        [DataMember] public DeviceId DeviceId { get; set; }
        /// <summary>機器名</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>接続情報</summary>
        [DataMember] public ConnectionInfo ConnectionInfo { get; set; }
        /// <summary>ハードウェア情報</summary>
        [DataMember] public HardwareInfo HardwareInfo { get; set; }
        /// <summary>動作ステータス</summary>
        [DataMember] public DeviceStatus Status { get; set; }
        /// <summary>コマンド応答フィルター設定(レジスターの値をそのまま保持)</summary>
        [DataMember] public object ResponseFilter { get; set; }
        /// <summary>
        /// 続けて検索で見つからなかった回数。見つかると0に戻ります。
        /// </summary>
        [DataMember] public int NotFoundCnt { get; set; }
    }
}
