/*
 * Packs and unpacks the frames the EZSocket commands exchange. CreateFrame places a command, a
 * subcommand and a body at fixed offsets behind a 19-byte header. GetResponseData checks a reply's
 * type and end code and returns the bytes that follow them.
 */
using System;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    /// コマンドのデータ変換
    /// </summary>
    public static class EZSocketCommandHelper
    {
        /// <summary>
        /// ワード配列を、各ワードの下位バイト・上位バイトの順に並べたバイト配列にします
        /// </summary>
        public static byte[] UshortArrayConvertOutputByteArray(ushort[] data)
        {
            // Each ushort becomes its low byte followed by its high byte, so { 0x1234 } gives {
            // 0x34, 0x12 }.
            byte[] bytes = new byte[data.Length * 2];
            for (int i = 0; i < data.Length; i++)
            {
                bytes[2 * i] = (byte)(data[i] & 0xFF);
                bytes[2 * i + 1] = (byte)(data[i] >> 8);
            }
            return bytes;
        }

        /// <summary>
        /// IOLinkSerialNumberCommand と同じ並びの要求フレーム(ヘッダー + コマンド + サブコマンド + 本体)を作ります
        /// </summary>
        internal static byte[] CreateFrame(ushort command, ushort subCommand, byte[] body)
        {
            byte[] frame = new byte[19 + body.Length];
            frame[0] = 0x54;                                                  // Magic Number
            // The length counts the 6 bytes from offset 13 onward plus the body, so an 8-byte body
            // gives 14 in a 27-byte frame. Bytes that are not written stay 0.
            BitConverter.GetBytes((ushort)(6 + body.Length)).CopyTo(frame, 11); // CommandData Length
            BitConverter.GetBytes(command).CopyTo(frame, 15);
            BitConverter.GetBytes(subCommand).CopyTo(frame, 17);
            body.CopyTo(frame, 19);
            return frame;
        }

        /// <summary>
        /// 応答フレーム(FType 0x00D4、終了コード 0)のデータ部を取り出します。異常なら null です。
        /// </summary>
        internal static byte[] GetResponseData(byte[] frame)
        {
            if ((frame == null) || (frame.Length < 15) || (BitConverter.ToUInt16(frame, 0) != 0x00D4) || (BitConverter.ToUInt16(frame, 13) != 0))
            {
                return null;
            }
            // The length field at offset 11 includes the 2-byte end code at offset 13, so 2 is
            // taken off. The result is also capped at what the frame really holds, and a negative
            // result gives an empty array. For example, a 20-byte frame with a length field of 6
            // yields min(5, 4) = 4 data bytes.
            int length = Math.Min(frame.Length - 15, BitConverter.ToUInt16(frame, 11) - 2);
            byte[] data = new byte[Math.Max(length, 0)];
            Array.Copy(frame, 15, data, 0, data.Length);
            return data;
        }
    }
}
