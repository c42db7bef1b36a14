/*
 * Maps a fixed run of whole bytes in Data to a byte array on write and to a hyphenated hex string
 * on read.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// オクテット列型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorOctetString : BitExtractorBase
    {
        /// <summary>バイト長</summary>
        private int fixedLength;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fixedLength">バイト長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorOctetString(int fixedLength, int bitOffset, byte[] defaultData = null) : base(fixedLength * 8, bitOffset, defaultData)
        {
            // Both the copy and the read work in whole bytes, so offset 16 passes this check and
            // offset 12 throws.
            if (bitOffset % 8 != 0)
            {
                throw new ArgumentException(string.Format("For OctetString type, BitOffset should be a multiple of 8. BitOffset was {0}", bitOffset));
            }
            this.fixedLength = fixedLength;
        }

        /// <summary>
        /// 値を設定する（byte配列）
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            var bytes = value as byte[] ?? throw new ArgumentException("Not supported " + value.GetType().Name);
            // With fixedLength 4, a 6-byte array writes only its first 4 bytes, and a 2-byte array
            // leaves the field's last 2 bytes unchanged.
            Buffer.BlockCopy(bytes, 0, Data, ByteOffset, Math.Min(fixedLength, bytes.Length));
        }

        /// <summary>
        /// Dataから値を抽出する（"01-02-0A" の形式）
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            // The length is clamped to the bytes left after ByteOffset: with 10 bytes of Data,
            // ByteOffset 8 and fixedLength 4, only 2 bytes are formatted.
            return BitConverter.ToString(Data, ByteOffset, Math.Min(fixedLength, Data.Length - ByteOffset));
        }
    }
}
