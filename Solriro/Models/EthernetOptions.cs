/*
 * Holds one IP configuration of a device: its DHCP and DNS modes, its addresses as text, and two
 * ports. EthernetPort carries only a port number.
 */
using System;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// Ethernet の設定。Port1/Port2 は最初から作られています。
    /// </summary>
    [Serializable]
    [DataContract]
    public class EthernetOptions
    {
        [DataMember] public ConetEnums.DhcpMode Dhcp { get; set; }
        [DataMember] public ConetEnums.DnsMode Dns { get; set; }
        /// <summary>
        /// The address strings start as null, and nothing here checks their format.
        /// </summary>
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string Subnet { get; set; }
        [DataMember] public string Gateway { get; set; }
        [DataMember] public string PreferredDns { get; set; }
        [DataMember] public string AlternateDns { get; set; }
        [DataMember] public string MacAddress { get; set; }
        /// <summary>
        /// The two ports exist on every new object, so callers can set Number directly. A
        /// deserialized object keeps only what was stored.
        /// </summary>
        [DataMember] public EthernetPort Port1 { get; set; } = new EthernetPort();
        [DataMember] public EthernetPort Port2 { get; set; } = new EthernetPort();
    }

    /// <summary>
    /// Ethernet のポート
    /// </summary>
    [Serializable]
    [DataContract]
    public class EthernetPort
    {
        [DataMember] public ushort Number { get; set; }
    }
}
