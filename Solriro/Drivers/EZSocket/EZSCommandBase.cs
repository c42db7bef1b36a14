using System;
using ConetCommon.Logs;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    /// コマンドの基底クラス
    /// </summary>
    public class EZSCommandBase
    {
        #region Enums
        /// <summary>
        /// 指令コード種類
        /// </summary>
        public enum CommandCodeTypes
        {
            /// <summary>Read</summary> 
            RD,
            /// <summary>Write</summary>
            WD,
            /// <summary>Read (RD)</summary>
            Read = RD,
            /// <summary>Write (WD)</summary>
            Write = WD
        }
        /// <summary>
        /// 通信種類
        /// </summary>
        public enum CommTypes
        {
            /// <summary>バッファメモリアクセス</summary>
            BufferMemory,
            /// <summary>特殊リンクリレー(SB)/特殊リンクレジスタ(SW)アクセス</summary>
            SLMPISDU,
            /// <summary>デュアルポートメモリ(IOLINK2)アクセス</summary>
            SLMPDualPortMemory,

        }
        #endregion

        #region Public properties
        /// <summary>
        ///   実行するコマンドのコードを指定または取得します
        /// </summary>
        public CommandCodeTypes Code
        {
            get;
            set;
        }

        /// <summary>
        ///   ワードサイズ単位で指定または取得します
        /// </summary>
        public int WordSize
        {
            get;
            set;
        }
        /// <summary>
        ///   通信種類
        /// </summary>
        public CommTypes CommType
        {
            get;
            protected set;
        }


        /// <summary>取得したエラーコードを取得します</summary>
        public UInt16 ErrorCode
        {
            get;
            protected set;
        }

        /// <summary>
        /// FTypeに付属する追加コードを取得または、設定する。
        /// </summary>
        public byte AdditionalCode
        {
            get;
            protected set;
        }
        #endregion

        #region Public methods

        /// <summary>
        ///   コマンドデータをバイト配列で取得します
        /// </summary>
        /// <returns>
        ///   コマンドデータを格納したバイト配列
        /// </returns>
        /// <exception cref="Exception">
        ///   送信データが想定以上に大きいため送信データを作成できません
        /// </exception>
        public virtual byte[] GetData()
        {

            return null;
        }
        /// <summary>
        ///   応答データを解析します
        /// </summary>
        /// <param name="data">
        ///   解析したいコマンドを格納したバイト配列
        /// </param>
        /// <returns>
        ///   解析に成功したかどうか
        /// </returns>
        public virtual bool SetData(byte[] data)
        {
            // This default accepts any response without parsing it.
            return true;
        }
        /// <summary>
        /// u64に所定の値をセットします
        /// </summary>
        public virtual bool SetData(ulong[] data)
        {
            return true;
        }
        /// <summary>
        ///   v0,v1に任意の値をセットします
        /// </summary>
        public virtual void DummyResponse()
        {
        }
        /// <summary>
        ///   シリアル番号を指定したバージョンです
        /// </summary>
        public virtual void DummyResponse(string serialNo)
        {
            // Serial-aware dummy responses fall back to the plain one unless a subclass overrides
            // this.
            DummyResponse();
        }
        #endregion

    }
}
