/*
 * Maps one bit of Data to a bool. The base constructor turns the bit offset into ByteOffset and
 * BitShift with a one-bit Mask, and both Extract and the private SetValue touch only that bit. For
 * example, bit offset 10 addresses byte 1, bit 2.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// Boolean値のビットエクストラクタ
    /// </summary>
    public class BitExtractorBoolean : BitExtractorBase
    {
        /// <summary>
        /// コンストラクタ（1ビット指定）
        /// </summary>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorBoolean(int bitOffset, byte[] defaultData = null) : base(1, bitOffset, defaultData) { }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            // Only bool and string are accepted. Strings go through bool.Parse, so any text other
            // than true or false (in any letter case) throws FormatException, and other types
            // throw ArgumentException.
            switch (value)
            {
                case bool o:
                    SetValue(o);
                    break;
                case string o:
                    SetValue(bool.Parse(o));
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
            return (((Data[ByteOffset] >> BitShift) & Mask) == 0) ? false : true;
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(bool value)
        {
            if (value)
            {
                Data[ByteOffset] |= (byte)(1 << BitShift);
            }
            else
            {
                // Clearing ANDs with the inverted bit, so the other seven bits of the byte keep
                // their values.
                Data[ByteOffset] &= (byte)~(1 << BitShift);
            }
        }
    }
}
