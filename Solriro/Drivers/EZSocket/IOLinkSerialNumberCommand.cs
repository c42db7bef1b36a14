/*
 * Reads an IO-Link device's identification texts over SLMP. GetData builds a request to read 392
 * words of dual-port memory starting at 0x01000000 with command 0x0613. SetData checks the reply
 * and splits its payload into seven ASCII fields. The 392 words are 784 bytes, exactly seven
 * 0x70-byte slots starting at 0x000, 0x070 and so on up to 0x2A0, one per text. SetData returns
 * false on any size, end-code or header mismatch, after logging through ConetLog.Assert, and in
 * that case leaves the text properties as they were.
 */
using System;
using System.Linq;
using System.Text;
using ConetCommon.Logs;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    ///   IO-Link シリアル番号を読み出すコマンドクラス
    /// </summary>
    public class IOLinkSerialNumberCommand : EZSCommandBase
    {
        #region Constants

        /// <summary>
        ///   コマンドコード
        /// </summary>
        private const ushort ReadCommandCode = 0x0613;

        /// <summary>
        ///   コマンドサブコード
        /// </summary>
        private const ushort CommandSubCode = 0x0000;

        /// <summary>
        ///   最小フレームサイズ
        /// </summary>
        private const int MinFrameSize = 15;

        /// <summary>
        ///   最小要求電文データ長
        /// </summary>
        private const ushort MinimumReqDataLength = 6;

        /// <summary>
        ///   最小応答電文データ長
        /// </summary>
        private const ushort MinimumResDataLength = 2;

        /// <summary>
        ///   正しいFType
        /// </summary>
        private const ushort CorrectFType = 0x00D4;
 
        /// <summary>
        ///   ワードサイズ
        /// </summary>
        private const ushort WordSize = 392;
        
        /// <summary>
        ///   ベンダー名先頭インデックス
        /// </summary>
        private const int VendorNameIndex = 0x0000;
        
        /// <summary>
        ///   ベンダーテキスト先頭インデックス
        /// </summary>
        private const int VendorTextIndex = 0x0070;
 
        /// <summary>
        ///   プロダクト名先頭インデックス
        /// </summary>
        private const int ProductNameIndex = 0x00E0;

        /// <summary>
        ///   プロダクトID先頭インデックス
        /// </summary>
        private const int ProductIDIndex = 0x0150;

        /// <summary>
        ///   プロダクトテキスト先頭インデックス
        /// </summary>
        private const int ProductTextIndex = 0x01C0;

        /// <summary>
        ///   シリアル番号先頭インデックス
        /// </summary>
        private const int SerialNumberIndex = 0x0230;

        /// <summary>
        ///   ハードウェアリビジョン先頭インデックス
        /// </summary>
        private const int HardwareRevisionIndex = 0x02A0;

        /// <summary>
        /// ポートコンフィグ（コマンド１）設定先頭アドレス
        /// </summary>
        private const UInt32 PortConfigBaseAddress = 0x01000000;
        #endregion

        #region Constructors
        /// <summary>
        ///   新しいインスタンスを初期化します
        /// </summary>
        public IOLinkSerialNumberCommand()
        {
            // Marks the command as a dual-port memory access; the base class leaves this protected
            // setter to subclasses.
            CommType = CommTypes.SLMPDualPortMemory;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// バリデーションとバックアップタイプを取得または、設定する。
        /// </summary>
        public ValidationAndBackupTypes ValidationAndBackupType
        {
            // SetData never assigns this property.
            get;
            set;
        }
         /// <summary>
        /// ベンダー名を取得または、設定する。
        /// </summary>
        public string VendorName
        {
            get;
            set;
        }
         /// <summary>
        /// ベンダーテキストを取得または、設定する。
        /// </summary>
        public string VendorText
        {
            get;
            set;
        }
         /// <summary>
        /// プロダクト名を取得または、設定する。
        /// </summary>
        public string ProductName
        {
            get;
            set;
        }
         /// <summary>
        /// プロダクトIDを取得または、設定する。
        /// </summary>
        public string ProductID
        {
            get;
            set;
        }
         /// <summary>
        /// プロダクトテキストを取得または、設定する。
        /// </summary>
        public string ProductText
        {
            get;
            set;
        }
        /// <summary>
        /// シリアル番号を取得または、設定する。
        /// </summary>
        public string SerialNumber
        {
            get;
            set;
        }
       /// <summary>
        /// ハードウェアリビジョンを取得または、設定する。
        /// </summary>
        public string HardwareRevision
        {
            get;
            set;
        }

        /// <summary>
        ///   先頭のデバイスアドレスを取得します
        /// </summary>
        private uint FirstWordNo
        {
            // Every request starts at the port configuration base address, so the start address is
            // fixed rather than taken from a settable property.
            get { return PortConfigBaseAddress; }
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
        public override byte[] GetData()
        {
            // Request payload: the 4-byte start address followed by the 2-byte word count, each in
            // BitConverter's host byte order, which is low byte first on little-endian machines.
            byte[] sendData = new byte[6];

            sendData[0] = BitConverter.GetBytes(FirstWordNo)[0];
            sendData[1] = BitConverter.GetBytes(FirstWordNo)[1];
            sendData[2] = BitConverter.GetBytes(FirstWordNo)[2];
            sendData[3] = BitConverter.GetBytes(FirstWordNo)[3];

            // This is the class constant 392. It hides the base class's WordSize property, so
            // setting WordSize on the object does not change the request.
            sendData[4] = BitConverter.GetBytes(WordSize)[0];
            sendData[5] = BitConverter.GetBytes(WordSize)[1];

            ushort commandDataLength;
            // The length counts every byte after the length field: 2 monitor timer, 2 command code
            // and 2 subcode bytes, plus the 6 payload bytes, giving 6 + 6 = 12.
            if (MinimumReqDataLength + sendData.Length <= ushort.MaxValue)
            {
                commandDataLength = (ushort)(MinimumReqDataLength + sendData.Length);
            }
            else
            {
                throw new Exception();
            }
            
            // The header is 19 bytes, so the whole request is 25 bytes. Only the low two bytes of
            // each int passed to BitConverter.GetBytes are used.
            byte[] header =
            {
                                    // Ethernet Header
                BitConverter.GetBytes(0x0054)[0],    // Magic Number(2byte)：UDP通信なので 0x0054
                BitConverter.GetBytes(0x0054)[1],
                BitConverter.GetBytes(0x0000)[0],    // Serial Number(2byte)：特定のパソコンを指定する時に使用。1パソコンを使用する場合は0x0000でよい。
                BitConverter.GetBytes(0x0000)[1],
                BitConverter.GetBytes(0x0000)[0],    // TargetModuleIO(常に0x0000で良い)
                BitConverter.GetBytes(0x0000)[1],
                0x00,                                // FTYPE
                0x00,                               
                BitConverter.GetBytes(0x0000)[0],    // CpuTYPE
                BitConverter.GetBytes(0x0000)[1],
                0x00,                                // DstNetNo

                                 // SLMP
                // CommandData Length 全体
                BitConverter.GetBytes(commandDataLength)[0],
                BitConverter.GetBytes(commandDataLength)[1],
                BitConverter.GetBytes((ushort)(0x0000))[0],   // MonitorTimer
                BitConverter.GetBytes((ushort)(0x0000))[1],
                BitConverter.GetBytes(ReadCommandCode)[0],   // CommandCode
                BitConverter.GetBytes(ReadCommandCode)[1],
                BitConverter.GetBytes(CommandSubCode)[0],    // Subcode
                BitConverter.GetBytes(CommandSubCode)[1]
           };

            return header.Concat(sendData).ToArray();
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
        public override bool SetData(byte[] data)
        {
            // 最小限の長さをがない場合は
            if (data.Length < MinFrameSize)
            {
                // A reply shorter than 15 bytes cannot hold the fields read below, which reach the
                // end code at bytes 13-14.
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData 解析するコマンドが規定サイズを下回っています size:{0}", data.Length));
                return false;

            } // 解析コマンド長チェックここまで

            // 各パラメータをセットする
            ushort FType = BitConverter.ToUInt16(data, 0);
            // Reply layout: FType at 0-1, SerialNo at 2-3, NetNo at 6, NodeNo at 7, DstProcNo at
            // 8-9, data length at 11-12 and end code at 13-14. Bytes 4-5 and 10 are not read.
            ushort SerialNo = BitConverter.ToUInt16(data, 2);

            byte NetNo = data[6];
            byte NodeNo = data[7];
            UInt16 DstProcNo = BitConverter.ToUInt16(data, 8);

            UInt16 DataLen = BitConverter.ToUInt16(data, 11);                   // コマンド解析応答

            ushort AbnormalCode = BitConverter.ToUInt16(data, 13);              // エラーコード

            // A nonzero end code fails the parse before any of the payload checks run.
            if (AbnormalCode != 0)
            {
                ConetLog.Assert(false, LogTypes.None, "IOLinkParameterCommand SetData エラーが発生しています");
                return false;
            }

            // The data length includes the 2-byte end code, so a value below 2 cannot describe a
            // reply.
            if (DataLen < MinimumResDataLength)
            {
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData 解析するコマンドの応答データが規定サイズを下回っています size:{0}", data.Length));
                return false;
            }

            // The payload starts at byte 15 and is clipped to the data length minus the end code.
            // For example, a 799-byte reply with data length 786 yields 784 bytes.
            int dataLength = data.Length - MinFrameSize;
            if (dataLength > (DataLen - MinimumResDataLength))
            {
                dataLength = (DataLen - MinimumResDataLength);
            }

            byte[] tempData = new byte[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                tempData[i] = data[MinFrameSize + i];
            }

            // ここから抜き出す作業
            if (FType != CorrectFType)
            {
                // The header fields are checked only after the payload copy. FType must be 0x00D4,
                // and SerialNo, NetNo, NodeNo and DstProcNo must all be zero.
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData FTypeが違っています"));
                return false;
            }

            if (SerialNo != 0)
            {
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData SerialNoが違っています"));
                return false;
            }

            if (NetNo != 0)
            {
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData NetNoが違っています"));
                return false;
            }


            if (NodeNo != 0)
            {
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData NodeNoが違っています"));
                return false;
            }

            if (DstProcNo != 0)
            {
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData DstProcNoが違っています"));
                return false;
            }

            // サイズ検査
            if (tempData.Length != WordSize*2)
            {
                // Reached when the payload is not exactly 392 × 2 = 784 bytes, for example when
                // the clipping above shortened it.
                ConetLog.Assert(false, LogTypes.None, string.Format("IOLinkPortConfigCommand SetData サイズ異常 size:{0}", tempData.Length));
                return false;
            }

            // 一度ワード単位に変換
            ushort[] data2 = new ushort[(tempData.Length / 2)];
            for (int i = 0; i < data2.Length; i++)
            {
                // Words are read from byte pairs in host order, and EZSocketCommandHelper then
                // converts the word array into the byte array that the text offsets index.
                data2[i] =BitConverter.ToUInt16(tempData, 2*i);
               
            }
            byte[] data3 = EZSocketCommandHelper.UshortArrayConvertOutputByteArray(data2);

            // Each text is read from its own slot. VendorTextIndex, 0x70 = 112, serves as the slot
            // width passed to GetTextLength as its count, so the search stays inside one slot; the
            // last slot runs from 0x2A0 to 0x310.
            VendorName = Encoding.ASCII.GetString(data3, VendorNameIndex, GetTextLength(data3, VendorNameIndex, VendorTextIndex));
            VendorText = Encoding.ASCII.GetString(data3, VendorTextIndex, GetTextLength(data3, VendorTextIndex, VendorTextIndex));
            ProductName = Encoding.ASCII.GetString(data3, ProductNameIndex, GetTextLength(data3, ProductNameIndex, VendorTextIndex));
            ProductID = Encoding.ASCII.GetString(data3, ProductIDIndex, GetTextLength(data3, ProductIDIndex, VendorTextIndex));
            ProductText = Encoding.ASCII.GetString(data3, ProductTextIndex, GetTextLength(data3, ProductTextIndex, VendorTextIndex));
            SerialNumber = Encoding.ASCII.GetString(data3, SerialNumberIndex, GetTextLength(data3, SerialNumberIndex, VendorTextIndex));
            HardwareRevision = Encoding.ASCII.GetString(data3, HardwareRevisionIndex, GetTextLength(data3, HardwareRevisionIndex, VendorTextIndex));

            return true;

        }

        /// <summary>
        /// This override ignores serialNo and does not call the base DummyResponse().
        /// </summary>
        public override void DummyResponse(string serialNo)
        {
        }
        /// <summary>
        ///   テキスト長を取得します
        /// </summary>
        private int GetTextLength(byte[] data, int index, int count)
        {
            // Returns the index of the first zero byte within count bytes from index, which is the
            // text length. If no zero byte appears in that span the result is 0, so the text comes
            // out empty.
            for (int i = 0; i < count; i++)
            {
                if (data[index + i] == 0x00) return i;
            }
            return 0;
        }
        #endregion
    }
}
