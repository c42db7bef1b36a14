/*
 * A device-tree entry for a monitoring object built from a Product. Almost every IDeviceTreeItem
 * member returns a fixed value: no children, no errors or warnings, sequence number 0, a fixed
 * model name, and the MonitoringObject item and connection types. Only IsSelected raises a change
 * notification; the other settable flags are plain storage for the tree view.
 */
using CommonUI.UserControls.DeviceTree;
using Solriro.Models;
using Solriro.Types;
using SolveRex;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// モニタリングオブジェクトクラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class MonitoringObject : ConetDevice, IDeviceTreeItem
    {
        #region メンバ変数

        /// <summary>
        /// 選択されているときにTrue
        /// </summary>
        private bool isSelected;

        #endregion メンバ変数

        #region プロパティ

        /// <summary>
        /// デバイスツリーアイテム種別
        /// </summary>
        public DeviceTreeItemTypes DeviceTreeItemTypes
        {
            get
            {
                // This and ConnectionType both identify the item as a monitoring object, whatever
                // the product.
                return DeviceTreeItemTypes.MonitoringObject;
            }
        }

        /// <summary>
        /// 機器の一意な番号
        /// </summary>
        public int SequenceNo
        {
            get
            {
                // Every monitoring object reports 0, so this number does not tell two of them
                // apart; the GUID-based Id from the base constructor does.
                return 0;
            }
        }

        /// <summary>
        /// 型式名
        /// </summary>
        public string ModelName
        {
            get
            {
                return "モニタリングオブジェクト";
            }
        }

        /// <summary>
        /// エラー数
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // Error and warning counts are fixed at 0.
                return 0;
            }
        }

        /// <summary>
        /// ワーニング数
        /// </summary>
        public int WarningCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 接続種別
        /// </summary>
        public ConetEnums.ConnectionTypes ConnectionType
        {
            get
            {
                return ConetEnums.ConnectionTypes.MonitoringObject;
            }
        }

        /// <summary>
        /// 接続状態
        /// </summary>
        public ConetEnums.ConnectionStatus ConnectionState { get; set; }

        /// <summary>
        /// 配下にデバイスを持つ場合はTrueを返す
        /// </summary>
        public bool HasChildrenItem
        {
            // Together with IsAddDeviceButtonEnabled returning false, this marks the item as a
            // leaf. Children is never assigned in this class and stays null unless set from
            // outside.
            get { return false; }
        }

        /// <summary>
        /// 現在表示中のものがビューモデルであるか否か
        /// </summary>
        public bool IsClipping { get; set; }

        /// <summary>
        /// 配下にあるビューモデルのリストを取得・設定する
        /// </summary>
        public List<IDeviceTreeItem> Children { get; set; }

        /// <summary>
        /// 表示状態
        /// </summary>
        public DisplayStates DisplayState { get; }

        /// <summary>
        /// 表示状態テキスト
        /// </summary>
        public string DisplayStateText { get; }

        /// <summary>
        /// 動作中アプリケーションテキスト
        /// </summary>
        public string OperationAppText { get; }
        /// <summary>
        /// 機器計測値テキスト
        /// </summary>
        public string MeasuredValueText { get; }
        /// <summary>
        /// 機器計測値詳細テキスト
        /// </summary>
        public string MeasuredValueDetailText { get { return string.Empty; } }
        /// <summary>
        /// IO-Link識別用タグ
        /// </summary>
        public IoTFlagTypes IoTFlagType { get; }
        /// <summary>
        /// IO-Link局種別タグ
        /// </summary>
        public string HeadTypeText { get; }
        /// <summary>
        /// 子要素追加ボタン表示可否
        /// </summary>
        public bool IsAddDeviceButtonEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 機器が有効であればTrueを返す
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 表示アイテムが展開状態
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// 選択されているときにTrueを返す
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Only this property raises PropertyChanged, so a view bound to IsExpanded,
                // IsEnabled or Visibility does not see later changes to them.
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// 表示アイテムが最終アイテム
        /// </summary>
        public bool IsLastItem { get; set; }

        /// <summary>
        /// 親アイテムが選択状態
        /// </summary>
        public bool IsParentSelected { get; set; }

        /// <summary>
        /// マスタ状態か否か
        /// </summary>
        public bool IsMaster { get; }

        /// <summary>
        /// 表示／非表示
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Conetラベルが異常であるか否か
        /// </summary>
        public bool IsLabelError { get; set; }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product">生成対象の機器情報</param>
        public MonitoringObject(Product product) :
            base(product)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
            });

            // The Product base constructor assigns Id but not DeviceInfo, so this item is never
            // IsOnline. The get-only display properties are never assigned and keep their
            // defaults, which is null for the strings.
            IsEnabled = true;
        }

        #endregion コンストラクタ
    }
}
