namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// CRC計算
    /// </summary>
    public static class CRCHelper
    {
        /// <summary>
        /// CRC-16 (CCITT, polynomial 0x1021, MSB first) of buf[offset .. offset+length-1].
        /// </summary>
        /// <param name="buf">データ</param>
        /// <param name="offset">開始位置</param>
        /// <param name="length">長さ</param>
        /// <param name="init">初期値 (0xFFFF)</param>
        /// <returns>CRC 2 bytes, high byte first</returns>
        public static byte[] GetCRC(byte[] buf, int offset, int length, int init)
        {
            int crc = init & 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buf[i] << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
                }
            }

            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }

        /// <summary>
        /// CRC-16/MODBUS (reflected polynomial 0xA001) of buf[offset .. offset+length-1].
        /// </summary>
        /// <param name="buf">データ</param>
        /// <param name="offset">開始位置</param>
        /// <param name="length">長さ</param>
        /// <param name="init">初期値</param>
        /// <returns>CRC 2 bytes, low byte first as they are sent on the line</returns>
        public static byte[] GetCRCModbus(byte[] buf, int offset, int length, int init = 0xFFFF)
        {
            int crc = init & 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x0001) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }

            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }

        /// <summary>
        /// CRC-32 (reflected polynomial 0xEDB88320) continued from crc over buf[offset .. offset+length-1].
        /// No final inversion, so the result can be fed in again as the seed of the next block.
        /// </summary>
        /// <param name="buf">データ</param>
        /// <param name="offset">開始位置</param>
        /// <param name="length">長さ</param>
        /// <param name="crc">途中値 (最初は0xFFFFFFFF)</param>
        /// <returns>CRC 4 bytes, little endian (BitConverter order)</returns>
        public static byte[] GetCRC32(byte[] buf, int offset, int length, uint crc)
        {
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            return new byte[] { (byte)crc, (byte)(crc >> 8), (byte)(crc >> 16), (byte)(crc >> 24) };
        }
    }
}
