using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 測定値のアラーム情報読み出しコマンド（0が有効な測定値）
    /// </summary>
    [Serializable]
    public class ComAlarmInfo : ComSettingValue
    {
        /// <summary>
        /// アラーム情報読み出しコマンド生成
        /// </summary>
        public ComAlarmInfo() : base(3274)
        {
            // One read-only register, 3274; the simulated unit reports 0.
        }

        /// <summary>
        /// アラーム情報（レジスタの下位バイト）
        /// </summary>
        public byte AlarmInfo => (byte)Value;
    }
}
