/*
 * Builds a checklist of the parameter types that can be copied from a source controller and a
 * checklist of target controllers taken from the app's edited devices. On OK, it pastes the
 * checked parameters from the source either onto the single paste controller or onto every checked
 * target. The constructor stores both controllers and creates the commands. SetViewItems then
 * fills both lists and runs the controller-item check command once to seed the "all controllers"
 * flag. Two tri-state flags (true all, false none, null mixed) are kept up to date by the check
 * commands, and each of these commands re-raises OkCommand's CanExecute so CanExecuteOkCommand is
 * evaluated again.
 */
using ConetCommon.Logs;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// 選択して貼り付けダイアログのViewModel
    /// </summary>
    public class SelectAndPasteDialogVm : SolveRex.ViewModelBase, IDialogVm
    {
        //Other-Variables
        private readonly ConetDevice copyController;
        /// <summary>
        /// Starts false, so the dialog opens in single-target mode, where OK pastes only to
        /// Controller.
        /// </summary>
        private bool isMultipleControllerChecked = false;
        /// <summary>
        /// Starts true, so OK is executable before any item command has run; the flag is only
        /// recomputed when a copiable item command fires.
        /// </summary>
        private bool? isAllItemChecked = true;
        /// <summary>
        /// This initial value is replaced during construction, because SetViewItems ends by running
        /// ControllerItemCheckCommand, which recomputes it from TargetControllers.
        /// </summary>
        private bool? isAllControllerChecked = false;
        /// <summary>
        /// Set once in SetViewItems: true when TargetControllers has at least one entry, even if
        /// that entry is only the disabled source.
        /// </summary>
        private bool isMultipleControllerEnabled;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="copyController"></param>
        /// <param name="pasteController"></param>
        public SelectAndPasteDialogVm(ConetDevice copyController, ConetDevice pasteController)
        {
            // Both controllers must be stored before SetViewItems runs, since it compares every
            // candidate device against them.
            this.copyController = copyController;
            Controller = pasteController;
            // OkCommand is created first because the property setters and every check command call
            // OkCommand.RaiseCanExecuteChanged, and SetViewItems triggers one of those commands.
            OkCommand = new SolveRex.DelegateCommand(ExecuteOkCommandAsync, CanExecuteOkCommand);
            CancelCommand = new SolveRex.DelegateCommand(ExecuteCancelCommand);
            CopiableAllCheckCommand = new SolveRex.DelegateCommand(ExecuteCopiableAllCheckCommand);
            CopiableAllUnCheckCommand = new SolveRex.DelegateCommand(ExecuteCopiableAllUnCheckCommand);
            CopiableItemCheckCommand = new SolveRex.DelegateCommand(ExecuteCopiableItemCheckCommand, false);
            CopiableItemUnCheckCommand = new SolveRex.DelegateCommand(ExecuteCopiableItemUnCheckCommand, false);
            ControllerAllCheckCommand = new SolveRex.DelegateCommand(ExecuteControllerAllCheckCommand);
            ControllerAllUnCheckCommand = new SolveRex.DelegateCommand(ExecuteControllerAllUnCheckCommand);
            ControllerItemCheckCommand = new SolveRex.DelegateCommand(ExecuteControllerItemCheckCommand, false);
            ControllerItemUnCheckCommand = new SolveRex.DelegateCommand(ExecuteControllerItemUnCheckCommand, false);
            // Must stay last: it executes ControllerItemCheckCommand and reads copyController and
            // Controller, all of which are assigned above.
            SetViewItems();
        }

        //Commands
        /// <summary>
        /// コピーできる項目の全選択コマンド
        /// </summary>
        public SolveRex.DelegateCommand CopiableAllCheckCommand { private set; get; }
        /// <summary>
        /// コピーできる項目の全解除コマンド
        /// </summary>
        public SolveRex.DelegateCommand CopiableAllUnCheckCommand { private set; get; }
        /// <summary>
        /// コピーできる項目選択時コマンド
        /// </summary>
        public SolveRex.DelegateCommand CopiableItemCheckCommand { private set; get; }
        /// <summary>
        /// コピーできる項目選択解除時コマンド
        /// </summary>
        public SolveRex.DelegateCommand CopiableItemUnCheckCommand { private set; get; }
        /// <summary>
        /// Controllerの全選択コマンド
        /// </summary>
        public SolveRex.DelegateCommand ControllerAllCheckCommand { private set; get; }
        /// <summary>
        /// Controllerの全解除コマンド
        /// </summary>
        public SolveRex.DelegateCommand ControllerAllUnCheckCommand { private set; get; }
        /// <summary>
        /// Controller選択時コマンド
        /// </summary>
        public SolveRex.DelegateCommand ControllerItemCheckCommand { private set; get; }
        /// <summary>
        /// Controller選択解除時コマンド
        /// </summary>
        public SolveRex.DelegateCommand ControllerItemUnCheckCommand { private set; get; }
        /// <summary>
        /// OKボタン押下時のコマンド
        /// </summary>
        public SolveRex.DelegateCommand OkCommand { private set; get; }
        /// <summary>
        /// CANCELボタン押下時のコマンド
        /// </summary>
        public SolveRex.DelegateCommand CancelCommand { private set; get; }

        //Properties       
        /// <summary>
        /// 名称－コピー元
        /// </summary>
        public string CopySourceLabel => ((CommonUI.UserControls.DeviceTree.IDeviceTreeItem)copyController).Label;

        /// <summary>
        /// コピー元
        /// </summary>
        public string CopySource
        {
            get
            {
                // Only an HGController source yields text, formatted with its SequenceNo; a source
                // of any other type shows an empty string.
                switch (copyController)
                {
                    case HGController hg:
                        return string.Format(Resources.OtherHGPasteTarget, hg.SequenceNo);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// 名称－貼り付け先
        /// </summary>
        public string PasteTargetLabel => ((CommonUI.UserControls.DeviceTree.IDeviceTreeItem)Controller).Label;

        /// <summary>
        /// 貼り付け先
        /// </summary>
        public string PasteTarget
        {
            get
            {
                // Target text uses SequenceNo for HG controllers and SerialNo for PX controllers;
                // any other device type gives an empty string.
                switch (Controller)
                {
                    case HGController hg:
                        return string.Format(Resources.OtherHGPasteTarget, hg.SequenceNo);
                    case PXController px:
                        return string.Format(Resources.OtherPXPasteTarget, px.SerialNo);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// コピーできる項目の全選択状況フラグ
        /// </summary>
        public bool? IsAllItemChecked
        {
            get
            {
                return isAllItemChecked;
            }
            set
            {
                isAllItemChecked = value;
                // Only notifies the view; the commands that change this flag call
                // OkCommand.RaiseCanExecuteChanged themselves.
                OnPropertyChanged(() => IsAllItemChecked);
            }
        }

        /// <summary>
        /// コピーできる項目一覧
        /// </summary>
        public List<ConetDeviceParameterItem> CopiableItemList { private set; get; }

        /// <summary>
        /// 複数コントローラの項目を操作
        /// </summary>
        public bool IsMultipleControllerChecked
        {
            get
            {
                return isMultipleControllerChecked;
            }
            set
            {
                isMultipleControllerChecked = value;
                OnPropertyChanged(() => IsMultipleControllerChecked);
                // CanExecuteOkCommand only looks at IsAllControllerChecked in multiple mode, so
                // switching modes can change whether OK is enabled.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 貼り付け先コントローラの全選択状況フラグ
        /// </summary>
        public bool? IsAllControllerChecked
        {
            get
            {
                return isAllControllerChecked;
            }
            set
            {
                isAllControllerChecked = value;
                // Like IsAllItemChecked, this setter does not re-evaluate OK; the controller
                // commands do that after setting it.
                OnPropertyChanged(() => IsAllControllerChecked);
            }
        }

        /// <summary>
        /// 貼り付け先コントローラ一覧
        /// </summary>
        public List<ConetDeviceItem> TargetControllers { private set; get; }

        /// <summary>
        /// 複数コントローラの操作可/不可
        /// </summary>
        public bool IsMultipleControllerEnabled
        {
            get
            {
                return isMultipleControllerEnabled;
            }
            set
            {
                isMultipleControllerEnabled = value;
                OnPropertyChanged(() => IsMultipleControllerEnabled);
            }
        }

        /// <summary>
        /// 貼り付け対象のデバイス
        /// </summary>
        public ConetDevice Controller { get; protected set; }
        /// <summary>
        /// ダイアログでの処理完了フラグ
        /// </summary>
        public bool PasteDone { get; private set; }

        //インターフェイス
        /// <summary>
        /// ウィンドウを閉じるためのアクション
        /// </summary>
        public Action CloseDialogWindow { set; get; }
        /// <summary>
        /// メッセージダイアログを表示するためのアクション
        /// </summary>
        public Func<string, SolveRex.MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { set; get; }
        /// <summary>
        /// スプラッシュを表示するためのアクション
        /// </summary>
        public Action<string, Action> ShowSplash { set; get; }
        /// <summary>
        /// モーダルダイアログを表示するためのアクション
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { set; get; }
        /// <summary>
        /// スプラッシュウィンドウを閉じるためのアクション
        /// </summary>
        public Action CloseSplash { set; get; }


        /// <summary>
        /// ダイアログの処理開始を通知
        /// </summary>
        public void EnterDialog()
        {
        }

        /// <summary>
        /// ダイアログの処理終了を通知
        /// </summary>
        public void ExitDialog()
        {
        }

        /// <summary>
        /// 選択デバイスが変更された
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // Only writes a log entry; the lists built at construction are not rebuilt when the
            // selection changes.
            ConetLog.Print(ConetCommon.Logs.LogLevels.Information, LogTypes.Software, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        /// <summary>
        /// Viewにバインドされるプロパティ類を初期化する
        /// </summary>
        private void SetViewItems()
        {
            // The list depends on the runtime type of the source: 37 parameter types for an
            // HGController, 7 for a PXController, and none for any other type. Adding them in this
            // order also gives the order of the list.
            CopiableItemList = new List<ConetDeviceParameterItem>();
            switch (copyController)
            {
                case HGController _:
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.SenseAdjustment));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.OpMode));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Direct));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.MeasuredValueReverse));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.UserEdge));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.MeasureCycle));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Speed));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.PrVal));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.PrObj));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.OperationalMethod));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.TabCancel));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Hold));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.WorkInsertDirection));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.HiSet));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.LoSet));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Teach));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Tol));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Hyster));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.ExtIn));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.BatchInput));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.ExtOut));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Output));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.OutDly));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.AoSel));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.AoScale));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.AlarmDeferredTimes));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Alarm));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.DirtCheck));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.ConnectionCountCheck));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.ReverseInsertionCheck));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.BankSetting));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.PrSave));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.BwSave));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.InterferenceProtect));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Digit));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Eco));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.AutoKeyLock));
                    break;
                case PXController _:
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.MotorCycle));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Threshold));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Hyster));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.DOType));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.DEOType));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.Zone));
                    CopiableItemList.Add(new ConetDeviceParameterItem(ParameterTypes.AGV));
                    break;
                default:
                    break;
            }

            // HG controllers are taken from the children of each HGUnit, while PX controllers
            // appear as top-level entries in EditDevices.
            TargetControllers = new List<ConetDeviceItem>();
            foreach (var c in AppManager.Instance.EditDevices)
            {
                switch (c)
                {
                    case HGUnit hgUnit:
                        // The foreach casts every child to HGController, so a child of another
                        // type would throw InvalidCastException here.
                        foreach (HGController hg in hgUnit.Children)
                        {
                            // An HG child is listed only when its exact runtime type equals the
                            // source's type, so a PXController source adds no HG children.
                            if (copyController.GetType() == hg.GetType())
                            {
                                ConetDeviceItem item = new ConetDeviceItem(hg);

                                // A controller without ProductInfo stays visible but cannot be
                                // toggled.
                                if (hg.ProductInfo == null)
                                {
                                    item.IsEnabled = false;
                                    item.IsChecked = false;
                                }

                                // The dialog's own paste target starts checked. This runs after
                                // the ProductInfo test, so a target with no ProductInfo ends up
                                // disabled but checked.
                                if (hg == Controller)
                                {
                                    item.IsChecked = true;
                                }

                                // This test comes last so that it overrides the two above: the
                                // source is always listed, but is disabled and unchecked.
                                if (hg == copyController)
                                {
                                    item.IsEnabled = false;
                                    item.IsChecked = false;
                                }

                                TargetControllers.Add(item);
                            }
                        }
                        break;
                    // Top-level PX controllers are added with no type comparison against the
                    // source, unlike the HG children above.
                    case PXController px:
                        var pxItem = new ConetDeviceItem(px);
                        if (px == Controller)
                        {
                            pxItem.IsChecked = true;
                        }

                        if (px == copyController)
                        {
                            pxItem.IsEnabled = false;
                            pxItem.IsChecked = false;
                        }

                        TargetControllers.Add(pxItem);
                        break;
                    // A top-level HGController outside an HGUnit is skipped without a log entry.
                    case HGController _:
                        continue;
                    default:
                        // Any other device type is reported through an assertion log and left out
                        // of TargetControllers.
                        ConetLog.Assert(false, LogTypes.Software, "選択肢して貼り付けの時に、未対応のデバイスを検出しました");
                        break;
                }
            }

            // An empty list disables the multiple-controller option.
            if (TargetControllers.Count == 0)
            {
                IsMultipleControllerEnabled = false;
            }
            else
            {
                IsMultipleControllerEnabled = true;
            }

            // Seeds IsAllControllerChecked from the states set above. For example, if the paste
            // target is checked and one other enabled controller is not, the flag becomes null.
            ControllerItemCheckCommand.Execute(null);
        }

        //コマンド実処理略
        /// <summary>
        /// OKボタン押下時の実処理
        /// </summary>
        private async void ExecuteOkCommandAsync()
        {
            // The splash is shown with no callback action and is closed explicitly after the paste
            // finishes.
            ShowSplash(Resources.MsgPasting, null);

            //非同期で処理を実行する（平行して処理を実行するがawaitでかならず全てが完了するまで待機する）
            await Task.WhenAll(Task.Run(() =>
            {
                //他コントローラ
                var selectItem = CopiableItemList.Where(item => item.IsChecked).Select(item => item.ControllerParameterType).ToList();
                // The selected parameter types are read once, on the worker thread. In multiple
                // mode each checked target then receives its own List<Enum> built from them.
                if (IsMultipleControllerChecked)
                {
                    //チェックを付けたコントローラを取得
                    foreach (var c in TargetControllers)
                    {
                        // Only IsChecked is tested here, not IsEnabled. The source never qualifies
                        // because SetViewItems always unchecks it, and the enable-aware all-check
                        // command cannot check it.
                        if (c.IsChecked)
                        {
                            //コピー
                            var list = new List<Enum>();
                            // SelectPaste takes a List<Enum>, so each parameter type value is
                            // copied into a fresh list of that type.
                            foreach (var item in selectItem)
                            {
                                list.Add(item);
                            }

                            ((Solriro.Models.ISetting)copyController).SelectPaste(c.Controller, list);
                        }
                    }
                }
                else
                {
                    //コピー
                    var list = new List<Enum>();
                    // In single mode, check marks in TargetControllers are ignored and only
                    // Controller receives the paste.
                    foreach (var item in selectItem)
                    {
                        list.Add(item);
                    }

                    ((Solriro.Models.ISetting)copyController).SelectPaste(Controller, list);
                }
            }));

            // Runs after the await, once every paste has finished. If SelectPaste throws, the
            // await rethrows the exception, and neither this line nor the two below it run.
            CloseSplash();
            // Lets the code that opened the dialog tell a finished paste from a cancel, which
            // never sets this flag.
            PasteDone = true;
            CloseDialogWindow();
        }

        /// <summary>
        /// OKが実行可能かどうかの判定
        /// </summary>
        /// <returns>true:実行可 false:実行不可</returns>
        private bool CanExecuteOkCommand()
        {
            //チェックされている項目が0件
            if (IsAllItemChecked == false)
            {
                // Only false (no item checked) blocks OK; null (some items checked) passes. For
                // example, 5 of 37 items checked gives null, so OK is allowed.
                return false;
            }
            else if (IsMultipleControllerChecked)
            {
                //貼り付け先コントローラがチェックされていない
                if (IsAllControllerChecked == false)
                {
                    // In multiple mode at least one target must count as checked; the mixed state
                    // null is accepted.
                    return false;
                }
            }

            // In single mode no target check is needed, because Controller is always the
            // destination.
            return true;
        }

        /// <summary>
        /// CANELボタン押下時の実処理
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Closes without touching PasteDone, so it stays false.
            CloseDialogWindow();
        }

        /// <summary>
        /// 貼り付け項目の全選択コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteCopiableAllCheckCommand(object parameter)
        {
            //すべてcheck状態にする
            CopiableItemList.ForEach(item => item.IsChecked = true);
            // Only the item states change here; IsAllItemChecked is not assigned by this command.
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 貼り付け項目の全解除コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteCopiableAllUnCheckCommand(object parameter)
        {
            //すべてcheck解除状態にする
            CopiableItemList.ForEach(item => item.IsChecked = false);
            // As with the all-check command, only the items are changed before OK is re-evaluated.
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 貼り付け項目の選択時コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteCopiableItemCheckCommand(object parameter)
        {
            // This command follows an item being checked, so at least one item is checked and the
            // result is either true or null, never false. For example, 36 of 37 checked gives
            // null.
            if (CopiableItemList.FirstOrDefault(item => !item.IsChecked) == null)
            {
                IsAllItemChecked = true;
            }
            else
            {
                IsAllItemChecked = null;
            }
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 貼り付け項目の解除時コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteCopiableItemUnCheckCommand(object parameter)
        {

            // This mirrors the check command: after an uncheck the result is either false (nothing
            // left checked) or null, never true.
            if (CopiableItemList.FirstOrDefault(item => item.IsChecked) == null)
            {
                IsAllItemChecked = false;
            }
            else
            {
                IsAllItemChecked = null;
            }
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 複数コントローラの全選択コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteControllerAllCheckCommand(object parameter)
        {
            //すべてcheck状態にする(貼り付け元は対象外)
            TargetControllers.ForEach(item =>
            {
                // Disabled entries are skipped, so the source and controllers without ProductInfo
                // are never checked by select-all.
                if (item.IsEnabled)
                {
                    item.IsChecked = true;
                }
            });
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 複数コントローラの全解除コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteControllerAllUnCheckCommand(object parameter)
        {
            //すべてcheckをはずす
            TargetControllers.ForEach(item => item.IsChecked = false);
            // Unlike select-all, this clears every entry, including disabled ones. A disabled
            // paste target that started checked is unchecked here.
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 複数コントローラの選択コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteControllerItemCheckCommand(object parameter)
        {
            // Both flags start true. Each enabled checked item clears hitUnCheck, and each enabled
            // unchecked item clears hitCheck. Disabled items are ignored.
            bool hitUnCheck = true;
            bool hitCheck = true;
            foreach (var item in TargetControllers)
            {
                if (item.IsEnabled)
                {
                    if (item.IsChecked)
                    {
                        hitUnCheck = false;
                    }
                    else
                    {
                        hitCheck = false;
                    }
                }
            }

            // Tested first, so if there are no enabled items both flags stay true and the result
            // is false. For example, 3 enabled items with 1 checked clear both flags, giving null.
            if (hitUnCheck)
            {
                //全てcheckされていない
                IsAllControllerChecked = false;
            }
            else if (hitCheck)
            {
                //全てcheckされている
                IsAllControllerChecked = true;
            }
            else
            {
                //中間
                IsAllControllerChecked = null;
            }

            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 複数コントローラの解除コマンド実処理
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void ExecuteControllerItemUnCheckCommand(object parameter)
        {
            //全てcheckされていない
            if (TargetControllers.FirstOrDefault(item => item.IsChecked) == null)
            {
                // Unlike the check command, this test also counts disabled items, so a disabled
                // but checked entry keeps the flag at null.
                IsAllControllerChecked = false;
            }
            else
            {
                IsAllControllerChecked = null;
            }

            // Re-evaluates OK, which is blocked in multiple mode once this flag has become false.
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
