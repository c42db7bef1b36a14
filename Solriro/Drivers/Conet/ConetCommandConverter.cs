/*
 * Maps the character-code setting to the .NET Encoding used for Conet text.
 */
using System.Text;
using Solriro.Types;

namespace Solriro.Drivers.Conet
{
    /// <summary>
    /// Conetの値の変換
    /// </summary>
    public static class ConetCommandConverter
    {
        /// <summary>
        /// 文字コード種類に対応するエンコーディングを取得します
        /// </summary>
        public static Encoding GetEncoding(ConetEnums.CharacterCodes code)
        {
            switch (code)
            {
                case ConetEnums.CharacterCodes.UTF_16:
                    // Encoding.Unicode is UTF-16 little-endian.
                    return Encoding.Unicode;
                case ConetEnums.CharacterCodes.UTF_8:
                    return Encoding.UTF8;
                default:
                    // Any other code, including values not listed here, falls back to Shift_JIS.
                    return Encoding.GetEncoding("Shift_JIS");
            }
        }
    }
}
