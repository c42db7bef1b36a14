using System;
using System.Text;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// 文字列型 ビットエクストラクタ
    /// </summary>
    public class BitExtractorString : BitExtractorBase
    {
        /// <summary>文字コード</summary>
        private Encoding encoding;

        /// <summary>バイト長</summary>
        private int byteLength;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="encoding">文字コード</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorString(int bitLength, int bitOffset, Encoding encoding, byte[] defaultData = null) : base(bitLength, bitOffset, defaultData)
        {
            // A string is copied byte for byte, so it must start on a byte boundary.
            if (bitOffset % 8 != 0)
            {
                throw new ArgumentException(string.Format("For String type, BitOffset should be a multiple of 8. BitOffset was {0}", bitOffset));
            }
            this.encoding = encoding;
            this.byteLength = bitLength / 8;
        }

        /// <summary>
        /// 値を設定する（長さを超える分は切り捨て、残りは0で埋める）
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            var bytes = encoding.GetBytes(value.ToString());
            for (var i = 0; i < byteLength && ByteOffset + i < Data.Length; i++)
            {
                Data[ByteOffset + i] = i < bytes.Length ? bytes[i] : (byte)0;
            }
        }

        /// <summary>
        /// Dataから値を抽出する（末尾の0は除く）
        /// </summary>
        /// <returns>値</returns>
        protected override object Extract()
        {
            return encoding.GetString(Data, ByteOffset, Math.Min(byteLength, Data.Length - ByteOffset)).TrimEnd('\0');
        }
    }
}
