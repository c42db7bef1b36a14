using System;
using System.Text;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// PX用コマンドの基底クラスです。
    /// 電文はヘッダー8バイト（コード"RD"/"WD"、先頭ワード番号、パラメータサイズ、終了コード：いずれもリトルエンディアン）、
    /// パラメータ（8バイト目から）、CRC16の順です。
    /// </summary>
    public abstract class CommandBase
    {
        /// <summary>
        /// 読み出し(RD)／書き込み(WD)
        /// </summary>
        public enum CommandCodeTypes
        {
            RD,
            WD,
        }

        /// <summary>
        /// ヘッダーのサイズ
        /// </summary>
        public const int HeaderSize = 8;
        /// <summary>
        /// 先頭ワード番号のインデックス
        /// </summary>
        public const int FirstWordNoIndex = 2;
        /// <summary>
        /// パラメータサイズのインデックス
        /// </summary>
        public const int ParameterSizeIndex = 4;
        /// <summary>
        /// 終了コードのインデックス（応答のみ、0が正常）
        /// </summary>
        public const int EndCodeIndex = 6;
        /// <summary>
        /// CRCのサイズ
        /// </summary>
        public const int CRCSize = 2;

        /// <summary>
        /// コードタイプ
        /// </summary>
        public CommandCodeTypes CodeType { get; set; }

        /// <summary>
        /// 先頭ワード番号
        /// </summary>
        public int FirstWordNo { get; set; }

        /// <summary>
        /// 送信パラメータのバイト数
        /// </summary>
        public int ParameterSize { get; set; }

        /// <summary>
        /// 受信パラメータのバイト数
        /// </summary>
        public int ReceiveParameterSize { get; set; }

        /// <summary>
        /// 受信パラメータが可変長のときtrue（応答ヘッダーのサイズで受信する）
        /// </summary>
        public bool IsVariableReceiveParameterSize { get; set; }

        /// <summary>
        /// CDC通信のタイムアウト(ms)
        /// </summary>
        public int CdcTimeout { get; set; } = 3000;

        /// <summary>
        /// 送信バッファ（ヘッダー＋パラメータ＋CRC）を作成します。パラメータとCRCは各コマンドが書き込みます。
        /// </summary>
        protected byte[] CreateCommandBuffer()
        {
            var result = new byte[HeaderSize + ParameterSize + CRCSize];

            Encoding.ASCII.GetBytes(CodeType.ToString(), 0, 2, result, 0);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)FirstWordNo), 0, result, FirstWordNoIndex, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)ParameterSize), 0, result, ParameterSizeIndex, 2);

            return result;
        }

        /// <summary>
        /// 送信パラメータ取得
        /// </summary>
        public abstract byte[] GetData();

        /// <summary>
        /// 受信パラメータ格納（パラメータは8バイト目から）
        /// </summary>
        public virtual bool SetData(byte[] data)
        {
            return true;
        }

        /// <summary>
        /// 仮値の作成（シミュレーション）
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public virtual void DummyResponse(string serialNo)
        {
        }
    }
}
