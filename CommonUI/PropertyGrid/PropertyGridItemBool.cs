/*
 * Represents a yes/no property grid item whose value is a bool, with display names for true and
 * false and a helper that turns text into a bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ConetCommon.Logs;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// プロパティグリッドのアイテムBoolクラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PropertyGridItemBool : PropertyGridItemBase
    {
        /// <summary>
        /// ValueName
        /// </summary>
        [DataMember]
        public Dictionary<bool, string> ValueNames { get; private set; } = new Dictionary<bool, string>()
            {
                { true, "True" },
                { false, "False" }
            };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">名前</param>
        /// <param name="value">Value</param>
        /// <param name="valueNames">ValueNames</param>
        public PropertyGridItemBool(string id, string name, bool value, Dictionary<bool, string> valueNames = null)
            : base(id, name, value)
        {
            DataType = DataTypes.Bool;
            // A supplied name map replaces the default True/False names only when it has exactly
            // two entries; null or any other count keeps the defaults.
            if ((valueNames != null) && (valueNames.Count == 2))
            {
                ValueNames = valueNames;
            }
        }

        /// <summary>
        /// ディープ コピー用の拡張コンストラクタです。
        /// </summary>
        /// <param name="source"></param>
        protected PropertyGridItemBool(PropertyGridItemBool source) : base(source)
        {
            DataType = DataTypes.Bool;
            // The copy shares the same dictionary instance as the source.
            ValueNames = source.ValueNames;
        }

        /// <summary>
        /// 文字列のBool値への変換
        /// </summary>
        /// <param name="value">設定値</param>
        /// <returns></returns>
        public static bool StringValueToBool(string value)
        {
            bool result;

            // bool.TryParse is tried first and accepts "true" or "False" in any letter case.
            if (bool.TryParse(value, out result))
            {
                return result;
            }

            int intValue;
            if (!int.TryParse(value, out intValue))
            {
                // Text that is neither a bool word nor an integer, null included, logs an
                // assertion and yields false.
                ConetLog.Assert(false, LogTypes.ERROR, "Bool値への変換時に、int型に変換できないvalueが指定されました。");
                return false;
            }

            // Any integer other than zero is true: "0" gives false, while "1" and "-3" give true.
            return Convert.ToBoolean(intValue);
        }

        /// <summary>
        /// Clone処理
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new PropertyGridItemBool(this);
        }
    }
}
