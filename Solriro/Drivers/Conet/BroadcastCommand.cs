using System;

namespace Solriro.Drivers.Conet
{
    /// <summary>
    /// UDPブロードキャストで送受信するコマンドの基底クラス
    /// </summary>
    abstract class BroadcastCommand
    {
        /// <summary>応答を受信した時刻</summary>
        public DateTime ReceivedTimeStamp { get; protected set; }

        /// <summary>送信するフレーム</summary>
        public abstract byte[] GetBytes();

        /// <summary>受信したフレームを解析します</summary>
        protected abstract void SetResponse(byte[] response);
    }

    /// <summary>
    /// 受信して振り分けるだけの応答の基底クラス。フレームは届いたまま Response に保持します。
    /// Frames start with a header byte (0x88 for WD, 0x30 for Conet), the code and 0x00, as the
    /// WD search frames do.
    /// </summary>
    abstract class BroadcastResponseCommand : BroadcastCommand
    {
        readonly byte header;
        readonly byte requestCode;

        protected BroadcastResponseCommand(byte header, byte requestCode, byte[] response, DateTime timeStamp)
        {
            this.header = header;
            this.requestCode = requestCode;
            ReceivedTimeStamp = timeStamp;
            SetResponse(response);
        }

        /// <summary>受信したフレーム</summary>
        public byte[] Response { get; private set; }

        /// <summary>
        /// 応答に対応する要求フレームの先頭3バイト
        /// </summary>
        public override byte[] GetBytes()
        {
            return new byte[] { header, requestCode, 0x00 };
        }

        protected override void SetResponse(byte[] response)
        {
            Response = response;
        }

        protected static bool ValidResponse(byte[] response, byte header, byte responseCode)
        {
            return (response.Length >= 3) && (response[0] == header) && (response[1] == responseCode) && (response[2] == 0x00);
        }
    }
}
