/*
 * Serves as the view model of the tool's main window. It builds the menu commands, tracks the
 * device-tree selection and the page shown for it, and runs file, unit, copy-and-paste, language
 * and shutdown actions against the shared AppManager and AppSettings singletons. Most actions
 * first ask to save or send pending changes, then clear the selection and stop if the page refuses
 * to leave. They then change the device list, raise Items so the tree rebinds, and re-raise
 * CanExecute on the commands affected. Device reads and writes run through Task.Run behind a
 * splash window, with dialogs marshalled back through the dispatcher. Devices also arrive through
 * IPC callbacks and a start-up argument file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Solriro.Drivers.IPC;
using Solriro.Models;
using Solriro.Types;
using Conet.Views;
using CommonUI.UserControls.DeviceTree;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using SolveRex;
using SolveRex.Dialogs;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.View;
using HGEngineeringTool.ViewModel;
using HGEngineeringTool.ViewModel.Dialogs;
using HGEngineeringTool.ViewModel.Items;
using HGEngineeringTool.ViewModel.Pages;
using ErrorMessgeDialog = SolveRex.MessageDialog;

namespace HGEngineeringTool.ViewModel
{
    /// <summary>
    /// HG-T 設定通(MainWindow)のビューモデル
    /// </summary>
    public class MainWindowVm : ViewModelBase
    {
        #region フィールド

        /// <summary>
        /// ツール名
        /// </summary>
        private readonly string toolName = "HG-T Configuration Tool";
        /// <summary>
        /// ファイル保存ダイアログの既定ファイル名
        /// </summary>
        private readonly string defultSaveFileName = Resources.DefultSaveFileName;

        /// <summary>
        /// ファイル_開くなどの拡張子フィルタ(*.hg)
        /// </summary>
        private readonly string otherFileDialogFilter = Resources.OtherFileDialogFilter;

        /// <summary>
        /// 高速メニュー選択
        /// </summary>
        private bool isSpeedMenuLoad = false;

        /// <summary>
        /// MainPage画面のビューモデル
        /// </summary>
        private readonly MainPageVm mainPageVm = new MainPageVm();

        /// <summary>
        /// 画面が閉じる中か
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// デバイスツリーで選択されたアイテム
        /// </summary>
        private IDeviceTreeItem selectedItem;

        /// <summary>
        /// 現在表示中の画面のビューモデル
        /// </summary>
        private IPageVm currentPageVm;

        /// <summary>
        /// オーバーレイ(暗幕)表示有無
        /// </summary>
        private bool overlayVisiblity;

        /// <summary>
        /// ダイアログウィンドウ(Window)
        /// </summary>
        private DialogWindow dialogWindow;

        /// <summary>
        /// タイトルバーテキスト
        /// </summary>
        private string titleBar;

        /// <summary>
        /// ロギング画面(MainPage)にかけるマスクの表示有無
        /// </summary>
        private bool isVisibleLoggingMask;

        /// <summary>
        /// コピー対象パラメータィ
        /// </summary>
        private ISetting copySource;

        /// <summary>
        /// スプラッシュダイアログ(SplashDialog)
        /// </summary>
        private SplashDialog splash;

        /// <summary>
        /// IPC通信
        /// </summary>
        private IpcComm ipcComm;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindowVm()
        {
            // Each command pairs an Execute method with an optional CanExecute predicate. Many
            // predicates read IsVisibleLoggingMask, IsFileReadOnlyOpen, copySource or the selected
            // device, so the setters and actions below re-raise CanExecuteChanged by hand after
            // changing any of these. Save and Save As share one predicate, so both become enabled
            // together once at least one device is being edited.
            this.NewFileCommand = new DelegateCommand(this.ExecuteNewFileCommandAsync, this.CanExecuteNewFileCommand);
            this.OpenFileCommand = new DelegateCommand(this.ExecuteOpenFileCommand, this.CanExecuteOpenFileCommand);
            this.SaveFileCommand = new DelegateCommand(this.ExecuteSaveCommand, this.CanExecuteSaveFileCommand);
            this.SaveFileAsCommand = new DelegateCommand(this.ExecuteSaveFileAsCommand, this.CanExecuteSaveFileCommand);
            this.AddOnlineUnitCommand = new DelegateCommand(this.ExecuteAddOnlineUnitCommandAsync, this.CanExecuteAddOnlineUnitCommand);
            this.OptionDialogCommand = new DelegateCommand(this.ExecuteOptionDialogCommand, this.CanExecuteOptionDialogCommand);
            this.LanguageJpCommand = new DelegateCommand(this.ExecuteLanguageJpCommand);
            this.LanguageEnCommand = new DelegateCommand(this.ExecuteLanguageEnCommand);
            this.LanguageZhCNCommand = new DelegateCommand(this.ExecuteLanguageZhCNCommand);
            this.LanguageZhTWCommand = new DelegateCommand(this.ExecuteLanguageZhTWCommand);
            this.LanguageKoKRCommand = new DelegateCommand(this.ExecuteLanguageKoKRCommand);
            this.ExitCommand = new DelegateCommand(this.ExecuteExitCommand);
            this.IODDReadSampleDialogCommand = new DelegateCommand(this.ExecuteIODDReadSampleDialogCommand);
            this.CopyCommand = new DelegateCommand(this.ExecuteCopyCommand, this.CanExecuteCopyCommand);
            this.PasteCommand = new DelegateCommand(this.ExecutePasteCommandAsync, this.CanExecutePasteCommand);
            this.SelectAndPasteCommand = new DelegateCommand(this.ExecuteSelectAndPasteCommand, this.CanExecutePasteCommand);
            this.CancelCopyCommand = new DelegateCommand(this.ExecuteCancelCopyCommand);
            this.ManualCommand = new DelegateCommand(this.ExecuteManualCommand, this.CanExecuteManualCommand);
            this.VersionDialogCommand = new DelegateCommand(this.ExecuteVersionDialogCommand);
            this.GoOnlineCommand = new DelegateCommand(this.ExecuteGoOnlineCommand, this.CanExecuteGoOnlineCommand);
            this.AddDeviceCommand = new DelegateCommand(this.ExecuteAddDeviceCommand, this.CanExecuteAddDeviceCommand);
            this.ErrorCommand = new DelegateCommand(this.ExecuteErrorCommand, this.CanExecuteErrorCommand);
            this.WarningCommand = new DelegateCommand(this.ExecuteWarningCommand, this.CanExecuteWarningCommand);
            this.DeleteUnitCommand = new DelegateCommand(this.ExecuteDeleteUnitCommandAsync, this.CanExecuteDeleteUnitCommand);
            this.AddUnitCommand = new DelegateCommand(this.ExecuteAddUnitCommandAsync, this.CanExecuteAddUnitCommand);
            // The closing handler takes an object parameter, which it reads as the window's
            // CancelEventArgs so that it can veto the close.
            this.ClosingCommand = new DelegateCommand(new Action<object>(this.ExecuteClosingCommandAsync));

            // タイトルバー表示の初期化を行う
            this.TitleBar = this.GetTitleBarText(string.Empty);

            // IPC通信を開始する
            this.ipcComm = new IpcComm(this.toolName, this.IpcConnectorData_IpcDeviceAddEvent, this.IpcConnectorData_IpcDeviceSelectedChanged);

            // スピードメニューを作成する
            this.SpeedMenuItemsState.CollectionChanged += this.SpeedButtonState_CollectionChanged;
            // Quick-access entries are added in a fixed order, and the separators are items of
            // their own. Each entry reuses a command created above, so its enabled state follows
            // that command's predicate.
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuNewFile, Command = this.NewFileCommand, Icon = Application.Current.FindResource("CommonQuickAccessNewFileIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuOpenFile, Command = this.OpenFileCommand, Icon = Application.Current.FindResource("CommonQuickAccessFileOpenIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuSave, Command = this.SaveFileCommand, Icon = Application.Current.FindResource("CommonQuickAccessFileSaveIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuSaveAs, Command = this.SaveFileAsCommand, Icon = Application.Current.FindResource("CommonQuickAccessFileSaveAsIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuFromComUnitLoad, Command = this.AddOnlineUnitCommand, Icon = Application.Current.FindResource("CommonQuickAccessReadFromComUnitIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new Separator());
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuCopy, Command = this.CopyCommand, Icon = Application.Current.FindResource("CommonQuickAccessCopyIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuPaste, Command = this.PasteCommand, Icon = Application.Current.FindResource("CommonQuickAccessPasteIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuPasteSpecified, Command = this.SelectAndPasteCommand, Icon = Application.Current.FindResource("CommonQuickAccessSelectPasteIcon"), IsChecked = false });
            this.SpeedMenuItems.Add(new Separator());
            // Whether to add the manual entry is decided once, here, from whether the PDF exists.
            // IsManualMenuVisible checks the file again on every read, but this list is not
            // rebuilt if the file appears or disappears later.
            if (this.IsManualMenuVisible)
            {
                this.SpeedMenuItems.Add(new MenuItem { Header = Resources.MainMenuManual, Command = this.ManualCommand, Icon = Application.Current.FindResource("CommonQuickAccessHelpIcon"), IsChecked = false });
            }

            // スピードメニューの表示状態を設定ファイルから復元する
            if (AppSettings.Instance.QuickAccessMenuCheckStatus == null)
            {
                // A missing saved state becomes an empty list, stored in the settings instance, so
                // the restore loop below has something to enumerate.
                AppSettings.Instance.QuickAccessMenuCheckStatus = new List<int>();
            }

            // The flag is raised around the restore because each Add fires
            // SpeedButtonState_CollectionChanged. While the flag is set, that handler does not
            // copy the partly filled collection back into QuickAccessMenuCheckStatus, the very
            // list being enumerated here.
            this.isSpeedMenuLoad = true;
            AppSettings.Instance.QuickAccessMenuCheckStatus.ForEach(menuIndex =>
            {
                this.SpeedMenuItemsState.Add(menuIndex);
            });
            this.isSpeedMenuLoad = false;

            // When the settings file changes, Instance_EventSettingsFileChanged reloads the
            // quick-access state from it.
            AppSettings.Instance.EventSettingsFileChanged += this.Instance_EventSettingsFileChanged;
        }
        #endregion

        #region コマンド
        /// <summary>
        /// 「新規」コマンド
        /// </summary>
        public DelegateCommand NewFileCommand { get; private set; }

        /// <summary>
        /// 「開く」コマンド
        /// </summary>
        public DelegateCommand OpenFileCommand { get; private set; }

        /// <summary>
        /// 「上書き保存」コマンド
        /// </summary>
        public DelegateCommand SaveFileCommand { get; private set; }

        /// <summary>
        /// 「別名で保存」コマンド
        /// </summary>
        public DelegateCommand SaveFileAsCommand { get; private set; }

        /// <summary>
        /// 「通信ユニットから読み込み」コマンド
        /// </summary>
        public DelegateCommand AddOnlineUnitCommand { get; private set; }

        /// <summary>
        /// 「オプション」コマンド
        /// </summary>
        public DelegateCommand OptionDialogCommand { get; private set; }

        /// <summary>
        /// 「Language_日本語」コマンド
        /// </summary>
        public DelegateCommand LanguageJpCommand { get; private set; }

        /// <summary>
        /// 「Language_English」コマンド
        /// </summary>
        public DelegateCommand LanguageEnCommand { get; private set; }

        /// <summary>
        /// 「Language_简体中文」コマンド
        /// </summary>
        public DelegateCommand LanguageZhCNCommand { get; private set; }

        /// <summary>
        /// 「Language_繁體中文」コマンド
        /// </summary>
        public DelegateCommand LanguageZhTWCommand { get; private set; }

        /// <summary>
        /// 「Language_한국어」コマンド
        /// </summary>
        public DelegateCommand LanguageKoKRCommand { get; private set; }

        /// <summary>
        /// 「終了」コマンド
        /// </summary>
        public DelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 「コピー」コマンド
        /// </summary>
        public DelegateCommand CopyCommand { get; private set; }

        /// <summary>
        /// 「貼り付け」コマンド
        /// </summary>
        public DelegateCommand PasteCommand { get; private set; }

        /// <summary>
        /// 「指定して貼付」コマンド
        /// </summary>
        public DelegateCommand SelectAndPasteCommand { get; private set; }

        /// <summary>
        /// 「クリップボードをクリア」コマンド
        /// </summary>
        public DelegateCommand CancelCopyCommand { get; private set; }

        /// <summary>
        /// 「マニュアル」コマンド
        /// </summary>
        public DelegateCommand ManualCommand { get; private set; }

        /// <summary>
        /// 「バージョン情報」コマンド
        /// </summary>
        public DelegateCommand VersionDialogCommand { get; private set; }

        /// <summary>
        /// 「追加_ユニット追加」コマンド
        /// </summary>
        public DelegateCommand AddUnitCommand { get; private set; }

        /// <summary>
        /// 「削除_ユニット削除」コマンド
        /// </summary>
        public DelegateCommand DeleteUnitCommand { get; private set; }

        /// <summary>
        /// 「オンライン」コマンド
        /// </summary>
        public DelegateCommand GoOnlineCommand { get; private set; }

        /// <summary>
        /// 「closingコマンド」
        /// </summary>
        public DelegateCommand ClosingCommand { get; private set; }

        /// <summary>
        /// 「個別認識コマンド」
        /// </summary>
        public DelegateCommand AddDeviceCommand { get; private set; }

        /// <summary>
        /// 「IODD取得開始」コマンド
        /// </summary>
        public DelegateCommand IODDReadSampleDialogCommand { get; private set; }

        /// <summary>
        /// 「エラーアイコン」などをクリックするとエラー通知画面へ遷移するコマンド
        /// </summary>
        public DelegateCommand ErrorCommand { get; private set; }

        /// <summary>
        /// 「エラーアイコン」などをクリックするとエラー通知画面へ遷移するコマンド
        /// </summary>
        public DelegateCommand WarningCommand { get; private set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// 現在表示中の画面のビューモデル
        /// </summary>
        public IPageVm CurrentPageVm
        {
            get { return this.currentPageVm; }
            set
            {
                // Within this class, the page is assigned only by the SelectedItem setter:
                // mainPageVm for any selection, null for no selection.
                this.currentPageVm = value;
                this.OnPropertyChanged(() => this.CurrentPageVm);
            }
        }

        /// <summary>
        /// スピードメニューの表示オブジェクトリスト
        /// </summary>
        public ObservableCollection<Control> SpeedMenuItems { get; } = new ObservableCollection<Control>();

        /// <summary>
        /// スピードメニューの表示状態リスト
        /// </summary>
        public ObservableCollection<int> SpeedMenuItemsState { get; } = new ObservableCollection<int>();

        /// <summary>
        /// オーバーレイ(暗幕)表示有無
        /// </summary>
        public bool OverlayVisiblity
        {
            get
            {
                return this.overlayVisiblity;
            }
            set
            {
                // The overlay is the dim layer over the main window. The helpers below turn it on
                // around each modal window and off afterwards, so a caller that must keep it on
                // after a message dialog sets it again.
                this.overlayVisiblity = value;
                this.OnPropertyChanged(() => this.OverlayVisiblity);
            }
        }

        /// <summary>
        /// タイトルバーアイコンファイルのパス
        /// </summary>
        public BitmapImage TitleBarIcon
        {
            get
            {
                // A new BitmapImage is created from the relative resource URI on each read, and
                // nothing is cached.
                return new BitmapImage(new Uri("/Images/HG-T-Favicon.ico", UriKind.Relative));
            }
        }

        /// <summary>
        /// マニュアル表示有無
        /// </summary>
        public bool IsManualMenuVisible
        {
            // The disk is checked on every read, so a binding sees the current state only when it
            // reads the property again.
            get
            {
                // ドキュメントフォルダにマニュアルPDFが存在するか確認して存在時のみ表示
                return File.Exists(AppPath.Instance.ManualPath);
            }
        }

        /// <summary>
        /// オプション表示有無
        /// </summary>
        public bool IsOptionMenuVisible
        {
            get
            {
                // Constant, so the option menu is shown in every state. Whether it can be used is
                // decided by CanExecuteOptionDialogCommand.
                return true;
            }
        }

        /// <summary>
        /// IODD表示有無
        /// </summary>
        public bool IsIODDMenuVisible
        {
            get
            {
                // Constant false, so anything bound to it sees the IODD menu as hidden.
                return false;
            }
        }

        /// <summary>
        /// デバイスツリーのアイテムのリスト
        /// </summary>
        public List<IDeviceTreeItem> Items
        {
            get
            {
                // A new list is built on each read from AppManager's EditDevices. It keeps only
                // the entries that implement IDeviceTreeItem, in their original order. Raising
                // PropertyChanged for Items is how the tree is told to rebind after the device
                // list changes.
                List<IDeviceTreeItem> items = new List<IDeviceTreeItem>();
                foreach (ConetDevice item in AppManager.Instance.EditDevices)
                {
                    if (item is IDeviceTreeItem)
                    {
                        items.Add(item as IDeviceTreeItem);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// デバイスツリーで選択されたアイテム
        /// </summary>
        public IDeviceTreeItem SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // 選択を変更しようとした時に前の画面のビューモデルが移動許可を返さなければ処理をしない
                if ((this.currentPageVm != null) && !this.currentPageVm.ExitPage())
                {
                    // A refused exit leaves the selection, the page, AppManager.SelectedDevice and
                    // all notifications untouched. Callers detect the refusal by assigning null
                    // and then checking whether SelectedItem is still non-null.
                    return;
                }

                // 選択を変更しようとした先の画面のビューモデルの種類
                if (value != null)
                {
                    // Every tree item, whatever its type, is shown on the one shared mainPageVm.
                    // That page refreshes its content in EnterPage further down, after
                    // SelectedDevice has already been updated.
                    this.CurrentPageVm = this.mainPageVm;
                }
                else
                {
                    this.CurrentPageVm = null;
                }

                // 記憶しておく使用中デバイス
                this.selectedItem = value;
                // AppManager.SelectedDevice mirrors the selection, and many handlers read it
                // instead of SelectedItem. A tree item that is not a ConetDevice leaves it null.
                // Clearing the selection nulls it as well, which is why
                // ExecuteDeleteUnitCommandAsync reads it before clearing.
                AppManager.Instance.SelectedDevice = this.selectedItem as ConetDevice;

                // 画面遷移を通知する
                this.OnPropertyChanged(() => this.SelectedItem);

                // 画面のビューモデルが用意されて入れば画面遷移する
                this.CurrentPageVm?.EnterPage();

                // 操作ボタンの活性化の更新
                this.DeleteUnitCommand.RaiseCanExecuteChanged();
                // These predicates read the selected device, so they must be re-evaluated after
                // every change of selection.
                this.CopyCommand.RaiseCanExecuteChanged();
                this.PasteCommand.RaiseCanExecuteChanged();
                this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// タイトルバーテキスト
        /// </summary>
        public string TitleBar
        {
            get
            {
                return this.titleBar;
            }

            // Only this class sets the title, and it does so through GetTitleBarText.
            private set
            {
                this.titleBar = value;
                this.OnPropertyChanged(() => this.TitleBar);
            }
        }

        /// <summary>
        /// ロギング画面(MainPage)にかけるマスクの表示有無
        /// </summary>
        public bool IsVisibleLoggingMask
        {
            get
            {
                return this.isVisibleLoggingMask;
            }
            set
            {
                // マスク状態を更新する
                this.isVisibleLoggingMask = value;

                // マスク状態の更新をメニューコマンドに通知させる
                this.OnPropertyChanged(() => this.IsVisibleLoggingMask);
                // IsEnableFileMenu is derived from the mask and has no setter of its own, so its
                // change notification must be raised here by hand.
                this.OnPropertyChanged(() => this.IsEnableFileMenu);
                // Each predicate re-queried below checks IsVisibleLoggingMask, so all of them must
                // be refreshed when the mask changes. The main page's tabs are disabled while the
                // mask is shown.
                this.NewFileCommand.RaiseCanExecuteChanged();
                this.OpenFileCommand.RaiseCanExecuteChanged();
                this.SaveFileCommand.RaiseCanExecuteChanged();
                this.SaveFileAsCommand.RaiseCanExecuteChanged();
                this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
                this.CopyCommand.RaiseCanExecuteChanged();
                this.PasteCommand.RaiseCanExecuteChanged();
                this.SelectAndPasteCommand.RaiseCanExecuteChanged();
                this.ManualCommand.RaiseCanExecuteChanged();
                this.GoOnlineCommand.RaiseCanExecuteChanged();
                this.AddDeviceCommand.RaiseCanExecuteChanged();
                this.DeleteUnitCommand.RaiseCanExecuteChanged();
                this.AddUnitCommand.RaiseCanExecuteChanged();

                // 画面にもマスク状態を通知させる
                this.mainPageVm.IsControllerMainTabsEnable = !value;
            }
        }

        /// <summary>
        /// ファイルメニュー操作可能フラグ
        /// </summary>
        public bool IsEnableFileMenu
        {
            get
            {
                return !this.IsVisibleLoggingMask;
            }
        }

        #endregion
        #region パブリックメソッド
        /// <summary>
        /// ロードイベント
        /// </summary>
        public async void ContentRendered(object sender, EventArgs e)
        {
            // With no start-up arguments, the user picks how to begin in the start-up dialog.
            // Otherwise, the first argument names a device file handed over at launch.
            if (AppManager.Instance.HgArgs.Length == 0)
            {
                var startupDialog = new StartupDialogVm();
                // ShowDialogWindow is modal, so ResultSelectedType is read only after the dialog
                // has closed. That includes a close by IpcConnectorData_IpcDeviceAddEvent when a
                // device is reported meanwhile.
                this.ShowDialogWindow(startupDialog);

                switch (startupDialog.ResultSelectedType)
                {
                    case StartupDialogVm.SelectTypes.Non:
                        break;

                    case StartupDialogVm.SelectTypes.CreateNew:
                        // This method is async void, so the call is not awaited, and
                        // ContentRendered goes on to the save-command refresh and the polling
                        // counters without waiting for it to finish.
                        this.ExecuteNewFileCommandAsync();
                        break;

                    case StartupDialogVm.SelectTypes.OpenFile:
                        this.ExecuteOpenFileCommand();
                        break;

                    case StartupDialogVm.SelectTypes.ReadDevice:
                        // The splash stays up while the chosen devices are read on a worker
                        // thread. AddOnlineDevices marshals its own dialogs and the Items
                        // notification to the dispatcher.
                        this.ShowSplash(Resources.MsgReadingSetting, null);

                        var deviceList = new List<ConetDevice>();
                        foreach (var item in startupDialog.SelectedItems)
                        {
                            deviceList.Add(item.ConetDevice);
                        }

                        await Task.Run(() => this.AddOnlineDevices(deviceList));
                        this.CloseSplash();

                        // Reading can fail for some devices, so the project is marked unsaved, and
                        // a device selected, only if at least one device ended up in EditDevices.
                        // The first IDeviceTreeItem in list order is the one chosen.
                        if (AppManager.Instance.EditDevices.Count > 0)
                        {
                            AppManager.Instance.IsSaved = false;
                            foreach (var baseItem in AppManager.Instance.EditDevices)
                            {
                                if (baseItem is IDeviceTreeItem)
                                {
                                    this.SelectedItem = baseItem as IDeviceTreeItem;
                                    break;
                                }
                            }
                        }

                        break;

                    default:
                        break;
                }
            }
            else
            {
                // The argument file is read as JSON into a Device, and its ConnectionInfo.Type
                // chooses the model: HG gives an HGUnit and IO_LINK gives an IOLinkMasterLG2. Any
                // other type adds nothing and leaves the file in place.
                var device = FileHelper.Deserialize<Device>(AppManager.Instance.HgArgs[0], FileHelper.SerializeFormat.Json);
                if (device.ConnectionInfo.Type == ConetEnums.ConnectionTypes.HG)
                {
                    // オンラインデバイスの場合
                    var unit = new HGUnit(device);
                    this.ShowSplash(Resources.MsgReadingSetting, null);

                    await Task.Run(() => this.AddOnlineDevices(new List<ConetDevice> { unit }));
                    this.CloseSplash();

                    if (AppManager.Instance.EditDevices.Count > 0)
                    {
                        // The unit is selected only when EditDevices is non-empty after the read.
                        this.SelectedItem = unit;
                    }

                    // The argument file is deleted once it has been read, whether or not the
                    // device could be added.
                    FileHelper.Delete(AppManager.Instance.HgArgs[0]);
                }
                else if (device.ConnectionInfo.Type == ConetEnums.ConnectionTypes.IO_LINK)
                {
                    // IO-LINK通信ユニット
                    var master = new HGEngineeringTool.Model.IOLinkMasterLG2(device);
                    this.ShowSplash(Resources.MsgReadingSetting, null);

                    await Task.Run(() => this.AddOnlineDevices(new List<ConetDevice> { master }));
                    this.CloseSplash();

                    if (AppManager.Instance.EditDevices.Count > 0)
                    {
                        this.SelectedItem = master;
                    }

                    FileHelper.Delete(AppManager.Instance.HgArgs[0]);
                }
            }

            // 保存関連の有効度更新
            this.SaveFileCommand.RaiseCanExecuteChanged();
            // Save and Save As are enabled only while a device is being edited, and whichever
            // branch ran above may have changed that.
            this.SaveFileAsCommand.RaiseCanExecuteChanged();

            // Polling開始
            PollingManager.Instance.ReadAllTreeValue++;
            // Each of the three PollingManager counters is incremented once, after the start-up
            // path above has finished its device reads.
            PollingManager.Instance.ReadAllDeviceErrorAndAlarm++;
            PollingManager.Instance.ReadAllInfo++;
        }

        /// <summary>
        /// メッセージダイアログ全面に表示しているスレーブ画面を隠して表示
        /// </summary>
        public virtual MessageBoxResult ShowMessageDialog(string message, SolveRex.MessageDialog.MessageTypes type)
        {
            // ダイアログ表示中にスレーブ画面が表示されて操作が可能だった不具合に対応する
            var windowCollection = Application.Current.Windows;
            // Before the message box opens, every DialogWindow, MessageDialog or SplashDialog that
            // is fully opaque is made transparent and removed from the taskbar. The list of those
            // windows is kept, so exactly they are restored afterwards. Windows already
            // transparent, such as those hidden by ShowSplash, stay hidden.
            var hideWindowList = new List<Window>();
            foreach (var item in windowCollection)
            {
                // Any other window, including the main window, is left as it is.
                if (!(item is DialogWindow) && !(item is SolveRex.MessageDialog) && !(item is SplashDialog))
                {
                    continue;
                }

                // スレーブ画面以外を非表示にして、メッセージダイアログを前面に出す次第
                if ((item as Window).Opacity == 1.0)
                {
                    (item as Window).Opacity = 0;
                    (item as Window).ShowInTaskbar = false;
                    hideWindowList.Add(item as Window);
                }
            }

            // The overlay is switched off after the dialog even if a splash or a dialog window is
            // still up. Callers that carry on behind a splash therefore set OverlayVisiblity back
            // to true right after calling this.
            this.OverlayVisiblity = true;
            var response = SolveRex.MessageDialog.ShowDialog(type, message, Application.Current.MainWindow);
            this.OverlayVisiblity = false;

            foreach (var item in hideWindowList)
            {
                item.Opacity = 1;
                item.ShowInTaskbar = true;
            }

            // Focus is handed back to the main window before the user's answer is returned
            // unchanged.
            Application.Current.MainWindow.Activate();

            return response;
        }

        /// <summary>
        /// 複数選択式のメッセージダイアログ全面に表示しているスレーブ画面を隠して表示
        /// </summary>
        public virtual MessageBoxResult MessageDialogShowEx(string message, ErrorMessgeDialog.MessageTypes type, params string[] buttonContents)
        {
            // ダイアログ表示中にスレーブ画面が表示されて操作が可能だった不具合に対応する
            var windowCollection = Application.Current.Windows;
            // Works like ShowMessageDialog, but passes custom button captions to ShowDialogEx and
            // does not reactivate the main window afterwards.
            var hideWindowList = new List<Window>();
            foreach (var item in windowCollection)
            {
                if (!(item is DialogWindow) && !(item is SolveRex.MessageDialog) && !(item is SplashDialog))
                {
                    continue;
                }

                // スレーブ画面以外を非表示にして、メッセージダイアログを前面に出す次第
                if ((item as Window).Opacity == 1.0)
                {
                    (item as Window).Opacity = 0;
                    (item as Window).ShowInTaskbar = false;
                    hideWindowList.Add(item as Window);
                }
            }

            this.OverlayVisiblity = true;
            var response = SolveRex.MessageDialog.ShowDialogEx(type, message, Application.Current.MainWindow, buttonContents);
            this.OverlayVisiblity = false;

            foreach (var item in hideWindowList)
            {
                item.Opacity = 1;
                item.ShowInTaskbar = true;
            }

            return response;
        }

        /// <summary>
        /// スプラッシュダイアログを表示する
        /// </summary>
        /// <param name="message">待機中に表示するメッセージ</param>
        /// <param name="cancelAction">キャンセルボタンクリック時の操作(実行する場合のみセットする)</param>
        public virtual void ShowSplash(string message, Action cancelAction = null)
        {
            // 既にスプラッシュが表示されている場合(スプラッシュを開きっぱなしで実行すると二重になるため)
            if (this.splash != null)
            {
                // A second call while a splash is open is ignored, so nested operations share one
                // splash and keep the first caller's message. The first CloseSplash ends it for
                // all of them.
                return;
            }

            // ダイアログ表示中にスレーブ画面が表示されて操作が可能だった不具合に対応する
            var windowCollection = Application.Current.Windows;
            // Unlike ShowMessageDialog, this hides every dialog, message and splash window
            // whatever its current opacity, and records none of them. CloseSplash later makes all
            // such windows opaque again.
            foreach (var item in windowCollection)
            {
                if (!(item is DialogWindow) && !(item is SolveRex.MessageDialog) && !(item is SplashDialog))
                {
                    continue;
                }

                // スレーブ画面以外を非表示にして、メッセージダイアログを前面に出す次第
                (item as Window).Opacity = 0;
                (item as Window).ShowInTaskbar = false;
            }

            // Topmost keeps the splash above the main window while worker tasks run. The
            // cancelAction, when supplied, is handed to the splash for its cancel button.
            this.OverlayVisiblity = true;
            this.splash = new SplashDialog(Application.Current.MainWindow);
            this.splash.Topmost = true;
            this.splash.Show(message, cancelAction);
        }

        /// <summary>
        /// スプラッシュを閉じる
        /// </summary>
        public virtual void CloseSplash()
        {
            // スプラッシュが表示されていない場合は処理しない

            if (this.splash != null)
            {
                // Clearing the field lets the next ShowSplash open a new splash.
                this.splash.Close();
                this.splash = null;
            }

            // Every dialog, message and splash window is restored, including any that were already
            // transparent before the splash opened.
            var windowCollection = Application.Current.Windows;
            foreach (var item in windowCollection)
            {
                if (!(item is DialogWindow) && !(item is SolveRex.MessageDialog) && !(item is SplashDialog))
                {
                    continue;
                }

                // 非表示にしていた画面を再表示する
                (item as Window).Opacity = 1.0;
                (item as Window).ShowInTaskbar = true;
            }

            // If a modal dialog window is still open, the dim overlay stays, because
            // ShowDialogWindow switches it off itself when that dialog closes.
            if (this.dialogWindow == null)
            {
                this.OverlayVisiblity = false;
            }
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        public virtual void ShowDialogWindow(IDialogVm dwVm)
        {
            // The dialogWindow field stays set while the modal dialog runs, and CloseSplash and
            // the IPC add handler both look at it. It is cleared once ShowDialog has returned.
            this.dialogWindow = new DialogWindow(dwVm);
            this.dialogWindow.Owner = Application.Current.MainWindow;
            // ShowDialog runs through the window's dispatcher at Loaded priority and blocks until
            // the dialog closes. The overlay is on for exactly that span.
            this.dialogWindow.Dispatcher.Invoke(new Action(() =>
            {
                this.OverlayVisiblity = true;
                this.dialogWindow.ShowDialog();
                this.OverlayVisiblity = false;
            }), System.Windows.Threading.DispatcherPriority.Loaded);
            Application.Current.MainWindow.Activate();
            this.dialogWindow = null;
        }
        #endregion

        #region 完了後通知が必要なメソッド
        /// <summary>
        /// オンラインモードで未送信の設定が存在するかどうちを確認する
        /// 存在する場合は、送信するかどうか聞いて送信完了後kと送信しない場合は、画面を閉じる方向に処理する
        /// <param name="e">プロジェクトファイルを閉じる場合に設定します</param>
        /// </summary>
        protected virtual async Task<bool> ConfirmWriteSetting(CancelEventArgs e = null)
        {
            // Returns true when closing or replacing the project may go on, which happens in four
            // cases: nothing online was modified, the user chose No, the user chose Yes and the
            // send succeeded, or the dialog gave any other result. It returns false for Cancel or
            // a failed send. Before the scan, each HGUnit visited has IsWriteConfirmation set on
            // its controllers. The scan stops at the first online unit with a modified controller.
            var showConfirmComUnitSend = false;
            foreach (var baseDevice in AppManager.Instance.EditDevices)
            {
                if (baseDevice is HGEngineeringTool.Model.HGUnit)
                {
                    foreach (var user in ((HGEngineeringTool.Model.HGUnit)baseDevice).Children_)
                    {
                        user.IsWriteConfirmation = true;
                    }

                    var comUnit = baseDevice as HGUnit;
                    // Units marked offline are not checked for modifications and never trigger the
                    // prompt.
                    if (comUnit.IsOnline == false)
                    {
                        // オフライン指定の場合
                        continue;
                    }

                    if (comUnit.Children_.Any(controller => controller.IsModified))
                    {
                        // 設定変更あり
                        showConfirmComUnitSend = true;
                        break;
                    }
                }
            }

            if (showConfirmComUnitSend)
            {
                var confirmComResult = this.ShowMessageDialog(Resources.MsgExitOnlineEdit, ErrorMessgeDialog.MessageTypes.YesNoCancel);
                switch (confirmComResult)
                {
                    // 送信する
                    case MessageBoxResult.Yes:
                        if (e != null)
                        {
                            // The close is cancelled before the await, because the window's
                            // closing event can be over before the send completes. If the send
                            // succeeds, isClosing is set and ExecuteClosingCommandAsync closes the
                            // window again itself.
                            e.Cancel = true;
                        }

                        // 送信処理が確認し、必要ならをキャンセルする(送信失敗時は、キャンセルで終わる)
                        if (await this.AllUnitSendSettingAsync() == false)
                        {
                            return false;
                        }

                        if (e != null)
                        {
                            // Only the closing path passes e, so New and read-from-unit never set
                            // isClosing.
                            this.isClosing = true;
                        }

                        break;

                    // 送信せずに終了する
                    case MessageBoxResult.No:
                        break;

                    // 終了処理中断
                    case MessageBoxResult.Cancel:
                        // Cancel clears the IsWriteConfirmation marks on the controllers of every
                        // HGUnit, online or not, before reporting false.
                        foreach (var baseDevice in AppManager.Instance.EditDevices)
                        {
                            if (baseDevice is HGEngineeringTool.Model.HGUnit)
                            {
                                foreach (var user in ((HGEngineeringTool.Model.HGUnit)baseDevice).Children_)
                                {
                                    user.IsWriteConfirmation = false;
                                }
                            }
                        }

                        return false;
                }
            }

            return true;
        }
        #endregion
        #region プライベートメソッド
        /// <summary>
        /// オンラインデバイスの追加
        /// </summary>
        /// <param name="devices">オンラインデバイス一覧</param>
        private void AddOnlineDevices(List<ConetDevice> devices)
        {
            // This method runs on a worker thread via Task.Run, so all UI work goes through
            // Application.Current.Dispatcher. Devices whose Id is already in AppManager are
            // skipped without a message. The rest are read one at a time, with polling paused
            // around each read.
            foreach (var device in devices)
            {
                if (!AppManager.Instance.IsDeviceContains(device.Id))
                {
                    PollingManager.Instance.IsEnabled = false;

                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    // Polling is disabled first, and then this loop waits for the running cycle to
                    // finish, setting IsEnabled to false again on each pass. At 50 ms per pass,
                    // the 60000 ms limit allows about 1200 passes before the timeout is logged and
                    // the read goes ahead anyway.
                    while (PollingManager.Instance.IsRunning)
                    {
                        PollingManager.Instance.IsEnabled = false;

                        if (stopwatch.ElapsedMilliseconds > 60000)
                        {
                            ConetLog.Print(LogLevels.ERROR, LogTypes.TOOL, "(MainWindowVm.AddOnlineDevices) Polling停止待ち タイムアウト発生");
                            break;
                        }

                        System.Threading.Thread.Sleep(50);
                    }

                    // 機器の情報を読み込んで更新する
                    if (AppManager.Instance.UpdateDeviceOf(device))
                    {
                        // 認識できたら編集デバイスに追加する
                        AppManager.Instance.AddDevice(device);
                    }
                    else
                    {
                        // If UpdateDeviceOf fails, the device is not added. The error text depends
                        // on whether the device is a sensor model (PXController or HLGController)
                        // or a controller.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // センサの場合はセンサ用のメッセージを出す
                            if (device is PXController || device is HLGController)
                            {
                                this.ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
                            }
                            else
                            {
                                this.ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Error);
                            }

                            // ShowMessageDialog turned the overlay off, but the splash is still
                            // open here, so the dim layer is put back.
                            this.OverlayVisiblity = true;
                        });
                    }

                    // Polling resumes after each device, whether its read succeeded or not.
                    PollingManager.Instance.IsEnabled = true;
                }
            }

            // Items is raised once, on the UI thread, after all devices have been handled, even
            // when none was added.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.OnPropertyChanged(() => this.Items);
            });
        }

        /// <summary>
        /// タイトルバーの表示テキストを取得する
        /// </summary>
        /// <param name="filename">ファイル名</param>
        private string GetTitleBarText(string filename)
        {
            // The title has the form "name - tool name". An empty name shows the default file
            // name, and a file opened read-only gets the read-only label in brackets, e.g. "a.hg
            // [read-only text] - HG-T Configuration Tool".
            if (filename == string.Empty)
            {
                return this.defultSaveFileName + " - " + this.toolName;
            }
            else
            {
                if (AppSettings.Instance.IsFileReadOnlyOpen)
                {
                    return filename + " [" + Resources.FileSaveReadOnly + "] - " + this.toolName;
                }

                return filename + " - " + this.toolName;
            }
        }

        /// <summary>
        /// 開くメニューのイベントの実装
        /// </summary>
        private void ExecuteOpenFileCommand()
        {
            // 開くダイアログ処理
            if (!this.FileOpen())
            {
                this.ShowMessageDialog(Resources.MsgFileOpenFailure, ErrorMessgeDialog.MessageTypes.Error);
            }

            // Opening replaces the device list, so every command that depends on it or on the
            // read-only state is re-queried, whatever the outcome.
            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
            this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.AddUnitCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 開くメニューの可否を実装
        /// </summary>
        private bool CanExecuteOpenFileCommand()
        {
            // マスク状態に入ったら「開く」を実行不可にする
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ファイルの開く(ダイアログを表示)
        /// </summary>
        private bool FileOpen()
        {
            // Shows the open dialog under the dim overlay, and a cancelled dialog changes nothing.
            // On OK, the selection is cleared and AppManager loads the file, with loadErrorFunc
            // deciding how each deserialization result is handled. The title and the tree are
            // updated only after a successful load.
            bool ret = true;
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = this.otherFileDialogFilter;
            this.OverlayVisiblity = true;

            if (openFileDialog.ShowDialog() == true)
            {
                // Returns whether loading should continue. Tampering, missing-symbol and open
                // errors show a message and stop the load. A minor version older or newer than the
                // tool asks the user and continues only on Yes. NoError, and any code not listed,
                // continue.
                Func<FileHelper.DeserializeErrors, bool> loadErrorFunc = errorCode =>
                {
                    switch (errorCode)
                    {
                        case FileHelper.DeserializeErrors.DataNotFound:
                        case FileHelper.DeserializeErrors.NoSigned:
                            this.ShowMessageDialog(Resources.MsgFileTampering, MessageDialog.MessageTypes.Error);
                            return false;

                        case FileHelper.DeserializeErrors.SymbolNotFound:
                            this.ShowMessageDialog(string.Format(Resources.MsgFileNewVersionMissing, this.toolName), MessageDialog.MessageTypes.Error);
                            return false;

                        case FileHelper.DeserializeErrors.OpenError:
                        case FileHelper.DeserializeErrors.OtherError:
                        case FileHelper.DeserializeErrors.Owner:
                            this.ShowMessageDialog(Resources.MsgFileOpenFailure, MessageDialog.MessageTypes.Error);
                            return false;

                        case FileHelper.DeserializeErrors.VersionOld3:
                            switch (this.ShowMessageDialog(string.Format(Resources.MsgFileMinorOldVersionMissing, this.toolName), MessageDialog.MessageTypes.YesNo))
                            {
                                case MessageBoxResult.Yes:
                                    return true;

                                default:
                                    return false;
                            }

                        case FileHelper.DeserializeErrors.VersionNew3:
                            switch (this.ShowMessageDialog(string.Format(Resources.MsgFileMinorNewVersionMissing, this.toolName), MessageDialog.MessageTypes.YesNo))
                            {
                                case MessageBoxResult.Yes:
                                    return true;

                                default:
                                    return false;
                            }

                        case FileHelper.DeserializeErrors.NoError:
                            return true;

                        default:
                            return true;
                    }
                };

                // 選択中のアイテムを退避して選択を解除する
                var beforeSelectItem = this.SelectedItem;
                this.SelectedItem = null;

                // The current page refused to be left, so the file is not opened. The overlay is
                // cleared and true is returned, so the caller shows no open-failure message.
                if (this.SelectedItem != null)
                {
                    // 個別画面が表示中の場合、再取得分が反映されないため、表示中は不可にする
                    this.OverlayVisiblity = false;
                    return true;
                }

                // ファイルを取得する
                if (AppManager.Instance.ProjectFileOpen(openFileDialog.FileName, loadErrorFunc))
                {
                    // タイトルバー表示の変更を行う
                    this.TitleBar = this.GetTitleBarText(Path.GetFileName(openFileDialog.FileName));

                    // 画面の再描画を促す
                    this.OnPropertyChanged(() => this.Items);
                }
                else
                {
                    // 取得できなかった場合は、元の選択に戻す
                    this.SelectedItem = beforeSelectItem;
                }

                // Runs after either outcome, so that the predicates reading IsFileReadOnlyOpen are
                // re-queried after every open attempt.
                this.UpdateFileReadOnlyOpenCommands();
            }

            this.OverlayVisiblity = false;
            return ret;
        }


        /// <summary>
        /// 上書き保存のメニューのイベントの実装
        /// </summary>
        private void ExecuteSaveCommand()
        {
            // 保存ダイアログ表示
            if (!this.FileSave())
            {
                // FileSave reports a refused overwrite itself and returns true, so this message
                // appears only when FileSave returns false.
                this.ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
            }
        }

        /// <summary>
        /// 保存のメニューの可否を実装
        /// </summary>
        private bool CanExecuteSaveFileCommand()
        {
            // Saving is blocked while the logging mask is shown, and it needs at least one device
            // in EditDevices.
            if (IsVisibleLoggingMask == true)
            {
                return false;
            }

            return (AppManager.Instance.EditDevices.Count >= 1);
        }

        /// <summary>
        /// ファイル上書き保存
        /// </summary>
        private bool FileSave()
        {
            // A file opened read-only is not overwritten: the user is told, and true is returned
            // so that callers add no save-failure message on top.
            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                // ファイルオープン時点の読み取り専用状態の場合

                // 上書き保存を禁止する
                this.ShowMessageDialog(string.Format(Resources.FileSaveOverwriteProhibition, Path.GetFileName(AppSettings.Instance.LastFilePath)), MessageDialog.MessageTypes.Error);

                return true;
            }

            var filePath = AppSettings.Instance.LastFilePath;

            // When no file exists at LastFilePath, as with a new or deleted project or an empty
            // path, the save falls back to the Save As dialog.
            if (!File.Exists(filePath))
            {
                return this.FileSaveAs();
            }
            else
            {
                // Saves in place to the last path, then refreshes the commands that read the
                // read-only state.
                var result = AppManager.Instance.ProjectFileSave(filePath);
                this.UpdateFileReadOnlyOpenCommands();
                return result;
            }
        }

        /// <summary>
        /// 名前を付けて保存のメニューのイベントの実装
        /// </summary>
        private void ExecuteSaveFileAsCommand()
        {
            // 保存ダイアログ表示
            if (!this.FileSaveAs())
            {
                this.ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
            }

            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
            this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.AddUnitCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ユニットの新規作成のメニューの実装
        /// </summary>
        private async void ExecuteAddUnitCommandAsync()
        {
            // Unlike New, this adds to the current project without clearing it or asking to save
            // first. The selection dialog offers both offline models and found online devices. An
            // offline model is built here from its product key, while online devices are read from
            // the hardware behind a splash.
            var selectDialog = new UnitSelectDialogVm(AddUnitTypes.OnlineOffline);
            this.ShowDialogWindow(selectDialog);
            if (selectDialog.Result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            if (selectDialog.SelectedOfflineConetDevice != null)
            {
                var productKey = selectDialog.SelectedOfflineConetDevice.Product.Key;

                // IOL_HG and EIP_HG units carry controllers, so their configuration dialog is
                // shown first, and cancelling it adds nothing.
                if (productKey == (int)ConetEnums.ProductTypes.IOL_HG ||
                    productKey == (int)ConetEnums.ProductTypes.EIP_HG)
                {
                    // HGユニットの場合
                    var dtlUnit = new HGUnit(selectDialog.SelectedOfflineConetDevice.Product);
                    var configurationDialog = new ConfigurationDialogVm(dtlUnit);
                    this.ShowDialogWindow(configurationDialog);

                    // 戻り値による処理
                    if (!configurationDialog.Result)
                    {
                        return;
                    }

                    // 新しいConetDeviceオブジェクトを作って接続機器をそのオブジェクトに入れる
                    // 上と同じくAppManager経由で取らずに直接プロパティを書き換える
                    this.SelectedItem = null;
                    // A page that refuses to be left stops the addition, even though the
                    // configuration dialog has already been confirmed.
                    if (this.SelectedItem != null)
                    {
                        return;
                    }

                    // The unit's controllers are rebuilt from the dialog's configurations, from
                    // last to first. ControllerNo is SequenceNo minus one, so SequenceNo 1 gives
                    // ControllerNo 0. Each new controller copies the unit's IsSelected into
                    // IsParentSelected.
                    dtlUnit.ClearController();
                    for (int configurationsIndex = configurationDialog.Configurations.Count - 1; configurationsIndex >= 0; configurationsIndex--)
                    {
                        var comSiu = new HGController(configurationDialog.Configurations[configurationsIndex].Product);
                        comSiu.ControllerNo = (byte)(configurationDialog.Configurations[configurationsIndex].SequenceNo - 1);
                        comSiu.WriteLabel(configurationDialog.Configurations[configurationsIndex].Label);
                        comSiu.IsParentSelected = dtlUnit.IsSelected;
                        dtlUnit.AddController(comSiu);
                    }

                    // The tree is refreshed, but the selection remains cleared.
                    AppManager.Instance.AddDevice(dtlUnit);

                    // 接続機器を一旦付けた上で画面を更新する要求をする
                    this.OnPropertyChanged(() => this.Items);
                }
                else if (productKey == (int)ConetEnums.ProductTypes.PX)
                {
                    // 流量センサの場合
                    this.SelectedItem = null;
                    if (this.SelectedItem != null)
                    {
                        return;
                    }

                    var siu = new HGEngineeringTool.Model.PXController(selectDialog.SelectedOfflineConetDevice.Product);
                    AppManager.Instance.AddDevice(siu);

                    // 接続機器を一旦付けた上で画面を更新する要求をする
                    this.OnPropertyChanged(() => this.Items);
                }
                else if (productKey == (int)ConetEnums.ProductTypes.HLG2_M14 ||
                         productKey == (int)ConetEnums.ProductTypes.HLG2_M18 ||
                         productKey == (int)ConetEnums.ProductTypes.HLG2_SQ25)
                {
                    // 液面レベルスイッチの場合
                    this.SelectedItem = null;
                    if (this.SelectedItem != null)
                    {
                        return;
                    }

                    // HLG2 switches need the product code, cast to HLG2ProductTypes, in addition
                    // to the product.
                    var siu = new HLGController(selectDialog.SelectedOfflineConetDevice.Product, (HLG2ProductTypes)selectDialog.SelectedOfflineConetDevice.ProductCode);
                    AppManager.Instance.AddDevice(siu);

                    // 接続機器を一旦付けた上で画面を更新する要求をする
                    this.OnPropertyChanged(() => this.Items);
                }
                else if (productKey == (int)ConetEnums.ProductTypes.IOL_WORLD)
                {
                    //  IO-LINK通信ユニットの場合
                    this.SelectedItem = null;
                    if (this.SelectedItem != null)
                    {
                        return;
                    }

                    var master = new HGEngineeringTool.Model.IOLinkMasterLG2(selectDialog.SelectedOfflineConetDevice.Product);
                    AppManager.Instance.AddDevice(master);

                    // 接続機器を一旦付けた上で画面を更新する要求をする
                    this.OnPropertyChanged(() => this.Items);
                }
            }
            else if (selectDialog.SelectedOnlineConetDevcies != null && selectDialog.SelectedOnlineConetDevcies.Count > 0)
            {
                this.SelectedItem = null;
                if (this.SelectedItem != null)
                {
                    return;
                }

                this.ShowSplash(Resources.MsgReadingSetting, null);

                // AddOnlineDevices skips devices already in AppManager. Afterwards, the first
                // chosen device that is now in EditDevices and is a tree item gets selected.
                await Task.Run(() => this.AddOnlineDevices(selectDialog.SelectedOnlineConetDevcies));

                // 追加されたデバイスのうち、最初に見つかったコントローラをエディタで開く
                foreach (var device in selectDialog.SelectedOnlineConetDevcies)
                {
                    if (AppManager.Instance.EditDevices.Any(x => x.Id == device.Id))
                    {
                        if (device is IDeviceTreeItem)
                        {
                            this.SelectedItem = device as IDeviceTreeItem;
                            break;
                        }
                    }
                }

                // The splash closes only after the selection, so the new page's EnterPage runs
                // while the splash is still up.
                this.CloseSplash();
            }

            // ユニット追加されたら保存は済んでいない扱いにする
            AppManager.Instance.IsSaved = false;
            // The project is marked unsaved on every path that reaches here. The early returns,
            // for a cancelled dialog or a refused page, leave IsSaved as it was.
            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ユニットの新規作成のメニューの可否を実装
        /// </summary>
        private bool CanExecuteAddUnitCommand()
        {
            // Adding units is blocked while the mask is shown and for a project opened read-only.
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// エラー/警告表示アイコンのクリック可否を実装
        /// </summary>
        private bool CanExecuteErrorCommand(object parameter)
        {
            // Always executable, because the selection change in ExecuteErrorCommand decides
            // whether anything happens.
            return true;
        }

        /// <summary>
        /// エラー/警告表示アイコンのクリック処理を実装
        /// </summary>
        private void ExecuteErrorCommand(object parameter)
        {
            // The clicked item becomes the selection first. If the current page refuses to be
            // left, the setter keeps the old item, the comparison below differs, and no
            // notification dialog opens.
            var item = parameter as IDeviceTreeItem;
            // コントローラ以下のページに遷移するか
            this.SelectedItem = item;

            if (this.SelectedItem != item)
            {
                // エラー/警告表示アイコンのクリックのダイアログ表示でエラー機器を選択させたのでダイアログ表示側で
                // エラー/警告表示アイコンがクリックされても処理を行わないように処理する
                // ユニットがオフラインだった場合エラー機器として認識できないので弾かれてしまうため
                return;
            }

            // 画面遷移したから、エラー/警告表示アイコンがクリックされた状態のエラー発生情報一覧画面を出す
            if (parameter is ConetDevice)
            {
                // The notification dialog opens only for items that are a ConetDevice; other tree
                // items are just selected.
                var errorDetailDialog = new NotificationDialogVm((ConetDevice)parameter);
                this.ShowDialogWindow(errorDetailDialog);
            }
        }

        /// <summary>
        /// エラー/警告表示アイコンのクリック可否を実装
        /// </summary>
        private bool CanExecuteWarningCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// エラー/警告表示アイコンのクリック処理を実装
        /// </summary>
        private void ExecuteWarningCommand(object parameter)
        {
            // Behaves exactly like ExecuteErrorCommand: it selects the clicked item, then shows
            // the notification dialog for a ConetDevice.
            var item = parameter as IDeviceTreeItem;
            // コントローラ以下のページに遷移するか
            this.SelectedItem = item;

            if (this.SelectedItem != item)
            {
                // エラー/警告表示アイコンのクリックのダイアログ表示でエラー機器を選択させたのでダイアログ表示側で
                // エラー/警告表示アイコンがクリックされても処理を行わないように処理する
                // ユニットがオフラインだった場合エラー機器として認識できないので弾かれてしまうため
                return;
            }

            // 画面遷移したから、エラー/警告表示アイコンがクリックされた状態のエラー発生情報一覧画面を出す
            if (parameter is ConetDevice)
            {
                var errorDetailDialog = new NotificationDialogVm((ConetDevice)parameter);
                this.ShowDialogWindow(errorDetailDialog);
            }
        }

        /// <summary>
        /// 名前を付けて保存ダイアログを表示
        /// </summary>
        private bool FileSaveAs()
        {
            // Suggests the last file's name, without its extension, when that file still exists,
            // and otherwise the default name. It returns true on every path, including a cancelled
            // dialog, a refused overwrite and a failed save, and it reports a failed save itself.
            string filename = this.defultSaveFileName;
            if (File.Exists(AppSettings.Instance.LastFilePath))
            {
                filename = Path.GetFileNameWithoutExtension(AppSettings.Instance.LastFilePath);
            }

            var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = this.otherFileDialogFilter;
            saveFileDialog.FileName = filename;
            this.OverlayVisiblity = true;

            if (saveFileDialog.ShowDialog() == true)
            {
                // Only choosing the same path as the read-only file is refused. Saving a read-only
                // project under another name goes ahead.
                if (AppSettings.Instance.IsFileReadOnlyOpen && saveFileDialog.FileName == AppSettings.Instance.LastFilePath)
                {
                    // ファイルオープン時点の読み取り専用状態の場合

                    // 上書き保存を禁止する
                    this.ShowMessageDialog(string.Format(Resources.FileSaveOverwriteProhibition, Path.GetFileName(AppSettings.Instance.LastFilePath)), MessageDialog.MessageTypes.Error);

                    return true;
                }

                // The title changes only on success, while UpdateFileReadOnlyOpenCommands runs
                // either way.
                if (AppManager.Instance.ProjectFileSave(saveFileDialog.FileName))
                {
                    // タイトルバー表示の変更を行う
                    this.TitleBar = this.GetTitleBarText(Path.GetFileName(saveFileDialog.FileName));
                }
                else
                {
                    this.ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
                }

                this.UpdateFileReadOnlyOpenCommands();
            }

            this.OverlayVisiblity = false;
            return true;
        }

        /// <summary>
        /// 日本語
        /// </summary>
        private void ExecuteLanguageJpCommand()
        {
            // Each language command passes its LCID to SetNewLanguage, which asks for confirmation
            // and then closes the window for a restart.
            this.SetNewLanguage(ConetEnums.LCIDTypes.Japanese);
        }

        /// <summary>
        /// 英語
        /// </summary>
        private void ExecuteLanguageEnCommand()
        {
            this.SetNewLanguage(ConetEnums.LCIDTypes.English);
        }

        /// <summary>
        /// 简体中文
        /// </summary>
        private void ExecuteLanguageZhCNCommand()
        {
            this.SetNewLanguage(ConetEnums.LCIDTypes.SimpliedChinese);
        }

        /// <summary>
        /// 繁體中文
        /// </summary>
        private void ExecuteLanguageZhTWCommand()
        {
            this.SetNewLanguage(ConetEnums.LCIDTypes.Zh_TW);
        }

        /// <summary>
        /// LanguageKoKRCommand
        /// </summary>
        private void ExecuteLanguageKoKRCommand()
        {
            this.SetNewLanguage(ConetEnums.LCIDTypes.Korean);
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void ExecuteExitCommand()
        {
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// ファイル保存確認の実装
        /// </summary>
        private bool ConfirmSaveFile()
        {
            // Returns true when the current project may be discarded: it is empty, it is already
            // saved, the user chose No, or the user chose Yes and the save went through. It
            // returns false for Cancel or a failed save.
            if (AppManager.Instance.EditDevices.Count == 0)
            {
                // 新規登録していない場合
                return true;
            }

            if (!AppManager.Instance.IsSaved)
            {
                // コントローラを追加したが、まだ、ファイル保存前のな場合
                switch (this.ShowMessageDialog(Resources.MsgExitOfflineEdit, MessageDialog.MessageTypes.YesNoCancel))
                {
                    case MessageBoxResult.Yes:
                        // Yes saves through FileSave, which falls back to Save As for a project
                        // that has never been saved. Only a save that was written marks the
                        // project saved, so a cancelled Save As, a refused overwrite or a failure
                        // that Save As has reported keeps it open.
                        if (this.FileSave())
                        {
                            return AppManager.Instance.IsSaved;
                        }
                        else
                        {
                            this.ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
                            return false;
                        }

                    case MessageBoxResult.No:
                        return true;

                    case MessageBoxResult.Cancel:
                        return false;
                }
            }

            // Also reached for any dialog result other than Yes, No or Cancel.
            return true;
        }

        /// <summary>
        /// クローズ時
        /// </summary>
        private async void ExecuteClosingCommandAsync(object parameter)
        {
            // The handler is async void, so only what it sets on e before its first await can stop
            // the close. ConfirmSaveFile is synchronous, and ConfirmWriteSetting cancels e itself
            // before it awaits a send. When that send succeeds, isClosing is set and the window is
            // closed again. That second close comes back here with isClosing true and skips every
            // prompt.
            var e = parameter as CancelEventArgs;
            if (!this.isClosing)
            {
                if (this.ConfirmSaveFile() == false)
                {
                    // ファイル保存を確認して保存できなかった場合は、終了を取りやめる
                    e.Cancel = true;
                    return;
                }

                // オンラインモードで未送信の設定を確認して終了後の送信も対応しているのでトータルで、送信必要性を見て
                // 送信する選択をしたのなら、送信状態によっては終了しない可能性がある
                if (await this.ConfirmWriteSetting(e) == false)
                {
                    // Reached synchronously when the user cancels, or after a failed send that has
                    // already cancelled e.
                    e.Cancel = true;
                    return;
                }

                // 終了直前に選択を解除し、解除できなかった場合は終了を取りやめる
                this.SelectedItem = null;
                // Clearing the selection gives the page its ExitPage chance. A refusal keeps the
                // window open and resets isClosing, so the next close asks again.
                if (this.SelectedItem != null)
                {
                    e.Cancel = true;
                    this.isClosing = false;
                    return;
                }

                // True only after a send chosen from the closing prompt has succeeded. The
                // original close was cancelled in that case, so the window is closed again from
                // here.
                if (this.isClosing)
                {
                    // 送信してから終了する場合は、送信完了後に画面を閉じる
                    Application.Current.MainWindow.Close();
                }
            }

            // Each ProcessThread object reported for the current process is disposed.
            foreach (ProcessThread item in Process.GetCurrentProcess().Threads)
            {
                item.Dispose();  // スレッドの後始末
            }
        }

        /// <summary>
        /// マニュアルダイアログを開く
        /// </summary>
        private void ExecuteManualCommand()
        {
            // The PDF is checked again at click time, because the menu entry was only decided at
            // start-up.
            if (!File.Exists(AppPath.Instance.ManualPath))
            {
                this.ShowMessageDialog(Resources.MsgManualNotExists, MessageDialog.MessageTypes.Error);
                return;
            }

            FileHelper.OpenPdf(AppPath.Instance.ManualPath);
        }

        /// <summary>
        /// マニュアルダイアログの可否を実装
        /// </summary>
        private bool CanExecuteManualCommand()
        {
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// オプションダイアログを開く
        /// </summary>
        private void ExecuteOptionDialogCommand()
        {
            this.ShowDialogWindow(new OptionDialogVm());
        }

        /// <summary>
        /// オプションコマンドの可否を実装
        /// </summary>
        private bool CanExecuteOptionDialogCommand()
        {
            // Options are unavailable for a project opened read-only. The logging mask does not
            // affect this command.
            return !AppSettings.Instance.IsFileReadOnlyOpen;
        }

        /// <summary>
        /// バージョン情報を開く
        /// </summary>
        private void ExecuteVersionDialogCommand()
        {
            this.ShowDialogWindow(new VersionInformationDialogVm());
        }

        /// <summary>
        /// ユニットのオンライン遷移のメニューのイベントの実装
        /// </summary>
        private void ExecuteGoOnlineCommand(object parameter)
        {
            // A write lock refuses the switch with a message, before the selection changes.
            if (AppSettings.Instance.IsWriteLock)
            {
                this.ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                return;
            }

            // オンラインへ移行するユニットを選択する
            var selected = parameter as IDeviceTreeItem;

            // The item asking to go online is selected first, and a page refusal ends the command.
            this.SelectedItem = selected;
            if (this.selectedItem != selected)
            {
                return;
            }

            // The parameter is cast straight to ConetDevice for the dialog and is passed together
            // with the tree item's ConnectionType.
            var dialog = new GoOnlineDialogVm((ConetDevice)parameter, selected.ConnectionType);
            this.ShowDialogWindow(dialog);

            if (dialog.Result)
            {
                // オンラインへ移行したユニットを選択する
                this.OnPropertyChanged(() => this.Items);
                // After a successful switch, the tree is refreshed first and then the device
                // chosen in the dialog is selected. That device may be a different object from the
                // one clicked.
                this.SelectedItem = dialog.SelectedItem.ConetDevice as IDeviceTreeItem;
            }
        }

        /// <summary>
        /// ユニットのオンライン遷移のメニューの可否を実装
        /// </summary>
        private bool CanExecuteGoOnlineCommand(object parameter)
        {
            // マスク状態に入ったら実行不可にする
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                // ファイルオープン時点の読み取り専用状態の場合

                // オンラインへ移行しないものとする
                return false;
            }

            return true;
        }

        /// <summary>
        /// 新規作成のメニューのイベントの実装
        /// </summary>
        private async void ExecuteNewFileCommandAsync()
        {
            // Starting a new project first asks to save offline edits and then to send online
            // edits, and either prompt can stop it. Only then are the selection, device list,
            // title, lock file and read-only state reset, and then the offline unit dialog opens.
            if (this.ConfirmSaveFile() == false)
            {
                // コントローラが認識されていて、且つ保存もされていない場合に表示のダイアログ表示で
                // キャンセルされたら、メソッドの冒頭で処理をキャンセルする
                return;
            }

            // オンラインモードで未送信の設定を確認して新規作成後の送信も対応しているのでトータルで、送信必要性を見て
            // 送信する選択をしたのなら、送信状態によっては新規作成後の前のユニットを編集する可能性がある
            if (await this.ConfirmWriteSetting() == false)
            {
                return;
            }

            // 選択を一旦消去する
            this.SelectedItem = null;

            // If the page refuses to be left, the old project stays as it is, since nothing has
            // been cleared yet.
            if (this.SelectedItem != null)
            {
                // 画面が消せていないので、処理を終了する
                return;
            }

            // 新規作成を行う場合、ツリー表示をクリア始める
            AppManager.Instance.ClearDevices();

            // 画面の再描画を促す
            this.OnPropertyChanged(() => this.Items);

            // タイトルバー表示の初期化を行う
            this.TitleBar = this.GetTitleBarText(string.Empty);

            // 読み取り専用ファイルを閉じる
            if (AppSettings.Instance.LockFileSteram != null)
            {
                // The lock file's path is read before the stream is disposed. The file is deleted
                // only once the stream has released it.
                var lockFilePath = AppSettings.Instance.LockFileSteram.Name;
                AppSettings.Instance.LockFileSteram.Dispose();
                File.Delete(lockFilePath);
            }

            // Clearing the read-only flag and LastFilePath sends the next Save to Save As, because
            // File.Exists of an empty path is false.
            AppSettings.Instance.IsFileReadOnlyOpen = false;
            AppSettings.Instance.LastFilePath = string.Empty;

            this.UpdateFileReadOnlyOpenCommands();

            // 新しい機器形態を選択させる
            var selectDialog = new UnitSelectDialogVm(AddUnitTypes.Offline);
            this.ShowDialogWindow(selectDialog);
            // Cancelling the unit dialog leaves an empty project and re-queries the commands whose
            // predicates read the now empty device list and the cleared flags.
            if (selectDialog.Result != System.Windows.Forms.DialogResult.OK)
            {
                // 戻り値による処理
                this.SaveFileCommand.RaiseCanExecuteChanged();
                this.SaveFileAsCommand.RaiseCanExecuteChanged();
                this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
                this.PasteCommand.RaiseCanExecuteChanged();
                this.SelectAndPasteCommand.RaiseCanExecuteChanged();
                this.GoOnlineCommand.RaiseCanExecuteChanged();
                this.AddDeviceCommand.RaiseCanExecuteChanged();
                this.DeleteUnitCommand.RaiseCanExecuteChanged();
                this.AddUnitCommand.RaiseCanExecuteChanged();
                return;
            }

            // Unlike AddUnit, each offline branch here selects the newly added device right after
            // raising Items.
            if (selectDialog.SelectedOfflineConetDevice != null)
            {
                var productKey = selectDialog.SelectedOfflineConetDevice.Product.Key;

                if (productKey == (int)ConetEnums.ProductTypes.IOL_HG ||
                    productKey == (int)ConetEnums.ProductTypes.EIP_HG)
                {
                    // HGユニットの場合
                    var dtlUnit = new HGUnit(selectDialog.SelectedOfflineConetDevice.Product);
                    var configurationDialog = new ConfigurationDialogVm(dtlUnit);
                    this.ShowDialogWindow(configurationDialog);

                    // 戻り値による処理
                    if (!configurationDialog.Result)
                    {
                        return;
                    }

                    // 新しいConetDeviceオブジェクトを作って接続機器をそのオブジェクトに入れる
                    // 上と同じくAppManager経由で取らずに直接プロパティを書き換える
                    dtlUnit.ClearController();
                    // This is the same rebuild as in ExecuteAddUnitCommandAsync: last
                    // configuration first, ControllerNo set to SequenceNo minus one, the label
                    // written, and IsParentSelected copied from the unit.
                    for (int configurationsIndex = configurationDialog.Configurations.Count - 1; configurationsIndex >= 0; configurationsIndex--)
                    {
                        var comSiu = new HGController(configurationDialog.Configurations[configurationsIndex].Product);
                        comSiu.ControllerNo = (byte)(configurationDialog.Configurations[configurationsIndex].SequenceNo - 1);
                        comSiu.WriteLabel(configurationDialog.Configurations[configurationsIndex].Label);
                        comSiu.IsParentSelected = dtlUnit.IsSelected;
                        dtlUnit.AddController(comSiu);
                    }

                    AppManager.Instance.AddDevice(dtlUnit);

                    // 画面の再描画を促す
                    this.OnPropertyChanged(() => this.Items);

                    // 選択を機器に当てる
                    this.SelectedItem = dtlUnit;
                }
                else if (productKey == (int)ConetEnums.ProductTypes.PX)
                {
                    // 流量センサの場合
                    var siu = new HGEngineeringTool.Model.PXController(selectDialog.SelectedOfflineConetDevice.Product);
                    AppManager.Instance.AddDevice(siu);

                    // 画面の再描画を促す
                    this.OnPropertyChanged(() => this.Items);

                    // 選択を機器に当てる
                    this.SelectedItem = siu;
                }
                else if (productKey == (int)ConetEnums.ProductTypes.HLG2_M14 ||
                         productKey == (int)ConetEnums.ProductTypes.HLG2_M18 ||
                         productKey == (int)ConetEnums.ProductTypes.HLG2_SQ25)

                {
                    // 液面レベルスイッチの場合
                    var siu = new HLGController(selectDialog.SelectedOfflineConetDevice.Product, (HLG2ProductTypes)selectDialog.SelectedOfflineConetDevice.ProductCode);
                    AppManager.Instance.AddDevice(siu);

                    // 画面の再描画を促す
                    this.OnPropertyChanged(() => this.Items);

                    // 選択を機器に当てる
                    this.SelectedItem = siu;
                }
                else if (productKey == (int)ConetEnums.ProductTypes.IOL_WORLD)
                {
                    //  IO-LINK通信ユニットの場合

                    var master = new HGEngineeringTool.Model.IOLinkMasterLG2(selectDialog.SelectedOfflineConetDevice.Product);
                    AppManager.Instance.AddDevice(master);

                    // 画面の再描画を促す
                    this.OnPropertyChanged(() => this.Items);

                    // 選択を機器に当てる
                    this.SelectedItem = master;
                }
            }

            // ユニット追加されたら
            AppManager.Instance.IsSaved = false;
            // Every path that reaches here marks the project unsaved and refreshes the commands
            // that read the device list.
            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
            this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.AddUnitCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 新規作成のメニューの可否を実装
        /// </summary>
        private bool CanExecuteNewFileCommand()
        {
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 通信ユニットから読み込みメニューのイベントの実装
        /// </summary>
        private async void ExecuteAddOnlineUnitCommandAsync()
        {
            // Follows the same reset sequence as ExecuteNewFileCommandAsync, except that the unit
            // dialog offers online devices only, and the chosen devices are read from the
            // hardware.
            if (this.ConfirmSaveFile() == false)
            {
                // 登録されている場合に、保存ダイアログをキャンセルされたら、メソッドの冒頭で
                // 処理をキャンセルする
                return;
            }

            // オンラインモードで未送信の設定を確認して新規作成後の送信も対応しているのでトータルで、送信必要性を見て
            // 送信する選択をしたのなら、送信状態によっては新規作成後の前のユニットを編集する可能性がある
            if (await this.ConfirmWriteSetting() == false)
            {
                return;
            }

            // 選択を一旦消去する
            this.SelectedItem = null;

            if (this.SelectedItem != null)
            {
                // 画面が消せていないので、処理を終了する
                return;
            }

            // 新規作成を行う場合、ツリー表示をクリア始める
            AppManager.Instance.ClearDevices();

            // 画面の再描画を促す
            this.OnPropertyChanged(() => this.Items);

            // タイトルバー表示の初期化を行う
            this.TitleBar = this.GetTitleBarText(string.Empty);

            // 読み取り専用ファイルを閉じる
            if (AppSettings.Instance.LockFileSteram != null)
            {
                var lockFilePath = AppSettings.Instance.LockFileSteram.Name;
                AppSettings.Instance.LockFileSteram.Dispose();
                File.Delete(lockFilePath);
            }

            AppSettings.Instance.IsFileReadOnlyOpen = false;
            AppSettings.Instance.LastFilePath = string.Empty;

            this.UpdateFileReadOnlyOpenCommands();

            // 新しい機器形態を選択させる
            var dialog = new UnitSelectDialogVm(AddUnitTypes.Online);
            this.ShowDialogWindow(dialog);
            if (dialog.Result != System.Windows.Forms.DialogResult.OK)
            {
                // 戻り値による処理
                this.SaveFileCommand.RaiseCanExecuteChanged();
                this.SaveFileAsCommand.RaiseCanExecuteChanged();
                this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
                this.PasteCommand.RaiseCanExecuteChanged();
                this.SelectAndPasteCommand.RaiseCanExecuteChanged();
                this.GoOnlineCommand.RaiseCanExecuteChanged();
                this.AddDeviceCommand.RaiseCanExecuteChanged();
                this.DeleteUnitCommand.RaiseCanExecuteChanged();
                this.AddUnitCommand.RaiseCanExecuteChanged();
                return;
            }

            /** オンラインデバイスの認識 **/
            this.ShowSplash(Resources.MsgReadingSetting, null);
            // Reading runs on a worker thread behind the splash. AddOnlineDevices skips any device
            // already in AppManager.
            await Task.Run(() => this.AddOnlineDevices(dialog.SelectedOnlineConetDevcies));

            // The first chosen device that ended up in EditDevices and is a tree item is selected.
            // Devices that failed to read are passed over.
            if (dialog.SelectedOnlineConetDevcies.Count > 0)
            {
                foreach (var devcie in dialog.SelectedOnlineConetDevcies)
                {
                    if (AppManager.Instance.EditDevices.Any(x => x.Id == devcie.Id))
                    {
                        if (devcie is IDeviceTreeItem)
                        {
                            this.SelectedItem = devcie as IDeviceTreeItem;
                            break;
                        }
                    }
                }
            }

            this.CloseSplash();

            // ユニット追加されたら保存は済んでいない扱いにする
            AppManager.Instance.IsSaved = false;
            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
            this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.AddUnitCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 通信ユニットから読み込みメニューの可否を実装
        /// </summary>
        private bool CanExecuteAddOnlineUnitCommand()
        {
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユニットの削除のメニューのイベントの実装
        /// </summary>
        private async void ExecuteDeleteUnitCommandAsync()
        {
            // The device is read from AppManager before the selection is cleared, because the
            // SelectedItem setter sets AppManager.SelectedDevice to null at the same time. A null
            // device is logged as a warning and nothing else happens.
            var device = AppManager.Instance.SelectedDevice;
            if (device == null)
            {
                // 考え方として入ってはいけないロジック
                ConetLog.Print(LogLevels.WARNING, LogTypes.TOOL, "設計上、必ずキャストできる。");
                return;
            }

            // Only Yes continues; No, or closing the dialog, ends the command.
            switch (this.ShowMessageDialog(Resources.MsgDeleteComUnit, MessageDialog.MessageTypes.YesNo))
            {
                case MessageBoxResult.Yes:
                    break;

                default:
                    return;
            }

            // ユニットが選択されている場合は、ユニットを選択していない状態に遷移する
            this.SelectedItem = null;

            // A refused page keeps the device selected, and then it is not removed.
            if (this.selectedItem != null)
            {
                // 画面が遷移できなかった場合は、削除できないので処理を終了する
                return;
            }

            // From here on the splash is up, and each return below closes it first.
            this.ShowSplash(Resources.MsgDeletingComUnit, null);

            // オンラインデバイスの場合
            if (device.IsOnline)
            {
                // Only online HGUnit and PXController devices get the send prompt. Offline
                // devices, and online devices of other types, go straight to removal.
                if (device is HGEngineeringTool.Model.HGUnit)
                {
                    // HGユニットの場合
                    var unit = device as HGEngineeringTool.Model.HGUnit;

                    // Pending changes are looked for among the unit's controllers. A unit with no
                    // modified controller is removed without prompts.
                    bool isModified = false;
                    foreach (var user in unit.Children_)
                    {
                        if (user.IsModified)
                        {
                            // 設定変更あり
                            isModified = true;
                            break;
                        }
                    }

                    if (isModified)
                    {
                        // 設定変更あり
                        var confirmComResult = this.ShowMessageDialog(Resources.MsgExitOnlineEdit, MessageDialog.MessageTypes.YesNoCancel);
                        // The overlay is put back because ShowMessageDialog cleared it while the
                        // splash stays open. Yes writes the changes, No removes the unit without
                        // writing, and Cancel keeps the unit.
                        this.OverlayVisiblity = true;

                        switch (confirmComResult)
                        {
                            case MessageBoxResult.Yes:
                                // With a write lock, the deletion is abandoned rather than carried
                                // out without sending.
                                if (AppSettings.Instance.IsWriteLock)
                                {
                                    this.ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                                    this.CloseSplash();
                                    return;
                                }

                                // Writes run on a worker thread. A controller whose HighValue is
                                // not above LowValue is skipped with an error message. A
                                // controller whose write fails stops the loop and makes the task
                                // return false. Parameter names that WriteSettings adds to its
                                // list are kept per controller for a warning afterwards.
                                var unsupportedParametersCache = new List<Tuple<HGController, List<string>>>();
                                var task = Task.Run(() =>
                                {
                                    foreach (var user in unit.Children_)
                                    {
                                        if (user.IsModified == false)
                                        {
                                            continue;
                                        }

                                        // ユーザ範囲値チェック
                                        if (user.DisplaySettings.HighValue <= user.DisplaySettings.LowValue)
                                        {
                                            // 保存時に範囲値を閉じていないためここを通るようにする
                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                // This code runs inside Task.Run, so the message box
                                                // is shown through the dispatcher, and the overlay
                                                // is restored after it.
                                                this.ShowMessageDialog(Resources.MsgSendSettingHighLowValueError, MessageDialog.MessageTypes.Error);
                                                this.OverlayVisiblity = true;
                                            }));

                                            continue;
                                        }

                                        var unsupportedList = new List<string>();
                                        if (user.WriteSettings(unsupportedList))
                                        {
                                            if (unsupportedList.Count > 0)
                                            {
                                                unsupportedParametersCache.Add(new Tuple<HGController, List<string>>(user, unsupportedList));
                                            }
                                        }
                                        else
                                        {
                                            // 書き込み失敗の場合
                                            return false;
                                        }
                                    }

                                    return true;
                                });

                                // A failed write leaves the unit in place: the error is logged and
                                // shown, and the deletion stops.
                                await Task.WhenAll(task);

                                // 設定書き込み失敗の場合
                                if (task.Result == false)
                                {
                                    ConetLog.Print(LogLevels.ERROR, LogTypes.TOOL, "[ExecuteDeleteUnitCommandAsync]WriteError");
                                    this.ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Error);
                                    this.CloseSplash();
                                    return;
                                }

                                // 設定書き込み成功の場合
                                // 範囲外設定の書込確認メッセージ
                                foreach (var data in unsupportedParametersCache)
                                {
                                    if (data.Item2.Count > 0)
                                    {
                                        // Each unsupported parameter becomes a bullet line. For
                                        // example, names A and B give "･A" and "･B" joined by
                                        // Environment.NewLine, shown with the controller's
                                        // SequenceNo, Version and HeadVersion.
                                        string parameters = string.Join(Environment.NewLine, data.Item2.Select(param => $"･{param}"));
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            this.ShowMessageDialog(string.Format(Resources.MsgWriteBanParameterWarrningWithSequence, data.Item1.SequenceNo, data.Item1.Version, data.Item1.HeadVersion, parameters), MessageDialog.MessageTypes.Error);
                                            this.OverlayVisiblity = true;
                                        }));
                                    }
                                }

                                break;

                            case MessageBoxResult.Cancel:
                                this.CloseSplash();
                                return;
                        }

                        // 切り取り中のコントローラがあればコピーをキャンセルする
                        if (unit.Children_.Any(controller => controller.IsClipping))
                        {
                            // A cut controller of this unit would otherwise remain the copy source
                            // after the unit is removed, so the copy is cancelled.
                            this.CancelCopyCommand.Execute(null);
                        }
                    }
                }
                else if (device is HGEngineeringTool.Model.PXController)
                {
                    // 流量センサの場合
                    var controller = (device as HGEngineeringTool.Model.PXController);
                    // A PX sensor gets the same three-way prompt, but its write goes through
                    // WriteSettings without a parameter list, and a failure shows the sensor
                    // message.
                    if (controller.IsModified)
                    {
                        // 設定変更あり
                        var confirmComResult = this.ShowMessageDialog(Resources.MsgExitOnlineEdit, MessageDialog.MessageTypes.YesNoCancel);
                        this.OverlayVisiblity = true;

                        switch (confirmComResult)
                        {
                            case MessageBoxResult.Yes:
                                var task = Task.Run(() =>
                                {
                                    if (!controller.WriteSettings())
                                    {
                                        return false;
                                    }

                                    return true;
                                });

                                await Task.WhenAll(task);

                                if (task.Result == false)
                                {
                                    ConetLog.Print(LogLevels.ERROR, LogTypes.TOOL, "[ExecuteDeleteUnitCommandAsync]WriteError");
                                    this.ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
                                    this.CloseSplash();
                                    return;
                                }

                                break;

                            case MessageBoxResult.Cancel:
                                this.CloseSplash();
                                return;
                        }

                        // 切り取り中であればコピーをキャンセルする
                        if (controller.IsClipping)
                        {
                            this.CancelCopyCommand.Execute(null);
                        }
                    }
                }
            }

            // ツリーや内部から削除する
            AppManager.Instance.RemoveDevice(device);

            // ツリー表示更新
            this.OnPropertyChanged(() => this.Items);

            // The first remaining tree item, in EditDevices order, is marked IsSelected.
            // SelectedItem itself is not assigned here.
            if (AppManager.Instance.EditDevices.Count > 0)
            {
                // 残りの先頭の機器を選択する
                this.Items[0].IsSelected = true;
            }

            this.CloseSplash();

            // 各機器の削除にかかわらず、削除ボタンの可否を変更する
            this.SaveFileCommand.RaiseCanExecuteChanged();
            this.SaveFileAsCommand.RaiseCanExecuteChanged();
            this.AddOnlineUnitCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.AddUnitCommand.RaiseCanExecuteChanged();

            // ユニット削除を行ったら保存していない状態にする
            AppManager.Instance.IsSaved = false;
        }

        /// <summary>
        /// ユニットの削除のメニューの可否を実装
        /// </summary>
        private bool CanExecuteDeleteUnitCommand()
        {
            // マスク状態でない、且つ、ユニットが選択されている、且つ、ロギング実行中でない
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                return false;
            }

            // Only an HGUnit, PXController or HLGController can be deleted. No selection, or a
            // device of any other type, disables the command.
            if (AppManager.Instance.SelectedDevice is HGUnit)
            {
                return true;
            }
            else if (AppManager.Instance.SelectedDevice is PXController)
            {
                return true;
            }
            else if (AppManager.Instance.SelectedDevice is HLGController)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// コピー(切り取り)処理
        /// </summary>
        /// <param name="parameter">コピー対象が引数に渡された場合。(コピー対象がない場合はnull)</param>
        private void ExecuteCopyCommand(object parameter)
        {
            // 入力済みデータの反映を促す
            if (this.mainPageVm.CurrentTabType == PageTypes.Infomation)
            {
                (this.mainPageVm.CurrentTabPageVm as ControllerInfomationTabPageVm)?.UpdateLabelTextBoxAction?.Invoke();
            }

            // 切り取ったマーキングを外す
            if (this.copySource != null && this.copySource is IDeviceTreeItem)
            {
                ((IDeviceTreeItem)this.copySource).IsClipping = false;
            }

            // 引数で対象が渡された場合はその対象を、なければ使用中機器をコピー元とする
            if (parameter is ISetting setting)
            {
                // A target passed as a parameter wins over the selected device. The previous
                // source's cut mark was removed just above, so only one item carries the mark at a
                // time.
                this.copySource = setting;
            }
            else
            {
                // With no ISetting parameter, the selected device becomes the source. If it is not
                // an ISetting, copySource becomes null and Paste stays disabled.
                this.copySource = AppManager.Instance.SelectedDevice as ISetting;
            }

            // 切り取ったマーキング
            if (this.copySource is IDeviceTreeItem)
            {
                ((IDeviceTreeItem)this.copySource).IsClipping = true;
            }

            // The paste predicates read copySource, so they are refreshed after it changes.
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// コピー(切り取り)処理可否
        /// </summary>
        /// <param name="parameter">コピー対象が引数に渡された場合。(コピー対象がない場合はnull)</param>
        /// <returns>コピー(切り取り)処理可否</returns>
        private bool CanExecuteCopyCommand(object parameter)
        {
            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                return false;
            }

            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            // Past the read-only and mask checks, an HGController or PXController parameter can be
            // copied. Otherwise, including with an HLGController parameter, the selected device
            // decides.
            if (parameter is HGController)
            {
                return true;
            }
            else if (parameter is PXController)
            {
                return true;
            }
            else
            {
                // ユニット選択有無
                return AppManager.Instance.SelectedDevice is ISetting;
            }
        }

        /// <summary>
        /// 貼り付け(上書)処理
        /// </summary>
        /// <param name="parameter">貼付対象が引数に渡された場合。(なしの場合はnull)</param>
        private async void ExecutePasteCommandAsync(object parameter)
        {
            // 入力済みデータの反映を促す
            if (this.mainPageVm.CurrentTabType == PageTypes.Infomation)
            {
                (this.mainPageVm.CurrentTabPageVm as ControllerInfomationTabPageVm)?.UpdateLabelTextBoxAction?.Invoke();
            }

            // Pasting runs on a worker thread behind a splash. The target is the ISetting
            // parameter if one was passed, and otherwise the selected device.
            this.ShowSplash(Resources.MsgPasting, null);
            await Task.WhenAll(Task.Run(() =>
            {
                if (parameter is ISetting setting)
                {
                    this.copySource.Paste(setting);
                }
                else
                {
                    this.copySource.Paste(AppManager.Instance.SelectedDevice as ISetting);
                }
            }));

            this.CloseSplash();

            this.ShowMessageDialog(Resources.MsgPasted, MessageDialog.MessageTypes.Error);

            // copy切り取りした貼付対象の解除
            if (this.copySource is IDeviceTreeItem)
            {
                ((IDeviceTreeItem)this.copySource).IsClipping = false;
            }

            // A source is pasted once: afterwards its cut mark is removed and copySource is
            // cleared, so both paste commands stay disabled until the next copy.
            this.copySource = null;

            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 貼り付け(上書)実行可否判定
        /// </summary>
        /// <param name="parameter">貼付対象が引数に渡された場合。(なしの場合はnull)</param>
        private bool CanExecutePasteCommand(object parameter)
        {
            // ロギング中の時は駄目
            if (this.IsVisibleLoggingMask)
            {
                // Enabled only while unmasked, with a copy source, and for a writable project. In
                // addition, copySource.CanPaste must report anything but Disabled, either for the
                // parameter or, failing that, for the selected device.
                return false;
            }

            // コピー元がない場合は不可
            if (this.copySource == null)
            {
                return false;
            }

            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                return false;
            }

            // コピー先がある場合はコピー先で貼付および個別設定可否を問い合わせる
            if (parameter != null)
            {
                if (this.copySource.CanPaste(parameter) != PasteStatus.Disabled)
                {
                    return true;
                }
            }

            // その他の場合は使用中機器で貼付および個別設定可否を問い合わせる
            var device = AppManager.Instance.SelectedDevice as ISetting;
            if (device != null)
            {
                if (this.copySource.CanPaste(device) != PasteStatus.Disabled)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定して貼付
        /// </summary>
        private void ExecuteSelectAndPasteCommand(object parameter)
        {
            // 入力済みデータの反映を促す
            if (this.mainPageVm.CurrentTabType == PageTypes.Infomation)
            {
                (this.mainPageVm.CurrentTabPageVm as ControllerInfomationTabPageVm)?.UpdateLabelTextBoxAction?.Invoke();
            }

            // copySource is cast to ConetDevice here. The target is the parameter when it is a
            // ConetDevice, and otherwise the selected device.
            var dialog = new SelectAndPasteDialogVm((ConetDevice)this.copySource, parameter as ConetDevice ?? AppManager.Instance.SelectedDevice);
            this.ShowDialogWindow(dialog);
            // The copy source is consumed only when the dialog reports a paste; cancelling keeps
            // it for another attempt.
            if (dialog.PasteDone)
            {
                this.ShowMessageDialog(Resources.MsgPasted, MessageDialog.MessageTypes.Error);

                // copy切り取りした貼付対象の解除
                if (this.copySource is IDeviceTreeItem)
                {
                    ((IDeviceTreeItem)this.copySource).IsClipping = false;
                }

                this.copySource = null;
            }

            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// コピー(切り取り)クリア処理
        /// </summary>
        private void ExecuteCancelCopyCommand()
        {
            // 切り取りのキャンセルをした場合
            if (this.copySource != null)
            {
                // 切り取りのマーキングを外す
                if (this.copySource is IDeviceTreeItem)
                {
                    ((IDeviceTreeItem)this.copySource).IsClipping = false;
                }

                // Clearing the source is what disables the two paste commands refreshed below.
                // Calling this with no source just refreshes them.
                this.copySource = null;
            }

            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 個別追加処理
        /// </summary>
        private void ExecuteAddDeviceCommand(object parameter)
        {
            // The parameter is taken as an HGController. Each HGUnit in EditDevices that has a
            // child with the same Id is selected, and its controllers are edited through the
            // configuration dialog.
            var copied = false;
            var ctr = parameter as HGController;

            var list = AppManager.Instance.EditDevices.FindAll(x => x is HGUnit);
            foreach (var unit in list.Cast<HGUnit>())
            {
                if (unit.Children_.Any(x => x.Id == ctr.Id))
                {
                    this.SelectedItem = unit;
                    if (this.SelectedItem != unit)
                    {
                        // 切り替えされなかった場合は処理を行わない
                        return;
                    }

                    // Existing controllers, keyed by Id, let configurations that keep their Id
                    // reuse the same controller object together with its settings; a cut one is
                    // kept too, as its cut is cancelled below.
                    var tmpControllers = new Dictionary<string, HGController>();
                    // copied records whether any current controller is cut, so the copy can be
                    // cancelled once the list has been rebuilt.
                    foreach (var controller in unit?.Children_)
                    {
                        if (controller.IsClipping)
                        {
                            // 切り取られたことがある機器があった場合
                            copied = true;
                        }

                        // Assigning through the indexer keeps the last controller for a repeated
                        // Id, where Add would throw instead.
                        tmpControllers[controller.Id] = controller;
                    }

                    var configurationDialog = new ConfigurationDialogVm(unit);
                    this.ShowDialogWindow(configurationDialog);
                    // Cancelling the dialog keeps the current controllers, but Items is still
                    // raised below.
                    if (configurationDialog.Result)
                    {
                        // OKボタン押下時の処理
                        unit.ClearController();

                        // ラベル名は後から付与されたから、
                        // 逆順で取得すると良い
                        for (int configurationsIndex = configurationDialog.Configurations.Count - 1; configurationsIndex >= 0; configurationsIndex--)
                        {
                            // 切取された時に、クリップボードを削除しない場合は、キャッシュを引き継ぐ
                            if (tmpControllers.ContainsKey(configurationDialog.Configurations[configurationsIndex].Id))
                            {
                                // 切取され、キャッシュが残っている場合は、前回の個体を使用する
                                var comSiu = tmpControllers[configurationDialog.Configurations[configurationsIndex].Id];
                                // A reused controller keeps its settings and label, and only its
                                // ControllerNo follows the new SequenceNo; for example, SequenceNo
                                // 3 gives ControllerNo 2.
                                comSiu.ControllerNo = (byte)(configurationDialog.Configurations[configurationsIndex].SequenceNo - 1);
                                unit.AddController(comSiu);
                            }
                            else
                            {
                                // 新規作成の場合はクリエイトする
                                var comSiu = new HGController(configurationDialog.Configurations[configurationsIndex].Product);
                                // Configurations with an Id not found above become new
                                // controllers, built as in ExecuteAddUnitCommandAsync.
                                comSiu.ControllerNo = (byte)(configurationDialog.Configurations[configurationsIndex].SequenceNo - 1);
                                comSiu.WriteLabel(configurationDialog.Configurations[configurationsIndex].Label);
                                comSiu.IsParentSelected = unit.IsSelected;
                                unit.AddController(comSiu);
                            }
                        }

                        // A unit not yet registered in AppManager is added after editing.
                        if (!AppManager.Instance.IsDeviceContains(unit.Id))
                        {
                            // 認識できなかったユニットとして新規追加する
                            AppManager.Instance.AddDevice(unit);
                        }

                        // If any controller in the old list was cut, the copy is cancelled, even
                        // if that controller was reused.
                        if (copied)
                        {
                            // 切り取られたことがある場合はコピーをキャンセルする
                            this.CancelCopyCommand.Execute(null);
                        }
                    }

                    this.OnPropertyChanged(() => this.Items);
                }
            }
        }

        /// <summary>
        /// 追加削除可否
        /// </summary>
        private bool CanExecuteAddDeviceCommand(object parameter)
        {
            // Blocked while the mask is shown or for a read-only project. The parameter is not
            // checked here.
            if (this.IsVisibleLoggingMask)
            {
                return false;
            }

            if (AppSettings.Instance.IsFileReadOnlyOpen)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// サンプルIODD読み込み
        /// </summary>
        private void ExecuteIODDReadSampleDialogCommand()
        {
            var sampleDialog = new IODDReadSampleDialogVm();
            this.ShowDialogWindow(sampleDialog);
            if (sampleDialog.Result)
            {
                new HGEngineeringTool.Model.IOLinkMasterLG2((Product)null);
            }
        }

        /// <summary>
        /// 表示言語を変更する
        /// </summary>
        /// <param name="newLang">変更先の表示言語</param>
        private void SetNewLanguage(ConetEnums.LCIDTypes newLang)
        {
            // The current culture's LCID is compared with the enum value, so picking the language
            // already in use does nothing.
            if (System.Globalization.CultureInfo.CurrentCulture.LCID == (int)newLang)
            {
                return;
            }

            // The user must answer Yes before anything changes.
            if (this.ShowMessageDialog(Resources.MsgLanguageChangeReboot, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // ユニットが選択されている場合は、ユニットを選択していない状態に遷移する
            this.SelectedItem = null;

            if (this.SelectedItem != null)
            {
                // 画面が遷移できなかった場合は、次へ進めないようにする
                return;
            }

            // The new language is stored in the settings, and App.RestartAfterExit is set, before
            // the main window is closed.
            AppSettings.Instance.DisplayLanguage = (int)newLang;
            App.RestartAfterExit = true;
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// オプション、指定して貼付のメニューのIsEnabled状態をUpdateする
        /// </summary>
        private void UpdateFileReadOnlyOpenCommands()
        {
            // Refreshes seven commands whose predicates read AppSettings.IsFileReadOnlyOpen. It is
            // called after anything that can change that flag or the open file.
            this.OptionDialogCommand.RaiseCanExecuteChanged();
            this.CopyCommand.RaiseCanExecuteChanged();
            this.PasteCommand.RaiseCanExecuteChanged();
            this.SelectAndPasteCommand.RaiseCanExecuteChanged();
            this.AddDeviceCommand.RaiseCanExecuteChanged();
            this.DeleteUnitCommand.RaiseCanExecuteChanged();
            this.GoOnlineCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 全ユニット送信する
        /// </summary>
        /// <returns></returns>
        private async Task<bool> AllUnitSendSettingAsync()
        {
            // Writes the pending controller changes of online HG units and returns true on
            // success. A write lock stops it before the splash opens. Otherwise the splash covers
            // the worker-thread writes and is closed on both outcomes.
            if (AppSettings.Instance.IsWriteLock)
            {
                this.ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                return false;
            }

            this.ShowSplash(Resources.MsgWritingSetting, null);

            // Set on the worker thread to the unit whose controller failed, so the error message
            // can be chosen afterwards.
            ConetDevice falseDevice = null;

            // Filled on the worker thread and read only after the task has been awaited.
            var unsupportedParametersCache = new List<Tuple<HGController, List<string>>>();
            var task = Task.Run(() =>
            {
                // オンラインのHGユニット配下の変更済みコントローラに送信する
                foreach (var item in AppManager.Instance.EditDevices)
                {
                    if (!(item is HGEngineeringTool.Model.HGUnit))
                    {
                        continue;
                    }

                    var unit = item as HGEngineeringTool.Model.HGUnit;
                    // Only units that are marked online and whose controllers answer over the
                    // converter (UsbConvertor, the HG-T connected state) are written.
                    if (!unit.IsOnline || unit.DeviceInfo.ConnectionInfo.ConnectionState != ConetEnums.ConnectionStatus.UsbConvertor)
                    {
                        continue;
                    }

                    foreach (var user in unit.Children_)
                    {
                        // Unmodified controllers are not written. A controller whose HighValue is
                        // not above LowValue gets an error message through the dispatcher and is
                        // skipped, while the others are still sent.
                        if (user.IsModified == false)
                        {
                            // 変更がなければ送信しない
                            continue;
                        }

                        // ユーザ範囲値チェック
                        if (user.DisplaySettings.HighValue <= user.DisplaySettings.LowValue)
                        {
                            // 保存時に範囲値を閉じていないためここを通るようにする
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                this.ShowMessageDialog(Resources.MsgSendSettingHighLowValueError, MessageDialog.MessageTypes.Error);
                                this.OverlayVisiblity = true;
                            }));

                            continue;
                        }

                        var unsupportedList = new List<string>();
                        if (user.WriteSettings(unsupportedList))
                        {
                            if (unsupportedList.Count > 0)
                            {
                                unsupportedParametersCache.Add(new Tuple<HGController, List<string>>(user, unsupportedList));
                            }
                        }
                        else
                        {
                            // 書き込み失敗の場合
                            // ユニットにぶら下げているコントローラ
                            falseDevice = item;
                            // The first failed write ends the whole send, and later controllers
                            // are not tried.
                            return false;
                        }
                    }
                }

                return true;
            });

            await Task.WhenAll(task);

            // 設定書き込み成功の場合
            if (task.Result)
            {
                // 範囲外設定の書込確認メッセージ
                foreach (var data in unsupportedParametersCache)
                {
                    if (data.Item2.Count > 0)
                    {
                        // Builds the same bullet list as in ExecuteDeleteUnitCommandAsync: one
                        // "･name" line per unsupported parameter.
                        string parameters = string.Join(Environment.NewLine, data.Item2.Select(param => $"･{param}"));
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.ShowMessageDialog(string.Format(Resources.MsgWriteBanParameterWarrningWithSequence, data.Item1.SequenceNo, data.Item1.Version, data.Item1.HeadVersion, parameters), MessageDialog.MessageTypes.Error);
                            this.OverlayVisiblity = true;
                        }));
                    }
                }

                this.CloseSplash();

                return true;
            }

            // The failure message is chosen from falseDevice's type, in the same way as in
            // AddOnlineDevices.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // センサの場合はセンサ用のメッセージを出す
                if (falseDevice is PXController || falseDevice is HLGController)
                {
                    this.ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
                }
                else
                {
                    this.ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Error);
                }
            }));

            this.CloseSplash();
            return false;
        }

        /// <summary>
        /// IPC通信で認識した機器通知してきたイベント
        /// </summary>
        private async void IpcConnectorData_IpcDeviceAddEvent(Device device)
        {
            // Called through IpcComm when a device is reported. An HG device becomes an HGUnit and
            // an IO_LINK device an IOLinkMasterLG2. Each is added to FoundDevices, read behind the
            // splash, and then selected. Other connection types are ignored.
            if (device.ConnectionInfo.Type == ConetEnums.ConnectionTypes.HG)
            {
                // オンラインデバイスの場合
                var unit = new HGUnit(device);

                AppManager.Instance.FoundDevices.Add(unit);
                // The splash is opened through the dispatcher, as are the steps that follow the
                // read.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowSplash(Resources.MsgReadingSetting, null);
                }));

                await Task.Run(() => this.AddOnlineDevices(new List<ConetDevice> { unit }));
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // 起動時の画面が開いていれば閉じる
                    if (this.dialogWindow != null && this.dialogWindow.DataContext is DialogWindowVm)
                    {
                        // A start-up dialog that is still open is closed, which lets the
                        // ShowDialogWindow call in ContentRendered return. dialogWindow is
                        // non-null only while a modal dialog opened by ShowDialogWindow is
                        // running.
                        var dialogWindowVm = this.dialogWindow.DataContext as DialogWindowVm;
                        if (dialogWindowVm.DialogPageVm is StartupDialogVm)
                        {
                            // ソフト起動時の画面を開いていた場合
                            this.dialogWindow.Close();
                        }
                    }

                    this.CloseSplash();
                    this.SelectedItem = unit;
                }));
            }
            else if (device.ConnectionInfo.Type == ConetEnums.ConnectionTypes.IO_LINK)
            {
                // The IO-Link path repeats the HG one, using an IOLinkMasterLG2.
                var master = new HGEngineeringTool.Model.IOLinkMasterLG2(device);
                AppManager.Instance.FoundDevices.Add(master);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowSplash(Resources.MsgReadingSetting, null);
                }));

                await Task.Run(() => this.AddOnlineDevices(new List<ConetDevice> { master }));
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // 起動時の画面が開いていれば閉じる
                    if (this.dialogWindow != null && this.dialogWindow.DataContext is DialogWindowVm)
                    {
                        var dialogWindowVm = this.dialogWindow.DataContext as DialogWindowVm;
                        if (dialogWindowVm.DialogPageVm is StartupDialogVm)
                        {
                            // ソフト起動時の画面を開いていた場合
                            this.dialogWindow.Close();
                        }
                    }

                    this.CloseSplash();
                    this.SelectedItem = master;
                }));
            }
        }

        /// <summary>
        /// IPC通信で認識した機器省略要求してきたイベント
        /// </summary>
        private void IpcConnectorData_IpcDeviceSelectedChanged(Device obj)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The reported device is looked up by its DeviceCodeString. Unknown devices, and
                // devices that are not tree items, leave the selection alone.
                ConetDevice devive = AppManager.Instance.GetDevice(obj.DeviceId.DeviceCodeString);
                if (devive != null)
                {
                    if (devive is IDeviceTreeItem)
                    {
                        this.SelectedItem = devive as IDeviceTreeItem;
                    }
                }
            }));
        }

        /// <summary>
        /// Instance_EventSettingsFileChanged
        /// </summary>
        private void Instance_EventSettingsFileChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The quick-access state is rebuilt from the settings with isSpeedMenuLoad set, so
                // the rebuild does not write itself back.
                this.isSpeedMenuLoad = true;
                this.SpeedMenuItemsState.Clear();
                AppSettings.Instance.QuickAccessMenuCheckStatus.ForEach(menuIndex =>
                {
                    this.SpeedMenuItemsState.Add(menuIndex);
                });
                this.isSpeedMenuLoad = false;
            }));
        }

        /// <summary>
        /// スピードメニューボタン状態変更イベント
        /// </summary>
        private void SpeedButtonState_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!this.isSpeedMenuLoad)
            {
                if (sender is IEnumerable<int>)
                {
                    // Outside a load, every change to the quick-access state replaces
                    // QuickAccessMenuCheckStatus with a fresh copy of the whole collection.
                    AppSettings.Instance.QuickAccessMenuCheckStatus = (sender as IEnumerable<int>).ToList();
                }
            }
        }
        #endregion
    }
}
