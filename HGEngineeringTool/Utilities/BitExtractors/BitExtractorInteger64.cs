/*
 * Uses the same packing scheme as the 32-bit extractor, widened to 33 to 64 bits with long
 * arithmetic. The constructor derives InitBytes, the range and the sign mask, and SetValue(object)
 * narrows input to long and checks the range. Extract reads an 8-byte window from ByteOffset, then
 * shifts, masks and sign-extends it.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    public class BitExtractorInteger64 : BitExtractorBase
    {
        /// <summary>ビット長の下限</summary>
        private const int ValidMinBitLength = 33;

        /// <summary>ビット長の上限</summary>
        private const int ValidMaxBitLength = 64;

        /// <summary>最小値</summary>
        private long minValue;

        /// <summary>最大値</summary>
        private long maxValue;

        /// <summary>符号</summary>
        private long signedMask;

        /// <summary>
        /// コンストラクタ（33~64ビット指定）
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorInteger64(int bitLength, int bitOffset, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {
            // 引数チェック
            if (bitLength < ValidMinBitLength || bitLength > ValidMaxBitLength)
            {
                throw new ArgumentException(string.Format("For Integer64 type, specify {0}~{1} for BitLength. BitLength was {2}", ValidMinBitLength, ValidMaxBitLength, bitLength));
            }

            // 初期値
            InitBytes = BitConverter.GetBytes(~(Mask << BitShift));

            // 値の範囲を取得
            minValue = CalcMinValue(bitLength);
            // For bitLength 40 the range is -549755813888 to 549755813887. For 64 bits minValue is
            // long.MinValue, so signedMask equals it and the sign extension in Extract leaves the
            // value unchanged.
            maxValue = CalcMaxValue(bitLength);

            // 符号
            signedMask = minValue;
        }

        public override void SetValue(object value)
        {
            // 小数は受け付けない
            if ((value is double && (Double)value % 1 != 0) ||
                (value is decimal && (Decimal)value % 1 != 0))
            {
                throw new ArgumentException("Decimal values are not allowed");
            }

            // Doubles and decimals arrive here only as whole numbers, and those beyond the long
            // range make Convert.ToInt64 throw OverflowException. Strings use long.Parse, while
            // float and the unsigned types fall to the default case.
            switch (value)
            {
                case sbyte o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case short o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case int o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case long o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case double o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case decimal o:
                    SetValue(Convert.ToInt64(o));
                    break;
                case string o:
                    SetValue(long.Parse(o));
                    break;
                default:
                    throw new ArgumentException("Not supported " + value.GetType().Name);
            }
        }


        protected override object Extract()
        {
            var bytesArray = (byte[])Data.Clone();
            var byteCount = bytesArray.Length - ByteOffset;
            // Pads the bytes from ByteOffset to the end of Data to at least 8, so ToInt64 has a
            // full window even near the end of the buffer. Missing bytes read as zero.
            var bytes = byteCount > 8 ? new byte[byteCount] : new byte[8];  // 8byteに満たしておく
            Buffer.BlockCopy(bytesArray, ByteOffset, bytes, 0, byteCount);

            var value = (BitConverter.ToInt64(bytes, 0) >> BitShift) & Mask;

            // With 40 bits, a field of 0x8000000000 has its sign bit set and becomes -549755813888
            // after the OR.
            return (value & signedMask) != 0 ? value | signedMask : value;
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(long value)
        {
            // 範囲外
            if (value < minValue || maxValue < value)
            {
                throw new ArgumentException(string.Format("Invalid value specified, valid values are {0}~{1}", minValue, maxValue));
            }

            var values = BitConverter.GetBytes((value & Mask) << BitShift);  // byte配列を取得する

            for (var i = 0; i < 8; i++)
            {
                if (ByteOffset + i >= Data.Length)
                {
                    break;
                }

                // Each of the at most 8 bytes is cleared over the field by InitBytes and then ORed
                // with the shifted value, so bits outside the field stay as they were. Bytes
                // beyond the end of Data are skipped.
                Data[ByteOffset + i] &= InitBytes[i];
                Data[ByteOffset + i] |= values[i];
            }
        }

        /// <summary>
        /// 最小値の算出
        /// </summary>
        /// <param name="bitLength">ビット列</param>
        /// <returns>値</returns>
        private long CalcMinValue(int bitLength)
        {
            // Shifting -1 left bitLength - 1 times yields -2^(bitLength-1). CalcMaxValue builds
            // the matching 2^(bitLength-1) - 1 from one bits.
            var value = (long)-1;
            for (var n = 1; n < bitLength; n++)
            {
                value <<= 1;
            }

            return value;
        }

        /// <summary>
        /// 最大値の算出
        /// </summary>
        /// <param name="bitLength">ビット列</param>
        /// <returns>値</returns>
        private long CalcMaxValue(int bitLength)
        {
            var value = 0L;
            for (var n = 1; n < bitLength; n++)
            {
                value <<= 1;
                value |= 1;
            }

            return value;
        }
    }
}
