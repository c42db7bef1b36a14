/*
 * Reads or writes one 16-bit value, or a 32-bit value spread over two registers, using the same
 * register range for Modbus and MEWTOCOL. The constructor fixes that range. Code then sets the
 * direction of every method; it is RD unless a caller or subclass sets WD. On Modbus,
 * GetDataSection packs Value as big-endian words and SetDataSection unpacks the reply. On
 * MEWTOCOL, GetData and SetData carry the value as hex text, low byte first. DummyResponse stands
 * in for the device and keeps written values in one static dictionary shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 1レジスタ（16ビット）または2レジスタ（32ビット、下位ワードが先）の値を読み書きするコマンド
    /// 設定項目ごとのレジスタは呼び出し側が渡し、値の一つしかない情報のコマンドはこれを継いでコンストラクタでレジスタを決める
    /// </summary>
    [Serializable]
    public class ComSettingValue : CommandBase
    {
        /// <summary>
        /// 模擬動作で書かれた値（シリアル番号/レジスタごと）
        /// </summary>
        private static readonly Dictionary<string, int> mockValues = new Dictionary<string, int>();

        #region Implementation of Command Property

        /// <summary>
        /// 値（1レジスタは0～65535）
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 模擬動作で一度も書かれていないレジスタを読んだときの値
        /// </summary>
        protected int DummyValue { get; set; }

        #endregion

        /// <summary>
        /// 値の読み書きコマンドを作成する
        /// </summary>
        /// <param name="register">先頭のレジスタ</param>
        /// <param name="registerCount">レジスタ数（1または2）</param>
        public ComSettingValue(int register, int registerCount = 1)
        {
            // Both protocols address the same registers: base 3270 with two registers gives
            // MEWTOCOL words 03270 to 03271, and Modbus start 3270 with count 2.
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = register;
            LastWordNo = register + registerCount - 1;
            StartAddres = register;
            RegisterCount = registerCount;
        }

        #region Implementation of Command

        /// <summary>
        /// Writes use a single-register preset for one register and a multiple-register write for
        /// two; reads use a holding register read.
        /// </summary>
        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.RD ? FunctionCodeTypes.ReadHoldingRegister
            : RegisterCount == 1 ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ForceMultipleRegisters;

        public override byte[] GetDataSection()
        {
            if (Code == CommandCodeTypes.RD)
            {
                return null;
            }

            // Low word first, each word high byte first: 0x00012710 becomes 27 10 00 01.
            var bBuffer = new byte[DataSectionSize];
            for (int i = 0; i < RegisterCount; i++)
            {
                bBuffer[i * 2] = (byte)(Value >> (i * 16 + 8));
                bBuffer[i * 2 + 1] = (byte)(Value >> (i * 16));
            }

            return bBuffer;
        }

        public override bool SetDataSection(byte[] data)
        {
            if (Code == CommandCodeTypes.RD)
            {
                // A reply shorter than the registers asked for is rejected, and Value keeps its
                // old value.
                if (data.Length < DataSectionSize)
                {
                    return false;
                }

                Value = 0;
                for (int i = 0; i < RegisterCount; i++)
                {
                    // This reverses GetDataSection: 27 10 00 01 gives 0x2710 | 0x0001 << 16 =
                    // 75536. With two registers, the high word's top bit lands in the int's sign
                    // bit, so a negative 32-bit value comes back negative; one register always
                    // yields 0 to 65535.
                    Value |= (data[i * 2] << 8 | data[i * 2 + 1]) << (i * 16);
                }
            }

            // Write replies carry no value, so they are accepted as they are.
            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                // Each word is sent as hex text low byte first, lowest word first; 10000 in two
                // registers is sent as "10270000".
                var text = BitConverter.ToString(BitConverter.GetBytes(Value), 0, DataSectionSize).Replace("-", string.Empty);
                // Each register takes four hex characters after the 17-byte header;
                // BitConverter.GetBytes gives the low byte first on a little-endian host, which
                // produces the order shown.
                bBuffer = CreateCommandBuffer(text.Length);
                Encoding.ASCII.GetBytes(text, 0, text.Length, bBuffer, DataIndex);
            }
            else
                bBuffer = CreateCommandBuffer(0);

            WriteFotter(ref bBuffer);

            return bBuffer;
        }

        public override bool SetData(byte[] data)
        {
            if (!base.SetData(data))
                return false;

            if (Code == CommandCodeTypes.RD)
            {
                // Hex pairs come lowest byte first, as they were sent.
                Value = 0;
                for (int i = 0; i < DataSectionSize; i++)
                {
                    // Byte i shifts left by i*8: "10270000" gives 0x10 | 0x27 << 8 = 10000.
                    Value |= Convert.ToInt32(Encoding.ASCII.GetString(data, ResponseDataIndex + i * 2, 2), 16) << (i * 8);
                }
            }

            return true;
        }

        /// <summary>
        /// 模擬動作：書いた値を覚え、読むと覚えた値（無ければDummyValue）を返す
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
            // The key holds only the serial number and start register, so each simulated unit
            // keeps its own values, and commands with the same start register share one entry.
            var key = serialNo + "/" + StartAddres;
            // The dictionary is static and shared by every instance, so all access is locked.
            lock (mockValues)
            {
                if (Code == CommandCodeTypes.WD)
                {
                    mockValues[key] = Value;
                }
                else
                {
                    // A register never written for this serial returns the subclass's DummyValue,
                    // which is 0 unless the subclass sets it.
                    Value = mockValues.TryGetValue(key, out var value) ? value : DummyValue;
                }
            }
        }

        #endregion

    }
}
