/*
 * Builds Modbus TCP request frames and serves as the base for each HLG register command. A
 * subclass picks the function code, start address and register count in its constructor. Those
 * settings fix parameterSize, which is the length of the body after the 6-byte header. The header
 * comes from CreateModbusTcpHeader, and the body comes from GetData, which builds on
 * CreateCommandBuffer and SetRegister. Subclasses decode a reply in SetData and, without a device,
 * fill their values from simulated state in DummyResponse.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// ModbusTCPの電文を作成するためのクラスです。
    /// </summary>
    public class CommandBase
    {
        /// <summary>
        /// コマンドリザルトタイプ
        /// </summary>
        public enum CommandResultTypes
        {
            /// <summary>
            /// The values after OkResponse count up from 1 in the order listed. The Result property
            /// defaults to Exception, not OkResponse, so a command whose outcome is never set reads
            /// as Exception.
            /// </summary>
            OkResponse = 0,
            DataLengthError,
            ErrorResponse,
            DataAddressError,
            DataValueError,
            FunctionCodeError,
            CommandNotPossible,
            CRCError,
            Timeout,
            Exception,
        }

        /// <summary>
        /// Ｆｕｎｃｔｉｏｎコードの種類。
        /// </summary>
        public enum FunctionCodeTypes
        {
            /// <summary>
            /// Each value is the Modbus function code byte written at index 1 of the request body.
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
        /// ヘッダーのサイズをあらわす定数。
        /// </summary>
        public const int HeaderSize = 6;
        /// <summary>
        /// トランザクションＩＤのインデックスをあらわす定数。
        /// </summary>
        public const int TransactionIdIndex = 0;
        /// <summary>
        /// トランザクションＩＤのサイズをあらわす定数。
        /// </summary>
        public const int TransactionIdSize = 2;
        /// <summary>
        /// プロトコルＩＤのインデックスをあらわす定数。
        /// </summary>
        public const int ProtocolIdIndex = 2;
        /// <summary>
        /// プロトコルＩＤのサイズをあらわす定数。
        /// </summary>
        public const int ProtocolIdSize = 2;
        /// <summary>
        /// データレングスのインデックスをあらわす定数。
        /// </summary>
        public const int DataLengthIndex = 4;
        /// <summary>
        /// データレングスのサイズをあらわす定数。
        /// </summary>
        public const int DataLengthSize = 2;

        /// <summary>
        /// ユニットＩＤのインデックスをあらわす定数。
        /// </summary>
        public const int UnitIdIndex = 0;
        /// <summary>
        /// ユニットＩＤのサイズをあらわす定数。
        /// </summary>
        public const int UnitIdSize = 1;
        /// <summary>
        /// ファンクションコードのインデックスをあらわす定数。
        /// </summary>
        public const int FunctionCodeIndex = 1;
        /// <summary>
        /// ファンクションコードのサイズをあらわす定数。
        /// </summary>
        public const int FunctionCodeSize = 1;
        /// <summary>
        /// 最初のパラメータのインデックスあらわす定数。
        /// </summary>
        public const int ParameterIndex = 2;

        /// <summary>
        /// レスポンス：レングスのインデックスをあらわす定数。
        /// </summary>
        public const int ResponseLengthIndex = 2;
        /// <summary>
        /// レスポンス：エクセプションのインデックスをあらわす定数。
        /// </summary>
        public const int ResponseExceptionIndex = 2;
        /// <summary>
        /// CRCのサイズをあらわす定数。
        /// </summary>
        public const int CRCSize = 2;

        /// <summary>
        /// レジスタ処理の長さ
        /// </summary>
        private int parameterSize;
        /// <summary>
        /// Setting CodeType or RegisterCount sets parameterSize from both, in either order.
        /// </summary>
        private FunctionCodeTypes codeType;

        /// <summary>
        /// コマンド結果
        /// </summary>
        public CommandResultTypes Result { get; set; } = CommandResultTypes.Exception;

        /// <summary>
        /// ユニットＩＤ
        /// </summary>
        public byte UnitId { get; set; } = 1;

        /// <summary>
        /// This constructor leaves codeType at its default of 0, which matches no case in the
        /// CodeType switch, so parameterSize stays 0 until a subclass sets CodeType.
        /// </summary>
        public CommandBase()
        {

        }

        public FunctionCodeTypes CodeType
        {
            get
            {
                return codeType;
            }
            set
            {
                codeType = value;

                // Reads and single writes have a fixed 6-byte body: unit id, function code, two
                // address bytes, and two count or value bytes.
                switch (codeType)
                {
                    case FunctionCodeTypes.ReadCoilStatus:
                    case FunctionCodeTypes.ReadInputStatus:
                    case FunctionCodeTypes.ReadHoldingRegister:
                    case FunctionCodeTypes.ReadInputRegister:
                    case FunctionCodeTypes.ForceSingleCoil:
                    case FunctionCodeTypes.PresetSingleRegister:
                        parameterSize = 6;
                        break;
                    case FunctionCodeTypes.ForceMultipleRegisters:
                        // This case adds a byte count and two bytes per register. ComLabel sets
                        // CodeType while RegisterCount is still 0, which gives 7. Setting
                        // RegisterCount to 62 then recomputes it as 7 + 124 = 131.
                        parameterSize = 7 + RegisterCount * 2;
                        break;
                }
            }
        }
        /// <summary>
        /// 開始アドレス
        /// </summary>
        public int StartAddres { get; set; }

        public int RegisterCount { get { return registerCount; } set { registerCount = value; CodeType = codeType; } }
        private int registerCount;
        /// <summary>
        /// IsCoilOn is read only for ForceSingleCoil requests, to choose the value written.
        /// </summary>
        public bool IsCoilOn { get; set; }

        /// <summary>
        /// 送受信用のバッファを作成します。
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetData()
        {
            // The base body carries only the fields that CreateCommandBuffer fills, so subclasses
            // that send data override this method.
            return CreateCommandBuffer();
        }

        public virtual bool SetData(byte[] data)
        {
            // The base implementation accepts any reply without reading it.
            return true;
        }

        public virtual void DummyResponse()
        {
        }

        public virtual void DummyResponse(string serialNo)
        {
            // Commands that override only the parameterless form get the same simulation for every
            // serial number.
            DummyResponse();
        }

        /// <summary>
        /// ダミーの接続状態を取得します。
        /// </summary>
        /// <returns></returns>
        public bool DummyConnection(string serialNo)
        {
            // Unlike DummyResponse this method is not virtual, so every command reports the same
            // simulated connection for a serial number.
            return ComObject.Instance.GetHLG2Connection(serialNo);
        }

        /// <summary>
        /// 送受信用のヘッダーバッファを作成します。
        /// </summary>
        /// <returns></returns>
        public byte[] CreateModbusTcpHeader()
        {
            // The 6 header bytes are the transaction id, the protocol id and the length, 2 bytes
            // each.
            var result = new byte[HeaderSize];

            // The transaction and protocol ids are always sent as 0, so every request carries the
            // same transaction id.
            result[TransactionIdIndex + 0] = 0;
            result[TransactionIdIndex + 1] = 0;

            result[ProtocolIdIndex + 0] = 0;
            result[ProtocolIdIndex + 1] = 0;

            if (BitConverter.IsLittleEndian == true)
            {
                // The length counts the unit id and the PDU that follow it, written big-endian;
                // for a 6-byte read body this is 6.
                result[DataLengthIndex + 0] = BitConverter.GetBytes((short)(parameterSize))[1];
                result[DataLengthIndex + 1] = BitConverter.GetBytes((short)(parameterSize))[0];
            }
            else
            {
                // On a big-endian host GetBytes already yields the high byte first, so the bytes
                // go in unchanged, and both branches produce the same wire order.
                result[DataLengthIndex + 0] = BitConverter.GetBytes((short)(parameterSize))[0];
                result[DataLengthIndex + 1] = BitConverter.GetBytes((short)(parameterSize))[1];
            }

            return result;
        }

        protected byte[] CreateCommandBuffer()
        {
            // The buffer length comes from parameterSize, so CodeType and RegisterCount must be
            // set before this method is called.
            var result = new byte[parameterSize];

            result[UnitIdIndex] = UnitId;
            // The enum value is the function code byte, for example 0x03 for a read.
            result[FunctionCodeIndex] = (byte)(CodeType);

            switch (CodeType)
            {
                case FunctionCodeTypes.ReadCoilStatus:
                case FunctionCodeTypes.ReadInputStatus:
                case FunctionCodeTypes.ReadHoldingRegister:
                case FunctionCodeTypes.ReadInputRegister:
                    // The address and then the count are written, each big-endian. For example,
                    // ComError's read of 2 registers at 290 (0x0122) gives 01 03 01 22 00 02 with
                    // unit id 1.
                    if (BitConverter.IsLittleEndian == true)
                    {
                        // The cast to short keeps the low 16 bits, so addresses above 32767 still
                        // give the right two bytes.
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[1];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[0];

                        result[4 + 0] = BitConverter.GetBytes((short)(RegisterCount))[1];
                        result[4 + 1] = BitConverter.GetBytes((short)(RegisterCount))[0];
                    }
                    else
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[0];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[1];

                        result[4 + 0] = BitConverter.GetBytes((short)(RegisterCount))[0];
                        result[4 + 1] = BitConverter.GetBytes((short)(RegisterCount))[1];
                    }
                    break;
                case FunctionCodeTypes.ForceSingleCoil:
                    if (BitConverter.IsLittleEndian == true)
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[1];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[0];

                        if (IsCoilOn == true)
                        {
                            // A value field of 0xFF00 turns the coil on, and 0x0000 turns it off.
                            result[4 + 0] = 0xFF;
                            result[4 + 1] = 0x00;
                        }
                        else
                        {
                            result[4 + 0] = 0x00;
                            result[4 + 1] = 0x00;
                        }
                    }
                    else
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[0];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[1];

                        result[4 + 0] = BitConverter.GetBytes((short)(RegisterCount))[0];
                        result[4 + 1] = BitConverter.GetBytes((short)(RegisterCount))[1];

                        if (IsCoilOn == true)
                        {
                            result[4 + 0] = 0x00;
                            result[4 + 1] = 0xFF;
                        }
                        else
                        {
                            result[4 + 0] = 0x00;
                            result[4 + 1] = 0x00;
                        }
                    }
                    break;
                // Only the address is written here; each command fills the value at result[4..5]
                // itself (SetRegister).
                case FunctionCodeTypes.PresetSingleRegister:
                    if (BitConverter.IsLittleEndian == true)
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[1];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[0];
                    }
                    else
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[0];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[1];
                    }
                    break;
                // Writes the address, register count and byte count. The data from result[7] is
                // left to the subclass.
                case FunctionCodeTypes.ForceMultipleRegisters:
                    // The byte count is RegisterCount * 2 cast to one byte. For example, 62
                    // registers give 124, and only counts up to 127 registers fit in this byte.
                    result[6] = (byte)(RegisterCount * 2);
                    if (BitConverter.IsLittleEndian == true)
                    {
                        // The address and register count go big-endian at bytes 2 to 5, ahead of
                        // the byte count at byte 6.
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[1];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[0];
                        result[4 + 0] = BitConverter.GetBytes((short)(RegisterCount))[1];
                        result[4 + 1] = BitConverter.GetBytes((short)(RegisterCount))[0];
                    }
                    else
                    {
                        result[2 + 0] = BitConverter.GetBytes((short)(StartAddres))[0];
                        result[2 + 1] = BitConverter.GetBytes((short)(StartAddres))[1];
                        result[4 + 0] = BitConverter.GetBytes((short)(RegisterCount))[0];
                        result[4 + 1] = BitConverter.GetBytes((short)(RegisterCount))[1];
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the low 16 bits of value, high byte first, into the request's register at the given
        /// position (0 for the first): from byte 4 for a single register, from byte 7 for several.
        /// </summary>
        protected void SetRegister(byte[] buffer, int register, int value)
        {
            // For a multiple write, register 1 starts at 7 + 2 = 9, and a value of 0x12345 is
            // written there as 0x23, 0x45.
            var index = (CodeType == FunctionCodeTypes.PresetSingleRegister ? 4 : 7) + register * 2;
            buffer[index + 0] = (byte)(value >> 8);
            buffer[index + 1] = (byte)value;
        }

        /// <summary>
        /// ランダムなＩｎｔ型の配列を作成します。
        /// </summary>
        /// <param name="min">生成するランダム整数の最小値</param>
        /// <param name="max">生成するランダム整数の最大値</param>
        /// <param name="length">配列の要素数</param>
        /// <returns></returns>
        protected IEnumerable<int> UniqueRandomArray(int min, int max, int length)
        {
            // ary is filled with every integer from min to max, so max must not be below min.
            var i = 0;
            var ary = new int[max - min + 1];
            for (int j = min; j <= max; j++)
            {
                ary[i] = j;
                i++;
            }

            var rnd = new Random();
            // This is a partial Fisher-Yates shuffle: step n swaps slot n with a random slot from
            // n to the end, so the first length slots hold distinct values. length must not exceed
            // max - min + 1.
            for (int n = 0; n < length; n++)
            {
                var d = rnd.Next(n, ary.Length);
                Swap(ref ary[n], ref ary[d]);
            }

            // For example, min 1, max 5 and length 3 give three distinct values from 1 to 5 in
            // random order.
            return ary.Take(length);
        }

        private void Swap(ref int m, ref int n)
        {
            var tmp = m;
            m = n;
            n = tmp;
        }
    }
}
