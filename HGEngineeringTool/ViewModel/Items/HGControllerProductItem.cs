/*
 * Row describing an HG controller product in the catalog or in a connection layout. Product data,
 * output type, parent flag and label are fixed at construction. The connection order and
 * selectability can change and notify the view.
 */
using SolveRex;
using Solriro.Models;
using System;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// HGコントローラのカタログ・接続構成の行
    /// </summary>
    public class HGControllerProductItem : ViewModelBase
    {
        private bool isEnabled = true;
        /// <summary>
        /// Stays 0 until a caller assigns the connection order.
        /// </summary>
        private int sequenceNo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product">製品情報</param>
        /// <param name="controllerType">出力タイプと親機かどうか（HGController.ControllerTypeMapping）</param>
        /// <param name="label">ラベル</param>
        public HGControllerProductItem(Product product, Tuple<OutTypes, bool> controllerType, string label = "")
        {
            this.Product = product;
            // The tuple is split here: Item1 is the output type and Item2 says whether the product
            // is the parent unit. A tuple whose Item2 is true gives IsParent true.
            this.OutputType = controllerType.Item1;
            this.IsParent = controllerType.Item2;
            // The label defaults to an empty string when none is passed.
            this.Label = label;
        }

        /// <summary>
        /// 製品情報
        /// </summary>
        public Product Product { get; }

        /// <summary>
        /// 出力タイプ
        /// </summary>
        public OutTypes OutputType { get; }

        /// <summary>
        /// 親機か
        /// </summary>
        public bool IsParent { get; }

        /// <summary>
        /// ラベル
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// 既存コントローラのID（新規は空文字、構成編集で辞書のキーに使う）
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// 接続順（親機が1）
        /// </summary>
        public int SequenceNo
        {
            get { return this.sequenceNo; }
            set
            {
                // Every change notifies bindings, so renumbering the rows updates the view without
                // rebuilding them.
                this.sequenceNo = value;
                OnPropertyChanged(() => SequenceNo);
            }
        }

        /// <summary>
        /// 選択可能か
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }
    }
}
