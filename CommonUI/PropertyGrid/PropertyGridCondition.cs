using System;
using System.Runtime.Serialization;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// プロパティグリッドの条件クラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PropertyGridCondition
    {
        /// <summary>
        /// 変化のアクションです。
        /// </summary>
        public enum ChangeActions
        {
            /// <summary>
            /// The member name is spelled Visiblity; renaming it changes the serialized value and
            /// breaks saved data.
            /// </summary>
            Visiblity,
            Enable,
            /// <summary>
            /// IODD conditions: the item is shown only while the watched value matches.
            /// </summary>
            EnableOrVisible,
        }

        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// 判断値
        /// </summary>
        [DataMember]
        public object DecisionValue { get; private set; }

        /// <summary>
        /// 変化のアクション。
        /// </summary>
        [DataMember]
        public ChangeActions Action { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="decisionValue">判断値</param>
        /// <param name="action">アクション</param>
        public PropertyGridCondition(string id, object decisionValue, ChangeActions action)
        {
            // Id names the item whose displayed value is watched, not the item that owns this
            // condition.
            Id = id;
            // Compared by ToString against that item's DisplayValue, so "1" and 1 count as equal.
            DecisionValue = decisionValue;
            Action = action;
        }
    }
}
