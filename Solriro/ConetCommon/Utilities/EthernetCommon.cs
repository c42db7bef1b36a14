using System.Text;

namespace ConetCommon.Utilities
{
    /// <summary>
    /// Ethernet共通処理
    /// </summary>
    public static class EthernetCommon
    {
        /// <summary>
        /// IPアドレス値 (上位バイトが先頭) を "a.b.c.d" にする
        /// </summary>
        public static string ConvIp(uint ip)
        {
            return string.Format("{0}.{1}.{2}.{3}", (ip >> 24) & 0xFF, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
        }

        /// <summary>
        /// MACアドレスを "00:11:22:33:44:55" にする
        /// </summary>
        public static string ConvMacAddr(byte[] mac)
        {
            return string.Join(":", System.Array.ConvertAll(mac, b => b.ToString("X2")));
        }

        /// <summary>
        /// data[index .. index+length-1] の文字列 (UTF-8, 末尾のNULは除く)
        /// </summary>
        public static string GetString(byte[] data, int index, int length)
        {
            return Encoding.UTF8.GetString(data, index, length).TrimEnd('\0');
        }

        /// <summary>
        /// 32bit値のバイト順を入れ替える
        /// </summary>
        public static uint SwapUS32(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0x0000FF00) | ((value << 8) & 0x00FF0000) | (value << 24);
        }

        /// <summary>
        /// 16bit値のバイト順を入れ替える
        /// </summary>
        public static ushort SwapUS16(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }
    }
}
