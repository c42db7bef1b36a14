/*
 * Holds the serial port settings and the device's address on the line. On a new object,
 * ProtocolType starts as Unsupported, the other enums start at their zero value, and Port starts
 * as null.
 */
using System;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// シリアル通信の設定
    /// </summary>
    [Serializable]
    [DataContract]
    public class SerialOptions
    {
        [DataMember] public string Port { get; set; }
        [DataMember] public ConetEnums.Baudrates Baundrate { get; set; }
        [DataMember] public ConetEnums.DataBits DataBit { get; set; }
        [DataMember] public ConetEnums.ParityBits ParityBit { get; set; }
        [DataMember] public ConetEnums.StopBits StopBit { get; set; }
        [DataMember] public int DeviceAddress { get; set; }
        [DataMember] public ConetEnums.ProtocolTypes ProtocolType { get; set; } = ConetEnums.ProtocolTypes.Unsupported;
    }
}
