/*
 * Holds the host name, network number and station number used to reach a device through a PLC.
 * Only the constructor and deserialization set them, and deserialization needs no parameterless
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Solriro.Models
{
    /// <summary>
    /// EZSocket(PLC経由)接続の設定
    /// </summary>
    [Serializable]
    [DataContract]
    public class EZSocketOptions
    {
        public EZSocketOptions(string hostName, int networkNo, int stationNo)
        {
            HostName = hostName;
            NetworkNo = networkNo;
            StationNo = stationNo;
        }

        [DataMember] public string HostName { get; private set; }
        [DataMember] public int NetworkNo { get; private set; }
        [DataMember] public int StationNo { get; private set; }
    }
}
