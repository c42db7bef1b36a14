/*
 * Reads and writes a signed integer field of 9 to 16 bits at any bit position inside the base
 * class's Data buffer. The constructor checks the length, stores the inverted shifted mask in
 * InitBytes for clearing the field, and derives the value range and sign mask from the bit length.
 * SetValue(object) turns each supported input into a short and passes it to the private SetValue,
 * which range-checks it and merges it into two or three bytes. Extract reads the same bytes back,
 * shifts and masks out the field, and sign-extends it.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// Int16型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorInteger16 : BitExtractorBase
    {
        /// <summary>
        /// ビット長の下限
        /// </summary>
        private const int ValidMinBitLength = 9;

        /// <summary>
        /// ビット長の上限
        /// </summary>
        private const int ValidMaxBitLength = 16;

        /// <summary>
        /// 最小値
        /// </summary>
        private short minValue;

        /// <summary>
        /// 最大値
        /// </summary>
        private short maxValue;

        /// <summary>
        /// 符号
        /// </summary>
        private short signedMask;

        /// <summary>
        /// コンストラクタ（9~16ビット指定）
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorInteger16(int bitLength, int bitOffset, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {
            // 引数チェック
            if (bitLength < ValidMinBitLength || bitLength > ValidMaxBitLength)
            {
                throw new ArgumentException(string.Format("For Integer16 type, specify {0}~{1} for BitLength. BitLength was {2}", ValidMinBitLength, ValidMaxBitLength, bitLength));
            }

            // 初期値（ビットシフトを考慮して3バイト分）
            this.InitBytes = BitConverter.GetBytes((int)~(this.Mask << this.BitShift));

            // 値の範囲を取得
            minValue = this.CalcMinValue(bitLength);
            // For a 12-bit field this gives minValue -2048 and maxValue 2047, so signedMask holds
            // the field's sign bit and every bit above it.
            maxValue = this.CalcMaxValue(bitLength);

            // 符号
            signedMask = minValue;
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

            // Unsigned types other than sbyte fall to the default case and throw; Convert.ToInt16
            // throws OverflowException for values outside the short range before the field range
            // check runs.
            switch (value)
            {
                case sbyte o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case short o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case int o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case long o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case double o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case decimal o:
                    SetValue(Convert.ToInt16(o));
                    break;
                case string o:
                    SetValue(short.Parse(o));
                    break;
                default:
                    throw new ArgumentException("Not supported " + value.GetType().Name);
            }
        }

        /// <summary>
        /// Dataから値を抽出する
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            var raw = (int)BitConverter.ToUInt16(Data, ByteOffset);
            // The shifted mask passes 0xFFFF when the field spills into a third byte, for example
            // 12 bits shifted by 6 cover bits 6 to 17.
            if ((Mask << BitShift) > 0xFFFF)
            {
                raw |= Data[ByteOffset + 2] << 16;
            }
            // For a 12-bit field holding 0xFFF, the sign bit is set, so OR with signedMask yields
            // -1.
            var value = (short)((raw >> BitShift) & Mask);
            // Sign-extends: if the field's top bit is set, all higher bits are filled with ones.
            return (value & signedMask) != 0 ? (Int16)(value | signedMask) : value;
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(Int16 value)
        {
            // 範囲外
            if (value < minValue || maxValue < value)
            {
                throw new ArgumentException(string.Format("Invalid value specified, valid values are {0}~{1}", minValue, maxValue));
            }
            // byte配列を取得する
            var values = BitConverter.GetBytes((int)((value & Mask) << BitShift));
            // Must match the byte count Extract uses, or a write and its read-back would cover
            // different bytes.
            var byteCount = (Mask << BitShift) > 0xFFFF ? 3 : 2;

            // Clears the field's bits in each byte the field covers, then ORs in the new value, leaving
            // neighbouring bits intact.
            for (var i = byteCount - 1; i >= 0; i--)
            {
                // InitBytes zeroes only the field's bits, so the OR on the next line cannot leave
                // stale bits from the old value.
                Data[ByteOffset + i] &= InitBytes[i];
                Data[ByteOffset + i] |= values[i];
            }
        }

        /// <summary>
        /// 最小値の算出
        /// </summary>
        /// <param name="bitLength">ビット列</param>
        /// <returns>値</returns>
        private short CalcMinValue(int bitLength)
        {
            // Each shift moves the ones upward, so after bitLength - 1 shifts only the sign bit
            // and higher bits remain set.
            var value = (short)-1;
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
        private short CalcMaxValue(int bitLength)
        {
            var value = (short)0;
            // Sets bitLength - 1 low bits, the largest positive value the field's sign bit allows.
            for (var n = 1; n < bitLength; n++)
            {
                value <<= 1;
                value |= 1;
            }

            return value;
        }
    }
}
