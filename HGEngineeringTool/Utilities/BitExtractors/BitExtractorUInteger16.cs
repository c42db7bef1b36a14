using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// UInt16型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorUInteger16 : BitExtractorBase
    {
        /// <summary>ビット長の下限</summary>
        private const int ValidMinBitLength = 9;

        /// <summary>ビット長の上限</summary>
        private const int ValidMaxBitLength = 16;

        /// <summary>
        /// コンストラクタ（9~16ビット指定）
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorUInteger16(int bitLength, int bitOffset, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {
            // 引数チェック
            if (bitLength < ValidMinBitLength || bitLength > ValidMaxBitLength)
            {
                throw new ArgumentException(string.Format("For UInteger16 type, specify {0}~{1} for BitLength. BitLength was {2}", ValidMinBitLength, ValidMaxBitLength, bitLength));
            }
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
            var number = Convert.ToUInt16(value);
            if (number > (ulong)Mask)
            {
                throw new ArgumentException(string.Format("Invalid value specified, valid values are 0~{0}", (ulong)Mask));
            }

            // Clears the field's bits, then ORs in the new value, leaving neighbouring bits intact.
            var values = BitConverter.GetBytes((number & (ulong)Mask) << BitShift);
            var init = BitConverter.GetBytes(~((ulong)Mask << BitShift));
            for (var i = 0; i < 8 && ByteOffset + i < Data.Length; i++)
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
            // Pads to 8 bytes so a field near the end of Data can be read.
            var bytes = new byte[8];
            Buffer.BlockCopy(Data, ByteOffset, bytes, 0, Math.Min(8, Data.Length - ByteOffset));
            return (UInt16)((BitConverter.ToUInt64(bytes, 0) >> BitShift) & (ulong)Mask);
        }
    }
}
