/*
 * Holds a device's firmware version text and its raw system version bytes; both stay null until
 * set.
 */
using System;
using System.Runtime.Serialization;

namespace Solriro.Models
{
    /// <summary>
    /// ハードウェア情報
    /// </summary>
    [Serializable]
    [DataContract]
    public class HardwareInfo
    {
        [DataMember] public string FirmwareVersionForWd { get; set; }
        [DataMember] public byte[] SystemVersion { get; set; }
    }
}
