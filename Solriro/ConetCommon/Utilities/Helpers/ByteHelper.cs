using System;
using System.Text;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// バイト配列操作
    /// </summary>
    public static class ByteHelper
    {
        /// <summary>
        /// バイト配列の並びを逆にする
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="isCopy">trueで元の配列を変えずにコピーを返す, falseで元の配列を逆にして返す</param>
        public static byte[] Reverse(byte[] data, bool isCopy)
        {
            var result = isCopy ? (byte[])data.Clone() : data;
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// 文字列をバイト配列にし, sizeに満たない分をNULで埋める. A longer text is returned
        /// whole, so the caller can see that it does not fit.
        /// </summary>
        public static byte[] FillNullGetBytes(Encoding encoding, string text, int size)
        {
            var bytes = encoding.GetBytes(text ?? string.Empty);
            if (bytes.Length >= size)
            {
                return bytes;
            }

            var result = new byte[size];
            Buffer.BlockCopy(bytes, 0, result, 0, bytes.Length);
            return result;
        }
    }
}
