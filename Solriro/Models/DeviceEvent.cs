/*
 * Records one maintenance push from a device: its product, code, subcode, parameter and count,
 * when it occurred, and whether and when it was confirmed. The constructor sets every member once,
 * and the private setters leave only serialization able to change them.
 */
using System;
using System.Runtime.Serialization;

namespace Solriro.Models
{
    /// <summary>
    /// 機器が通知したPush(保守・点検情報)の1件。
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceEvent
    {
        /// <summary>
        /// Levels has the single member Infomation, so every event carries that level, and its
        /// stored value is 0.
        /// </summary>
        public enum Levels
        {
            Infomation,
        }

        public DeviceEvent(int productId, int code, int subCode, object parameter, int count, DateTime occurred, bool confirmed, DateTime confirmedTime, Levels level)
        {
            ProductId = productId;
            Code = code;
            SubCode = subCode;
            Parameter = parameter;
            Count = count;
            Occurred = occurred;
            Confirmed = confirmed;
            ConfirmedTime = confirmedTime;
            Level = level;
        }

        [DataMember] public int ProductId { get; private set; }
        [DataMember] public int Code { get; private set; }
        [DataMember] public int SubCode { get; private set; }
        [DataMember] public object Parameter { get; private set; }
        [DataMember] public int Count { get; private set; }
        [DataMember] public DateTime Occurred { get; private set; }
        [DataMember] public bool Confirmed { get; private set; }
        [DataMember] public DateTime ConfirmedTime { get; private set; }
        [DataMember] public Levels Level { get; private set; }
    }
}
