using System;
using System.Reflection;
using System.Resources;

namespace ConetCommon.Utilities.Attributes
{
    /// <summary>
    /// 列挙値の表示名属性の基底. The attribute holds a resource key; each subclass names the
    /// resources its labels are read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EnumDisplayNameBaseAttribute : Attribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="key">リソースキー</param>
        protected EnumDisplayNameBaseAttribute(string key)
        {
            Key = key;
        }

        /// <summary>
        /// リソースキー
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// ラベルを読むリソース. Without one the key itself is the label.
        /// </summary>
        protected virtual ResourceManager ResourceManager => null;

        /// <summary>
        /// 表示名を取得する
        /// </summary>
        /// <param name="value">列挙値</param>
        /// <returns>属性のラベル. 属性が無い場合は値の名前</returns>
        public static string GetLabel(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<EnumDisplayNameBaseAttribute>(false);
            return attribute == null ? value.ToString() : attribute.Label;
        }

        private string Label => ResourceManager?.GetString(Key) ?? Key;
    }
}
