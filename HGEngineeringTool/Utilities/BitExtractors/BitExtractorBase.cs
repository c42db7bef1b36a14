using System;

namespace HGEngineeringTool.Utilities.BitExtractors
{
    /// <summary>
    /// その親クラス
    /// </summary>
    public abstract class BitExtractorBase : IBitExtractor
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bitLength">ビット長</param>
        /// <param name="bitOffset">ビットオフセット</param>
        /// <param name="defaultData">デフォルトデータ</param>
        public BitExtractorBase(int bitLength, int bitOffset, byte[] defaultData = null)
        {
            // 引数チェック
            if (bitLength <= 0)
            {
                // Zero or negative lengths would leave Mask at 0 and the field empty.
                throw new ArgumentException("Specify a value not less than 1 for BitLength");
            }
            if (bitOffset < 0)
            {
                throw new ArgumentException("Specify a value not less than 0 for BitOffset");
            }

            //データ
            Data = defaultData ?? new byte[(int)Math.Ceiling((bitLength + bitOffset) / 8.0)];

            // byteオフセット
            ByteOffset = bitOffset / 8;

            // ビットシフト
            BitShift = bitOffset % 8;

            // マスク
            for (var n = 0; n < bitLength; n++)
            {
                // Builds bitLength low one-bits, for example 0x1FF for 9 bits.
                Mask <<= 1;
                Mask |= 1;
            }
        }

        /// <summary>
        /// ビット列
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// オフセットバイト目
        /// </summary>
        protected int ByteOffset { get; set; }

        /// <summary>
        /// シフトビット数
        /// </summary>
        protected int BitShift { get; set; }

        /// <summary>
        /// マスク値
        /// </summary>
        protected long Mask { get; set; }

        /// <summary>
        /// 初期値
        /// </summary>
        protected byte[] InitBytes { get; set; }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value"></param>
        public abstract void SetValue(object value);

        /// <summary>
        /// 値を取得する
        /// </summary>
        /// <typeparam name="T">取得する値の型</typeparam>
        /// <returns>値</returns>
        public virtual T GetValue<T>()
        {
            // The cast unboxes, so T must match the boxed type the subclass returns exactly, or an
            // InvalidCastException follows.
            return (T)Extract();
        }

        /// <summary>
        /// Dataから値を抽出する
        /// </summary>
        /// <returns>値</returns>
        protected abstract object Extract();
    }
}
