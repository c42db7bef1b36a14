/*
 * Converts between a TimeSpan and an 8-byte signed count in Data, scaling by CountPerSecond and
 * using BitConverter's platform byte order in both directions.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// 時間型（IO-Link TimeSpanT: 1/2^32秒単位の符号付き8バイト） ビットエクストラクタ
    /// </summary>
    public class BitExtractorTimeSpan : BitExtractorBase
    {
        /// <summary>1秒あたりのカウント</summary>
        private const double CountPerSecond = 4294967296.0;

        /// <summary>
        /// コンストラクタ（64ビット）
        /// </summary>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorTimeSpan(int bitOffset, byte[] defaultData = null) : base(64, bitOffset, defaultData)
        {
            if (bitOffset % 8 != 0)
            {
                throw new ArgumentException(string.Format("For TimeSpan type, BitOffset should be a multiple of 8. BitOffset was {0}", bitOffset));
            }
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            var span = value is TimeSpan o ? o : throw new ArgumentException("Not supported " + value.GetType().Name);
            // For example, 1.5 s becomes 6442450944. The cast to long drops any fraction of a
            // count toward zero, and negative spans keep their sign.
            Buffer.BlockCopy(BitConverter.GetBytes((long)(span.TotalSeconds * CountPerSecond)), 0, Data, ByteOffset, 8);
        }

        /// <summary>
        /// Dataから値を抽出する
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            // Reverses SetValue by reading the eight bytes at ByteOffset as a long and dividing by
            // the same constant, so 6442450944 returns 1.5 seconds.
            return TimeSpan.FromSeconds(BitConverter.ToInt64(Data, ByteOffset) / CountPerSecond);
        }
    }
}
