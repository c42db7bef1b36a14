/*
 * Base for commands to the HG-T unit, carrying one register range in two wire forms. For Modbus,
 * CreateModbusCommandHeader and GetDataSection give the request bytes, GetResponseSize tells how
 * many reply bytes follow the first three, and SetDataSection takes the reply data. For MEWTOCOL,
 * ComSettingValue and ComReceivedWave build the whole ASCII frame in GetData with
 * CreateCommandBuffer then WriteFotter, and their SetData calls the base check of '$' and BCC
 * before parsing. Result starts as Exception and UnitId as 1 until something sets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// HG-T用コマンドの基底クラスです。
    /// Modbus(ASCII/RTU)の電文はヘッダー＋データセクションで、MEWTOCOLの電文はGetData/SetDataで扱います。
    /// </summary>
    [Serializable]
    public abstract class CommandBase
    {
        /// <summary>
        /// コマンドリザルトタイプ
        /// </summary>
        public enum CommandResultTypes
        {
            /// <summary>
            /// Members after OkResponse number on from 0 in the order written, so inserting one
            /// renumbers every member below it.
            /// </summary>
            OkResponse = 0,
            DataLengthError,
            ErrorResponse,
            DataAddressError,
            DataValueError,
            FunctionCodeError,
            CommandNotPossible,
            CRCError,
            LRCError,
            Timeout,
            Exception,
        }

        /// <summary>
        /// Ｆｕｎｃｔｉｏｎコードの種類。
        /// </summary>
        public enum FunctionCodeTypes
        {
            /// <summary>
            /// Each value is the function byte written into the Modbus header and read back from
            /// the reply's second byte.
            /// </summary>
            ReadCoilStatus = 0x01,
            ReadInputStatus = 0x02,
            ReadHoldingRegister = 0x03,
            ReadInputRegister = 0x04,
            ForceSingleCoil = 0x05,
            PresetSingleRegister = 0x06,
            ForceMultipleRegisters = 0x10
        }

        /// <summary>
        /// MEWTOCOLのヘッダー（通常 '%' / 拡張 '&lt;'）
        /// </summary>
        public enum HeaderTypes
        {
            /// <summary>
            /// CreateCommandBuffer writes '%' for Normal and '&lt;' for anything else.
            /// </summary>
            Normal,
            Extension,
        }

        /// <summary>
        /// MEWTOCOLのデータコード（データレジスタ 'D'）
        /// </summary>
        public enum DataCodeTypes
        {
            /// <summary>
            /// CreateCommandBuffer always writes 'D', whatever this is set to.
            /// </summary>
            Data,
        }

        /// <summary>
        /// 読み出し(RD)／書き込み(WD)
        /// </summary>
        public enum CommandCodeTypes
        {
            /// <summary>
            /// The names themselves go into the MEWTOCOL frame through Code.ToString(), so renaming
            /// them changes what is sent.
            /// </summary>
            RD,
            WD,
        }

        /// <summary>
        /// MEWTOCOL電文のデータ開始位置（ヘッダー1 + 局番2 + '#' + コード2 + データコード1 + 先頭5 + 最終5）
        /// </summary>
        protected const int DataIndex = 17;

        /// <summary>
        /// MEWTOCOL応答のデータ開始位置（ヘッダー1 + 局番2 + '$' + コード2）
        /// </summary>
        protected const int ResponseDataIndex = 6;

        /// <summary>
        /// コマンド結果
        /// </summary>
        public CommandResultTypes Result { get; set; } = CommandResultTypes.Exception;

        /// <summary>
        /// ユニットＩＤ（局番）
        /// </summary>
        public byte UnitId { get; set; } = 1;

        /// <summary>
        /// 読み出し／書き込み
        /// </summary>
        public CommandCodeTypes Code { get; set; } = CommandCodeTypes.RD;

        /// <summary>
        /// MEWTOCOLのヘッダー
        /// </summary>
        public HeaderTypes Header { get; set; }

        /// <summary>
        /// MEWTOCOLのデータコード
        /// </summary>
        public DataCodeTypes CommandDataCode { get; set; }

        /// <summary>
        /// MEWTOCOLの先頭ワード番号
        /// </summary>
        public int FirstWordNo { get; set; }

        /// <summary>
        /// MEWTOCOLの最終ワード番号
        /// </summary>
        public int LastWordNo { get; set; }

        /// <summary>
        /// Modbusの開始アドレス
        /// </summary>
        public int StartAddres { get; set; }

        /// <summary>
        /// Modbusのレジスタ数
        /// </summary>
        public int RegisterCount { get; set; }

        /// <summary>
        /// Modbusのファンクションコード（各コマンドが決めます）
        /// </summary>
        protected abstract FunctionCodeTypes CodeType { get; }

        /// <summary>
        /// 書き込みデータセクションのバイト数（1レジスタ2バイト）
        /// </summary>
        public int DataSectionSize => RegisterCount * 2;

        /// <summary>
        /// Modbusの電文ヘッダー（ユニットID、ファンクションコード、アドレス、レジスタ数、バイト数）を作成します。
        /// </summary>
        public byte[] CreateModbusCommandHeader()
        {
            // The start address goes high byte first: 3270 (0x0CC6) is sent as 0C C6.
            var header = new List<byte> { UnitId, (byte)CodeType, (byte)(StartAddres >> 8), (byte)StartAddres };

            switch (CodeType)
            {
                case FunctionCodeTypes.ReadCoilStatus:
                case FunctionCodeTypes.ReadInputStatus:
                case FunctionCodeTypes.ReadHoldingRegister:
                case FunctionCodeTypes.ReadInputRegister:
                    // Reads end with the register count, big-endian.
                    header.Add((byte)(RegisterCount >> 8));
                    header.Add((byte)RegisterCount);
                    break;
                case FunctionCodeTypes.ForceMultipleRegisters:
                    header.Add((byte)(RegisterCount >> 8));
                    header.Add((byte)RegisterCount);
                    // A multiple-register write also gives the data byte count: two registers give
                    // 00 02 04.
                    header.Add((byte)DataSectionSize);
                    break;
            }

            // A single-register preset, and any other code, stops at the address; the 2-byte value
            // from GetDataSection follows directly, as function 6 expects.
            return header.ToArray();
        }

        /// <summary>
        /// 応答の先頭3バイト（ユニットID、ファンクションコード、バイト数）から残りのバイト数（チェックコード含む）を求めます。
        /// </summary>
        public uint GetResponseSize(byte[] response)
        {
            switch ((FunctionCodeTypes)response[1])
            {
                case FunctionCodeTypes.ReadCoilStatus:
                case FunctionCodeTypes.ReadInputStatus:
                case FunctionCodeTypes.ReadHoldingRegister:
                case FunctionCodeTypes.ReadInputRegister:
                    // A read reply gives its byte count in the third byte; two registers give 4,
                    // so 6 bytes remain, including the 2-byte check code.
                    return (uint)response[2] + 2;
                case FunctionCodeTypes.ForceSingleCoil:
                case FunctionCodeTypes.PresetSingleRegister:
                case FunctionCodeTypes.ForceMultipleRegisters:
                    // エコー8バイトのうち残りは3バイト＋チェックコード2
                    return 5;
                default:
                    // Any other function byte gives 0, including one with the high bit set as in a
                    // Modbus exception reply.
                    return 0;
            }
        }

        /// <summary>
        /// Modbusのデータセクションを取得します。読み出しはデータなし。
        /// </summary>
        public virtual byte[] GetDataSection()
        {
            // Null means the request carries no data after the header; ComSettingValue overrides
            // this for writes.
            return null;
        }

        /// <summary>
        /// Modbusの応答データセクションを格納します。
        /// </summary>
        public virtual bool SetDataSection(byte[] data)
        {
            return true;
        }

        /// <summary>
        /// MEWTOCOLの送信電文を取得します。
        /// </summary>
        public abstract byte[] GetData();

        /// <summary>
        /// MEWTOCOLの応答電文を確認します。正常応答('$')でBCCが一致すればtrue。
        /// </summary>
        public virtual bool SetData(byte[] data)
        {
            // A reply needs at least 9 bytes: the 6-character reply header, 2 BCC characters and
            // CR. data[3] follows the header character and two-digit station, and only '$' counts
            // as a normal reply.
            if (data == null || data.Length < ResponseDataIndex + 3 || data[3] != '$')
            {
                return false;
            }

            // The BCC is the two characters just before the closing CR.
            var bcc = Encoding.ASCII.GetString(data, data.Length - 3, 2);
            // The BCC is recomputed as the XOR of every byte before it and compared as two
            // uppercase hex digits.
            return bcc == CalculateBcc(data, data.Length - 3).ToString("X2");
        }

        /// <summary>
        /// ダミーの応答をセットします。
        /// </summary>
        public virtual void DummyResponse()
        {
        }

        public virtual void DummyResponse(string serialNo)
        {
            // This overload ignores the serial number; ComSettingValue overrides it to keep values
            // per serial.
            DummyResponse();
        }

        /// <summary>
        /// 宛先の局番を設定します。コントローラの局番はユニットのアドレスにコントローラ番号を足したもので、
        /// コントローラ番号が無指定(int.MaxValue)ならユニットのアドレスです。
        /// </summary>
        /// <param name="unitAddress">ユニットのアドレス</param>
        /// <param name="targetControllerId">コントローラ番号</param>
        public void SetUnitId(byte unitAddress, int targetControllerId)
        {
            // Address 1 with controller 2 gives station 3, and controller int.MaxValue gives 1.
            // The byte cast wraps sums above 255.
            UnitId = (byte)(targetControllerId == int.MaxValue ? unitAddress : unitAddress + targetControllerId);
        }

        /// <summary>
        /// MEWTOCOLの送信バッファ（ヘッダー部＋データ文字数）を作成します。
        /// </summary>
        /// <param name="dataLength">データ部の文字数</param>
        protected byte[] CreateCommandBuffer(int dataLength)
        {
            // Reading words 3270 to 3271 from station 1 gives "%01#RDD0327003271", exactly
            // DataIndex (17) characters.
            var text = (Header == HeaderTypes.Normal ? "%" : "<")
                + UnitId.ToString("D2") + "#" + Code.ToString() + "D"
                + FirstWordNo.ToString("D5") + LastWordNo.ToString("D5");

            var result = new byte[DataIndex + dataLength];
            // Only the first DataIndex characters are copied; the dataLength bytes after them are
            // left for the caller to fill from DataIndex.
            Encoding.ASCII.GetBytes(text, 0, DataIndex, result, 0);

            return result;
        }

        /// <summary>
        /// BCC（2文字）とCRを電文の末尾に付けます。
        /// </summary>
        protected void WriteFotter(ref byte[] buffer)
        {
            // The BCC covers every byte in the buffer so far, header and data alike, so the data
            // must be written before this call.
            var length = buffer.Length;
            var bcc = Encoding.ASCII.GetBytes(CalculateBcc(buffer, length).ToString("X2"));

            // The buffer grows by three for the two BCC characters and CR (0x0D); an XOR of 0x1D
            // is written as "1D".
            Array.Resize(ref buffer, length + 3);
            buffer[length] = bcc[0];
            buffer[length + 1] = bcc[1];
            buffer[length + 2] = 0x0D;
        }

        /// <summary>
        /// 先頭からsizeバイトの排他的論理和を求めます。
        /// </summary>
        private static byte CalculateBcc(byte[] data, int size)
        {
            // This is the XOR of the first size bytes; a size of 0 gives 0.
            byte bcc = 0;
            for (int i = 0; i < size; i++)
            {
                bcc ^= data[i];
            }

            return bcc;
        }

        /// <summary>
        /// ランダムなＩｎｔ型の配列を作成します。
        /// </summary>
        /// <param name="min">生成するランダム整数の最小値</param>
        /// <param name="max">生成するランダム整数の最大値</param>
        /// <param name="length">配列の要素数</param>
        protected IEnumerable<int> UniqueRandomArray(int min, int max, int length)
        {
            // A partial Fisher-Yates shuffle over min..max inclusive: each of the first length
            // slots swaps with a random slot at or after it, so the values taken are distinct. For
            // example, min 1, max 5, length 3 gives three different numbers from 1 to 5.
            var ary = Enumerable.Range(min, max - min + 1).ToArray();

            var rnd = new Random();
            for (int n = 0; n < length; n++)
            {
                var d = rnd.Next(n, ary.Length);
                var tmp = ary[n];
                ary[n] = ary[d];
                ary[d] = tmp;
            }

            return ary.Take(length);
        }
    }
}
