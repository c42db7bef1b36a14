/*
 * Represents a property grid item that shows a button bound to a command and carries no value.
 */
using System;
using System.Runtime.Serialization;
using SolveRex;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// プロパティグリッドのアイテムButtonクラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PropertyGridItemButton : PropertyGridItemBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">プロパティ名</param>
        /// <param name="command">コマンド</param>
        public PropertyGridItemButton(string id, string name, DelegateCommand command)
            : base(id, name, null)
        {
            // With a null value the base DisplayValue setter sees no change, so a new button sends
            // no condition broadcast and IsValueChanged reads false.
            DataType = DataTypes.Button;
            ClickCommand = command;
        }

        /// <summary>
        /// ディープ コピー用の拡張コンストラクタです。
        /// </summary>
        /// <param name="source"></param>
        protected PropertyGridItemButton(PropertyGridItemButton source) : base(source)
        {
            DataType = DataTypes.Button;
            // The clone runs the same command object as the source.
            ClickCommand = source.ClickCommand;
        }

        /// <summary>
        /// クリックコマンド
        /// </summary>
        public DelegateCommand ClickCommand { get; set; }

        /// <summary>
        /// Clone処理
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new PropertyGridItemButton(this);
        }
    }
}
