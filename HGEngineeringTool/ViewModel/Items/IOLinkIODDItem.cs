using HGEngineeringTool.Model.Classes;
using System;
using System.Runtime.Serialization;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// IODD選択リストの行（使用履歴ファイルに保存する）
    /// </summary>
    [DataContract]
    public class IOLinkIODDItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="iodd">IODD</param>
        /// <param name="productId">プロダクトID</param>
        public IOLinkIODDItem(IODDInfo iodd, string productId)
        {
            this.IODD = iodd;
            this.IODDKey = iodd.Key;
            this.ProductId = productId;
        }

        /// <summary>
        /// IODD（履歴ファイルには保存しない）
        /// </summary>
        public IODDInfo IODD { get; private set; }

        /// <summary>
        /// IODDのキー
        /// </summary>
        [DataMember]
        public string IODDKey { get; private set; }

        /// <summary>
        /// プロダクトID
        /// </summary>
        [DataMember]
        public string ProductId { get; private set; }

        /// <summary>
        /// お気に入り
        /// </summary>
        [DataMember]
        public bool IsFavorite { get; set; }

        /// <summary>
        /// 最終使用日時
        /// </summary>
        [DataMember]
        public DateTime LastUseDateTime { get; set; }
    }
}
