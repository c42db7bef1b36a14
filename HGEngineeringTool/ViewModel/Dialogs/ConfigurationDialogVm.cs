/*
 * Edits the controller list of an offline unit. It offers a catalog built from the controller type
 * mapping and a configuration list that the user fills by drag-and-drop or double-click and trims
 * by deleting. Configurations holds the newest item at index 0, so the parent, which is always
 * added first, sits at the end and LastOrDefault reads it. SequenceNo counts up from 1 at that
 * end. Every drop passes JudgeDropItem: at most 15 items, exactly one parent and it comes first,
 * and children must match the parent's output type unless theirs is Unknown. Once a parent is
 * present, UpdateIsEnabledCatalogItem disables all parents in the catalog and narrows the children
 * to the parent's output type. OK sets Result to true and cancel sets it to false; nothing here
 * writes Configurations back to HgUnit.
 */
using System;
using Solriro;
using Solriro.Models;
using ConetCommon.Logs;
using HGEngineeringTool.Model;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Items;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SolveRex;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// コントローラ構成設定ダイアログVm
    /// </summary>
    public class ConfigurationDialogVm : ViewModelBase, IDialogVm
    {
        #region フィールド

        /// <summary>
        /// コントローラカタログリスト
        /// </summary>
        public List<HGControllerProductItem> HgControllerCatalogs { get; } = new List<HGControllerProductItem>();

        /// <summary>
        /// 構成デバイスリスト
        /// </summary>
        public ObservableCollection<HGControllerProductItem> Configurations { get; } = new ObservableCollection<HGControllerProductItem>();

        #endregion

        /// <summary>
        /// 最大接続数
        /// </summary>
        private const int MaxConnectCount = 15;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="offlineUnit">The offline unit.</param>
        public ConfigurationDialogVm(HGUnit offlineUnit)
        {
            DropItemCommand = new DelegateCommand(ExecuteDropItemCommand);
            DeleteItemCommand = new DelegateCommand(ExecuteDeleteItemCommand);
            DoubleClickItemCommand = new DelegateCommand(ExecuteDoubleClickItemCommand);
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            HgUnit = offlineUnit;

            // カタログに表示するコントローラ一覧を作成
            foreach (var key in HGController.ControllerTypeMapping.Keys)
            {
                // Mapping keys with no product information are logged and skipped, so they never
                // reach the catalog.
                Product product;
                if (!ConetManager.Instance.ProductInfo.TryGetValue(key, out product))
                {
                    ConetLog.Print(LogLevels.Warn, LogTypes.User1, "対応していない機器です。");
                    continue;
                }

                var item = new HGControllerProductItem(product, HGController.ControllerTypeMapping[key]);
                // The second element of the mapping value sets whether the catalog item starts out
                // enabled.
                if (HGController.ControllerTypeMapping[key].Item2)
                {
                    item.IsEnabled = true;
                }
                else
                {
                    item.IsEnabled = false;
                }

                HgControllerCatalogs.Add(item);
            }

            // 接続構成を表示
            if (HgUnit.Children_.Count == 0)
            {
                // 何もない表示の時はなにもしない。
                return;
            }

            // Each child is inserted at index 0, so the list comes out reversed. If Children_
            // holds P, X, Y in that order, Configurations becomes Y, X, P, which leaves the first
            // child at the end.
            HgUnit.Children_.ForEach((controller) =>
            {
                var viewItem = new HGControllerProductItem(controller.ProductInfo, HGController.ControllerTypeMapping[controller.ProductInfo.Key], controller.Label)
                {
                    SequenceNo = controller.SequenceNo,
                    Id = controller.Id
                };

                Configurations.Insert(0, viewItem);
            });

            // 末尾取得
            var lastConfigItem = Configurations.LastOrDefault();

            // Children_ was checked as non-empty, so at least one item was inserted. The assert
            // only logs.
            ConetLog.Assert(lastConfigItem != null, LogTypes.User1, "nullはあり得ない。");

            // 接続構成に親コンがいる場合、出力タイプでカタログを絞り込む。
            if (lastConfigItem.IsParent)
            {
                // When the restored list ends in a parent, the catalog is narrowed just as if that
                // parent had just been dropped.
                UpdateIsEnabledCatalogItem(lastConfigItem);
            }
        }

        #region IDialogVm 実装

        #region プロパティ

        /// <summary>
        /// ダイアログを閉じるデリゲート
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// メッセージダイアログ表示要求デリゲート
        /// </summary>
        /// <value>
        /// The show message dialog.
        /// </value>
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュ表示要求デリゲート
        /// </summary>
        /// <value>
        /// The show splash.
        /// </value>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// 別ダイアログ表示要求デリゲート
        /// </summary>
        /// <value>
        /// The show dialog window.
        /// </value>
        public Action<IDialogVm> ShowDialogWindow { get; set; }

        /// <summary>
        /// スプラッシュ閉じるデリゲート
        /// </summary>
        /// <value>
        /// The close splash.
        /// </value>
        public Action CloseSplash { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        public void EnterDialog()
        {
            // 何もしない
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void ExitDialog()
        {
            // 何もしない
        }

        /// <summary>
        /// 選択デバイスが変更されたとき
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // 本ダイアログ表示中は、選択デバイスを変更できない。
            ConetLog.Print(LogLevels.Warn, LogTypes.User1, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        #endregion

        #endregion

        #region コマンド

        /// <summary>
        /// カタログダブルコマンド
        /// </summary>
        public DelegateCommand DoubleClickItemCommand { get; private set; }

        /// <summary>
        /// ドロップコマンド
        /// </summary>
        public DelegateCommand DropItemCommand { get; private set; }

        /// <summary>
        /// 削除コマンド
        /// </summary>
        public DelegateCommand DeleteItemCommand { get; private set; }

        /// <summary>
        /// OKコマンド
        /// </summary>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択デバイスプロパティ
        /// </summary>
        public HGUnit HgUnit { get; private set; }

        /// <summary>
        /// 選択項目
        /// </summary>
        public HGControllerProductItem SelectedItem { get; set; }

        /// <summary>
        /// コントローラ構成リザルト
        /// </summary>
        public bool Result { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// OKボタン押下
        /// </summary>
        private void ExecuteOkCommand()
        {
            // Result tells the caller that the dialog ended with OK and not with cancel.
            Result = true;
            CloseDialogWindow();
        }

        /// <summary>
        /// OK可能か
        /// </summary>
        /// <returns>OK可能か</returns>
        private bool CanExecuteOkCommand()
        {
            // OK is enabled only while at least one controller is configured. Drop and delete
            // re-evaluate this through RaiseCanExecuteChanged.
            return Configurations.Count > 0;
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Result = false;
            CloseDialogWindow();
        }

        /// <summary>
        /// カタログダブルクリック
        /// </summary>
        private void ExecuteDoubleClickItemCommand()
        {
            // Double-click reuses the drop path with the catalog's selected item. A null selection
            // is rejected by the type check there.
            ExecuteDropItemCommand(SelectedItem);
        }

        /// <summary>
        /// ドロップ処理
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteDropItemCommand(object parameter)
        {
            // Parameters of any other type, and null, are ignored.
            if (!(parameter is DragEventArgs) &&
                 !(parameter is HGControllerProductItem))
            {
                return;
            }

            HGControllerProductItem gridItem = null;

            switch (parameter)
            {
                case DragEventArgs eArgs:
                    // Null if the drag data holds no HGControllerProductItem; the assert logs it
                    // and the drop is ignored.
                    gridItem = eArgs.Data.GetData(typeof(HGControllerProductItem)) as HGControllerProductItem;
                    break;

                case HGControllerProductItem controllProduct:
                    gridItem = controllProduct;
                    break;
            }

            // The assert only logs. The null check below is what actually stops the drop.
            ConetLog.Assert(gridItem != null, LogTypes.User1, "gridItem != null");
            if (gridItem == null)
            {
                return;
            }

            // Rejected drops leave both lists and the OK state unchanged.
            if (!JudgeDropItem(gridItem))
            {
                // ドロップさせないアイテムの場合、処理を抜ける
                return;
            }

            // A new item is built from the catalog entry's product, mapping and label, so the
            // catalog object itself is never placed in the configuration. SequenceNo is Count + 1
            // taken before the insert: with a parent and one child present (Count 2), the new item
            // gets 3.
            var viewItem = new HGControllerProductItem(gridItem.Product, HGController.ControllerTypeMapping[gridItem.Product.Key], gridItem.Label)
            {
                SequenceNo = Configurations.Count + 1
            };

            // The new item goes to the front, keeping the parent at the end. The catalog narrowing
            // that follows does something only when the dropped item is a parent.
            Configurations.Insert(0, viewItem);

            // OK可能かどうか再判定
            OkCommand.RaiseCanExecuteChanged();

            // 出力タイプで選別
            UpdateIsEnabledCatalogItem(gridItem);
        }

        /// <summary>
        /// ドロップアイテムの判定
        /// </summary>
        /// <param name="dropItem">The drop item.</param>
        /// <returns>Ture:ドロップへ進む False:ドロップ処理終了</returns>
        private bool JudgeDropItem(HGControllerProductItem dropItem)
        {
            // The equality check holds the limit because each drop adds exactly one item. A 16th
            // drop is refused with a message that names the limit of 15.
            if (Configurations.Count == MaxConnectCount)
            {
                ShowMessageDialog(string.Format(Resources.MsgMaxConnectCount, MaxConnectCount), MessageDialog.MessageTypes.Ok);
                return false;
            }

            // コントローラ構成の末尾取得
            var lastConfigItem = Configurations.LastOrDefault();

            // ドロップしたアイテムが親機であり、
            // コントローラ構成が空じゃないときは、親機を2回登録できないので戻る
            if (dropItem.IsParent && lastConfigItem != null)
            {
                // These rejections write only to the log and show no message to the user.
                ConetLog.Assert(false, LogTypes.User1, "親機はすでに追加されています。");
                return false;
            }

            // ドロップ以下アイテムが親機以外で、
            // コントローラ構成が空のときは、親機から始まらないので戻る
            if (!dropItem.IsParent && lastConfigItem == null)
            {
                ConetLog.Assert(false, LogTypes.User1, "親機が追加されていません。");
                return false;
            }

            // ドロップ以下アイテムとコントローラ構成の出力種類が異なるときは戻る
            if (lastConfigItem != null && dropItem.OutputType != lastConfigItem.OutputType &&
                 dropItem.OutputType != OutTypes.Unknown)
            {
                // A dropped item whose output type is Unknown passes this check under either
                // parent type.
                ConetLog.Assert(false, LogTypes.User1, "出力タイプが一致しません。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 構成削除コマンドデリゲート
        /// </summary>
        /// <param name="parameter">Button Commandparameter</param>
        private void ExecuteDeleteItemCommand(object parameter)
        {
            // Every delete asks for confirmation first. Declining leaves the list and the OK state
            // unchanged.
            if (ShowMessageDialog(Resources.MsgControllerDelete, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // A parameter that is not a configuration item skips the removal and only refreshes
            // the OK state.
            if (parameter is HGControllerProductItem deleteItem)
            {
                // 親機削除の時
                if (deleteItem.IsParent)
                {
                    // 子機が一つでもあった場合、さらに警告。
                    if (Configurations.Count >= 2)
                    {
                        // The second confirmation appears only when children would be removed
                        // along with the parent.
                        if (ShowMessageDialog(Resources.MsgControllerDeleteParent, MessageDialog.MessageTypes.YesNo) !=
                             MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    // Removing the parent empties the whole list. The catalog is then reset so
                    // that only parents are enabled, without regard to the mapping's initial flag.
                    Configurations.Clear();
                    HgControllerCatalogs.ForEach((item) =>
                    {
                        // 出力タイプによる絞り込みを解除
                        if (item.IsParent)
                        {
                            item.IsEnabled = true;
                        }
                        else
                        {
                            item.IsEnabled = false;
                        }
                    });
                }
                else
                {
                    // Renumbering gives index 0 the value Count and the end the value 1. After a
                    // removal that leaves Y, P, Y gets 2 and P gets 1.
                    Configurations.Remove(deleteItem);

                    for (var index = 0; index < Configurations.Count; index++)
                    {
                        Configurations[index].SequenceNo = Configurations.Count - index;
                    }
                }
            }

            // OK可能かどうか
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// カタログアイテムの有効プロパティ更新
        /// </summary>
        /// <param name="productItem">The product item.</param>
        private void UpdateIsEnabledCatalogItem(HGControllerProductItem productItem)
        {
            // 親機じゃないとき戻る
            if (!productItem.IsParent)
            {
                // Child drops never change which catalog items are enabled.
                return;
            }

            // A parent with any other output type, such as Unknown, leaves the catalog as it is.
            switch (productItem.OutputType)
            {
                case OutTypes.NPN:
                    // NPN出力の親機
                    HgControllerCatalogs.ForEach((item) =>
                    {
                        if (item.IsParent)
                        {
                            // Parents are disabled because the configuration allows only one
                            // parent.
                            item.IsEnabled = false;
                            return;
                        }

                        // Under an NPN parent, only NPN children and children with an Unknown
                        // output type stay enabled.
                        if (item.OutputType == OutTypes.NPN || item.OutputType == OutTypes.Unknown)
                        {
                            item.IsEnabled = true;
                        }
                        else
                        {
                            item.IsEnabled = false;
                        }
                    });
                    break;

                case OutTypes.PNP:
                    // PNP出力の親機
                    HgControllerCatalogs.ForEach((item) =>
                    {
                        if (item.IsParent)
                        {
                            item.IsEnabled = false;
                            return;
                        }

                        // This mirrors the NPN case: under a PNP parent, only PNP children and
                        // those with an Unknown output type stay enabled.
                        if (item.OutputType == OutTypes.PNP || item.OutputType == OutTypes.Unknown)
                        {
                            item.IsEnabled = true;
                        }
                        else
                        {
                            item.IsEnabled = false;
                        }
                    });
                    break;
            }
        }

        #endregion
    }
}
