/*
 * Static conversions between network addresses, byte arrays, numbers and strings.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// 変換
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// IPアドレスをバイト配列に変換する (network order)
        /// </summary>
        public static byte[] ToBytes(IPAddress address)
        {
            // Bytes come in network order: 4 for IPv4 and 16 for IPv6.
            return address.GetAddressBytes();
        }

        /// <summary>
        /// MACアドレスをバイト配列に変換する
        /// </summary>
        public static byte[] ToBytes(PhysicalAddress address)
        {
            return address.GetAddressBytes();
        }

        /// <summary>
        /// 値をバイト配列に変換する
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="isBigEndian">trueでビッグエンディアン</param>
        public static byte[] ToBytes(ushort value, bool isBigEndian)
        {
            // The byte order is built by hand. 0x1234 gives {0x12, 0x34} big-endian and {0x34,
            // 0x12} little-endian.
            return isBigEndian ? new byte[] { (byte)(value >> 8), (byte)value } : new byte[] { (byte)value, (byte)(value >> 8) };
        }

        /// <summary>
        /// 文字列をIPアドレスに変換する
        /// </summary>
        /// <exception cref="ArgumentNullException">null</exception>
        /// <exception cref="FormatException">IPアドレスではない</exception>
        public static IPAddress ToIPAddress(string address)
        {
            return IPAddress.Parse(address);
        }

        /// <summary>
        /// 文字列 ("00:11:22:33:44:55", "00-11-22-33-44-55") をMACアドレスに変換する
        /// </summary>
        /// <exception cref="FormatException">MACアドレスではない</exception>
        public static PhysicalAddress ToMacAddress(string address)
        {
            // Colons and hyphens are removed and letters uppercased before parsing, so
            // "00:11:22:aa:bb:cc" becomes "001122AABBCC". A null string throws at Replace.
            return PhysicalAddress.Parse(address.Replace(":", string.Empty).Replace("-", string.Empty).ToUpperInvariant());
        }

        /// <summary>
        /// 指定桁数で切り捨てる
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digits">小数点以下の桁数</param>
        public static double ToRoundDown(double value, int digits)
        {
            var scale = Math.Pow(10, digits);
            // Truncate cuts toward zero, so both signs drop digits the same way. With 2 digits,
            // 1.239 becomes 123.9, then 123, then 1.23; -1.239 gives -1.23.
            return Math.Truncate(value * scale) / scale;
        }

        /// <summary>
        /// 文字列をT型に変換する
        /// </summary>
        /// <returns>変換できた場合true. できない場合valueはdefault</returns>
        public static bool TryParse<T>(string text, out T value)
        {
            try
            {
                // Parsing uses the invariant culture, so "1.5" reads as one and a half under any
                // system locale. Only cast, format and overflow errors become false with
                // default(T); other exceptions propagate. For example, "300" as a byte overflows
                // and returns false with 0.
                value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                value = default(T);
                return false;
            }
        }
    }
}
