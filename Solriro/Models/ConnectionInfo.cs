/*
 * Holds how a device is reached and its connection state. The property initializers give every new
 * object one IPv4 entry, one IPv6 entry and serial options. Neither DataContract nor binary
 * deserialization runs those initializers, so a deserialized object holds only what was stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// 機器への接続情報。IPv4/IPv6 は1件目を、SerialOptions は既定値を最初から持ちます。
    /// </summary>
    [Serializable]
    [DataContract]
    public class ConnectionInfo
    {
        [DataMember] public ConetEnums.ConnectionTypes Type { get; set; }
        [DataMember] public ConetEnums.ConnectionStatus ConnectionState { get; set; }
        [DataMember] public List<EthernetOptions> IPv4 { get; set; } = new List<EthernetOptions>() { new EthernetOptions() };
        [DataMember] public List<EthernetOptions> IPv6 { get; set; } = new List<EthernetOptions>() { new EthernetOptions() };
        /// <summary>中継する機器(マルチホップ)</summary>
        [DataMember] public DeviceId Hop { get; set; }
        [DataMember] public SerialOptions SerialOptions { get; set; } = new SerialOptions();
        /// <summary>
        /// Hop and EZSocketOptions start as null.
        /// </summary>
        [DataMember] public EZSocketOptions EZSocketOptions { get; set; }
    }
}
