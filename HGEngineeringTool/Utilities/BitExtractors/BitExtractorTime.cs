/*
 * Stores a DateTime in Data as a 64-bit value. The upper 32 bits hold whole seconds since the 1900
 * UTC epoch, and the lower 32 bits hold the remaining fraction in units of 1/2^32 second.
 * BitConverter lays the value out in the machine's byte order. Extract reverses the conversion and
 * returns a UTC DateTime.
 */
using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// 時刻型（IO-Link TimeT: 1900年からの秒と1/2^32秒の8バイト） ビットエクストラクタ
    /// </summary>
    public class BitExtractorTime : BitExtractorBase
    {
        /// <summary>基準時刻</summary>
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// コンストラクタ（64ビット）
        /// </summary>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorTime(int bitOffset, byte[] defaultData = null) : base(64, bitOffset, defaultData)
        {
            if (bitOffset % 8 != 0)
            {
                throw new ArgumentException(string.Format("For Time type, BitOffset should be a multiple of 8. BitOffset was {0}", bitOffset));
            }
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            var time = value is DateTime o ? o : throw new ArgumentException("Not supported " + value.GetType().Name);
            // The time is converted to UTC first because the epoch is UTC.
            var ticks = (time.ToUniversalTime() - Epoch).Ticks;
            // Upper 4 bytes: seconds, lower 4 bytes: fraction of a second in 1/2^32 units.
            var raw = ((ulong)(ticks / TimeSpan.TicksPerSecond) << 32) | (ulong)((ticks % TimeSpan.TicksPerSecond) * 4294967296L / TimeSpan.TicksPerSecond);
            // Copies all 8 bytes, so at least 8 bytes must remain after ByteOffset.
            Buffer.BlockCopy(BitConverter.GetBytes(raw), 0, Data, ByteOffset, 8);
        }

        /// <summary>
        /// Dataから値を抽出する
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            var raw = BitConverter.ToUInt64(Data, ByteOffset);
            // A fraction of 0x80000000 gives (2^31 × 10,000,000) >> 32 = 5,000,000 ticks, which is
            // half a second.
            return Epoch.AddSeconds(raw >> 32).AddTicks((long)(((raw & 0xFFFFFFFF) * TimeSpan.TicksPerSecond) >> 32));
        }
    }
}
