/*
 * Builds one selectable row for each device-variant product ID of each registered IODD, then
 * merges in the last-use time and favorite flag from a saved history file and sorts the rows with
 * the most recent first. DataItems holds all rows, and Items is the displayed view, refilled from
 * DataItems whenever IsFavoriteMode is set. Both the decision and the cancel commands write the
 * whole DataItems list back to the history file; the decision command also stamps the selected
 * row's LastUseDateTime and sets DialogResult to OK. A caller reads DialogResult and SelectedItem
 * after the window closes.
 */
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Classes;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// IODD選択ダイアログ　用のViewModel。
    /// </summary>
    public class IOLinkIODDSelectDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// 選択されたIODDリストアイテム。
        /// </summary>
        private IOLinkIODDItem selectedItem;
        /// <summary>
        /// IODDリスト用原本。
        /// </summary>
        public List<IOLinkIODDItem> DataItems { get; private set; } = new List<IOLinkIODDItem>();
        /// <summary>
        /// IODDリスト。
        /// </summary>
        public ObservableCollection<IOLinkIODDItem> Items { get; private set; } = new ObservableCollection<IOLinkIODDItem>();
        /// <summary>
        /// 閉じ方の結果。
        /// </summary>
        public DialogResult DialogResult { get; private set; } = DialogResult.Cancel;




        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public IOLinkIODDSelectDialogVm()
        {
            // The decision command can run only while a row is selected; the SelectedItem setter
            // re-evaluates this.
            DecisioneCommand = new DelegateCommand(ExecuteDecisioneCommand, CanExecuteDecisioneCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);

            // 登録済みのIODDのProductIDを探して行にする。
            foreach (IODDInfo iodd in IODDManager.Instance.Iodds)
            {
                // One row per device variant, so an IODD with two variants gives two rows that
                // share the same IODD but have different product IDs.
                foreach (var dev in iodd.CurrentDescription.DeviceIdentity.DeviceVariantCollection.DeviceVariants)
                {
                    DataItems.Add(new IOLinkIODDItem(iodd, dev.ProductId));
                }
            }
            // 使用履歴ファイルが存在していれば読んで前回選択状態などを反映させる。
            if (File.Exists(AppPath.Instance.IODDDeviceSelectItemsFilePath))
            {
                object readObj = null;
                // Deserialize reports success through its return code and hands back the list
                // through the ref argument.
                FileHelper.DeserializeErrors error = FileHelper.Deserialize<List<IOLinkIODDItem>>(AppPath.Instance.IODDDeviceSelectItemsFilePath, ref readObj);
                List<IOLinkIODDItem> readItems = (List<IOLinkIODDItem>)readObj;
                if (error == FileHelper.DeserializeErrors.None)
                {
                    foreach (var item in DataItems)
                    {
                        foreach (var readItem in readItems)
                        {
                            // Rows are matched on IODD key and product ID; rows with no history
                            // entry keep their defaults, and history entries for IODDs no longer
                            // registered are skipped, so the next save drops them.
                            if ((item.IODDKey == readItem.IODDKey) && (item.ProductId == readItem.ProductId))
                            {
                                item.LastUseDateTime = readItem.LastUseDateTime;
                                item.IsFavorite = readItem.IsFavorite;
                            }
                        }
                    }
                }
                else
                {
                    // On a read failure the rows keep their default values and only an assertion
                    // is logged.
                    ConetLog.Assert(false, LogTypes.Design, "デシリアライズに失敗しました。");
                }
            }
            // 使用日時によるソート。
            DataItems.Sort(delegate (IOLinkIODDItem a, IOLinkIODDItem b)
            {
                // b is compared with a, so the order is descending: a row used at 12:00 comes
                // before one used at 10:00; List.Sort is unstable, so rows with equal times may
                // come in any order.
                return b.LastUseDateTime.CompareTo(a.LastUseDateTime);
            });



            // アイテム表示用。お気に入りモード以外の場合 false.
            this.Items = new ObservableCollection<IOLinkIODDItem>(DataItems);
            // The first row, which is the most recently used one, is selected only when there is
            // at least one row.
            if (this.Items.Count != 0)
            {
                // 1番目の行を選択状態とする。
                SelectedItem = Items.First();
            }
        }

        /// <summary>
        /// ダイアログを閉じるアクション。
        /// </summary>
        public Action CloseDialogWindow { get; set; }
        /// <summary>
        /// メッセージダイアログを表示するアクション。
        /// 1引数目：メッセージ
        /// 2引数目：種別
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュスクリーンを表示するアクション。
        /// 1引数目：文言
        /// 2引数目：キャンセルボタンが押された際のアクション。
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// スプラッシュスクリーンを閉じるアクション。
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// 他のダイアログを起動するアクション。
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }



        /// <summary>
        /// お気に入りだけ表示の有無。
        /// </summary>
        public bool IsFavoriteMode {
            get
            {
                return isFavoriteMode;
            }
            set
            {
                // Items is cleared and refilled from DataItems in its sorted order using the same
                // row objects, so changes made to a displayed row also land in DataItems and are
                // saved.
                this.Items.Clear();
                foreach (IOLinkIODDItem item in DataItems)
                {
                    if (value == true)
                    {
                        // The filter uses each row's IsFavorite at the moment the mode is set; a
                        // flag changed later does not filter the list again until the mode is set
                        // once more.
                        if (item.IsFavorite)
                        { this.Items.Add(item); }
                    }
                    else
                    {
                        this.Items.Add(item); ;
                    }
                }
                // SelectedItem is not reset here and can still point to a row that the favorites
                // filter has hidden.
                this.isFavoriteMode = value;
                OnPropertyChanged(nameof(IsFavoriteMode));
            }
        }
        private bool isFavoriteMode;

        /// <summary>
        /// リスト行選択設定用。
        /// </summary>
        public IOLinkIODDItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                this.selectedItem = value;
                OnPropertyChanged(()=> SelectedItem);
                // Re-evaluates the decision command, whose CanExecute depends on this selection.
                DecisioneCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 決定ボタンコマンド。
        /// </summary>
        public DelegateCommand DecisioneCommand { get; private set; }
        /// <summary>
        /// キャンセルボタンコマンド。
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }


        /// <summary>
        /// ダイアログが開く前に呼ばれます。
        /// </summary>
        public void EnterDialog()
        {
        }

        /// <summary>
        /// ダイアログが閉じる前に呼ばれます。
        /// </summary>
        public void ExitDialog()
        {
        }

        /// <summary>
        /// 選択されたコンテローラがかわった際に呼ばれます。
        /// </summary>
        public void SelectedDeviceChanged()
        {
        }

        /// <summary>
        /// Cancelボタンコマンド実行可能状態の有無を取得する
        /// </summary>
        private bool CanExecuteCancelCommand()
        {
            return true;
        }
        /// <summary>
        /// Cancelボタンコマンド実行。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // IODD使用履歴に書き出す。
            this.DialogResult = DialogResult.Cancel;
            // Cancel also saves the history, so favorite flags changed in the dialog are kept,
            // while LastUseDateTime values stay as they were.
            if (FileHelper.Serialize(this.DataItems, AppPath.Instance.IODDDeviceSelectItemsFilePath) == false)
            {
                ConetLog.Assert(false, LogTypes.Design, "シリアライズに失敗しました。");
            }
            CloseDialogWindow();
        }
        /// <summary>
        /// 決定ボタンコマンド実行可能状態の有無を取得する。
        /// </summary>
        private bool CanExecuteDecisioneCommand()
        {
            // False while no row is selected, which disables the decision button.
            return SelectedItem != null;
        }
        /// <summary>
        /// 決定ボタンコマンド実行。
        /// </summary>
        private void ExecuteDecisioneCommand()
        {
            // Stamped with the current local time before saving, so this row is sorted first the
            // next time the dialog opens.
            SelectedItem.LastUseDateTime = System.DateTime.Now;
            // IODD使用履歴に書き出す。
            if (FileHelper.Serialize(this.DataItems, AppPath.Instance.IODDDeviceSelectItemsFilePath) == false)
            {
                ConetLog.Assert(false, LogTypes.Design, "シリアライズに失敗しました。");
            }
            // DialogResult becomes OK only on this path; it stays Cancel otherwise, including when
            // the window is closed in any other way.
            this.DialogResult = DialogResult.OK;
            CloseDialogWindow();
        }
    }
}
