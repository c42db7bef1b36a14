/*
 * Packs and unpacks a signed two's-complement integer of 1 to 8 bits at any bit position in the
 * Data buffer inherited from BitExtractorBase, along with Mask, BitShift and ByteOffset. The
 * constructor checks the bit length and derives the signed range. SetValue rejects fractions and
 * out-of-range numbers, then merges the field into up to two bytes. Extract reads the same two
 * bytes back and sign-extends the result to sbyte.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// SByte型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorInteger8 : BitExtractorBase
    {
        /// <summary>ビット長の下限</summary>
        private const int ValidMinBitLength = 1;

        /// <summary>ビット長の上限</summary>
        private const int ValidMaxBitLength = 8;

        /// <summary>最小値</summary>
        private int minValue;

        /// <summary>最大値</summary>
        private int maxValue;

        /// <summary>
        /// コンストラクタ（1~8ビット指定）
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorInteger8(int bitLength, int bitOffset, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {
            // 引数チェック
            if (bitLength < ValidMinBitLength || bitLength > ValidMaxBitLength)
            {
                throw new ArgumentException(string.Format("For Integer8 type, specify {0}~{1} for BitLength. BitLength was {2}", ValidMinBitLength, ValidMaxBitLength, bitLength));
            }

            // 値の範囲を取得（符号はminValueのビット）
            minValue = -1 << (bitLength - 1);
            // With bitLength 4, minValue is -1 << 3 = -8 and ~(-8) = 7, so the accepted range is
            // -8 to 7.
            maxValue = ~minValue;
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            // 小数は受け付けない
            if ((value is double && (Double)value % 1 != 0) ||
                (value is decimal && (Decimal)value % 1 != 0))
            {
                throw new ArgumentException("Decimal values are not allowed");
            }

            // 範囲外
            var number = Convert.ToInt32(value);
            // Both the check and the error message use the signed range derived in the
            // constructor.
            if (number < minValue || maxValue < number)
            {
                throw new ArgumentException(string.Format("Invalid value specified, valid values are {0}~{1}", minValue, maxValue));
            }

            // The field may cross into the next byte when shifted; both bytes are merged.
            var values = BitConverter.GetBytes((int)((number & Mask) << BitShift));
            // init has zeros only at the field's shifted bit positions, and number & Mask drops
            // the extra sign bits of a negative number, so neighbouring bits survive the merge.
            var init = BitConverter.GetBytes(~(int)(Mask << BitShift));
            // The loop stops at the end of Data, so a field in the last byte writes only that
            // byte.
            for (var i = 0; i < 2 && ByteOffset + i < Data.Length; i++)
            {
                Data[ByteOffset + i] &= init[i];
                Data[ByteOffset + i] |= values[i];
            }
        }

        /// <summary>
        /// Dataから値を抽出する
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            // Takes the next byte as the high byte when it exists, matching the two bytes SetValue
            // writes.
            var raw = Data[ByteOffset] | (ByteOffset + 1 < Data.Length ? Data[ByteOffset + 1] << 8 : 0);
            var value = (int)((raw >> BitShift) & Mask);
            // Sign-extends using the minimum value as the sign-bit mask.
            return (sbyte)((value & minValue) != 0 ? value | minValue : value);
        }
    }
}
