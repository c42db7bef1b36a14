/*
 * Builds the write command that starts or cancels one-shot calibration through a single register,
 * 2738. It gives two encodings of the same flag. GetDataSection returns a binary data section in
 * which only byte 1 carries the flag. GetData builds a text frame with four hex characters for the
 * register word, followed by the footer.
 */
using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// ワンショットキャリブレーション実行コマンド（書き込み専用、通信クラスはリトライしない）
    /// </summary>
    [Serializable]
    public class ComCalibrationExecution : CommandBase
    {
        /// <summary>
        /// 実行(true)／解除(false)
        /// </summary>
        public bool IsExecute { get; set; }

        /// <summary>
        /// キャリブレーション実行コマンドを作成する
        /// </summary>
        public ComCalibrationExecution(bool isExecute)
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            Code = CommandCodeTypes.WD;
            // Register 2738 follows the optical-axis and reference-wave registers (2728-2736).
            FirstWordNo = 2738;
            LastWordNo = 2738;
            StartAddres = 2738;
            RegisterCount = 1;
            IsExecute = isExecute;
        }

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.PresetSingleRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];
            // Only byte 1 is set, to 1 for execute or 0 for cancel; every other byte of the
            // section stays zero.
            bBuffer[1] = IsExecute ? (byte)0x01 : (byte)0x00;

            return bBuffer;
        }

        public override byte[] GetData()
        {
            // Room for four data characters, which is one register word written as hex text.
            var bBuffer = CreateCommandBuffer(4);

            // Low byte first, then high byte, as hex text.
            bBuffer[17] = 0x30;
            // For execute the characters are '0','1','0','0', that is low byte 01 then high byte
            // 00, the word 1. For cancel all four are '0', the word 0.
            bBuffer[18] = IsExecute ? (byte)0x31 : (byte)0x30;
            bBuffer[19] = 0x30;
            bBuffer[20] = 0x30;

            WriteFotter(ref bBuffer);

            return bBuffer;
        }
    }
}
