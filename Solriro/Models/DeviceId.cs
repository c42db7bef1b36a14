/*
 * Wraps a device's code and derives from it the product ID and the hexadecimal text used as its
 * key. The constructor keeps the given array itself, so later changes to that array show through
 * here.
 */
using System;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// 12バイトの機器コード。先頭3バイトがプロダクトID(上位から)、残りが機器固有の番号(MAC、シリアル番号など)です。
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceId
    {
        public DeviceId(byte[] deviceCode)
        {
            DeviceCode = deviceCode;
        }

        /// <summary>機器種類</summary>
        [DataMember] public ConetEnums.DeviceTypes Type { get; set; }

        /// <summary>機器コード(12バイト)</summary>
        [DataMember] public byte[] DeviceCode { get; set; }

        /// <summary>
        /// プロダクトID。例: 02 02 00 は 0x020200 = 131584。
        /// </summary>
        public int ProductId
        {
            // DeviceCode needs at least three bytes. For example, 02 03 00 gives 0x020300 =
            // 131840.
            get { return (DeviceCode[0] << 16) | (DeviceCode[1] << 8) | DeviceCode[2]; }
        }

        /// <summary>
        /// 機器コードの16進文字列。辞書のキーとMockのファイル名に使われます。
        /// </summary>
        public string DeviceCodeString
        {
            // BitConverter.ToString writes uppercase pairs joined by '-', so 02 03 00 becomes
            // "02-03-00" and then "020300". A 12-byte code gives 24 characters.
            get { return BitConverter.ToString(DeviceCode).Replace("-", string.Empty); }
        }

        /// <summary>機器を一意に表すキー</summary>
        public string Key
        {
            get { return DeviceCodeString; }
        }
    }
}
