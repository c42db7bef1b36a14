/*
 * Backs the PX controller settings tab. It exposes the selected PXController's DisplaySettings for
 * binding, edits polygon and arc points of zone areas, and mirrors each change into the
 * GraphDataPoints that the drawing uses. Point edits, insert, delete, paste, scaling and preset
 * loading first call PushUndoList, then rebuild graph points with ConvertPolygon or ConvertPie and
 * raise AreaSettingUpdated. Rereading IsModified then marks the file unsaved and, with auto send
 * on, writes to the device. EnterPage must run before the device-backed properties are used,
 * because it selects the device, builds the graphs and subscribes to controller and file events;
 * ExitPage sends or keeps pending edits. Live scan data reaches ViewDataItems through
 * Controller_PropertyChanged, and polling is switched off around device reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.UserControls.PXViewGraph;
using HGEngineeringTool.ViewModel.Dialogs;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// PXコントローラ設定タブ画面で使用するViewModelクラスです。
    /// </summary>
    public class PXControllerSettingTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// アリア設定にて、右クリックメニューからゾーンコピーやゾーンペーストが無効の場合、デフォルトで有効表示している。
        /// しかし、デフォルトで有効表示している間にゾーンコピーやゾーンペーストが無効とならない事象が発生し、
        /// 実際は無効にも関わらず見た目は有効表示されている。
        /// この事象を回避する為にIsOpenPopupとIsOpenPopupLastStateを用いて、
        /// 無効表示の場合に再描画を行う。
        /// </summary>
        bool isOpenPopup;
        /// <summary>
        /// Last Modified flag pushed into IsOpenPopup by the IsModified getter, so the popup is
        /// reset only when that flag flips while auto send is off, not on every read.
        /// </summary>
        bool isOpenPopupLastState;

        bool isDetailedSettingMode;
        /// <summary>
        /// Index into DisplaySettings.ZoneSetting (0 to 15, the range ZoneSettingCopyForGraph
        /// walks), while selectedAreaIndex indexes that zone's AreaSettings (0 to 2). Together they
        /// pick the area that nearly every per-area property and command reads and writes.
        /// </summary>
        int selectedZoneIndex;
        int selectedAreaIndex;
        /// <summary>
        /// Single point focused in the grid; insert uses its Index and Th0, and edits, insert and
        /// delete reselect a point through its setter, which also raises SelectedPointUpdated.
        /// </summary>
        PXPoint selectedPointItem;
        /// <summary>
        /// Multi-selection from the grid; the constructor attaches a CollectionChanged handler that
        /// refreshes whether Insert and Delete may run.
        /// </summary>
        ObservableCollection<PXPoint> selectedPointItems = new ObservableCollection<PXPoint>();
        /// <summary>
        /// While true, ConvertPolygon and ConvertPie leave graphs empty and the MountAngle setter
        /// skips its per-point update; DragLeave redoes that work once the slider is released.
        /// </summary>
        bool isDragging;
        /// <summary>
        /// Set by OnBeginningEdit and cleared at the end of a successful OnCellEditEnding;
        /// PreviewKeyDown reads it so Insert, Delete and the Ctrl shortcuts do not act on rows
        /// while a cell is being typed into.
        /// </summary>
        bool isCellEditing;
        /// <summary>
        /// Holds a reference to the copied area, not a copy; ExecuteZonePasteCommand clones its
        /// points at paste time and then sets this back to null, so each copy can be pasted once.
        /// </summary>
        PXAreaSetting clipBoardAreaSettings;
        /// <summary>
        /// Percent used by ZoneScalingCommand. At 100 the command is disabled, and zone changes,
        /// undo pushes, mode changes and enable changes set it back to 100.
        /// </summary>
        int scalingRate = 100;
        /// <summary>
        /// Snapshot of DisplaySettings taken in EnterPage; the IsModified getter compares against
        /// it to spot a new change, cancels the main window's copy operation, then takes a fresh
        /// snapshot.
        /// </summary>
        PXControllerSetting tmpSettings;
        /// <summary>
        /// Saved user zone presets: four presets of three areas each, stored flat at index
        /// preset*3+area. The reference is read again after a preset save and when the settings
        /// file changes.
        /// </summary>
        PXUserZoneSetting userZoneSetting = AppSettings.Instance.PXUserZoneSetting;

        System.Windows.GridLength gridColWidthLeft = System.Windows.GridLength.Auto; // GridSplitterによるGrid列幅の参照のため

        /// <summary>
        /// 遅延時間の一覧です
        /// </summary>
        public List<short> DelayTimesItems { get; set; } = Enumerable.Range(2, 15).Select(i => (short)i).ToList();

        /// <summary>
        /// 倍率[%]の最小値です。
        /// </summary>
        public int ScalingRateMinValue { get; } = 1;


        /// <summary>
        /// 監視領域のポイントのコレクションです。
        /// </summary>
        public ObservableCollection<PXPoint> UndetectAreaSeries { get; set; } = new ObservableCollection<PXPoint>();

        /// <summary>
        /// LiDARへメモリー照射データのポイントのコレクションです。
        /// </summary>
        public List<PXPoint> MemoryLineSeries { get; set; } = new List<PXPoint>();



        /// <summary>
        /// PX制御部設定変更画面の使用するデータを画面表示用に保持するコレクションです。<para />
        /// PXControllerオブジェクトからPXタブ用データを抽出したものを表示用に保持しています。
        /// </summary>
        public ObservableCollection<PXPoint> ViewDataItems { get; private set; } = new ObservableCollection<PXPoint>();

        /// <summary>
        /// UI要素(Drawing on WPF)ではViewModelBaseを継承していないコントロールへDataContextを設定する必要があるため、
        /// 表示用に独自のクラスで保持しています。
        /// </summary>
        public ObservableCollection<PXPoint>[] UserZoneDataGraphDataPoints { get; set; }



        /// <summary>
        /// Captions of the four preset buttons; when a preset has no saved name, the constructor
        /// and the file-change handler fall back to a placeholder such as "name1".
        /// </summary>
        public string UserZoneDataName1 { get; set; }
        public string UserZoneDataName2 { get; set; }
        public string UserZoneDataName3 { get; set; }
        public string UserZoneDataName4 { get; set; }
        /// <summary>
        /// A preset button is enabled only when the file is not opened read-only and the preset
        /// slot has a saved name, so a null name stands for an empty slot. The next three getters
        /// do the same for slots 1 to 3.
        /// </summary>
        public bool IsEnableUserZoneData1
        {
            get
            {
                if (IsFileReadOnlyOpen)
                {
                    return false;
                }
                return userZoneSetting.UserZoneDataName[0] != null;
            }
        }
        public bool IsEnableUserZoneData2
        {
            get
            {
                if(IsFileReadOnlyOpen)
                {
                    return false;
                }
                return userZoneSetting.UserZoneDataName[1] != null;
            }
        }
        public bool IsEnableUserZoneData3
        {
            get
            {
                if (IsFileReadOnlyOpen)
                {
                    return false;
                }
                return userZoneSetting.UserZoneDataName[2] != null;
            }
        }
        public bool IsEnableUserZoneData4
        {
            get
            {
                if (IsFileReadOnlyOpen)
                {
                    return false;
                }
                return userZoneSetting.UserZoneDataName[3] != null;
            }
        }

        #region Command

        /// <summary>
        /// ControllerからSensorへ設定情報を送信するコマンドです。
        /// </summary>
        /// <returns>ControllerからSensorへ設定情報を送信するコマンド</returns>
        public DelegateCommand SendDeviceCommand { get; private set; }

        /// <summary>
        /// SensorからControllerへ設定情報を受信するコマンドです。
        /// </summary>
        /// <returns>SensorからControllerへ設定情報を受信するコマンド</returns>
        public DelegateCommand ReceiveDeviceCommand { get; private set; }

        /// <summary>
        /// タブを押下した時のイベントを通るコマンドです。<para />
        /// <param name="タブインデックス"/>タブインデックス</param>
        /// <returns>タブを押下した時のイベントを通るコマンド</returns>
        /// </summary>
        public DelegateCommand TabClickCommand { get; private set; }

        /// <summary>
        /// ティーチングコマンドです。
        /// </summary>
        /// <returns>ティーチングコマンド</returns>
        public DelegateCommand TeachingCommand { get; private set; }

        /// <summary>
        /// UserZoneDataCommand takes a string parameter "1" to "4" choosing the preset to load into
        /// the selected zone; UserZoneDataSaveCommand opens the dialog that stores the selected
        /// zone as a preset.
        /// </summary>
        public DelegateCommand UserZoneDataCommand { get; private set; }
        public DelegateCommand UserZoneDataSaveCommand { get; private set; }

        /// <summary>
        /// ポリゴン設定でスキャンエリアを表示する操作を表示する為のコマンドです。<para />
        /// 遅延時間があるエリア設定の為、設定するとすぐに反映されない事象を避け
        /// ローカル上で設定を行い、即座に反映内容を確認するためのコマンド。
        /// </summary>
        /// <returns>ポリゴン設定でスキャンエリアを表示する操作を表示する為のコマンド</returns>
        public DelegateCommand ChangePolygonCommand { get; private set; }

        /// <summary>
        /// 円弧設定でスキャンエリアを表示する操作を表示する為のコマンドです。<para />
        /// 遅延時間があるエリア設定の為、設定するとすぐに反映されない事象を避け
        /// ローカル上で設定を行い、即座に反映内容を確認するためのコマンド。
        /// </summary>
        public DelegateCommand ChangeOvalCommand { get; private set; }

        /// <summary>
        /// アンドゥコマンドです。
        /// </summary>
        /// <returns>アンドゥコマンド</returns>
        public DelegateCommand UndoCommand { get; private set; }

        /// <summary>
        /// リドゥコマンドです。
        /// </summary>
        /// <returns>リドゥコマンド</returns>
        public DelegateCommand RedoCommand { get; private set; }

        /// <summary>
        /// 挿入コマンドです。
        /// </summary>
        /// <returns>挿入コマンド</returns>
        public DelegateCommand InsertCommand { get; private set; }

        /// <summary>
        /// 削除コマンドです。
        /// </summary>
        /// <returns>削除コマンド</returns>
        public DelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// ゾーンコピーコマンドです。
        /// </summary>
        /// <returns>ゾーンコピーコマンド</returns>
        public DelegateCommand ZoneCopyCommand { get; private set; }

        /// <summary>
        /// ゾーンペーストコマンドです。
        /// </summary>
        /// <returns>ゾーンペーストコマンド</returns>
        public DelegateCommand ZonePasteCommand { get; private set; }

        /// <summary>
        /// ゾーン拡縮コマンドです。
        /// </summary>
        /// <returns>ゾーン拡縮コマンド</returns>
        public DelegateCommand ZoneScalingCommand { get; private set; }

        /// <summary>
        /// ストップコマンドです。
        /// </summary>
        /// <returns>ストップコマンド</returns>
        public DelegateCommand StopCommand { get; private set; }

        /// <summary>
        /// 一時停止コマンドです。
        /// </summary>
        /// <returns>一時停止コマンド</returns>
        public DelegateCommand PauseCommand { get; private set; }

        /// <summary>
        /// 再生コマンドです。
        /// </summary>
        /// <returns>再生コマンド</returns>
        public DelegateCommand PlayCommand { get; private set; }

        /// <summary>
        /// スキャンエリア監視画像エラーコマンドです。
        /// </summary>
        /// <returns>スキャンエリア監視画像エラーコマンド</returns>
        public DelegateCommand ViewGraphErrorCommand { get; private set; }
        #endregion Command

        /// <summary>
        /// Raised with null arguments after area data or graph points change, after live scan data
        /// changes, and after the selected point changes, so listeners know to redraw.
        /// </summary>
        public event EventHandler AreaSettingUpdated;
        public event EventHandler GraphUpdated;
        public event EventHandler SelectedPointUpdated;

        /// <summary>
        /// Wires every command to its handler, then builds the preview series that do not depend on
        /// a device: twelve preset previews, the monitoring area outline and the memory line.
        /// PXController is not read here; it becomes available after EnterPage sets ConetDevice.
        /// </summary>
        public PXControllerSettingTabPageVm()
        {
            // Command
            SendDeviceCommand = new DelegateCommand(ExecuteSendDeviceCommand);
            ReceiveDeviceCommand = new DelegateCommand(ExecuteReceiveDeviceCommandAsync);
            TabClickCommand = new DelegateCommand(ExecuteTabClickCommand);
            UserZoneDataCommand = new DelegateCommand(ExecutUserZoneDataCommand);
            UserZoneDataSaveCommand = new DelegateCommand(ExecutUserZoneDataSaveCommand);
            // Undo, Redo, Insert, Delete, ZonePaste, ZoneScaling, Stop, Pause and Play are
            // refreshed by explicit RaiseCanExecuteChanged calls elsewhere in this class, such as
            // after undo pushes, selection changes or polling changes.
            TeachingCommand = new DelegateCommand(ExecuteTeachingCommand, CanExecuteTeachingCommand);
            ChangePolygonCommand = new DelegateCommand(ExecuteChangePolygonCommand);
            ChangeOvalCommand = new DelegateCommand(ExecuteChangeOvalCommand);
            UndoCommand = new DelegateCommand(ExecuteUndoCommand, CanExecuteUndoCommand);
            RedoCommand = new DelegateCommand(ExecuteRedoCommand, CanExecuteRedoCommand);
            InsertCommand = new DelegateCommand(ExecuteInsertCommand, CanExecuteInsertCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            ZoneCopyCommand = new DelegateCommand(ExecuteZoneCopyCommand, CanExecuteZoneCopyCommand);
            ZonePasteCommand = new DelegateCommand(ExecuteZonePasteCommand, CanExecuteZonePasteCommand);
            ZoneScalingCommand = new DelegateCommand(ExecuteZoneScalingCommand, CanExecuteZoneScalingCommand);
            StopCommand = new DelegateCommand(ExecuteStopCommand, CanExecuteStopCommand);
            PauseCommand = new DelegateCommand(ExecutePauseCommand, CanExecutePauseCommand);
            PlayCommand = new DelegateCommand(ExecutePlayCommand, CanExecutePlayCommand);
            ViewGraphErrorCommand = new DelegateCommand(ExecuteViewGraphErrorCommand);

            IsDetailedSettingMode = false;
            // Attached once here; a collection later assigned through the SelectedPointItems
            // setter is not given this handler.
            SelectedPointItems.CollectionChanged += SelectedPointCollectionChanged;

            // A null stored name marks an empty slot, and the placeholder caption is shown
            // instead.
            UserZoneDataName1 = userZoneSetting.UserZoneDataName[0] ?? "name1";
            UserZoneDataName2 = userZoneSetting.UserZoneDataName[1] ?? "name2";
            UserZoneDataName3 = userZoneSetting.UserZoneDataName[2] ?? "name3";
            UserZoneDataName4 = userZoneSetting.UserZoneDataName[3] ?? "name4";

            // Twelve series, four presets times three areas, indexed preset*3+area. Example:
            // preset index 2, area index 1 uses series 7.
            UserZoneDataGraphDataPoints = new ObservableCollection<PXPoint>[12];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    UserZoneDataGraphDataPoints[i * 3 + j] = new ObservableCollection<PXPoint>();
                    // Disabled preset areas keep an empty series and so draw nothing.
                    if (userZoneSetting.UserZoneDataIsEnable[i * 3 + j])
                    {
                        if (userZoneSetting.UserZoneDataAreaSettingMode[i * 3 + j] == AreaSettingModes.Polygon)
                        {
                            PXPoint.ConvertPolygon(
                                new ObservableCollection<PXPoint>(userZoneSetting.UserZoneDataPoints[i * 3 + j]),
                                UserZoneDataGraphDataPoints[i * 3 + j]);
                        }
                        else
                        {
                            // Arc presets are drawn as a fan: the origin, then points every 5
                            // degrees at the first arc point's radius from the smaller to the
                            // larger angle, then the origin again. Example: angles 80 and 60 give
                            // Th 60, 65, 70, 75, 80 between two origin points, seven points in
                            // all.
                            PXPoint[] tmpArc = new PXPoint[] {
                        userZoneSetting.UserZoneDataPointsArc[i * 3 + j][0],
                        userZoneSetting.UserZoneDataPointsArc[i * 3 + j][1] };

                            double tmpThmin = Math.Min(tmpArc[0].Th, tmpArc[1].Th);
                            double tmpThmax = Math.Max(tmpArc[0].Th, tmpArc[1].Th);

                            var tmp = UserZoneDataGraphDataPoints[i * 3 + j];
                            tmp.Clear();
                            tmp.Add(new PXPoint(0, 0, 0, 0));
                            for (double th = tmpThmin; th <= tmpThmax; th += 5)
                            {
                                tmp.Add(new PXPoint(0, 0, 0, tmpArc[0].R, th, 0));
                            }
                            tmp.Add(new PXPoint(0, 0, 0, 0));

                        }
                        // Preview points start with a zero mount angle; MountAngle, DragLeave and
                        // ZoneSettingCopyForGraph later set Th0 to the current mount angle.
                        foreach (var p in UserZoneDataGraphDataPoints[i * 3 + j])
                        {
                            p.Th0 = 0;
                        }
                    }
                }
            }

            // 監視領域(AGVの大きさ)
            UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));
            // Monitoring area outline: the origin, 81 points at radius 4000 from -40 to 40 degrees
            // in 1-degree steps, then the origin again to close the shape.
            for (int th = -40; th <= 40; th++)
            {
                UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 4000, th, 0));
            }
            UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));

            // LiDARへメモリー照射データ
            for (int th = 0; th < 360; th++)
            {
                // 360 points at radius 4000, one per whole degree from 0 to 359, with no closing
                // point back to the origin.
                MemoryLineSeries.Add(new PXPoint(0, 0, 0, 4000, th, 0));
            }
        }

        #region OurProperty
        /// <summary>
        /// 選択中のデバイスを取得します。
        /// </summary>
        public ConetDevice ConetDevice { get; private set; }

        /// <summary>
        /// ControllerをModelとして持つ場合のオブジェクトを返します。<para />
        /// IsOnline == falseの場合はnullを返します。
        /// </summary>
        public PXController PXController { get => ConetDevice as PXController; }

        /// <summary>
        /// ビューの各行を左右に分割するグリッドの左ビューグリッドの幅です。
        /// </summary>
        public System.Windows.GridLength GridColWidthLeft
        {
            get => gridColWidthLeft;
            set
            {
                gridColWidthLeft = value;
                OnPropertyChanged(() => GridColWidthLeft);
            }
        }

        /// <summary>
        /// センサに接続しているかどうかを取得します。
        /// </summary>
        public bool IsOnline { get => ConetDevice.IsOnline; }

        /// <summary>
        /// センサ画面が対象となるModelのViewModelとして存在するかどうかを取得または設定します。
        /// </summary>
        public bool IsSetting { get; set; }

        /// <summary>
        /// ファイルの読み取り専用フラグを取得します。
        /// </summary>
        public bool IsFileReadOnlyOpen { get => AppSettings.Instance.IsFileReadOnlyOpen; }

        /// <summary>
        /// スキャンエリア監視画像更新中フラグを取得または設定します。
        /// </summary>
        public bool IsViewGraphUpdating { get; set; }

        /// <summary>
        /// PXControllerのDeviceInfoの設定内容と設定情報の差異があるかどうかを取得または設定します。
        /// </summary>
        public bool IsModified
        {
            // A getter with side effects, run whenever a binding rereads it after
            // OnPropertyChanged(() => IsModified): it may cancel the main window's copy, send
            // settings, toggle the popup and clear the saved flag. The setters in this class raise
            // IsModified after each change, so a bound view runs these steps after every edit.
            get
            {
                // The controller's own flag decides the returned value; the steps below only act
                // on it.
                bool flag = PXController.IsModified;

                // A new difference from the last snapshot cancels the main window copy and takes a
                // fresh snapshot, so the cancel does not repeat until DisplaySettings changes
                // again.
                if (tmpSettings != null && !tmpSettings.ValueEquals(PXController.DisplaySettings))
                {
                    //メニュータブの動作処理レス向上の為
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);
                    tmpSettings = PXController.DisplaySettings.DeepCopy();
                }

                // 自動送信が有効であり、Modified状態になった場合は自動送信する。
                if (IsAutoCheck && PXController.IsOnline && flag)
                {
                    // With auto send on and the device online, any modified state read here is
                    // sent at once through ExecuteSendDeviceCommand, which skips its confirmation
                    // dialog in that mode.
                    SendDeviceCommand.Execute(null);
                }

                // 自動送信が無効であり、ポリゴン編集モードにてゾーンペーストをPXControllerと同じ状態にする
                if (!IsAutoCheck && PXController.IsOnline &&
                    isOpenPopupLastState != flag)
                {
                    // Acts only when the flag differs from the last pushed value, so the popup
                    // opens when settings become modified and closes when they return to
                    // unmodified, without repeated notifications in between.
                    IsOpenPopup = flag;
                    isOpenPopupLastState = flag;
                }

                // Modified状態になった場合はSaveボタンの有効化にしたいので、未保存にしてやる。
                if (flag)
                {
                    // This getter only ever sets IsSaved to false; an unmodified result leaves it
                    // as it was.
                    AppManager.Instance.IsSaved = false;
                }
                return flag;
            }
        }

        /// <summary>
        /// 自動送信のチェック状態を取得または設定します。
        /// </summary>
        public bool IsAutoCheck
        {
            // Kept in AppManager rather than on this page, so the choice outlives the page and is
            // shared with other users of AppManager.
            get => AppManager.Instance.IsAutoCheck;
            set
            {
                // Turning auto send on while settings are modified sends them at once, because the
                // IsModified read triggered below sends in that case.
                AppManager.Instance.IsAutoCheck = value;
                OnPropertyChanged(() => IsAutoCheck);
                OnPropertyChanged(() => IsModified);     // 自動送信の有効/無効を変更をすると他設定のモデファイを発生させてしまうため、ここで設定したい
            }
        }
        /// <summary>
        /// バックアップのチェック状態を取得または設定します。
        /// </summary>
        public bool IsBackupCheck
        {
            get => AppManager.Instance.IsBackupCheck;
            set
            {
                AppManager.Instance.IsBackupCheck = value;
                OnPropertyChanged(() => IsBackupCheck);
            }
        }


        /// <summary>
        /// ポップアップの表示状態を取得または設定します。
        /// </summary>
        public bool IsOpenPopup
        {
            get => isOpenPopup;
            set
            {
                isOpenPopup = value;
                OnPropertyChanged(() => IsOpenPopup);
            }
        }

        /// <summary>
        /// PX制御部の通信設定ビュー初回起動時どのモードを表示するのか取得または設定します。
        /// </summary>
        public bool IsDetailedSettingMode
        {
            get => isDetailedSettingMode;
            set
            {
                isDetailedSettingMode = value;
                OnPropertyChanged(() => IsDetailedSettingMode);
            }
        }

        /// <summary>
        /// モータ固定相モードの選択状態を取得または設定します。
        /// </summary>
        public MotorCyclesTypes MotorCycles
        {
            // Like the other device-backed properties, this reads and writes
            // PXController.DisplaySettings, the editable copy; within this class
            // PXController.Settings is assigned from it only in EnterPage and ExitPage.
            get => PXController.DisplaySettings.MotorCyclesType;
            set
            {
                PXController.DisplaySettings.MotorCyclesType = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
            }
        }

        /// <summary>
        /// PX制御部本体設定-通信設定-モータ固定相項目のコンボボックスの一覧です。
        /// </summary>
        public List<MotorCyclesTypes> MotorCyclesItems
        {
            // Rebuilt on each read from every MotorCyclesTypes value in declaration order.
            get => Enum.GetValues(typeof(MotorCyclesTypes)).Cast<MotorCyclesTypes>().ToList();
        }

        /// <summary>
        /// ヒステリシスの選択状態を取得または設定します。
        /// </summary>
        public bool IsHysteresisEnabled
        {
            get => PXController.DisplaySettings.IsHysteresisEnabled;
            set
            {
                PXController.DisplaySettings.IsHysteresisEnabled = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
            }
        }

        /// <summary>
        /// ヒステリシスの値を取得または設定します。
        /// </summary>
        public HysteresisTypes Hysteresis
        {
            get => PXController.DisplaySettings.HysteresisType;
            set
            {
                PXController.DisplaySettings.HysteresisType = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
            }
        }

        /// <summary>
        /// PX制御部設定-詳細設定-ヒステリシス項目のコンボボックスの一覧です。
        /// </summary>
        public List<HysteresisTypes> HysteresisItems
        {
            get
            {
                var ret = Enum.GetValues(typeof(HysteresisTypes)).Cast<HysteresisTypes>().ToList();
                // Non is removed from the list, so the combo box cannot offer it even though the
                // enum holds it.
                ret.Remove(HysteresisTypes.Non);
                return ret;
            }
        }

        /// <summary>
        /// OUTPUT1,OUTPUT2の出力方法の値を取得または設定します。
        /// </summary>
        public OutputModes OutputMode
        {
            get => PXController.DisplaySettings.OutputMode;
            set
            {
                PXController.DisplaySettings.OutputMode = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => OutputMode);
            }
        }

        /// <summary>
        /// OUTPUT1,OUTPUT2インスタンスの値が異常時の出力方法の値を取得または設定します。
        /// </summary>
        public OutputModes ErrorOutputMode
        {
            get => PXController.DisplaySettings.ErrorOutputMode;
            set
            {
                PXController.DisplaySettings.ErrorOutputMode = value;
                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => ErrorOutputMode);
            }
        }

        /// <summary>
        /// 選択ゾーンの番号を取得または設定します。
        /// </summary>
        public ZoneTypes SelectedZone
        {
            get
            {
                // Returns the selected area index cast to ZoneTypes, and the setter writes
                // SelectedAreaIndex, so this property and the area tabs share one value.
                return (ZoneTypes)selectedAreaIndex;
            }
            set
            {
                // Only a real change resets the scaling rate, so selecting the same entry again
                // keeps the rate the user typed.
                if (selectedAreaIndex != (int)value)
                {
                    SelectedAreaIndex = (int)value;
                    ScalingRate = 100;
                }
            }
        }
        /// <summary>
        /// リストボックス内の選択ゾーンの番号リストを取得または設定します。
        /// </summary>
        public List<ZoneTypes> SelectedZoneItems { get => Enum.GetValues(typeof(ZoneTypes)).Cast<ZoneTypes>().ToList(); }

        /// <summary>
        /// 設置角度の刻み幅を取得します。
        /// デバイスから取得する値が0.5刻みのため、0.5刻みの値しか設定できません。
        /// </summary>
        public double MountAngleTick { get => 0.5; }
        /// <summary>
        /// 画面が持つ設置角度の最大値です。
        /// </summary>
        public double MountAngleMaxValue { get => 180; }
        /// <summary>
        /// 画面が持つ設置角度の最小値です。
        /// </summary>
        public double MountAngleMinValue { get => -180; }
        /// <summary>
        /// PXController.Device.MountAngleから取得した角度を直接PXController.Device.MountAngleに代入してしまうと
        /// 僅かな丸め誤差により、取得値が一致しなくなる現象が確認された為、下記を用意している。
        /// </summary>
        public double MountAngle
        {
            get => PXController.DisplaySettings.MountAngle;
            set
            {
                // Snaps to 0.5 steps, with the result changing at .24 and .74. Example: 10.23
                // gives floor(19.98) = 19, then 9.5 + 0.5 = 10.0, while 10.24 gives floor(20) =
                // 20, then 10 + 0.5 = 10.5.
                var fixmountAngle = Math.Floor((value - 0.24) / 0.5) * 0.5 + 0.5;
                // 設置角度のXML値とGUI値が不一致の場合にラグが生じる為、不一致の場合のみ操作を行う。
                if (!isDragging && PXController.DisplaySettings.MountAngle != fixmountAngle)
                {
                    //設置角度変更時、ポリゴン設定値をGUI値に変更する。
                    foreach (var zone in PXController.DisplaySettings.ZoneSetting)
                    {
                        foreach (var area in zone.AreaSettings)
                        {
                            foreach (var point in area.DataPoints)
                            {
                                point.Th0 = fixmountAngle;
                            }

                            foreach (var point in area.ArcPoints)
                            {
                                point.Th0 = fixmountAngle;
                            }

                            if (area.AreaSettingMode == AreaSettingModes.Polygon)
                            {
                                // Each area's graph is rebuilt in its current mode so its drawn
                                // points carry the new Th0; the indices are taken from the zone
                                // and area No values.
                                ConvertPolygon(zone.No - 1, area.No);
                            }
                            else
                            {
                                ConvertPie(zone.No - 1, area.No);
                            }
                        }
                    }

                    //設置角度変更時、ユーザゾーン設定値をGUI値に変更する。
                    foreach (var pointSeries in UserZoneDataGraphDataPoints)
                    {
                        foreach (PXPoint point in pointSeries)
                        {
                            point.Th0 = fixmountAngle;
                        }

                        //描画切り替えの為
                        if (pointSeries.Count > 0)
                        {
                            // Moving the first item onto itself leaves the data as it was but
                            // raises a CollectionChanged Move event, which gets bound drawings to
                            // pick up the new Th0 values.
                            pointSeries.Move(0, 0);
                        }
                    }

                    //設置角度変更時、監視領域(AGV)をGUI値に変更する。
                    foreach (var point in UndetectAreaSeries)
                    {
                        point.Th0 = fixmountAngle;
                    }

                    //描画切り替えの為
                    UndetectAreaSeries.Move(0, 0);

                }

                // Updated even while dragging, so the highlighted point follows the slider before
                // DragLeave updates the rest.
                if (SelectedPointItem != null)
                {
                    SelectedPointItem.Th0 = fixmountAngle;
                }

                // Stored after the comparison above, so that comparison still sees the previous
                // angle.
                PXController.DisplaySettings.MountAngle = fixmountAngle;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => MountAngle);

                AreaSettingUpdate();
            }
        }

        /// <summary>
        /// 設置角度スライダーにて、ドラッグ中かどうか。
        /// 設置角度スライダーの挙動をGUI値に関与させない為の変数です。
        /// </summary>
        public bool IsDragging
        {
            get => isDragging;
            set
            {
                isDragging = value;
                OnPropertyChanged(() => IsDragging);
            }
        }

        /// <summary>
        /// AGVの大きさ有効/無効を取得または設定します。
        /// </summary>
        public bool IsAgvSizeEnabled
        {
            get => PXController.DisplaySettings.IsAgvSizeEnabled;
            set
            {
                PXController.DisplaySettings.IsAgvSizeEnabled = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => IsAgvSizeEnabled);
            }
        }

        /// <summary>
        /// AGVの大きさ 各入力項目にて画面が持つ最大値です。
        /// </summary>
        public decimal AgvSizeMaxValue { get => 8000; }
        /// <summary>
        /// AGVの大きさ 各入力項目にて画面が持つ最小値です。
        /// </summary>
        public decimal AgvSizeMinValue { get => 100; }

        /// <summary>
        /// AGVの大きさ AGVの位置の最小値を取得します。
        /// </summary>
        public decimal AgvPositionMinValue { get => 0; }

        /// <summary>
        /// AGV側面長さ&lt; AG前面からの長さ の場合Trueを返します。
        /// </summary>
        public bool IsAgvSideLengthError
        {
            // Example: side length 1000 with the LiDAR 1200 from the front gives true;
            // ExecuteSendDeviceCommand refuses to send while either AGV error flag is true.
            get => AgvSideLength < AgvFrontToLidarLength;
        }

        /// <summary>
        /// AGV前面長さ&lt; AGV側面からの長さ の場合Trueを返します。
        /// </summary>
        public bool IsAgvFrontLengthError
        {
            get => AgvFrontLength < AgvSideToLidarLength;
        }

        /// <summary>
        /// サイズ異常の警告フキダシ内テキストを取得します
        /// </summary>
        public string AgvSideLengthErrorPopupText
        {
            get => "[a:AGV側面長さ] ≧ [c:前面からの長さ]\nにしてください。";
        }

        /// <summary>
        /// サイズ異常の警告フキダシ内テキストを取得します
        /// </summary>
        public string AgvFrontLengthErrorPopupText
        {
            get => "[b:AGV側前面長さ] ≧ [d:側面からの長さ]\nにしてください。";
        }

        /// <summary>
        /// AGVの大きさ AGV側面長さ(a)を取得または設定します。
        /// </summary>
        public decimal AgvSideLength
        {
            get => PXController.DisplaySettings.AgvSize[0];
            set
            {
                // Indexes 0 to 3 of AgvSize hold a, b, c and d. Each setter raises the error flag
                // that uses its own value, so a warning updates as either side of its pair
                // changes.
                PXController.DisplaySettings.AgvSize[0] = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => AgvSideLength);
                OnPropertyChanged(() => IsAgvSideLengthError);
            }
        }

        /// <summary>
        /// AGVの大きさ AGV側前面長さ(b)を取得または設定します。
        /// </summary>
        public decimal AgvFrontLength
        {
            get => PXController.DisplaySettings.AgvSize[1];
            set
            {
                PXController.DisplaySettings.AgvSize[1] = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => AgvFrontLength);
                OnPropertyChanged(() => IsAgvFrontLengthError);
            }
        }

        /// <summary>
        /// AGVの大きさ LiDARの位置 前面から(c)を取得または設定します。
        /// </summary>
        public decimal AgvFrontToLidarLength
        {
            get => PXController.DisplaySettings.AgvSize[2];
            set
            {
                PXController.DisplaySettings.AgvSize[2] = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => AgvFrontToLidarLength);
                OnPropertyChanged(() => IsAgvSideLengthError);
            }
        }

        /// <summary>
        /// AGVの大きさ LiDARの位置 側面から(d)を取得または設定します。
        /// </summary>
        public decimal AgvSideToLidarLength
        {
            get => PXController.DisplaySettings.AgvSize[3];
            set
            {
                PXController.DisplaySettings.AgvSize[3] = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => AgvSideToLidarLength);
                OnPropertyChanged(() => IsAgvFrontLengthError);
            }
        }


        /// <summary>
        /// 左右反転の有効/無効を取得または設定します。
        /// </summary>
        public bool IsUpsideDown
        {
            get => PXController.DisplaySettings.IsUpsideDown;
            set
            {
                PXController.DisplaySettings.IsUpsideDown = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => IsUpsideDown);
                OnPropertyChanged(() => StartPosition);
                OnPropertyChanged(() => EndPosition);
            }
        }

        /// <summary>
        /// 開始位置A(左側)の値を取得します。
        /// </summary>
        public int StartPosition
        {
            get
            {
                // StartPosition and EndPosition swap between 0 and 1 when IsUpsideDown is set, and
                // the IsUpsideDown setter raises both so the view follows.
                if (PXController.DisplaySettings.IsUpsideDown)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 開始位置B(右側)の値を取得します。
        /// </summary>
        public int EndPosition
        {
            get
            {
                if (PXController.DisplaySettings.IsUpsideDown)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// ゾーンの一覧を取得または設定します。
        /// </summary>
        public PXZoneSetSetting[] ZoneSelectorItems
        {
            get => PXController.DisplaySettings.ZoneSetting;
            set
            {
                PXController.DisplaySettings.ZoneSetting = value;
                OnPropertyChanged(() => ZoneSelectorItems);
            }
        }

        /// <summary>
        /// ゾーンの選択状態を取得または設定します。
        /// </summary>
        public int SelectedZoneIndex
        {
            get => selectedZoneIndex;
            set
            {
                // 未選択の場合は設定しない
                if (value != -1)
                {
                    // A value of -1, which a list sends when nothing is selected, is ignored, so
                    // -1 is never stored as the zone index.
                    selectedZoneIndex = value;
                    // Every area-dependent property rereads through the new index; the scaling
                    // rate then returns to 100.
                    RaiseAllPropertyChanged();
                    ScalingRate = 100;
                }
            }
        }

        /// <summary>
        /// エリアの選択状態を取得または設定します。
        /// </summary>
        public int SelectedAreaIndex
        {
            get => selectedAreaIndex;
            set
            {
                selectedAreaIndex = value;
                RaiseAllPropertyChanged();
            }
        }

        /// <summary>
        /// ポイントの選択状態を取得または設定します。
        /// </summary>
        public PXPoint SelectedPointItem
        {
            get => selectedPointItem;
            set
            {
                // SelectedPointUpdated is raised before the PropertyChanged notification for the
                // same change.
                selectedPointItem = value;
                SelectedPointUpdate();
                OnPropertyChanged(() => SelectedPointItem);
            }
        }

        /// <summary>
        /// ポイントの複数選択状態を取得または設定します。
        /// </summary>
        public ObservableCollection<PXPoint> SelectedPointItems
        {
            get => selectedPointItems;
            set
            {
                selectedPointItems = value;
                OnPropertyChanged(() => SelectedPointItems);
            }
        }

        /// <summary>
        /// ユーザーゾーン設定-エリア設定 エリア設定方式の選択状態を取得または設定します。
        /// </summary>
        public AreaSettingModes AreaSettingMode
        {
            // Every per-area property below goes through
            // ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex], so changing either
            // index retargets all of them at once.
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].AreaSettingMode;
            set
            {
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].AreaSettingMode = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => AreaSettingMode);
                // Insert and Delete refuse arc areas, so their availability depends on this mode.
                InsertCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
                ScalingRate = 100;
            }

        }

        /// <summary>
        /// エリア設定のXY入力時の最大値を取得します。
        /// </summary>
        public double AreaSettingXYMaxValue { get => 5; }

        /// <summary>
        /// エリア設定のXY入力時の最小値を取得します。
        /// </summary>
        public double AreaSettingXYMinValue { get => -5;  }

        /// <summary>
        /// エリア設定方法がポリゴンのポリゴン角度[X,Y]を取得または設定します。
        /// </summary>
        public ObservableCollection<PXPoint> AreaSettingDataPointList
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints;
            set
            {
                // Replacing the collection object itself is followed by a full refresh, so every
                // binding rereads through the new instance.
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints = value;
                RaiseAllPropertyChanged();
            }
        }

        /// <summary>
        /// エリア設定方法が円弧の中心角度[θ開始,θ終了]を取得または設定します。
        /// </summary>
        public ObservableCollection<PXPoint> AreaSettingCircularSectorList
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints;
            set
            {
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints = value;
                RaiseAllPropertyChanged();
            }
        }

        /// <summary>
        /// ユーザーゾーン設定-エリア設定-エリア設定入力有効/無効を取得または設定します。
        /// </summary>
        public bool IsEnableArea
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].IsEnable;
            set
            {
                // Enabling or disabling rebuilds the area's graph in its current mode: a disabled
                // area gets an empty GraphDataPoints and disappears from the drawing.
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].IsEnable = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => IsEnableArea);

                if(PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].AreaSettingMode == AreaSettingModes.Polygon)
                {
                    ConvertPolygon(selectedZoneIndex, selectedAreaIndex);
                }
                else
                {
                    ConvertPie(selectedZoneIndex, selectedAreaIndex);
                }
                AreaSettingUpdate();
                ScalingRate = 100;
            }
        }
        /// <summary>
        /// ON出力ディレーの値を取得または設定します。
        /// </summary>
        public short OnDelayTimes
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].OnDelayTime;
            set
            {
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].OnDelayTime = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => OnDelayTimes);
            }
        }

        /// <summary>
        /// OFF出力ディレーの値を取得または設定します。
        /// </summary>
        public short OffDelayTimes
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].OffDelayTime;
            set
            {
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].OffDelayTime = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => OffDelayTimes);
            }
        }

        /// <summary>
        /// Bounds of 10 to 500 for the minimum detection size input.
        /// </summary>
        public decimal MinimumDetectionSizeMaxValue { get => 500; }

        public decimal MinimumDetectionSizeMimValue { get => 10; }

        /// <summary>
        /// ユーザーゾーン設定-エリア設定-最小検知サイズを取得または設定します。
        /// </summary>
        public short MinimumDetectionSize
        {
            get => PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].MinimumDetectionSize;
            set
            {
                PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].MinimumDetectionSize = value;

                // 更新状態にする
                OnPropertyChanged(() => IsModified);
                OnPropertyChanged(() => MinimumDetectionSize);
            }
        }

        /// <summary>
        /// 拡縮ラベルの文字列を取得します。
        /// </summary>
        public string ScalingLabel
        {
            // Built from the area index, so area index 0 gives a label starting with ゾーン1.
            get => $"ゾーン{SelectedAreaIndex + 1} × 倍率[%]";
        }

        /// <summary>
        /// 倍率[%]の値を取得または設定します。
        /// </summary>
        public int ScalingRate
        {
            get => scalingRate;
            set
            {
                // The setter also refreshes ScalingRateMaxValue and whether ZoneScalingCommand may
                // run, which is false exactly at 100.
                scalingRate = value;

                // 更新状態にする
                OnPropertyChanged(() => ScalingRate);
                OnPropertyChanged(() => ScalingRateMaxValue);
                ZoneScalingCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 倍率で指定可能な最大値を取得します。
        /// 描画ポイントが無い場合は100を返します。
        /// </summary>
        public int ScalingRateMaxValue
        {
            get
            {
                // An empty graph, as for a disabled area or one redrawn during a drag, gives 100,
                // so the bound allows no growth.
                if (PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].GraphDataPoints.Count <= 0)
                {
                    return 100;
                }
                // 400000 divided by the largest drawn radius keeps largest radius × rate / 100 at
                // or below 4000, the radius limit OnCellEditEnding also enforces. Example: a
                // largest R of 2500 gives 160, and 2500 × 1.6 = 4000. The int cast truncates
                // downward.
                return (int)(400000 / PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].GraphDataPoints.Select(p=>p.R).Max());
            }
        }


        /// <summary>
        /// アンドゥの履歴を取得します。
        /// </summary>
        public List<PXController.SettingTabPageSettings> UndoList { get => PXController.UndoList; }

        /// <summary>
        /// リドゥの履歴を取得します。
        /// </summary>
        public List<PXController.SettingTabPageSettings> RedoList { get => PXController.RedoList; }

        #endregion OurProperty

        #region IPageVMImprementation
        /// <summary>
        /// ページが表示された時点でViewModelが保持すべきコンテンツのデータ更新処理を実装します。
        /// </summary>
        public void EnterPage()
        {
            // Runs on each arrival at the tab. Until ConetDevice is reassigned below, PXController
            // still refers to the previously selected device, or is null on the first visit, so
            // the block below settles that device's pending edits first.
            ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.Default, "設計上ここには来ない。");
            IsSetting = true;

            // Controllerを取得
            // ControllerのEventCopyCompletedの登録を解除する
            if(PXController != null)
            {
                // Unhooked from the old device here and hooked again further down for the new one,
                // so the handler is attached to one controller at a time.
                PXController.EventCopyCompleted -= OnCopyCompleted;

                // TCP/IP通信状態によっては次画面と一時的に表示が変わらない為、タブ画面生成しないとこで保存する。
                // 次画面表示と操作の待たせモッサリ防止には必要な実装
                if (PXController.IsOnline)
                {
                    switch (PXController.DeviceInfo.ConnectionInfo.ConnectionState)
                    {
                        case Solriro.Types.ConetEnums.ConnectionStatus.ConnectionSucceeded:
                            // Online and connected: pending edits are sent, with a confirmation
                            // unless auto send is on.
                            if (IsModified)
                            {
                                SendDeviceCommand.Execute(null);
                            }
                            break;

                        case Solriro.Types.ConetEnums.ConnectionStatus.ConnectionFailed:
                            if (IsModified)
                            {
                                // Without a working link, pending edits are kept by copying
                                // DisplaySettings into Settings instead of sending.
                                PXController.Settings = PXController.DisplaySettings.DeepCopy();
                            }
                            break;
                        // Any other connection state only logs, leaving the edits in
                        // DisplaySettings alone.
                        default:
                            ConetLog.Print(LogLevels.Valid, LogTypes.Default, "設計上ここには来ない。");
                            break;
                    }
                }
                else
                {
                    if (IsModified)
                    {
                        PXController.Settings = PXController.DisplaySettings.DeepCopy();
                    }
                }
            }


            // From here on every property refers to the newly selected device.
            ConetDevice = AppManager.Instance.SelectedDevice;

            // Graph points for all zones of the new device are rebuilt before the bindings
            // refresh.
            ZoneSettingCopyForGraph();

            ScalingRate = 100;

            // Controllerが取得できた場合は
            // Sensorに接続しているかに関係なくController画面(ControllerSetting)を表示する
            // 未接続Sensor画面は空っぽになる
            if(PXController != null)
            {
                // Baseline for the change detection performed in the IsModified getter.
                tmpSettings = PXController.DisplaySettings.DeepCopy();
                // AppSettings.EventSettingsFileChangedを監視して、
                // ファイルを開いたタイミングで動作するメソッドを登録する
                AppSettings.Instance.EventSettingsFileChanged += Instance_EventSettingsFileChanged;

                // ControllerのEventCopyCompletedを監視して、
                // コピー完了のタイミングで動作するメソッドを登録する
                PXController.EventCopyCompleted += OnCopyCompleted;

                // ControllerのViewGrapDataの変更を監視し変更時に動作するメソッドを登録
                PXController.PropertyChanged -= Controller_PropertyChanged;
                // Removing first keeps the handler from being added twice when the same device is
                // entered again.
                PXController.PropertyChanged += Controller_PropertyChanged;
                RaiseAllPropertyChanged();
                // The scan drawing follows the polling state on entry; Stop, Pause and Play change
                // both flags from here on, and the command states are refreshed for the new
                // device.
                IsViewGraphUpdating = PollingManager.Instance.IsEnabled;

                // スキャンエリア監視画像コマンド有効/無効制御
                StopCommand.RaiseCanExecuteChanged();
                PauseCommand.RaiseCanExecuteChanged();
                PlayCommand.RaiseCanExecuteChanged();
                UndoCommand.RaiseCanExecuteChanged();
                RedoCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// ページから離れる時点でViewModelが行うべき処理を実装します。
        /// </summary>
        public bool ExitPage()
        {
            // With IsSetting false, Controller_PropertyChanged ignores live scan data while the
            // tab is not shown.
            IsSetting = false;

            // PollingManager.IsEnabledを可、設計上ここではfalseはあり得ない
            PollingManager.Instance.IsEnabled = true;

            //Controllerを取得
            if(PXController != null)
            {

                if (PXController.IsOnline)
                {
                    switch (PXController.DeviceInfo.ConnectionInfo.ConnectionState)
                    {
                        case Solriro.Types.ConetEnums.ConnectionStatus.ConnectionSucceeded:
                            if (IsModified)
                            {
                                // Asks before sending; declining leaves the edits only in
                                // DisplaySettings, unsubscribes the file handler and still lets
                                // the page close.
                                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(HGEngineeringTool.Properties.Resources.MsgSendSettingSelectController,
                                    SolveRex.MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                                {
                                    AppSettings.Instance.EventSettingsFileChanged -= Instance_EventSettingsFileChanged;
                                    return true;
                                }
                                // Started without waiting, so the write may still be running after
                                // ExitPage has returned true.
                                SendDeviceAsync();
                            }
                            break;

                        case Solriro.Types.ConetEnums.ConnectionStatus.ConnectionFailed:
                            if (IsModified)
                            {
                                PXController.Settings = PXController.DisplaySettings.DeepCopy();
                            }
                            break;
                        default:
                            ConetLog.Print(LogLevels.Valid, LogTypes.Default, "設計上ここには来ない。");
                            break;
                    }
                }
                else
                {
                    if (IsModified)
                    {
                        PXController.Settings = PXController.DisplaySettings.DeepCopy();
                    }
                }
            }
            
            // The file handler is attached in EnterPage only when a PXController is selected, but
            // is removed here in every case that reaches this line.
            AppSettings.Instance.EventSettingsFileChanged -= Instance_EventSettingsFileChanged;

            return true;
        }
        #endregion IPageVMImprementation
        #region OurMethod
        /// <summary>
        /// DataGridの編集開始時に処理
        /// </summary>
        public void OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            isCellEditing = true;
        }

        /// <summary>
        /// DataGridの編集終了時に処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Validates the typed value against a copy of the row's point and writes it back only
            // when the area stays drawable. On rejection the text box is reset to the old value
            // and the model is not changed. On success the list is re-sorted, renumbered and
            // redrawn, and the edited point is selected again.
            var initialValue = (PXPoint)e.Row.DataContext; // 編集前の数値を保管しておく
            // Trial changes go to this copy, so the row's point stays unchanged until validation
            // passes.
            var editedValue = new PXPoint(initialValue);   // 編集後の数値を格納するための変数

            var displayIndex = 0;

            // The raw text is read from the editing TextBox, the first visual child of the editing
            // element, because the grid has not yet committed the typed value to the bound point.
            var tmpTextBox = VisualTreeHelper.GetChild((ContentPresenter)e.EditingElement, 0) as TextBox;

            if (double.TryParse(tmpTextBox.Text, out double tmpDouble))
            {
                // Display columns 1 to 4 hold X, Y, R and Th; any other column leaves the copy
                // unchanged.
                displayIndex = e.Column.DisplayIndex;
                switch (displayIndex)
                {
                    case 1: editedValue.X = tmpDouble;
                        break;
                    case 2: editedValue.Y = tmpDouble;
                        break;
                    case 3: editedValue.R = tmpDouble;
                        break;
                    case 4: editedValue.Th = tmpDouble;
                        break;
                    default: break;
                }
                // The angle is snapped to 0.5 steps as in MountAngle, so a typed 45.3 becomes
                // floor(90.12) × 0.5 + 0.5 = 45.5.
                var tmpTh = Math.Floor((editedValue.Th - 0.24) / 0.5) * 0.5 + 0.5;
                editedValue.Th = tmpTh;

                var isHit = true;

                if (AreaSettingMode == AreaSettingModes.Polygon)
                {
                    ObservableCollection<PXPoint> tmpDataPoints;
                    // A trial list is built from cloned points, with the edited copy placed at its
                    // Index, then sorted by angle and radius; the edit is refused when
                    // PXPoint.HitTest returns false for the origin point against it.
                    tmpDataPoints = new ObservableCollection<PXPoint>(PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints);

                    for (int i = 0; i < tmpDataPoints.Count; i++)
                    {
                        tmpDataPoints[i] = new PXPoint(tmpDataPoints[i]);
                    }
                    tmpDataPoints[editedValue.Index] = editedValue;
                    var orderedClones = new ObservableCollection<PXPoint>(
                            tmpDataPoints
                                .OrderBy(p => p.Th)
                                .ThenBy(p => p.R)
                                .ToList());

                    isHit = PXPoint.HitTest(new PXPoint(0, 0, 0, 0), orderedClones);
                }

                // Refused when X and Y are both within 1 of zero, R exceeds 4000, Th lies outside
                // 40 to 320, or the hit test failed. Example: a typed Th of 35 is refused and the
                // cell shows the old angle again.
                if ((Math.Abs(editedValue.X) < 1 && Math.Abs(editedValue.Y) < 1) ||
                  editedValue.R > 4000 || editedValue.Th < 40 || editedValue.Th > 320 || !isHit)
                {
                    switch (displayIndex)
                    {
                        case 1: tmpTextBox.Text = initialValue.X.ToString("f0");
                            break;
                        case 2: tmpTextBox.Text = initialValue.Y.ToString("f0");
                            break;
                        case 3: tmpTextBox.Text = initialValue.R.ToString("f0");
                            break;
                        case 4: tmpTextBox.Text = initialValue.Th.ToString("f1");
                            break;
                        default: break;
                    }
                    return;
                }

                // The undo snapshot is taken before the point changes, so undo restores the state
                // from before the edit.
                PushUndoList();


                // Only R, Th and Index are copied back onto the row's own point object.
                initialValue.R = editedValue.R;
                initialValue.Th = editedValue.Th;
                initialValue.Index = editedValue.Index;

                if (AreaSettingMode == AreaSettingModes.Polygon)
                {
                    // After the edit the real points are re-sorted by angle then radius and
                    // renumbered 0 to n-1, so Index matches position; the Duplicate pass below
                    // relies on that to look points up by Index.
                    var orderedClones = new ObservableCollection<PXPoint>(
                            PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints
                                .OrderBy(p => p.Th)
                                .ThenBy(p => p.R)
                                .ToList());

                    for (int i = 0; i < PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints.Count; i++)
                    {
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i] = orderedClones[i];
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i].Index = i;
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i].Duplicate = 0;
                    }

                    //重なるポイントを判別して、渡すクラスのプロパティへ
                    var duplicatedItems = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints
                        .GroupBy(item => item.Th)                       // 角度プロパティで要素をグループ化
                        .Where(group => group.Count() > 1);     // 複数の要素が存在するグループのみを厳選


                    // 重なっているポイントがある場合は判別する為のプロパティに値を保管
                    foreach (var group in duplicatedItems)
                    {
                        // Points sharing an angle get Duplicate 1, 2, 3 in list order, while all
                        // others keep 0 from the reset above. Example: angles 90, 90, 120 give 1,
                        // 2, 0.
                        int cnt = 1;
                        foreach (var item in group)
                        {
                            PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[item.Index].Duplicate = cnt;
                            cnt++;
                        }
                    }

                    ConvertPolygon(selectedZoneIndex, selectedAreaIndex);

                    for (int i = 0; i < PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints.Count; i++)
                    {
                        // The edited point is found again by X and Y after sorting may have moved
                        // it; when several match, the last one is selected.
                        if (PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i].X == initialValue.X &&
                            PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i].Y == initialValue.Y)
                        {
                            SelectedPointItem = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints[i];
                        }
                    }
                }
                else // 円弧設定
                {
                    // Both arc endpoints share one radius: Index ^ 1 maps 0 to 1 and 1 to 0, so
                    // editing either point's R sets the other's as well.
                    PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[initialValue.Index ^ 1].R = initialValue.R;
                    var orderedClones = new ObservableCollection<PXPoint>(PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints
                                .OrderBy(p => p.Th)
                                .ThenBy(p => p.R)
                                .ToList());
                    for (int i = 0; i < PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints.Count; i++)
                    {
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i] = orderedClones[i];
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i].Index = i;
                        PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i].Duplicate = 0;
                    }

                    //重なるポイントを判別して、渡すクラスのプロパティへ
                    var duplicatedItems = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints
                        .GroupBy(item => item.Th)                       // 角度プロパティで要素をグループ化
                        .Where(group => group.Count() > 1);     // 複数の要素が存在するグループのみを厳選


                    // 重なっているポイントがある場合は判別する為のプロパティに値を保管
                    foreach (var group in duplicatedItems)
                    {
                        int cnt = 1;
                        foreach (var item in group)
                        {
                            PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[item.Index].Duplicate = cnt;
                            cnt++;
                        }
                    }

                    ConvertPie(selectedZoneIndex, selectedAreaIndex);

                    // 編集したポイントを選択状態にする
                    for (int i = 0; i < PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints.Count; i++)
                    {
                        // Reselected by R and Th, because the sort may have swapped the two arc
                        // points.
                        if (PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i].R == editedValue.R &&
                            PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i].Th == editedValue.Th)
                        {
                            SelectedPointItem = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].ArcPoints[i];
                        }
                    }
                }

            }
            else
            {
                // Unparsable text restores the old value in the column's format: f0 for X, Y and
                // R, f1 for Th.
                displayIndex = e.Column.DisplayIndex;
                switch (displayIndex)
                {
                    case 1: tmpTextBox.Text = initialValue.X.ToString("f0");
                        break;
                    case 2: tmpTextBox.Text = initialValue.Y.ToString("f0");
                        break;
                    case 3: tmpTextBox.Text = initialValue.R.ToString("f0");
                        break;
                    case 4: tmpTextBox.Text = initialValue.Th.ToString("f1");
                        break;
                    default: break;
                }
                return;
            }

            // isCellEditing is cleared only on this path; the branches that refuse the value
            // return before reaching it.
            AreaSettingUpdate();

            isCellEditing = false;
        }

        /// <summary>
        /// Key filter for the point grid. Insert and Delete act on rows only outside cell editing,
        /// and Ctrl+A, Ctrl+Z and Ctrl+Y outside editing return at once and are left to the grid.
        /// Every key that reaches the end and is not a digit, arrow, Back, Enter or numeric
        /// punctuation is marked handled, which also swallows Ctrl+C, Ctrl+V and Insert after they
        /// have run.
        /// </summary>
        public void PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Insert)
            {
                if (!isCellEditing)
                {
                    if (CanExecuteInsertCommand())
                    {
                        ExecuteInsertCommand();
                    }
                }
            }
            if (e.Key == Key.Delete)
            {
                // While editing, Delete returns unhandled so it still deletes text inside the
                // cell.
                if (isCellEditing) //編集モードの時は行削除を行わない
                {
                    return;
                }
                else
                {
                    if (CanExecuteDeleteCommand())
                    {
                        ExecuteDeleteCommand();
                    }
                }
                // Outside editing, Delete is consumed even when the deletion was not allowed.
                e.Handled = true;
            }
            if (e.Key == Key.A)
            {
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 && !isCellEditing)
                {
                    //全選択
                    return; //DataGridの動作に任せる
                }
            }
            if (e.Key == Key.C)
            {
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 && !isCellEditing)
                {
                    // Copy runs without a CanExecute check; CanExecuteZoneCopyCommand returns true
                    // in every case anyway.
                    ExecuteZoneCopyCommand();
                }
            }
            if (e.Key == Key.V)
            {
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 && !isCellEditing)
                {
                    if (CanExecuteZonePasteCommand())
                    {
                        ExecuteZonePasteCommand();
                    }
                }
            }
            if (e.Key == Key.Z)
            {
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 && !isCellEditing)
                {
                    return; //DataGridの動作に任せる
                }
            }
            if (e.Key == Key.Y)
            {
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 && !isCellEditing)
                {
                    return; //DataGridの動作に任せる
                }
            }

            // 数値入力に必要なキー以外は無効にする
            if (e.Key == Key.Back || e.Key == Key.Enter ||
                e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down ||
                e.Key == Key.Subtract || e.Key == Key.Decimal ||
                e.Key == Key.OemComma || e.Key == Key.OemMinus || e.Key == Key.OemPeriod)
            {

            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {

            }
            else
            {
                e.Handled = true;
            }

        }


        /// <summary>
        /// アンドゥ（元に戻す）為の履歴を確保する処理
        /// </summary>
        public void PushUndoList()
        {
            // One entry captures the zone and area indexes, the selected point and
            // DisplaySettings.
            var settings = new PXController.SettingTabPageSettings(SelectedZoneIndex, SelectedAreaIndex, SelectedPointItem, PXController.DisplaySettings);
            UndoList.Add(settings);
            // History is capped at 10 entries by dropping the oldest; an eleventh push removes the
            // first entry.
            while (UndoList.Count() > 10)
            {
                UndoList.RemoveAt(0);
            }
            // Any new edit discards the redo branch.
            RedoList.Clear();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
            // Resetting to 100 also disables ZoneScalingCommand until a new rate is entered.
            ScalingRate = 100;

            OnPropertyChanged(() => IsModified);
        }

        /// <summary>
        /// モデファイ発火させます
        /// </summary>
        public void GraphDataModified()
        {
            // Lets callers outside this class trigger the IsModified getter's side effects after
            // changing graph data.
            OnPropertyChanged(() => IsModified);
        }

        public void DragEnter()
        {
            // Starting a slider drag puts the MountAngle setter and the graph builders into their
            // deferred mode.
            IsDragging = true;
        }

        /// <summary>
        /// Ending a drag applies the final mount angle everywhere the setter skipped it: every
        /// area's points, the preset previews and the monitoring outline, then rebuilds every
        /// area's graph.
        /// </summary>
        public void DragLeave()
        {
            // Cleared first, because ConvertPolygon and ConvertPie produce empty graphs while
            // IsDragging is true.
            IsDragging = false;
            //全エリアをGUI設置角度に合わせなおす
            //全領域設置角度変更時、ポリゴン設定値をGUI値に変更する。

            foreach (var zone in PXController.DisplaySettings.ZoneSetting)
            {
                foreach (var area in zone.AreaSettings)
                {
                    foreach (var point in area.DataPoints)
                    {
                        // Th0 comes from MountAngle, the value already snapped and stored by the
                        // setter during the drag.
                        point.Th0 = MountAngle;
                    }

                    foreach (var point in area.ArcPoints)
                    {
                        point.Th0 = MountAngle;
                    }

                    if(area.AreaSettingMode == AreaSettingModes.Polygon)
                    {
                        ConvertPolygon(zone.No - 1, area.No);
                    }
                    else
                    {
                        ConvertPie(zone.No - 1, area.No);
                    }
                    
                }
            }

            //ユーザーゾーンを描くためのポイントデータのTh座標を参照して、データ更新漏れがないか
            foreach (var pointSeries in UserZoneDataGraphDataPoints)
            {
                foreach (PXPoint point in pointSeries)
                {
                    point.Th0 = MountAngle;
                }

                //描画切り替えの為
                if (pointSeries.Count > 0)
                {
                    pointSeries.Move(0, 0);
                }
            }

            foreach (var point in UndetectAreaSeries)
            {
                point.Th0 = MountAngle;
            }

            //描画切り替えの為
            UndetectAreaSeries.Move(0, 0);

            AreaSettingUpdate();

        }

        #endregion OurMethod
        #region CommandProc

        /// <summary>
        /// ControllerからSensorへ設定情報を送信する処理です。
        /// </summary>
        void ExecuteSendDeviceCommand()
        {
            // An invalid AGV size blocks the send before any dialog; with auto send off the user
            // must answer Yes, with auto send on the write starts straight away.
            if (IsAgvSideLengthError || IsAgvFrontLengthError)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog("AGVサイズ設定が異常な為、送信できません。", MessageTypes.Ok);
                return;
            }
            if (!IsAutoCheck)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(HGEngineeringTool.Properties.Resources.MsgSendSettingSelectController,
                    SolveRex.MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }             
            }
            SendDeviceAsync();
            return;
        }

        /// <summary>
        /// 設定情報を送信する非同期処理です。
        /// </summary>
        async void SendDeviceAsync()
        {
            // Polling is turned off for the duration of the write and turned back on after it
            // whatever the result, and the scan drawing flag follows it.
            PollingManager.Instance.IsEnabled = false;

            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgWritingSetting);
            // WriteSettings runs on a worker thread; the code after the await resumes on the UI
            // thread, so the dialogs and property notifications there run on it.
            var task = Task.Run(() =>
            {
                return PXController.WriteSettings();
            });

            await Task.WhenAll(task);
            // 送信後の状態を反映し、コピーボタンの有効化をはずす
            OnPropertyChanged(() => IsModified);
            ((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);

            // A false result from WriteSettings shows a communication error but still goes on to
            // close the splash and restart polling.
            if (!task.Result)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageTypes.Ok);
            }

            ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();
            PollingManager.Instance.IsEnabled = true;
            IsViewGraphUpdating = PollingManager.Instance.IsEnabled;
            StopCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
            PlayCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// SensorからControllerへ設定情報を受信する処理です。
        /// </summary>
        async void ExecuteReceiveDeviceCommandAsync()
        {
            // Polling is off before the confirmation, and the cancel path turns it back on; the
            // controller's SequenceNo is inserted into the question text.
            PollingManager.Instance.IsEnabled = false;

            if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(
                    string.Format(HGEngineeringTool.Properties.Resources.MsgRecvSetting, PXController.SequenceNo),
                                                                        MessageTypes.YesNo) != MessageBoxResult.Yes)
            {
                PollingManager.Instance.IsEnabled = true;
                return;
            }

            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgReadingSetting);
            // ReadSettings runs on a worker thread; a failure only shows an error, and the refresh
            // below runs either way.
            if (!await Task.Run(() =>
            {
                return PXController.ReadSettings();
            }))
            {

                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageTypes.Ok);
            }
            ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();

            // 設定画面のUIが同期しないので強制的に再描画する
            // ZoneSetting.DataPointsのコピー
            ZoneSettingCopyForGraph();
            // After reading, every binding refreshes, zone 0 is selected again and the undo and
            // redo history is cleared, so undo cannot restore settings from before the read.
            RaiseAllPropertyChanged();

            // 0(Zone1)から再選択
            SelectedZoneIndex = 0;

            //コピーボタンの有効化
            ((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);

            // 取り消しの履歴を元に戻す
            UndoList.Clear();
            RedoList.Clear();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            OnPropertyChanged(() => IsModified);


            PollingManager.Instance.IsEnabled = true;
            return;

        }

        /// <summary>
        /// タブを押下した時のイベントを通ります。
        /// </summary>
        void ExecuteTabClickCommand(object sender)
        {
            // The tab passes its area index as a string, so "1" selects the second area.
            SelectedAreaIndex = int.Parse((string)sender);
        }

        /// <summary>
        /// Maps the button parameter "1" to "4" to preset slot 0 to 3 and its caption, asks for
        /// confirmation, then loads; any other parameter only logs an error.
        /// </summary>
        void ExecutUserZoneDataCommand(object sender)
        {
            string ZoneName;
            int userZoneDataIndex = 0;
            switch ((string)sender)
            {
                case "1":
                    ZoneName = UserZoneDataName1;
                    userZoneDataIndex = 0;
                    break;
                case "2":
                    ZoneName = UserZoneDataName2;
                    userZoneDataIndex = 1;
                    break;
                case "3":
                    ZoneName = UserZoneDataName3;
                    userZoneDataIndex = 2;
                    break;
                case "4":
                    ZoneName = UserZoneDataName4;
                    userZoneDataIndex = 3;
                    break;
                default:
                    ConetLog.Print(LogLevels.Error, LogTypes.Default, "設計上ここには来ない");
                    return;
            }


            // Only an explicit No stops the load; any other dialog result goes on.
            if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(
                 string.Format(Resources.MsgPXUserZoneSetReference, ZoneName), MessageTypes.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            LoadUserZoneData(userZoneDataIndex);
        }

        /// <summary>
        /// Puts copies of a preset's areas into the selected zone.
        /// </summary>
        void LoadUserZoneData(int userZoneDataIndex)
        {
            // The target is the whole selected zone; its three areas are replaced by the preset's
            // three areas.
            var tmp = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex];

            // Every area of the preset must hold 2 to 40 polygon points; otherwise nothing is
            // loaded, no undo entry is pushed and no message is shown. Example: preset index 1
            // checks slots 3, 4 and 5.
            for(int i = 0; i < 3; ++i)
            {
                if (userZoneSetting.UserZoneDataPoints[userZoneDataIndex*3+i].Count < 2 || userZoneSetting.UserZoneDataPoints[userZoneDataIndex * 3 + i].Count > 40)
                {
                    return;
                }
            }

            PushUndoList();

            for (int i = 0; i < 3; ++i)
            {
                // All settings of an area come from the same flat slot index preset*3+i.
                tmp.AreaSettings[i].IsEnable = userZoneSetting.UserZoneDataIsEnable[userZoneDataIndex * 3 + i];
                tmp.AreaSettings[i].OnDelayTime = userZoneSetting.UserZoneDataOnDelayTimes[userZoneDataIndex * 3 + i];
                tmp.AreaSettings[i].OffDelayTime = userZoneSetting.UserZoneDataOffDelayTimes[userZoneDataIndex * 3 + i];
                tmp.AreaSettings[i].MinimumDetectionSize = userZoneSetting.UserZoneDataMinimumDetectionSize[userZoneDataIndex * 3 + i];

                tmp.AreaSettings[i].AreaSettingMode = userZoneSetting.UserZoneDataAreaSettingMode[userZoneDataIndex * 3 + i];
                // Polygon points are cloned one by one, so later edits of the zone leave the
                // stored preset unchanged.
                tmp.AreaSettings[i].DataPoints = new ObservableCollection<PXPoint>(userZoneSetting.UserZoneDataPoints[userZoneDataIndex * 3 + i].Select(p => new PXPoint(p)));
                // Copies of the preset's arc points are placed into the area. The Th0 loop
                // below then sets the current mount angle on them.
                tmp.AreaSettings[i].ArcPoints[0] = new PXPoint(userZoneSetting.UserZoneDataPointsArc[userZoneDataIndex * 3 + i][0]);
                tmp.AreaSettings[i].ArcPoints[1] = new PXPoint(userZoneSetting.UserZoneDataPointsArc[userZoneDataIndex * 3 + i][1]);

                foreach(var p in tmp.AreaSettings[i].DataPoints)
                {
                    p.Th0 = MountAngle;
                }
                foreach (var p in tmp.AreaSettings[i].ArcPoints)
                {
                    p.Th0 = MountAngle;
                }

                //描画用のポイントの取得
                if (tmp.AreaSettings[i].AreaSettingMode == AreaSettingModes.Polygon)
                {
                    // Each area's graph is rebuilt in whichever mode the preset gave it.
                    ConvertPolygon(selectedZoneIndex, i);
                }
                else
                {
                    ConvertPie(selectedZoneIndex, i);
                }
            }

            RaiseAllPropertyChanged();
            AreaSettingUpdate();
        }

        /// <summary>
        /// Saving needs every area of the selected zone to hold 2 to 40 polygon points, the same
        /// rule LoadUserZoneData applies; otherwise it returns without a message.
        /// </summary>
        void ExecutUserZoneDataSaveCommand(object sender)
        {
            var selectedZone = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex];
            for (int i = 0; i < 3; ++i)
            {
                if (selectedZone.AreaSettings[i].DataPoints.Count < 2 || selectedZone.AreaSettings[i].DataPoints.Count > 40)
                {
                    return;
                }
            }

            // The dialog receives the zone together with the current flip flag and mount angle;
            // whether a preset was saved, and into which slot, is read back from the dialog
            // afterwards.
            var dialog = new UserZoneDataDialogVm(selectedZone ,PXController.DisplaySettings.IsUpsideDown, PXController.DisplaySettings.MountAngle);
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(dialog);

            if (!dialog.UserZoneDataSaved)
            {
                return;
            }

            //ローカルの保存値を最新化する
            userZoneSetting = AppSettings.Instance.PXUserZoneSetting;

            // Only the saved slot's caption changes; an index outside 0 to 3 changes none.
            switch (dialog.UserZoneDataSavedIndex)
            {
                case 0: UserZoneDataName1 = dialog.SaveName;
                    break;
                case 1: UserZoneDataName2 = dialog.SaveName;
                    break;
                case 2: UserZoneDataName3 = dialog.SaveName;
                    break;
                case 3: UserZoneDataName4 = dialog.SaveName;
                    break;
                default: break;
            }

            // Notifications by string name because the slot is only known at run time; slot index
            // 2 raises UserZoneDataName3 and IsEnableUserZoneData3.
            OnPropertyChanged("UserZoneDataName" + (dialog.UserZoneDataSavedIndex + 1));
            OnPropertyChanged("IsEnableUserZoneData" + (dialog.UserZoneDataSavedIndex+1));

            var userZoneDataIndex = dialog.UserZoneDataSavedIndex;
            // The saved slot's three previews are rebuilt as new collections in the same way as in
            // the constructor, and PropertyChanged for the array follows so bindings pick up the
            // new instances.
            for (int i = 0; i < 3; ++i)
            {
                UserZoneDataGraphDataPoints[userZoneDataIndex * 3 + i] = new ObservableCollection<PXPoint>();
                if (userZoneSetting.UserZoneDataIsEnable[userZoneDataIndex * 3 + i])
                {
                    if (userZoneSetting.UserZoneDataAreaSettingMode[userZoneDataIndex * 3 + i] == AreaSettingModes.Polygon)
                    {
                        PXPoint.ConvertPolygon(
                            new ObservableCollection<PXPoint>(userZoneSetting.UserZoneDataPoints[userZoneDataIndex * 3 + i]),
                            UserZoneDataGraphDataPoints[userZoneDataIndex * 3 + i]);
                    }
                    else
                    {
                        PXPoint[] tmpArc = new PXPoint[] {
                        userZoneSetting.UserZoneDataPointsArc[userZoneDataIndex * 3 + i][0],
                        userZoneSetting.UserZoneDataPointsArc[userZoneDataIndex * 3 + i][1] };

                        double tmpThmin = Math.Min(tmpArc[0].Th, tmpArc[1].Th);
                        double tmpThmax = Math.Max(tmpArc[0].Th, tmpArc[1].Th);

                        var tmp = UserZoneDataGraphDataPoints[userZoneDataIndex * 3 + i];
                        tmp.Clear();
                        tmp.Add(new PXPoint(0, 0, 0, 0));
                        for (double th = tmpThmin; th <= tmpThmax; th += 5)
                        {
                            tmp.Add(new PXPoint(0, 0, 0, tmpArc[0].R, th, 0));
                        }
                        tmp.Add(new PXPoint(0, 0, 0, 0));
                    }
                }
            }

            OnPropertyChanged(() => UserZoneDataGraphDataPoints);
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgPXUserZoneSetRegist, MessageTypes.Ok);
        }

        /// <summary>
        /// TeachingComand.CanExecuteの実装です、CommandにてButTon.ボタン自体の有効化/無効化を切り替えます。
        /// </summary>
        bool CanExecuteTeachingCommand()
        {
            // Teaching needs a live device and a file that is not open read-only.
            if (!IsOnline)
            {
                return false;
            }

            //ファイル起動では無効
            if (IsFileReadOnlyOpen)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// ティーチングコマンドの処理です。
        /// </summary>
        async void ExecuteTeachingCommand()
        {
            // Under a write lock only a message is shown. Otherwise the polling state is
            // remembered, polling stops, TeachingStart runs off the UI thread, and on success the
            // teaching dialog is shown before TeachingEnd runs the same way.
            if (AppSettings.Instance.IsWriteLock)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgWriteLock, MessageTypes.Ok);
                return;
            }
            // The previous polling state is restored at the end instead of forcing polling on, so
            // a paused view stays paused.
            bool pollingLastState = PollingManager.Instance.IsEnabled;
            // ポーリングを止める
            PollingManager.Instance.IsEnabled = false;

            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgPXTeachingEnter);
            var task = Task.Run(() =>
            {
                return PXController.TeachingStart();
            });

            await Task.WhenAll(task);

            ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();

            // Created before the success check, so its IsCanceled flag can be read below on both
            // paths.
            var dialog = new HGEngineeringTool.ViewModel.Dialogs.PXTeachingDialogVm(SelectedZoneIndex);
            
            if (task.Result)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(dialog);
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgPXTeachingLeave);

                task = Task.Run(() =>
                {
                    return PXController.TeachingEnd();
                });

                await Task.WhenAll(task);

                ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();
                // A failed TeachingEnd shows an error, but the zone graphs are still rebuilt
                // below.
                if (!task.Result)
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgPXTeachingError, MessageTypes.Ok);
                }
            }
            else
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgPXTeachingFailure, MessageTypes.Ok);
            }
            // 画面更新（送信ボタン・ティーチングボタン）
            RaiseAllPropertyChanged();

            //キャンセルしていないとき
            if (!dialog.IsCanceled)
            {
                // Unless the dialog was canceled, all three areas of the selected zone are rebuilt
                // as polygons, whatever their AreaSettingMode holds.
                for (var areaIndex = 0; areaIndex < 3; areaIndex++)
                {
                    ConvertPolygon(selectedZoneIndex, areaIndex);
                }
            }

            // ポーリングを再開
            PollingManager.Instance.IsEnabled = pollingLastState;

            //描画データの取得
            AreaSettingUpdate();
        }

        /// <summary>
        /// 各ゾーンで、ポリゴン設定に遷移した状態を描く処理です。
        /// 現在XMLに書き込んでいる保存データと違うことを設定画面で明示したいので、
        /// XMLの値と一時的な設定値で混乱しないようにボタンを押下するまで保持しています。
        /// </summary>
        void ExecuteChangePolygonCommand()
        {
           // Builds the selected area's graph as a polygon from DataPoints without checking
           // AreaSettingMode, so the drawing shows the polygon form at once.
           ConvertPolygon(selectedZoneIndex, selectedAreaIndex);

           AreaSettingUpdate();
        }

        /// <summary>
        /// 各ゾーンで、円弧設定に遷移した状態を描く処理です。
        /// 現在XMLに書き込んでいる保存データと違うことを設定画面で明示したいので、
        /// XMLの値と一時的な設定値で混乱しないようにボタンを押下するまで保持しています。
        /// </summary>
        void ExecuteChangeOvalCommand()
        {
            // Builds the arc fan from ArcPoints without checking AreaSettingMode.
            ConvertPie(selectedZoneIndex, selectedAreaIndex);

            AreaSettingUpdate();
        }

        /// <summary>
        /// アンドゥコマンドの処理です。
        /// </summary>
        void ExecuteUndoCommand()
        {
            // PopUndoList already refreshes the bindings and raises AreaSettingUpdated; this
            // repeats both after resetting the scaling rate.
            PopUndoList();
            ScalingRate = 100;
            RaiseAllPropertyChanged();
            AreaSettingUpdate();
        }

        /// <summary>
        /// アンドゥコマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteUndoCommand()
        {
            if (UndoList.Count() <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// リドゥコマンドの処理です。
        /// </summary>
        void ExecuteRedoCommand()
        {
            PopRedoList();
            ScalingRate = 100;
            RaiseAllPropertyChanged();
            AreaSettingUpdate();
        }

        /// <summary>
        /// リドゥコマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteRedoCommand()
        {
            if (RedoList.Count() <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 挿入コマンドの処理です。
        /// </summary>
        void ExecuteInsertCommand()
        {
            // Inserts a new polygon vertex in front of the selected one, at the midpoint in radius
            // and angle between it and the previous vertex. Example: previous R 1000 and Th 60,
            // selected R 2000 and Th 80 give R 1500 and Th 70 at the selected index.
            var targetZone = PXController.DisplaySettings.ZoneSetting[SelectedZoneIndex];
            var targetArea = targetZone.AreaSettings[SelectedAreaIndex];
            var dataPoints = targetArea.DataPoints;
            double tmpR = 0;
            double tmpTh = 0;
            // The new point takes the selected point's Th0, so it is drawn with the same mount
            // angle.
            double tmpTh0 = SelectedPointItem.Th0;
            int selectedIndex = SelectedPointItem.Index;

            // 選択していた頂点が、最後の頂点だった場合は、最後の頂点の半径・角度の平均を使用する
            if (SelectedPointItem.Index == dataPoints.Count)
            {
                // Branch taken when the selected Index equals the point count: the angle lies
                // halfway from the last point to 320, so a last Th of 300 gives 310, and the last
                // radius is kept.
                tmpR = dataPoints[selectedIndex - 1].R;
                tmpTh = (320 - dataPoints[selectedIndex - 1].Th) / 2 + dataPoints[selectedIndex - 1].Th;
            }
            // 選択していた頂点が、1つ目の頂点だった場合は、最初の頂点の半径・角度の平均を使用する
            else if (SelectedPointItem.Index == 0)
            {
                // First vertex: the angle lies halfway between 40 and the selected angle, so Th 80
                // gives 60, and the selected radius is kept.
                tmpR = SelectedPointItem.R;
                tmpTh = ((SelectedPointItem.Th - 40) / 2) + 40;
            }
            // 選択していた頂点が、最初や最後でない場合は、前後の頂点の半径・角度を使用する
            else
            {
                // 挿入位置の前後の頂点の、半径・角度それぞれの平均値を算出し挿入する
                tmpR = (dataPoints[(SelectedPointItem.Index) - 1].R + dataPoints[SelectedPointItem.Index].R) / 2;
                tmpTh = (dataPoints[(SelectedPointItem.Index) - 1].Th + dataPoints[SelectedPointItem.Index].Th) / 2;
            }

            //角度丸め処理
            tmpTh = Math.Floor((tmpTh - 0.24) / 0.5) * 0.5 + 0.5;

            // The snapped angle goes into the new point: 70 stays 70.0, while 62.3 becomes 62.5.
            PXPoint newPoint = new PXPoint(0, 0, 0, tmpR, tmpTh, tmpTh0);

            PushUndoList();

            // Inserting at selectedIndex pushes the selected point one place down; indices are
            // then renumbered to match positions.
            dataPoints.Insert(selectedIndex, newPoint);
            for (int i = 0; i < dataPoints.Count; i++)
            {
                dataPoints[i].Index = i;
            }

            //重なるポイントを判別して、渡すクラスのプロパティへ
            var duplicatedItems = dataPoints
                .GroupBy(item => item.Th)                       // 角度プロパティで要素をグループ化
                .Where(group => group.Count() > 1);     // 複数の要素が存在するグループのみを厳選


            // 重なっているポイントがある場合は判別する為のプロパティに値を保管
            foreach (var group in duplicatedItems)
            {
                int cnt = 1;
                foreach (var item in group)
                {
                    dataPoints[item.Index].Duplicate = cnt;
                    cnt++;
                }
            }

            ConvertPolygon(SelectedZoneIndex, SelectedAreaIndex);

            for (int i = 0; i < dataPoints.Count; i++)
            {
                // The new point is reselected by its exact R and Th; if another point has the same
                // pair, the last match is selected.
                if (dataPoints[i].R == tmpR && dataPoints[i].Th == tmpTh)
                {
                    SelectedPointItem = dataPoints[i];
                }
            }

            AreaSettingUpdate();

            OnPropertyChanged(() => IsModified);
        }

        /// <summary>
        /// 挿入コマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteInsertCommand()
        {
            // Allowed only for polygon areas with exactly one selected row and fewer than 40
            // points, so an insert can raise the count to 40 at most.
            var targetZone = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex];
            var targetArea = targetZone.AreaSettings[selectedAreaIndex];
            var dataPoints = targetArea.DataPoints;

            // 円弧設定時は、常に無効
            if (AreaSettingMode == AreaSettingModes.Arc)
            {
                return false;
            }
            // 複数選択時・40点以上の場合は、常に無効
            if (SelectedPointItems.Count != 1 || dataPoints.Count >= 40)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 削除コマンドの処理です。
        /// </summary>
        void ExecuteDeleteCommand()
        {
            var targetZone = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex];
            var targetArea = targetZone.AreaSettings[selectedAreaIndex];
            var dataPoints = targetArea.DataPoints;
            // Remembers the first selected point's Index to choose the next selection after
            // removal.
            int th = SelectedPointItems[0].Index;

            PushUndoList();

            // The loop ends only when SelectedPointItems is empty, so it relies on removing a
            // point from DataPoints also dropping it from the grid's selection collection.
            while (SelectedPointItems.Count > 0)
            {
                dataPoints.Remove(SelectedPointItems[0]);
            }

            for (int i = 0; i < dataPoints.Count; i++)
            {
                dataPoints[i].Index = i;
            }

            // After removal the selection moves to the point now at the remembered index, clamped
            // to the last point. Example: with 5 points, deleting index 4 leaves 4 points and
            // selects index 3.
            ConvertPolygon(SelectedZoneIndex, SelectedAreaIndex);
            // 削除した番目を参照
            SelectedPointItem = dataPoints[th > dataPoints.Count - 1 ? dataPoints.Count - 1 : th];

            AreaSettingUpdate();

            OnPropertyChanged(() => IsModified);
        }

        /// <summary>
        /// 削除コマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteDeleteCommand()
        {
            // Works on the points that would remain: all DataPoints minus the selected ones,
            // skipping any with Index -1.
            var tmp = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex].DataPoints.Except(SelectedPointItems).Where(point => !(point.Index == -1));
            // 円弧設定時は、常に無効
            if (AreaSettingMode == AreaSettingModes.Arc)
            {
                return false;
            }
            // 削除後、3頂点を満たさない、もしくはクロスラインになる場合は無効
            if (tmp.Count() < 3)
            {
                return false;
            }

            // Consecutive remaining angles may differ by at most 180, and so may the wrap from the
            // last back to the first. Example: angles 40, 100, 300 fail at the gap of 200; angles
            // 40, 150, 250 pass, and the wrap gives (40 - 250 + 360) % 360 = 150.
            for (int i = 0; i < tmp.Count() - 1; i++)
            {
                if (tmp.ElementAt(i + 1).Th - tmp.ElementAt(i).Th > 180)
                {
                    return false;
                }
            }

            if ((tmp.ElementAt(0).Th - tmp.ElementAt(tmp.Count() - 1).Th + 360) % 360 > 180)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ゾーンコピーコマンドの処理です。
        /// </summary>
        void ExecuteZoneCopyCommand()
        {
            // Keeps a reference to the live area, so changes made to it before pasting are what
            // gets pasted.
            clipBoardAreaSettings = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex];
            ZonePasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ゾーンコピーコマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteZoneCopyCommand()
        {
            return true;
        }

        /// <summary>
        /// ゾーンペーストコマンドの処理です。
        /// </summary>
        void ExecuteZonePasteCommand()
        {
            // Copies enable state, mode, polygon points and arc points into the selected area
            // after an undo push; the target's delay times and minimum detection size stay as they
            // were.
            var targetZone = PXController.DisplaySettings.ZoneSetting[SelectedZoneIndex];
            var targetArea = targetZone.AreaSettings[SelectedAreaIndex];

            PushUndoList();

            targetArea.IsEnable = clipBoardAreaSettings.IsEnable;
            targetArea.AreaSettingMode = clipBoardAreaSettings.AreaSettingMode;
            // The points are copied, so later edits of either area leave the other alone.
            targetArea.DataPoints = new ObservableCollection<PXPoint>(clipBoardAreaSettings.DataPoints.Select(p => new PXPoint(p)));
            targetArea.ArcPoints[0] = new PXPoint(clipBoardAreaSettings.ArcPoints[0]);
            targetArea.ArcPoints[1] = new PXPoint(clipBoardAreaSettings.ArcPoints[1]);

            if (targetArea.AreaSettingMode == AreaSettingModes.Polygon)
            {
                ConvertPolygon(SelectedZoneIndex, SelectedAreaIndex);
            }
            else
            {
                ConvertPie(SelectedZoneIndex, SelectedAreaIndex);
            }
            RaiseAllPropertyChanged();//でコピー状態のデータを復元する。
            AreaSettingUpdate();
            // The clipboard empties after one paste, which disables ZonePasteCommand until the
            // next copy.
            clipBoardAreaSettings = null;
            ZonePasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ゾーンペーストコマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteZonePasteCommand()
        {
            if (clipBoardAreaSettings == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ゾーン拡縮コマンドの処理です。
        /// </summary>
        void ExecuteZoneScalingCommand()
        {
            // Multiplies every radius of the selected area by ScalingRate / 100 and leaves angles
            // alone. Example: a rate of 150 turns R 2000 into 3000.
            var selectedAreaZone = PXController.DisplaySettings.ZoneSetting[selectedZoneIndex].AreaSettings[selectedAreaIndex];
            var scaling = ScalingRate;

            PushUndoList();

            if (selectedAreaZone.AreaSettingMode == AreaSettingModes.Polygon)
            {
                for (int i = 0; i < selectedAreaZone.DataPoints.Count; i++)
                {
                    selectedAreaZone.DataPoints[i].R *= scaling * 0.01;
                }
                ConvertPolygon(selectedZoneIndex, selectedAreaIndex);
            }
            else
            {
                // Arc mode scales both endpoints by the same factor.
                selectedAreaZone.ArcPoints[0].R *= scaling * 0.01;
                selectedAreaZone.ArcPoints[1].R *= scaling * 0.01;
                ConvertPie(selectedZoneIndex, selectedAreaIndex);
            }
            RaiseAllPropertyChanged();
            AreaSettingUpdate();
            ZonePasteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ゾーン拡縮コマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteZoneScalingCommand()
        {
            // At 100 scaling would change nothing, so the command is disabled.
            if (ScalingRate == 100)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ストップコマンドの処理です。
        /// </summary>
        void ExecuteStopCommand()
        {
            // ポーリングを止める（コントローラとのデータ通信）
            PollingManager.Instance.IsEnabled = false;
            // 描画を止める
            IsViewGraphUpdating = false;

            // Stop turns off both polling and drawing and clears the controller's view data, then
            // raises GraphUpdated so the emptied data is drawn.
            PXController.ClearViewGraphData();
            GraphUpdate();

            StopCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
            PlayCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ストップコマンドの有効/無効制御です。
        /// </summary>
        bool CanExecuteStopCommand()
        {
            // センサに接続していなければ無効
            if (!PXController.IsOnline)
            {
                // Stop is available online while either polling or drawing is on, Pause only while
                // polling is on, and Play only while polling is off. After Pause, drawing stays
                // on, so Stop remains available.
                return false;
            }

            // 更新状態であれば有効（ポーリング or 描画更新）
            if (PollingManager.Instance.IsEnabled || IsViewGraphUpdating)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 一時停止コマンドの処理です。
        /// </summary>
        void ExecutePauseCommand()
        {
            // ポーリングを止める（コントローラとのデータ通信）
            PollingManager.Instance.IsEnabled = false;

            StopCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
            PlayCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 一時停止コマンドの有効/無効制御です。
        /// </summary>
        bool CanExecutePauseCommand()
        {
            // センサに接続していなければ無効
            if (!PXController.IsOnline)
            {
                return false;
            }

            // ポーリング状態であれば有効にして、描画は止めない
            // 一時停止後に再生した時に描画が止まってしまうので、描画は止めない
            if (PollingManager.Instance.IsEnabled)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 再生コマンドの処理です。
        /// </summary>
        void ExecutePlayCommand()
        {
            // ポーリングを開始する（コントローラとのデータ通信）
            PollingManager.Instance.IsEnabled = true;
            // 描画を開始
            IsViewGraphUpdating = true;

            // Play turns both flags on, so it resumes from Stop as well as from Pause.
            StopCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
            PlayCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 再生コマンドの有効/無効制御です。
        /// </summary>
        bool CanExecutePlayCommand()
        {
            // センサに接続していなければ無効
            if (!PXController.IsOnline)
            {
                return false;
            }

            // 一時停止中であれば有効
            if (PollingManager.Instance.IsEnabled)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Receives an ErrorCode from the graph control and shows the matching message; unknown
        /// codes are ignored.
        /// </summary>
        void ExecuteViewGraphErrorCommand(object errorNo)
        {
            switch (errorNo)
            {
                case ErrorCode.CannotDraw:
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog("ゾーンが原点を含むように移動してください。", MessageTypes.Ok);
                    break;

                case ErrorCode.CannotDrop:
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog("頂点が不感帯の外になるように移動してください。", MessageTypes.Ok);
                    break;

                case ErrorCode.OutOfRange:
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog("頂点の距離が4m以内になるように移動してください。", MessageTypes.Ok);
                    break;

                case ErrorCode.CrossLine:
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog("頂点の角度が前後の頂点の角度を超えないように移動してください。", MessageTypes.Ok);
                    break;

                default:
                    break;
            }
        }
        #endregion CommandProc

        /// <summary>
        /// 複数のポイントが選択された場合に発生するイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void SelectedPointCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // 挿入・削除の有効/無効を更新
            InsertCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// アンドゥ（元に戻す）の配列の繰り出し処理です。
        /// </summary>
        void PopUndoList()
        {
            // Saves the current DisplaySettings to RedoList under the undo entry's zone, area and
            // point, so redo later returns to the same selection.
            var bkup = new PXController.SettingTabPageSettings(UndoList.Last().SelectedZoneIndex, UndoList.Last().SelectedAreaIndex, UndoList.Last().SelectedPointItem, PXController.DisplaySettings);
            RedoList.Add(bkup);

            var settings = UndoList.Last();

            // The entry's points get the current mount angle in Th0 before its ZoneSetting becomes
            // the live one.
            RestorePXControllerSettingTabPageSettings(settings);

            // Only ZoneSetting is taken from the entry; other DisplaySettings fields such as
            // MountAngle keep their current values.
            PXController.DisplaySettings.ZoneSetting = settings.DisplaySettings.ZoneSetting;

            // Area first, then zone: the zone setter also resets ScalingRate, and both setters
            // refresh every binding.
            SelectedAreaIndex = settings.SelectedAreaIndex;
            SelectedZoneIndex = settings.SelectedZoneIndex;

            RaiseAllPropertyChanged();
            AreaSettingUpdate();

            // The point is selected after AreaSettingUpdated has fired for the restored areas.
            SelectedPointItem = settings.SelectedPointItem;

            // The entry is removed only after it has been applied.
            UndoList.RemoveAt(UndoList.Count() - 1);
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            OnPropertyChanged(() => IsModified);

        }

        /// <summary>
        /// リドゥ（やり直し）の配列の繰り出し処理です。
        /// </summary>
        void PopRedoList()
        {
            // Mirror of PopUndoList: the current state goes onto UndoList, and the last redo entry
            // is applied the same way and then removed.
            var bkup = new PXController.SettingTabPageSettings(RedoList.Last().SelectedZoneIndex, RedoList.Last().SelectedAreaIndex, RedoList.Last().SelectedPointItem, PXController.DisplaySettings);
            UndoList.Add(bkup);

            var settings = RedoList.Last();

            RestorePXControllerSettingTabPageSettings(settings);

            PXController.DisplaySettings.ZoneSetting = settings.DisplaySettings.ZoneSetting;

            SelectedAreaIndex = settings.SelectedAreaIndex;
            SelectedZoneIndex = settings.SelectedZoneIndex;

            RaiseAllPropertyChanged();
            AreaSettingUpdate();

            SelectedPointItem = settings.SelectedPointItem;

            RedoList.RemoveAt(RedoList.Count() - 1);
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 描画の内部結合に必要な処理です。
        /// 取得したXML上の値はGUI設置角度の影響を受けていないので、補正をかけます。
        /// </summary>
        /// <param name="settings"></param>
        void RestorePXControllerSettingTabPageSettings(PXController.SettingTabPageSettings settings)
        {
            // Walks every zone and area of the entry, setting Th0 on polygon and arc points and
            // rebuilding each graph in its mode, then sets Th0 on the stored selected point.
            foreach (var zone in settings.DisplaySettings.ZoneSetting)
            {
                foreach (var area in zone.AreaSettings)
                {
                    foreach (var point in area.DataPoints)
                    {
                        point.Th0 = MountAngle;
                    }

                    foreach (var point in area.ArcPoints)
                    {
                        point.Th0 = MountAngle;
                    }

                    if (area.AreaSettingMode == AreaSettingModes.Polygon)
                    {
                        ConvertPolygon(zone.No - 1, area.No);
                    }
                    else
                    {
                        ConvertPie(zone.No - 1, area.No);
                    }
                }
            }

            if (settings.SelectedPointItem != null)
            {
                settings.SelectedPointItem.Th0 = MountAngle;
            }
        }

        /// <summary>
        /// DataPointsのコピーです。
        /// </summary>
        void ZoneSettingCopyForGraph()
        {
            // Rebuilds graphs for 16 zones of 3 areas each in their current mode, then sets every
            // preview and outline point to the current mount angle.
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (ZoneSelectorItems[i].AreaSettings[j].AreaSettingMode == AreaSettingModes.Polygon)
                    {
                        ConvertPolygon(i, j);
                    }
                    else
                    {
                        ConvertPie(i, j);
                    }
                }
            }

            //ユーザーゾーンを描くためのポイントデータのTh座標を参照して、データ更新漏れがないか
            foreach (var pointSeries in UserZoneDataGraphDataPoints)
            {
                foreach (PXPoint point in pointSeries)
                {
                    point.Th0 = MountAngle;
                }

                //描画切り替えの為
                if (pointSeries.Count > 0)
                {
                    pointSeries.Move(0, 0);
                }
            }

            foreach (var point in UndetectAreaSeries)
            {
                point.Th0 = MountAngle;
            }

            //描画切り替えの為
            UndetectAreaSeries.Move(0, 0);

        }



        /// <summary>
        /// Pieの描画処理です。
        /// 円弧の描画に必要なポイント群を取得します。
        /// </summary>
        /// <param name="zoneindex"></param>
        /// <param name="areaIndex"></param>

        void ConvertPie(int zoneindex, int areaIndex)
        {
            // Builds an arc area's drawing: the origin, then points from the smaller to the larger
            // endpoint angle at the first endpoint's radius, then the origin again.
            var arc = PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].ArcPoints;
            double thMin = Math.Min(arc[0].Th, arc[1].Th);
            double thMax = Math.Max(arc[0].Th, arc[1].Th);
            // The zone on screen is sampled every 0.5 degrees, other zones every 10. Example:
            // angles 40 to 100 give 121 arc points for the selected zone and 7 for another, each
            // plus the two origin points.
            double thStep = SelectedZoneIndex != zoneindex ? 10 : 0.5;
            // Th0 is taken from the first endpoint and applied to every generated point.
            double tmpTh0 = arc[0].Th0;

            // ポイントを複製する
            for (int i = 0; i < arc.Count; i++)
            {
                // Each endpoint is replaced by a copy of itself, which makes the collection raise
                // a Replace change that bindings can react to.
                arc[i] = new PXPoint(arc[i]);
            }

            var graphDataPoints = PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].GraphDataPoints;
            // Cleared first, so a disabled area or a drag in progress leaves the graph empty.
            graphDataPoints.Clear();

            // 有効状態/グラフ更新中は要素を追加する
            if (PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].IsEnable &&
                !IsDragging)
            {
                graphDataPoints.Add(new PXPoint(0, 0, 0, 0));

                for (var th = thMin; th <= thMax; th += thStep)
                {
                    graphDataPoints.Add(new PXPoint(0, 0, 0, arc[0].R, th, tmpTh0));
                }
                graphDataPoints.Add(new PXPoint(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Polygonの描画処理です。
        /// ポリゴンの描画に必要なポイント群を取得します。
        /// </summary>
        void ConvertPolygon(int zoneindex, int areaIndex)
        {
            // Delegates to PXPoint.ConvertPolygon to fill GraphDataPoints from DataPoints when the
            // area is enabled and no drag is running; otherwise the graph is emptied.
            var dataPoints = PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].DataPoints;
            var cvtDataPoints = PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].GraphDataPoints;

            // 有効状態/グラフ更新中は要素を追加する
            if (PXController.DisplaySettings.ZoneSetting[zoneindex].AreaSettings[areaIndex].IsEnable &&
                !IsDragging)
            {
                PXPoint.ConvertPolygon(dataPoints, cvtDataPoints);
            }
            else
            {
                // それ以外は常に空にする
                cvtDataPoints.Clear();
            }
        }

        #region OurCallBack
        /// <summary>
        /// コピー完了時の処理です。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCopyCompleted(object sender, EventArgs e)
        {
            // Raised by the controller after a copy; bindings and area drawings are refreshed.
            RaiseAllPropertyChanged();
            AreaSettingUpdate();
        }

        /// <summary>
        /// センサ画面のエリア設定用デバイス情報の読み書き処理の参照、編集
        /// </summary>
        void AreaSettingUpdate()
        {
            AreaSettingUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// スキャンエリア監視画像の更新を通知します。
        /// </summary>
        void GraphUpdate()
        {
            GraphUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// ポイント選択状態の編集
        /// </summary>
        void SelectedPointUpdate()
        {
            SelectedPointUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// スキャンエリア監視画像の更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Controller_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Live scan data is taken only while the tab is shown and drawing is on; a change
            // named "ViewDatas" replaces ViewDataItems with the controller's ViewGraphDatas
            // collection and raises GraphUpdated.
            if (IsSetting)
            {
                if (IsViewGraphUpdating)
                {
                    switch (e.PropertyName)
                    {
                        case "ViewDatas":
                            ViewDataItems = PXController.ViewGraphDatas;
                            OnPropertyChanged(() => ViewDataItems);
                            GraphUpdate();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 新規ファイル起動した時の処理に実装が反応するように
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Instance_EventSettingsFileChanged(object sender, EventArgs e)
        {
            // Rereads the presets from the newly opened settings file and rebuilds captions and
            // previews the same way as the constructor.
            userZoneSetting = AppSettings.Instance.PXUserZoneSetting;

            // The preset buttons show the names of the file now read, as at construction.
            UserZoneDataName1 = userZoneSetting.UserZoneDataName[0] ?? "name1";
            UserZoneDataName2 = userZoneSetting.UserZoneDataName[1] ?? "name2";
            UserZoneDataName3 = userZoneSetting.UserZoneDataName[2] ?? "name3";
            UserZoneDataName4 = userZoneSetting.UserZoneDataName[3] ?? "name4";

            // A new array replaces the old one, so the PropertyChanged for
            // UserZoneDataGraphDataPoints below is what lets bindings see it.
            UserZoneDataGraphDataPoints = new ObservableCollection<PXPoint>[12];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    UserZoneDataGraphDataPoints[i * 3 + j] = new ObservableCollection<PXPoint>();
                    if (userZoneSetting.UserZoneDataIsEnable[i * 3 + j])
                    {
                        if (userZoneSetting.UserZoneDataAreaSettingMode[i * 3 + j] == AreaSettingModes.Polygon)
                        {
                            PXPoint.ConvertPolygon(
                                new ObservableCollection<PXPoint>(userZoneSetting.UserZoneDataPoints[i * 3 + j]),
                                UserZoneDataGraphDataPoints[i * 3 + j]);
                        }
                        else
                        {
                            PXPoint[] tmpArc = new PXPoint[] {
                        userZoneSetting.UserZoneDataPointsArc[i * 3 + j][0],
                        userZoneSetting.UserZoneDataPointsArc[i * 3 + j][1] };

                            double tmpThmin = Math.Min(tmpArc[0].Th, tmpArc[1].Th);
                            double tmpThmax = Math.Max(tmpArc[0].Th, tmpArc[1].Th);

                            var tmp = UserZoneDataGraphDataPoints[i * 3 + j];
                            tmp.Clear();
                            tmp.Add(new PXPoint(0, 0, 0, 0));
                            for (double th = tmpThmin; th <= tmpThmax; th += 5)
                            {
                                tmp.Add(new PXPoint(0, 0, 0, tmpArc[0].R, th, 0));
                            }
                            tmp.Add(new PXPoint(0, 0, 0, 0));

                        }
                        // Previews again start with Th0 0 here; the mount angle is applied later
                        // by MountAngle, DragLeave or ZoneSettingCopyForGraph.
                        foreach (var p in UserZoneDataGraphDataPoints[i * 3 + j])
                        {
                            p.Th0 = 0;
                        }
                    }
                }
            }

            OnPropertyChanged(() => UserZoneDataGraphDataPoints);

            OnPropertyChanged(() => UserZoneDataName1);
            OnPropertyChanged(() => UserZoneDataName2);
            OnPropertyChanged(() => UserZoneDataName3);
            OnPropertyChanged(() => UserZoneDataName4);
            // The enable flags are raised too, because they depend on the reloaded names.
            OnPropertyChanged(() => IsEnableUserZoneData1);
            OnPropertyChanged(() => IsEnableUserZoneData2);
            OnPropertyChanged(() => IsEnableUserZoneData3);
            OnPropertyChanged(() => IsEnableUserZoneData4);
        }
        #endregion OurCallBack
    }
}
