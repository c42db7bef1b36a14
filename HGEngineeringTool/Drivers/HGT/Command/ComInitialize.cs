using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 初期化コマンド（設定を工場出荷時に戻す、書き込み専用）
    /// </summary>
    [Serializable]
    public class ComInitialize : ComSettingValue
    {
        /// <summary>
        /// 初期化コマンドを作成する
        /// </summary>
        public ComInitialize() : base(3409)
        {
            // Writing 1 to register 3409 starts the initialisation.
            Code = CommandCodeTypes.WD;
            Value = 1;
        }
    }
}
