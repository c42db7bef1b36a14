/*
 * Models one serial communication unit and the controllers under it, and is saved as the root of a
 * project file. An online unit is built from a Device and picks its IHGComm from the serial
 * protocol. An offline unit is built from a Product and has no comm. Controllers are attached to
 * the unit and reach the line through Comm. UpdateUnit probes controller numbers upward and adds
 * each one that answers, keeping the list sorted by ControllerNo. After a file is loaded,
 * OnDeserialized gives the unit a new Id and reattaches its children.
 */
using CommonUI.UserControls.DeviceTree;
using Solriro.Models;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT;
using HGEngineeringTool.Model.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using static Solriro.Types.ConetEnums;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// HG通信ユニット（1本のシリアル回線）とその配下のコントローラ
    /// プロジェクトファイルのルートとして保存される
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class HGUnit : ConetDevice, IDeviceTreeItem
    {
        /// <summary>
        /// 接続できるコントローラの最大数
        /// </summary>
        private const int MaxControllerCount = 15;

        #region Field
        /// <summary>
        /// 配下のコントローラ
        /// </summary>
        [DataMember(Name = "Children")]
        private List<HGController> children = new List<HGController>();

        /// <summary>
        /// 通信インスタンス（オンライン時のみ）
        /// </summary>
        [NonSerialized]
        private IHGComm comm;

        /// <summary>
        /// Tree-view state fields with no DataMember, so a DataContract save leaves them out and a
        /// loaded unit starts with their defaults.
        /// </summary>
        private bool isClipping;
        private bool isSelected;
        private bool isExpanded;
        private Visibility visibility;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ（接続中のユニット）
        /// 通信方式はシリアル設定のプロトコルから決める
        /// </summary>
        /// <param name="device">機器情報</param>
        public HGUnit(Device device) : this(device, CreateComm(device.ConnectionInfo.SerialOptions))
        {
        }

        /// <summary>
        /// コンストラクタ（オフラインのユニット）
        /// </summary>
        /// <param name="product">機器情報</param>
        public HGUnit(Product product) : base(product)
        {
            // No comm is passed here, so Comm stays null and controllers of an offline unit have
            // no line to talk on.
            IsEnabled = true;
            LoadDeviceImage();
        }

        /// <summary>
        /// コンストラクタ（通信インスタンス指定）
        /// </summary>
        /// <param name="device">機器情報</param>
        /// <param name="comm">HGModbusAsciiComm、HGModbusRtuComm、HgSerialPortのいずれか</param>
        public HGUnit(Device device, IHGComm comm) : base(device)
        {
            // The comm is stored before anything else, and Id is taken from the device code string
            // rather than from GetUniqueId.
            this.comm = comm;
            IsEnabled = true;
            Id = device.DeviceId.DeviceCodeString;
            LoadDeviceImage();
        }
        #endregion

        #region Property
        /// <summary>
        /// 配下のコントローラ（ControllerNo昇順）
        /// </summary>
        public List<HGController> Children_
        {
            // Returns the live list. Items added through it skip AttachUnit, the ControllerNo sort
            // and the Children/HasChildrenItem notifications that AddController performs.
            get { return children; }
        }

        /// <summary>
        /// 通信インスタンス、配下のコントローラが使う
        /// </summary>
        internal IHGComm Comm
        {
            // Null for offline units, and also after loading from a file, because the field is
            // NonSerialized and OnDeserialized does not recreate it.
            get { return comm; }
        }
        #endregion

        #region IDeviceTreeItem Members
        public DeviceTreeItemTypes DeviceTreeItemTypes => DeviceTreeItemTypes.Parent;

        /// <summary>
        /// The unit is always the top-level tree item, so its sequence is fixed at 0.
        /// </summary>
        public int SequenceNo
        {
            get { return 0; }
        }

        public string ModelName
        {
            get { return ProductInfo?.Name; }
        }

        public int ErrorCount
        {
            // Sums the counts of all controllers, so a unit with no controllers reports 0.
            get { return children.Sum(c => c.ErrorCount); }
        }

        public int WarningCount
        {
            get { return children.Sum(c => c.WarningCount); }
        }

        /// <summary>
        /// 接続媒体の種類
        /// オフラインの場合は製品IDから求める
        /// </summary>
        public ConnectionTypes ConnectionType
        {
            get
            {
                // Online units report the type recorded on the live connection.
                if (IsOnline)
                {
                    return DeviceInfo.ConnectionInfo.Type;
                }

                ConnectionTypes type;
                // If ProductInfo.Key is not in the mapping, TryGetValue leaves type at the enum
                // default, and that value is returned.
                AppManager.ConnectionTypeMapping.TryGetValue(ProductInfo.Key, out type);
                return type;
            }
        }

        public ConnectionStatus ConnectionState
        {
            get
            {
                return IsOnline ? DeviceInfo.ConnectionInfo.ConnectionState : ConnectionStatus.None;
            }
            set
            {
                // Offline units have no DeviceInfo connection, so a set is silently ignored and no
                // notification is raised.
                if (IsOnline)
                {
                    DeviceInfo.ConnectionInfo.ConnectionState = value;
                    OnPropertyChanged(() => ConnectionState);
                }
            }
        }

        public bool HasChildrenItem
        {
            get { return children.Count > 0; }
        }

        public bool IsClipping
        {
            get { return isClipping; }
            set
            {
                isClipping = value;
                OnPropertyChanged(() => IsClipping);
            }
        }

        /// <summary>
        /// デバイスツリーの子アイテム（ControllerNo降順）
        /// </summary>
        public List<IDeviceTreeItem> Children
        {
            // Builds a new list on every call, sorted by descending SequenceNo; for example,
            // sequences 0, 1, 2 come out as 2, 1, 0. Adding to the returned list does not change
            // the unit.
            get { return children.OrderBy(c => -c.SequenceNo).Cast<IDeviceTreeItem>().ToList(); }
        }

        public DisplayStates DisplayState
        {
            // Any error in any controller greys out the whole unit.
            get { return ErrorCount > 0 ? DisplayStates.Disable : DisplayStates.None; }
        }

        public string DisplayStateText
        {
            get { return string.Empty; }
        }

        public string OperationAppText
        {
            get { return string.Empty; }
        }

        public string MeasuredValueText
        {
            get { return string.Empty; }
        }

        public string MeasuredValueDetailText
        {
            get { return string.Empty; }
        }

        public IoTFlagTypes IoTFlagType
        {
            get { return IoTFlagTypes.None; }
        }

        public string HeadTypeText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 構成の編集は配下のコントローラのボタンから行う
        /// </summary>
        public bool IsAddDeviceButtonEnabled
        {
            get { return false; }
        }

        public bool IsEnabled { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// 選択状態、配下のコントローラに親の選択状態を伝える
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Children are told before the unit's own change is raised, so bindings that read
                // either value see a consistent state.
                children.ForEach(c => c.IsParentSelected = value);
                OnPropertyChanged(() => IsSelected);
            }
        }

        public bool IsLastItem
        {
            get { return false; }
            // Setters discard the value; a unit is never last in a list and never has a selected
            // parent.
            set { }
        }

        public bool IsParentSelected
        {
            get { return false; }
            set { }
        }

        public bool IsMaster
        {
            get { return false; }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                OnPropertyChanged(() => Visibility);
            }
        }

        public bool IsLabelError { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// コントローラを追加する
        /// </summary>
        /// <param name="controller">追加するコントローラ</param>
        public void AddController(HGController controller)
        {
            // Attaching first gives the controller its unit (and the comm) before it becomes
            // visible in the list. The sort then keeps Children_ in ascending ControllerNo even
            // when controllers are added out of order.
            controller.AttachUnit(this);
            children.Add(controller);
            children.Sort((a, b) => a.ControllerNo.CompareTo(b.ControllerNo));
            OnPropertyChanged(() => Children);
            OnPropertyChanged(() => HasChildrenItem);
        }

        /// <summary>
        /// コントローラを全て外す
        /// </summary>
        public void ClearController()
        {
            // Only empties the list; the removed controllers are not detached from this unit.
            children.Clear();
            OnPropertyChanged(() => Children);
            OnPropertyChanged(() => HasChildrenItem);
        }

        /// <summary>
        /// RS-485の検索で、このアドレスにユニットが応答するかを調べる
        /// </summary>
        /// <returns>応答があればtrue</returns>
        public bool SearchForRs485Device()
        {
            // A throwaway controller numbered 0 is attached but never added, so the only outcome
            // is whether ReadSettings succeeded.
            var probe = new HGController(null) { ControllerNo = 0 };
            probe.AttachUnit(this);
            return probe.ReadSettings();
        }

        /// <summary>
        /// 接続中のユニットから、応答するコントローラを順に読み込む
        /// </summary>
        /// <returns>1台以上読み込めればtrue</returns>
        public bool UpdateUnit()
        {
            // Numbering starts at the current child count, on the assumption that existing
            // children hold numbers 0..Count-1. With no children, numbers 0 to 14 are tried; with
            // 3 children, numbers 3 to 14. The loop stops at the first number that does not
            // answer.
            for (byte no = (byte)children.Count; no < MaxControllerCount; no++)
            {
                var controller = new HGController(null) { ControllerNo = no };
                controller.AttachUnit(this);
                // The state is captured before the read, so it can be put back if this probe
                // fails.
                var connectionState = ConnectionState;
                if (!controller.ReadSettings())
                {
                    // 最後のコントローラの次の番号は応答しない。その探りで接続状態をエラーにしない
                    if (children.Count > 0)
                    {
                        // With no children found, the failure state from the read is left in place
                        // so the caller sees the error.
                        ConnectionState = connectionState;
                    }
                    break;
                }

                // 製品は応答したコントローラが報告する製品IDから決める
                controller.ReadInfo();
                // ReadInfo must run before AddController so that the controller has its product
                // when the notifications fire.
                AddController(controller);
            }

            ConetLog.Print(LogLevels.Info, LogTypes.HGT, $"HGユニットのコントローラ数: {children.Count}");
            // The count includes controllers that already existed before the call, not only those
            // found now.
            return children.Count > 0;
        }

        /// <summary>
        /// 開いたプロジェクトファイルの版数に合わせて内容を整える
        /// 古い版数で保存されていない設定は既定値にする
        /// </summary>
        /// <param name="fileVersion">ファイルの版数</param>
        public void UpdateFileVersion(Version fileVersion)
        {
            foreach (var controller in children)
            {
                // Files from older versions may lack Settings. A default HGControllerSetting is
                // created so the later DeepCopy and any use of Settings have an object to work
                // with.
                if (controller.Settings == null)
                {
                    ConetLog.Print(LogLevels.Info, LogTypes.HGT, $"ファイル版数 {fileVersion} に設定が無いため既定値にします");
                    controller.Settings = new HGControllerSetting();
                }

                // Runs for every controller, so the display copy is always a separate object equal
                // to Settings; editing it does not change Settings.
                controller.DisplaySettings = DeepCopyHelper.DeepCopy(controller.Settings);
            }
        }

        /// <summary>
        /// ユニットの設定（ラベル）を接続先のユニットに引き継ぐ
        /// </summary>
        /// <param name="unit">引き継ぎ先のユニット</param>
        public void Copy(HGUnit unit)
        {
            // Only the label carries over to the target. The notification is raised on the target
            // unit, not on this one.
            unit.Label = Label;
            unit.OnPropertyChanged(() => unit.Label);
        }

        /// <summary>
        /// シリアル設定のプロトコルから通信インスタンスを作る
        /// </summary>
        private static IHGComm CreateComm(SerialOptions options)
        {
            // MEWTOCOL485ASCII and MEWTOCOLMODBUS have dedicated comm types; every other protocol
            // value falls through to HGModbusRtuComm.
            switch (options.ProtocolType)
            {
                case ProtocolTypes.MEWTOCOL485ASCII:
                    return new HGModbusAsciiComm(options);
                case ProtocolTypes.MEWTOCOLMODBUS:
                    return new HgSerialPort(options);
                default:
                    return new HGModbusRtuComm(options);
            }
        }

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A fresh Id is generated instead of reusing a saved one. Children are reattached
            // because the link to this unit is restored only through AttachUnit.
            Id = GetUniqueId();
            IsEnabled = true;
            children.ForEach(c => c.AttachUnit(this));
            LoadDeviceImage();
        }
        #endregion
    }
}
