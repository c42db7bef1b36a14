/*
 * Builds the request that reads or writes one IO-Link device parameter, addressed by port, index
 * and subindex, and reads the reply. GetData chooses the command code from Code and passes a
 * 4-byte body to CreateFrame, with Data appended on a write. SetData stores the reply's data in
 * Data only on a read, and it returns false whenever GetResponseData rejects the frame.
 */
using System;
using System.Linq;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    ///   IO-Link デバイスのパラメータ(ISDU)を読み書きするコマンドクラス
    /// </summary>
    public class IOLinkParameterCommand : EZSCommandBase
    {
        /// <summary>読出しコマンドコード</summary>
        private const ushort ReadCommandCode = 0x0614;

        /// <summary>書込みコマンドコード</summary>
        private const ushort WriteCommandCode = 0x1614;

        public IOLinkParameterCommand()
        {
            CommType = CommTypes.SLMPISDU;
        }

        /// <summary>ポート番号</summary>
        public int Port { get; set; }

        /// <summary>インデックス</summary>
        public ushort Index { get; set; }

        /// <summary>サブインデックス</summary>
        public int SubIndex { get; set; }

        /// <summary>読み出したデータ、または書き込むデータ</summary>
        public byte[] Data { get; set; }

        /// <summary>
        ///   本体はポート(1)、インデックス(2)、サブインデックス(1)、書込み時はデータが続きます
        /// </summary>
        public override byte[] GetData()
        {
            // Port and SubIndex are cast to a byte, so only values from 0 to 255 go out unchanged,
            // and 256 is sent as 0. Index takes 2 bytes in BitConverter order.
            byte[] body = new byte[] { (byte)Port }
                .Concat(BitConverter.GetBytes(Index))
                .Concat(new byte[] { (byte)SubIndex }).ToArray();
            if (Code == CommandCodeTypes.Write)
            {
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
