using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// エラー状態読み出しコマンド（1ビットが1つのエラー、データベースの通知情報のBitに当たる）
    /// </summary>
    [Serializable]
    public class ComErrorState : ComSettingValue
    {
        /// <summary>
        /// エラー状態読み出しコマンドを作成する
        /// </summary>
        public ComErrorState() : base(3408)
        {
        }

        /// <summary>
        /// エラーのビット
        /// </summary>
        public int ErrorCode => Value;
    }
}
