using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 速度エッジ設定コマンド（書き込み専用、ロギング開始時に有効にする）
    /// </summary>
    [Serializable]
    public class ComSpeedEdgeConfig : CommandBase
    {
        /// <summary>
        /// 有効(true)／無効(false)
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 速度エッジ設定コマンド生成
        /// </summary>
        public ComSpeedEdgeConfig()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            Code = CommandCodeTypes.WD;
            // One register, 3276: 1 enables, 0 disables.
            FirstWordNo = 3276;
            LastWordNo = 3276;
            StartAddres = 3276;
            RegisterCount = 1;
        }

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.PresetSingleRegister;

        public override byte[] GetDataSection()
        {
            return new byte[] { 0x00, IsEnabled ? (byte)0x01 : (byte)0x00 };
        }

        public override byte[] GetData()
        {
            var bBuffer = CreateCommandBuffer(4);

            // Low byte first, then high byte, as hex text.
            Encoding.ASCII.GetBytes(IsEnabled ? "0100" : "0000", 0, 4, bBuffer, DataIndex);

            WriteFotter(ref bBuffer);

            return bBuffer;
        }
    }
}
