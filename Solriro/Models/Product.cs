using System;
using System.Runtime.Serialization;

namespace Solriro.Models
{
    /// <summary>
    /// 製品情報(データベースの製品一覧の1件)
    /// </summary>
    [Serializable]
    [DataContract]
    public class Product
    {
        /// <summary>プロダクトID</summary>
        [DataMember] public int Key { get; set; }
        /// <summary>製品名</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>画像のパス(AppPath.PortalCachePath からの相対)</summary>
        [DataMember] public string Thumbnail { get; set; }
    }
}
