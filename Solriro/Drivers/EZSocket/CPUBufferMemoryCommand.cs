/*
 * Builds the request that reads or writes a run of words in a unit's buffer memory, and takes its
 * answer apart. GetData picks the read or write command code from Code and hands an 8-byte body to
 * EZSocketCommandHelper.CreateFrame, with Data appended on a write. SetData passes the reply to
 * GetResponseData. Code must hold the same value for both calls, because only a read copies the
 * reply into Data.
 */
using System;
using System.Linq;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    ///   マスタユニットのバッファメモリ(プロセスデータ)を読み書きするコマンドクラス
    /// </summary>
    public class CPUBufferMemoryCommand : EZSCommandBase
    {
        /// <summary>読出しコマンドコード</summary>
        private const ushort ReadCommandCode = 0x0613;

        /// <summary>書込みコマンドコード</summary>
        private const ushort WriteCommandCode = 0x1613;

        public CPUBufferMemoryCommand()
        {
            CommType = CommTypes.BufferMemory;
        }

        /// <summary>先頭ワード番号</summary>
        public uint FirstWordNo { get; set; }

        /// <summary>ユニットの先頭入出力番号</summary>
        public int XyTop { get; set; }

        /// <summary>読み出したデータ、または書き込むデータ</summary>
        public byte[] Data { get; set; }

        /// <summary>
        ///   本体は先頭ワード番号(4)、ワード数(2)、先頭入出力番号(2)、書込み時はデータが続きます
        /// </summary>
        public override byte[] GetData()
        {
            // FirstWordNo takes 4 bytes, and the word count and XyTop take 2 each, in
            // BitConverter's host byte order. The ushort cast keeps only the low 16 bits, so an
            // XyTop of 0x10010 goes out as 0x0010.
            byte[] body = BitConverter.GetBytes(FirstWordNo)
                .Concat(BitConverter.GetBytes((ushort)WordSize))
                .Concat(BitConverter.GetBytes((ushort)XyTop)).ToArray();
            if (Code == CommandCodeTypes.Write)
            {
                // A write needs Data to be set, because Enumerable.Concat throws on a null
                // sequence.
                return EZSocketCommandHelper.CreateFrame(WriteCommandCode, 0, body.Concat(Data).ToArray());
            }
            return EZSocketCommandHelper.CreateFrame(ReadCommandCode, 0, body);
        }

        /// <summary>
        ///   読出しでは応答のデータ部を Data にします
        /// </summary>
        public override bool SetData(byte[] data)
        {
            byte[] res = EZSocketCommandHelper.GetResponseData(data);
            if (res == null)
            {
                return false;
            }
            if (Code == CommandCodeTypes.Read)
            {
                Data = res;
            }
            return true;
        }
    }
}
