using Solriro.Models;
using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// バンク読込・保存コマンド（バンク番号を書くと、そのバンクの設定を読み込む／今の設定をそのバンクに保存する）
    /// </summary>
    [Serializable]
    public class ComBank : ComSettingValue
    {
        /// <summary>
        /// バンク読込・保存コマンドを作成する
        /// </summary>
        /// <param name="isSave">保存ならtrue、読込ならfalse</param>
        /// <param name="number">バンク番号</param>
        public ComBank(bool isSave, BankNumbers number) : base(isSave ? 3411 : 3410)
        {
            // Register 3410 loads a bank and 3411 saves to one; both take the bank number.
            Code = CommandCodeTypes.WD;
            Value = (int)number;
        }
    }
}
