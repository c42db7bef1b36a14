/*
 * Keeps a device's operating state, its error, warning and push lists, their counts and an IoT
 * flag. The lists exist on every new object, but deserialization does not run the initializers, so
 * a deserialized status can hold null lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// 機器の動作ステータス。Errors が null のときはエラー情報が未対応であることを表します。
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceStatus
    {
        /// <summary>エラーなしを表すエラーコード</summary>
        public const ushort NoError = 0x00;
        /// <summary>エラー情報未対応を表すエラーコード</summary>
        public const ushort UnsupportedError = 0xFF;

        [DataMember] public ConetEnums.OperationTypes Operation { get; set; }
        [DataMember] public List<DeviceError> Errors { get; set; } = new List<DeviceError>();
        [DataMember] public List<DeviceError> Warnings { get; set; } = new List<DeviceError>();
        [DataMember] public List<DeviceEvent> Pushes { get; set; } = new List<DeviceEvent>();
        /// <summary>
        /// ErrorNum and WarningNum are bytes in the range 0 to 255. They are set apart from the
        /// lists, so they need not equal the lists' counts.
        /// </summary>
        [DataMember] public byte ErrorNum { get; set; }
        [DataMember] public byte WarningNum { get; set; }
        [DataMember] public IoTFlagTypes IotFlagType { get; set; }
    }
}
