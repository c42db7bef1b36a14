/*
 * Enum display-name attribute whose text comes from Solriro's resources. It supplies the base
 * class with the ResourceManager in which the key is looked up.
 */
using System.Resources;
using ConetCommon.Utilities.Attributes;

namespace Conet.Utilities
{
    /// <summary>
    /// Solriroの列挙値の表示名 (Solriro Properties/Resources.resx)
    /// </summary>
    public class ConetEnumDisplayNameAttribute : EnumDisplayNameBaseAttribute
    {
        /// <summary>
        /// One static manager is shared by all instances. It looks for Solriro.Properties.Resources
        /// in the assembly that defines this attribute.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager("Solriro.Properties.Resources", typeof(ConetEnumDisplayNameAttribute).Assembly);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resourceKey">リソースキー</param>
        public ConetEnumDisplayNameAttribute(string resourceKey)
            : base(resourceKey)
        {
        }

        /// <inheritdoc/>
        protected override ResourceManager ResourceManager => Resources;
    }
}
