using Solriro.Models;
using Solriro.Types;
using HGEngineeringTool.Drivers.HLG.Command;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// オフラインで追加できる機種の行
    /// </summary>
    public class ConetDeviceProductItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product">製品情報</param>
        /// <param name="connectionType">接続種別</param>
        /// <param name="label">型式ごとの表示名（nullは製品名）</param>
        /// <param name="productCode">型式（HLG2ProductTypesの値）</param>
        public ConetDeviceProductItem(Product product, ConetEnums.ConnectionTypes connectionType, string label, int productCode)
        {
            this.Product = product;
            this.ConnectionType = connectionType;
            this.Label = label ?? product.Name;
            this.ProductCode = (HLG2ProductTypes)productCode;
        }

        /// <summary>
        /// 製品情報
        /// </summary>
        public Product Product { get; }

        /// <summary>
        /// 接続種別
        /// </summary>
        public ConetEnums.ConnectionTypes ConnectionType { get; }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// 型式
        /// </summary>
        public HLG2ProductTypes ProductCode { get; }
    }
}
