/*
 * Stores a 32-bit float as four whole bytes of Data starting at ByteOffset. Extract and the
 * private SetValue copy whole bytes and never use BitShift, so the constructor accepts only
 * byte-aligned offsets. SetValue(object) converts each supported numeric type or string to float
 * before writing. Reading uses the same BitConverter byte order, so a written value reads back
 * unchanged.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// Float32型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorFloat32 : BitExtractorBase
    {
        /// <summary>ビット長</summary>
        private const int FloatBitLength = 32;

        /// <summary>
        /// コンストラクタ（32ビット指定）
        /// </summary>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorFloat32(int bitOffset, byte[] defaultData = null) : base(FloatBitLength, bitOffset, defaultData)
        {
            // Runs after the base constructor, so a negative offset has already thrown there. An
            // offset such as 12 is rejected here because it would need a 4-bit shift.
            if (bitOffset % 8 != 0)
            {
                throw new ArgumentException(string.Format("For Float32 type, BitOffset should be a multiple of 8. BitOffset was {0}", bitOffset));
            }
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            // Each numeric case goes through Convert.ToSingle, so double, decimal, long and large
            // int values may be rounded to the nearest float. Strings are parsed by float.Parse
            // with the current culture, and any other type throws ArgumentException.
            switch (value)
            {
                case float o:
                    SetValue(o);
                    break;
                case double o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case decimal o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case sbyte o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case short o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case int o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case long o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case byte o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case ushort o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case uint o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case ulong o:
                    SetValue(Convert.ToSingle(o));
                    break;
                case string o:
                    SetValue(float.Parse(o));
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
            return BitConverter.ToSingle(Data, ByteOffset);
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(float value)
        {
            // byte配列を取得する
            var values = BitConverter.GetBytes(value);

            // Copies the bytes index for index, so the loop direction has no effect. The layout is
            // the host byte order from BitConverter.GetBytes, which is the order ToSingle expects.
            for (var i = values.Length - 1; i >= 0; i--)
            {
                Data[ByteOffset + i] = values[i];
            }
        }
    }
}
