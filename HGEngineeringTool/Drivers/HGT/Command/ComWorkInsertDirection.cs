using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// ワーク挿入方向の読み出し／設定コマンド
    /// </summary>
    [Serializable]
    public class ComWorkInsertDirection : ComSettingValue
    {
        /// <summary>
        /// ワーク挿入方向コマンド生成
        /// </summary>
        public ComWorkInsertDirection() : base(3275)
        {
            // One register, 3275, holds the direction code; the simulated unit reports Top (0).
        }

        /// <summary>
        /// ワーク挿入方向（レジスタの下位バイト）
        /// </summary>
        public WorkInsertDirections WorkInsertDirection
        {
            get => (WorkInsertDirections)(byte)Value;
            set => Value = (int)value;
        }
    }
}
