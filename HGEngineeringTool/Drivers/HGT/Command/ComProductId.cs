using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 製品ID読み出しコマンド（コントローラが自分の製品IDを2レジスタで返す）
    /// </summary>
    [Serializable]
    public class ComProductId : ComSettingValue
    {
        /// <summary>
        /// 製品ID読み出しコマンドを作成する
        /// </summary>
        public ComProductId() : base(3400, 2)
        {
            // Registers 3400 (low word) and 3401 (high word); the simulated unit reports an
            // HG-TC101.
            DummyValue = 204800;
        }

        /// <summary>
        /// 製品ID（HGController.ControllerTypeMappingのキー）
        /// </summary>
        public int ProductId => Value;
    }
}
