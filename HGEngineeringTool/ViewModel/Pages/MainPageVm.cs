/*
 * Chooses which right-side tab page view model is active for the device currently selected in
 * AppManager, and decides which of the monitor, setting and information tabs are shown. EnterPage
 * works out tab visibility and the current tab type from the device's kind and online state.
 * SetCurrentTabPageVm then maps that tab type and device kind onto one of the tab view models
 * built with this object, and that view model's EnterPage is called. Tab clicks first ask the
 * current tab's ExitPage and switch only when it returns true. CurrentTabType raises no change
 * notice itself, so it must be set before SetCurrentTabPageVm, whose setter announces both
 * properties.
 */
using System.Linq.Expressions;

using ConetCommon.Logs;

using SolveRex;

using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// 右側タブのViewModel
    /// </summary>
    public class MainPageVm : ViewModelBase, IPageVm
    {
        #region フィールド

        //--右側のタブのViewModel--
        private readonly PXControllerMonitorTabPageVm pxControllerMonitorTabVm = new PXControllerMonitorTabPageVm();
        /// <summary>
        /// Every tab view model is created once with this object, and the same instances are handed
        /// out again on each switch.
        /// </summary>
        private readonly ControllerMonitorTabPageVm controllerMonitorTabVm = new ControllerMonitorTabPageVm();
        private readonly PXControllerSettingTabPageVm pxControllerSettingTabVm = new PXControllerSettingTabPageVm();
        private readonly ControllerSettingTabPageVm controllerSettingTabVm = new ControllerSettingTabPageVm();
        private readonly HLGControllerSettingTabPageVm hlgControllerSettingTabVm = new HLGControllerSettingTabPageVm();
        private readonly ControllerInfomationTabPageVm controllerInfomationTabVm = new ControllerInfomationTabPageVm();

        private readonly UnitMonitorTabPageVm unitMonitorTabVm = new UnitMonitorTabPageVm();
        private readonly MultiMonitorTabPageVm multiMonitorTabVm = new MultiMonitorTabPageVm();

        private readonly IOLinkMasterPortSettingTabPageVm ioLinkMasterSettingTabVm = new IOLinkMasterPortSettingTabPageVm();
        private readonly IOLinkDeviceSettingTabPageVm ioLinkDeviceSettingTabVm = new IOLinkDeviceSettingTabPageVm();

        /// <summary>
        /// Can be null: SetCurrentTabPageVm sets it to null for a MonitoringObject on the
        /// information tab.
        /// </summary>
        private IPageVm currentTabPageVm;
        private PageTypes currentTabType;
        private PageTypes preTabType;

        /// <summary>
        /// These flags start as true, and EnterPage reassigns the monitor, setting and information
        /// flags on every entry.
        /// </summary>
        private bool isControllerMonitorVisible = true;
        private bool isControllerSettingVisible = true;
        private bool isControllerInfomationVisible = true;
        private bool isControllerMainTabsEnable = true;

        //--その他--
        private string settingTabName;

        #endregion //フィールド

        #region コンストラクタ

        public MainPageVm()
        {
            // The command's parameter is the clicked tab's PageTypes value, not a view object.
            this.TabClickCommand = new DelegateCommand(this.ExecuteTabClickCommand);
            // The first page entry starts from the monitor tab unless EnterPage moves it for the
            // selected device.
            this.CurrentTabType = PageTypes.Monitor;
        }

        #endregion //コンストラクタ

        #region プロパティ

        public DelegateCommand TabClickCommand { get; private set; }

        /// <summary>
        /// Each assignment, even to the same value, first copies the old value into preTabType.
        /// </summary>
        public PageTypes CurrentTabType
        {
            get { return this.currentTabType; }
            private set
            {
                //enumなのでイベント発生は無し
                this.preTabType = this.currentTabType;
                this.currentTabType = value;
            }
        }

        /// <summary>
        /// Any code that changes CurrentTabType must finish by assigning this property, because
        /// only this setter tells the view about both the page and the tab type.
        /// </summary>
        public IPageVm CurrentTabPageVm
        {
            get { return this.currentTabPageVm; }
            private set
            {
                this.currentTabPageVm = value;
                this.OnPropertyChanged(() => this.CurrentTabPageVm);
                // Raised here because the CurrentTabType setter sends no notification of its own.
                this.OnPropertyChanged(() => this.CurrentTabType);
            }
        }

        public bool IsControllerMonitorVisible
        {
            get { return this.isControllerMonitorVisible; }
            private set
            {
                this.isControllerMonitorVisible = value;
                this.OnPropertyChanged(() => this.IsControllerMonitorVisible);
            }
        }

        public bool IsControllerSettingVisible
        {
            get { return this.isControllerSettingVisible; }
            private set
            {
                this.isControllerSettingVisible = value;
                this.OnPropertyChanged(() => this.IsControllerSettingVisible);
            }
        }

        public bool IsControllerInfomationVisible
        {
            get { return this.isControllerInfomationVisible; }
            private set
            {
                this.isControllerInfomationVisible = value;
                this.OnPropertyChanged(() => this.IsControllerInfomationVisible);
            }
        }

        /// <summary>
        /// Settable from outside and never changed by this class itself.
        /// </summary>
        public bool IsControllerMainTabsEnable
        {
            get { return this.isControllerMainTabsEnable; }
            set
            {
                this.isControllerMainTabsEnable = value;
                this.OnPropertyChanged(() => this.IsControllerMainTabsEnable);
            }
        }

        public string SettingTabName
        {
            get { return this.settingTabName; }
            set
            {
                this.settingTabName = value;
                this.OnPropertyChanged(() => this.SettingTabName);
            }
        }

        #endregion //プロパティ

        #region パブリック・メソッド

        /// <summary>
        /// Called when the page is shown. It reads the selected device, fixes the visible tabs and
        /// the tab type, then selects and enters the matching tab view model.
        /// </summary>
        public void EnterPage()
        {
            //右側のタブ表示を切り替え
            ConetDevice device = AppManager.Instance.SelectedDevice;
            // The tab name is reset on every entry, so the IO-Link name set below does not carry
            // over to another device.
            this.SettingTabName = Resources.SettingTabName;

            // Shown by default; only the MonitoringObject branch hides it.
            this.IsControllerInfomationVisible = true;
            // PXController and HLGController keep the user's current tab where they can. For
            // example, with the device offline and the information tab open, the information tab
            // stays open; only an open monitor tab is moved to the setting tab.
            if (device is PXController || device is HLGController)
            {
                //PLG
                this.IsControllerSettingVisible = true;
                if (device.IsOnline)
                {
                    //オンライン
                    this.IsControllerMonitorVisible = true;
                }
                else
                {
                    //オフライン
                    this.IsControllerMonitorVisible = false;
                    if (this.CurrentTabType == PageTypes.Monitor)
                    {
                        this.CurrentTabType = PageTypes.Setting;
                    }
                }
            }
            else if (device is HGController)
            {
                //コントローラー
                this.IsControllerSettingVisible = true;
                // Unlike the branch above, an HGController always drops the previous tab: monitor
                // when online, setting when offline.
                if (device.IsOnline)
                {
                    //オンライン
                    this.IsControllerMonitorVisible = true;
                    this.CurrentTabType = PageTypes.Monitor;
                }
                else
                {
                    //オフライン
                    this.IsControllerMonitorVisible = false;
                    this.CurrentTabType = PageTypes.Setting;
                }
            }
            else if (device is HGUnit)
            {
                //ユニット
                this.IsControllerSettingVisible = false;
                // A unit has no setting tab, so when it is offline the information tab is the only
                // one left to open.
                if (device.IsOnline)
                {
                    //オンライン
                    this.IsControllerMonitorVisible = true;
                    this.CurrentTabType = PageTypes.Monitor;
                }
                else
                {
                    //オフライン
                    this.IsControllerMonitorVisible = false;
                    this.CurrentTabType = PageTypes.Infomation;
                }
            }
            else if (device is IOLinkMasterLG2)
            {
                // Overrides the name set at the top of the method; only this branch changes it.
                this.SettingTabName = Resources.SettingTabNameForIOLink;  //専用の名前に変更

                //IO-Linkマスタ
                this.IsControllerMonitorVisible = false;
                this.IsControllerSettingVisible = true;
                // An IO-Link master has no monitor tab, so a monitor selection falls back to
                // setting, while a setting or information selection is kept.
                if (this.CurrentTabType == PageTypes.Monitor)
                {
                    this.CurrentTabType = PageTypes.Setting;
                }
            }
            else if (device is IOLinkDevice)
            {
                //IO-Linkデバイス
                this.IsControllerMonitorVisible = false;
                this.IsControllerSettingVisible = true;
                // Same fallback as the IO-Link master: only a monitor selection is moved.
                if (this.CurrentTabType == PageTypes.Monitor)
                {
                    this.CurrentTabType = PageTypes.Setting;
                }
            }
            else if (device is MonitoringObject)
            {
                //複測モニタリングオブジェクト
                this.IsControllerMonitorVisible = true;
                // A monitoring object only has the monitor tab, so the tab type is forced there
                // and the information tab is hidden too.
                this.IsControllerSettingVisible = false;
                this.IsControllerInfomationVisible = false;
                this.CurrentTabType = PageTypes.Monitor;
            }
            else
            {
                //おかしい。
                ConetLog.Print(LogLevels.INFORMATION, LogTypes.DESIGN, "設計上ここには来ない。");
            }

            //状況を設定し、対応するタブのEnterPageを実行
            this.SetCurrentTabPageVm(device);
            // Enters whichever view model SetCurrentTabPageVm just chose. This uses the field, so
            // it is the value after the selection above.
            this.currentTabPageVm.EnterPage();
        }

        public bool ExitPage()
        {
            // Passes the current tab's answer on: false means that tab refused to be left.
            return this.CurrentTabPageVm.ExitPage();
        }

        #endregion //パブリック・メソッド

        #region プライベート・メソッド

        /// <summary>
        /// 現在のタブのViewModelを設定する
        /// </summary>
        private void SetCurrentTabPageVm(ConetDevice device)
        {
            // The result depends on both the tab type and the device kind. The same tab type can
            // lead to different view models, and some view models are shared between device kinds.
            switch (this.CurrentTabType)
            {
                case PageTypes.Monitor:
                    // In the monitor tab an HLGController shares controllerMonitorTabVm with
                    // HGController, but PXController has its own view model.
                    if (device is PXController)
                    {
                        this.CurrentTabPageVm = this.pxControllerMonitorTabVm;
                    }
                    else if (device is HGController || device is HLGController)
                    {
                        this.CurrentTabPageVm = this.controllerMonitorTabVm;
                    }
                    else if (device is HGUnit)
                    {
                        this.CurrentTabPageVm = this.unitMonitorTabVm;
                    }
                    else if (device is MonitoringObject)
                    {
                        this.CurrentTabPageVm = this.multiMonitorTabVm;
                    }
                    else
                    {
                        ConetLog.Print(LogLevels.INFORMATION, LogTypes.DESIGN, "設計上ここには来ない。");
                    }
                    break;
                // In the setting tab each controller kind and each IO-Link kind has its own view
                // model; HGUnit and MonitoringObject fall through to the log line.
                case PageTypes.Setting:
                    if (device is PXController)
                    {
                        this.CurrentTabPageVm = this.pxControllerSettingTabVm;
                    }
                    else if (device is HLGController)
                    {
                        // Checked before HGController, so an HLGController gets its own setting
                        // view model and not the HGController one.
                        this.CurrentTabPageVm = this.hlgControllerSettingTabVm;
                    }
                    else if (device is HGController)
                    {
                        this.CurrentTabPageVm = this.controllerSettingTabVm;
                    }
                    else if (device is IOLinkMasterLG2)
                    {
                        this.CurrentTabPageVm = this.ioLinkMasterSettingTabVm;
                    }
                    else if (device is IOLinkDevice)
                    {
                        this.CurrentTabPageVm = this.ioLinkDeviceSettingTabVm;
                    }
                    else
                    {
                        ConetLog.Print(LogLevels.INFORMATION, LogTypes.DESIGN, "設計上ここには来ない。");
                    }
                    break;
                // Every device kind except MonitoringObject shares the single information view
                // model.
                case PageTypes.Infomation:
                    if (device is PXController || device is HLGController || device is HGController || 
                        device is HGUnit || device is IOLinkMasterLG2 || device is IOLinkDevice)
                    {
                        this.CurrentTabPageVm = this.controllerInfomationTabVm;
                    }
                    else if (device is MonitoringObject)
                    {
                        // No information page exists for a monitoring object, so the page is
                        // cleared. ExecuteTabClickCommand checks for null before calling ExitPage.
                        this.CurrentTabPageVm = null;
                    }
                    else
                    {
                        ConetLog.Print(LogLevels.INFORMATION, LogTypes.DESIGN, "設計上ここには来ない。");
                    }
                    break;
                // Reached only for a PageTypes value not handled above. The current view model is
                // then left unchanged.
                default:
                    ConetLog.Print(LogLevels.INFORMATION, LogTypes.DESIGN, "設計上ここには来ない。");
                    break;
            }
        }

        #endregion //プライベート・メソッド

        #region コマンド

        /// <summary>
        /// Tab click handler; sender is the clicked tab's PageTypes value. If the current tab
        /// refuses to exit, the tab type stays as it is and a change notice is raised so the view
        /// reselects it; the current tab view model stays the same.
        /// </summary>
        private void ExecuteTabClickCommand(object sender)
        {
            //現在のタブの終了処理
            if (this.currentTabPageVm != null && !this.currentTabPageVm.ExitPage())
            {
                //キャンセルされた時は元に戻す（CurrentTabTypeは表示中のタブのまま）
                // The CurrentTabType setter raises no notification, so the view is told here
                // explicitly to move its selection back.
                this.OnPropertyChanged(() => this.CurrentTabType);
                // Nothing else changes on cancel: the tab type and the view model stay those of
                // the tab that refused to exit.
                return;
            }

            //クリックされたタブ
            this.CurrentTabType = (PageTypes)sender;   //渡されたのはタブの人(sender)なのでプロパティに入っているのは別

            //状況を設定し、対応するタブのEnterPageを実行
            ConetDevice device = AppManager.Instance.SelectedDevice;
            // The device is read again on every click, so a tab switch always uses the currently
            // selected device.
            this.SetCurrentTabPageVm(device);
            // Unlike EnterPage, a click does not recompute tab visibility. The view is expected to
            // offer only tabs that the last EnterPage made visible.
            this.currentTabPageVm.EnterPage();
        }

        #endregion //コマンド
    }
}
