/*
 * Packs a signed two's-complement integer of 17 to 32 bits at any bit offset in Data. From the bit
 * length, the constructor derives InitBytes (a clear mask with zeros over the field), the allowed
 * range and a sign mask. Writing clears the field with InitBytes and ORs in the shifted value.
 * Reading shifts and masks a 64-bit window and then sign-extends, so both paths share one byte
 * layout.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    public class BitExtractorInteger32 : BitExtractorBase
    {
        /// <summary>
        /// ビット長の下限
        /// </summary>
        private const int VALIDMINBITLENGTH = 17;

        /// <summary>ビット長の上限</summary>
        private const int ValidMaxBitLength = 32;

        /// <summary>最小値</summary>
        private int minValue;

        /// <summary>最大値</summary>
        private int maxValue;

        /// <summary>符号</summary>
        private int signedMask;

        /// <summary>
        /// コンストラクタ（17~32ビット指定）
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorInteger32(int bitLength, int bitOffset, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {

            // 引数チェック
            if (bitLength < VALIDMINBITLENGTH || bitLength > ValidMaxBitLength)
            {
                throw new ArgumentException(string.Format("For Integer32 type, specify {0}~{1} for BitLength. BitLength was {2}", VALIDMINBITLENGTH, ValidMaxBitLength, bitLength));
            }

            // 初期値
            InitBytes = BitConverter.GetBytes(~(Mask << BitShift));

            // 値の範囲を取得
            minValue = CalcMinValue(bitLength);
            // For bitLength 20 the range is -524288 to 524287, and signedMask equals minValue, so
            // bits 19 and up are set. With bitOffset 12 (ByteOffset 1, BitShift 4), InitBytes on a
            // little-endian host is 0F 00 00 FF FF FF FF FF, which zeroes bits 4 to 23 of the
            // window.
            maxValue = CalcMaxValue(bitLength);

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

            // Doubles and decimals reach this switch only with a zero fractional part. Long,
            // double and decimal values outside the int range make Convert.ToInt32 throw
            // OverflowException. Float, byte, ushort, uint and ulong are not listed, so they throw
            // ArgumentException.
            switch (value)
            {
                case sbyte o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case short o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case int o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case long o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case double o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case decimal o:
                    SetValue(Convert.ToInt32(o));
                    break;
                case string o:
                    SetValue(int.Parse(o));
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
            try
            {
                var bytesArray = (byte[])Data.Clone();
                var byteCount = bytesArray.Length - ByteOffset;
                // The copy runs from ByteOffset to the end of Data and is zero-padded to at least
                // 8 bytes. This way ToInt64 never reads past the buffer, even when the field sits
                // in the last bytes.
                var bytes = byteCount > 8 ? new byte[byteCount] : new byte[8];  // 8byteに満たしておく
                Buffer.BlockCopy(bytesArray, ByteOffset, bytes, 0, byteCount);

                // Reads 64 bits so a field spanning five bytes is taken whole before the long mask is applied.
                var value = (int)((BitConverter.ToInt64(bytes, 0) >> BitShift) & Mask);

                // If the field's top bit is set, ORing signedMask fills every higher bit with
                // ones. For a 20-bit field, 0xFFFFF becomes -1 and 0x80000 becomes -524288.
                return (value & signedMask) != 0 ? value | signedMask : value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(int value)
        {
            // 範囲外
            if (value < minValue || maxValue < value)
            {
                throw new ArgumentException(string.Format("Invalid value specified, valid values are {0}~{1}", minValue, maxValue));
            }
            // byte配列を取得する
            var values = BitConverter.GetBytes((value & Mask) << BitShift);

            for (var i = 0; i < values.Length; i++)
            {
                // Stops at the end of Data, so a field that fits in fewer than 8 trailing bytes is
                // written only as far as it goes.
                if (ByteOffset + i >= Data.Length)
                {
                    break;
                }

                // ANDing with InitBytes first zeroes only the old field bits. Because value is
                // masked before shifting, values[i] carries no bits outside the field, so
                // neighbouring fields in the same bytes survive. A negative value such as -1 is
                // written as its low bits, 0xFFFFF for 20 bits.
                Data[ByteOffset + i] &= InitBytes[i];
                Data[ByteOffset + i] |= values[i];
            }
        }

        /// <summary>
        /// 最小値の算出
        /// </summary>
        /// <param name="bitLength">ビット列</param>
        /// <returns>値</returns>
        private int CalcMinValue(int bitLength)
        {
            // Shifts -1 left bitLength - 1 times, giving -2^(bitLength-1); for 32 bits this is
            // int.MinValue.
            var value = -1;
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
        private int CalcMaxValue(int bitLength)
        {
            // Builds bitLength - 1 one bits, giving 2^(bitLength-1) - 1; for 17 bits this is
            // 65535.
            var value = 0;
            for (var n = 1; n < bitLength; n++)
            {
                value <<= 1;
                value |= 1;
            }

            return value;
        }
    }
}
