using System.Resources;
using ConetCommon.Utilities.Attributes;
using HGEngineeringTool.Properties;

namespace HGEngineeringTool.Utilities.Attributes
{
    /// <summary>
    /// HGEngineeringToolの列挙値の表示名 (Properties/StringTable.resx)
    /// </summary>
    public class EnumDisplayNameAttribute : EnumDisplayNameBaseAttribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resourceKey">リソースキー</param>
        public EnumDisplayNameAttribute(string resourceKey)
            : base(resourceKey)
        {
        }

        /// <inheritdoc/>
        protected override ResourceManager ResourceManager => StringTable.ResourceManager;
    }
}
