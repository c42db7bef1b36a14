using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 版数読み出しコマンド（上位バイトが整数部、下位バイトが小数部、ヘッド未接続は0）
    /// </summary>
    [Serializable]
    public class ComVersion : ComSettingValue
    {
        /// <summary>
        /// 版数読み出しコマンドを作成する
        /// </summary>
        /// <param name="isHead">ヘッドの版数ならtrue、コントローラの版数ならfalse</param>
        public ComVersion(bool isHead) : base(isHead ? 3403 : 3402)
        {
            // Register 3402 holds the controller's version and 3403 the head's; the simulated
            // unit reports 2.00.
            DummyValue = 0x0200;
        }

        /// <summary>
        /// 表示用の版数（0x0102は"1.02"）
        /// </summary>
        public string Version => $"{Value >> 8}.{Value & 0xFF:D2}";
    }
}
