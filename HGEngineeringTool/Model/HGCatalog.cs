namespace HGEngineeringTool.Model
{
    /// <summary>
    /// HG機器のカタログ情報
    /// </summary>
    public class HGCatalog
    {
        /// <summary>
        /// 型式（例: HG-TC101）
        /// </summary>
        public string ModelName { get; set; }
    }
}
