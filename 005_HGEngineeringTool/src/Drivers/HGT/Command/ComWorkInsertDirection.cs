using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// ワーク挿入方向の読み出し／設定コマンド
    /// </summary>
    [Serializable]
    public class ComWorkInsertDirection : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// ワーク挿入方向
        /// </summary>
        public WorkInsertDirections WorkInsertDirection { get; set; }

        #endregion

        /// <summary>
        /// ワーク挿入方向コマンド生成
        /// </summary>
        public ComWorkInsertDirection()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            // One register, 3275, holds the direction code.
            FirstWordNo = 3275;
            LastWordNo = 3275;
            StartAddres = 3275;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            return Code == CommandCodeTypes.WD ? new byte[] { 0x00, (byte)WorkInsertDirection } : null;
        }

        public override bool SetDataSection(byte[] data)
        {
            if (Code == CommandCodeTypes.RD)
            {
                WorkInsertDirection = (WorkInsertDirections)data[1];
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                // The low byte's pair, then "00" for the high byte.
                bBuffer = CreateCommandBuffer(4);
                Encoding.ASCII.GetBytes(((byte)WorkInsertDirection).ToString("X2") + "00", 0, 4, bBuffer, DataIndex);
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
                WorkInsertDirection = (WorkInsertDirections)Convert.ToByte(Encoding.ASCII.GetString(data, ResponseDataIndex, 2), 16);
            }

            return true;
        }

        public override void DummyResponse()
        {
            WorkInsertDirection = WorkInsertDirections.Top;
        }

        #endregion
    }
}
