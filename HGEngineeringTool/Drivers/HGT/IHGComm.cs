using HGEngineeringTool.Drivers.HGT.Command;

namespace HGEngineeringTool.Drivers.HGT
{
    /// <summary>
    /// HG-T用通信クラスのインターフェース（Modbus ASCII / Modbus RTU / MEWTOCOL）
    /// </summary>
    public interface IHGComm
    {
        /// <summary>
        /// (無指定時の)Unit ID
        /// </summary>
        int TargetControllerId { get; set; }

        /// <summary>
        /// コマンドを送信し、返信をコマンドに格納します。失敗時はfalseを返し、Resultに理由が入ります。
        /// </summary>
        bool SendCommand(CommandBase command);

        /// <summary>
        /// シリアルポートをクローズする
        /// </summary>
        void Close();
    }
}
