/*
 * Holds one error or warning a device reported: its product, code, subcode, a parameter of any
 * type, and its kind. Private setters keep the record unchanged after construction, while
 * DataContract serialization can still fill them.
 */
using System;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// 機器が通知したエラー・警告の1件。
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceError
    {
        public DeviceError(int productId, int code, int subCode, object parameter, ConetEnums.DeviceNotifyTypes type)
        {
            ProductId = productId;
            Code = code;
            SubCode = subCode;
            Parameter = parameter;
            Type = type;
        }

        [DataMember] public int ProductId { get; private set; }
        [DataMember] public int Code { get; private set; }
        [DataMember] public int SubCode { get; private set; }
        [DataMember] public object Parameter { get; private set; }
        [DataMember] public ConetEnums.DeviceNotifyTypes Type { get; private set; }
    }
}
