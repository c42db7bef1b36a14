/*
 * Represents one IO-Link device in the device tree. It builds an editable parameter grid from the
 * device's IODD description and reads and writes parameter values and process data through the
 * injected sendCommand delegate. It also derives the tree's status display from process data and
 * event codes. RebuildParameters turns the IODD menu model into PropertyGridItem objects and
 * records each parameter's datatype and write-only flag, keyed by (index, subindex);
 * GetDeviceParameter and SetDeviceParameter need those tables, so a rebuild must come before any
 * read or write. Copy and Paste move values between two devices with equal vendor and device IDs
 * by matching grid items on Id and Name.
 */
using Solriro.Drivers.EZSocket;
using Conet.Extensions;
using Solriro.Models;
using static Solriro.Types.ConetEnums;
using ConetCommon.Logs;
using SolveRex;
using HGEngineeringTool.Utilities.BitExtractors;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Model.Classes;
using HGEngineeringTool.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CommonUI.UserControls.DeviceTree;
using CommonUI.UserControls.PropertyGrid;
using System.IO;
using System.Windows.Media;
using System.Reflection;
using Microsoft.Win32;
using ConetCommon.Utilities.Helpers;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD;
using System.Windows.Media.Media3D;
using System.Xml.Schema;
using HGEngineeringTool.Properties;

namespace HGEngineeringTool.Model
{
	public class IOLinkDevice : ConetDevice, IMonitor, IMaintenance, ISetting, IDeviceTreeItem
	{
		/// <summary>
		/// Parameter indices read by ReadMaintenanceInfo with subindex 0, each decoded as a 32-bit
		/// value; only devices for which IsLorvolinMaintenanceDevice is true are queried.
		/// </summary>
		private const UInt16 OperatingTimeIndex = 0x00a3;			/// 運転時間
		private const UInt16 WriteCountIndex = 0x00a4;				/// 書き込み回数

		#region 第二次要求対象機種に追加

		/// <summary>
		/// Masks applied to the first byte of the reversed process data input in ReadErrorAndAlarm.
		/// 0x20 tests the single notification bit, and 0xC0 keeps the top two bits, which are
		/// shifted down by 6 to give a status from 0 to 3. For a first byte of 0xA0, the
		/// notification bit is set and the status is (0xA0 &amp; 0xC0) &gt;&gt; 6 = 2.
		/// </summary>
		private const Byte NotificationMask = 0x20;
		private const Byte NotificationStateMask = 0xC0;
		/// <summary>
		/// Parameter indices read for an event code in ReadErrorAndAlarm: the first for Error or
		/// Warning status, the second for Caution, and the third when only the notification bit is
		/// set.
		/// </summary>
		private const UInt16 ErrorEventIndex = 0x0025;								/// Errorイベントコード
		private const UInt16 ExchangeEventIndex = 0x0ffa;							/// Exchangeイベントコード　当社ではcurrentEventと呼称
		private const UInt16 NotificationEventIndex = 0x00a9;         /// Notificationイベントコード　外れたら知らせる

		#endregion

		/// <summary>
		/// Description for this device; null when none has been imported, in which case images,
		/// ModelName and CanPaste take their fallback paths.
		/// </summary>
		private IODDInfo iodd;
		/// <summary>
		/// Sends a command and reports success; any reply is read back from the command's Data.
		/// Only the first constructor assigns it, so a device built from a product selection holds
		/// null, which ReadSettings checks before reading.
		/// </summary>
		private Func<EZSCommandBase, bool> sendCommand;
		/// <summary>
		/// Cached by DeviceVariant after the first successful match on ProductId.
		/// </summary>
		private DeviceVariant_t deviceVariant;
		/// <summary>
		/// Latest raw input bytes from the controller's buffer memory, filled by ReadProcessData
		/// and decoded by ReadErrorAndAlarm and GetProcessDataText.
		/// </summary>
		private Byte[] processDataIn;
		private Byte[] processDataOut;
		/// <summary>
		/// ReadProcessData and WriteProcessData exchange data with the controller only while this
		/// is not Virtual.
		/// </summary>
		private DeviceTypes deviceType = DeviceTypes.Real;
		/// <summary>
		/// Filled as a side effect of CreatePropertyGridItems and cleared by RebuildParameters, so
		/// both tables describe the grid built last. A later leaf with the same (index, subindex)
		/// overwrites the earlier datatype entry.
		/// </summary>
		private readonly Dictionary<(UInt16, Byte), Datatype_t> parameterDatatypes = new Dictionary<(UInt16, Byte), Datatype_t>();	/// パラメータ(インデックス, サブインデックス)のデータ型
		/// <summary>
		/// Keys of parameters whose access rights are write-only; GetDeviceParameter skips these
		/// keys when reading values from the device.
		/// </summary>
		private readonly HashSet<(UInt16, Byte)> writeOnlyParameters = new HashSet<(UInt16, Byte)>();	/// 読み出せない(書き込み専用の)パラメータ(インデックス, サブインデックス)

		/// <summary>
		/// Builds a device found on the network. The label comes from the product name for five
		/// listed product keys and otherwise from the label saved in AppSettings. Device and vendor
		/// images are loaded on the UI thread, with fallbacks when the files are missing.
		/// </summary>
		public IOLinkDevice(Func<EZSCommandBase, bool> sendCommand, Solriro.Models.Device device, IODDInfo iodd, string productId, Int32 port)
			: base(device)
		{
			// Id must be set first, because the label lookup below uses it as the AppSettings key.
			this.Id = device.DeviceId.Key;
			// The same five keys make IsEnabled return false.
			if ((ProductInfo.Key == 0xfee001) || (ProductInfo.Key == 0xfee002) || (ProductInfo.Key == 0xfee003) || (ProductInfo.Key == 0xfee004) || (ProductInfo.Key == 0xfee005))
			{
        // オリジナル製品の場合
        Label = ProductInfo.Name;
			}
			else
			{
        // オリジナル製品以外の場合
        Label = AppSettings.Instance.GetLabel(Id);
			}
			this.iodd = iodd;
			this.ProductId = productId;
			this.sendCommand = sendCommand;
			// IODD is read through the property, which only returns the field, so no parameter
			// rebuild runs during construction.
			if (IODD != null)       //IoddFileが取り込まれている場合
			{
				// DeviceVariant looks up the variant by ProductId, which is assigned above, so
				// that assignment must stay before this one.
				string deviceImagePath = Path.Combine(IODD.ImageFileDirectoryName, DeviceVariant.DeviceIcon);
				string vendorImagePath = Path.Combine(IODD.ImageFileDirectoryName, IODD.CurrentDescription.DeviceIdentity.VendorLogo);
				// Paths are built before the dispatch and captured, and the bitmaps are created
				// inside InvokeOnUiThread, so DeviceImage and VendorImage are set on the UI
				// thread. A missing vendor logo leaves VendorImage null rather than showing a
				// placeholder.
				InvokeOnUiThread((Action)(() =>
				{
					if (File.Exists(deviceImagePath))
						DeviceImage = new BitmapImage(new Uri(deviceImagePath));
					else
						DeviceImage = new BitmapImage(new Uri(Path.Combine(AppPath.Instance.PortalCachePath, @"_System/ProductImg/_dummy.png")));
					if (File.Exists(vendorImagePath))
						VendorImage = new BitmapImage(new Uri(vendorImagePath));
					else
						VendorImage = null;
				}));
			}
			else                    //IoddFileが取り込まれていない場合
			{
       // Productが取り込まれていない場合はIman内のdummyを参照する
				string imagePath = Path.Combine(AppPath.Instance.PortalCachePath, this.ProductInfo.Thumbnail);
				InvokeOnUiThread((Action)(() =>
				{
					// Without a description the thumbnail comes from the portal cache, and its
					// fallback is a dummy image at the cache root, not the ProductImg path used in
					// the branch above.
					if (File.Exists(imagePath))
						DeviceImage = new BitmapImage(new Uri(imagePath));
					else
						DeviceImage = new BitmapImage(new Uri(Path.Combine(AppPath.Instance.PortalCachePath, "_dummy.png")));
				}));
			}
			Port = port;
		}

    // 製品を選択した場合に呼び出される
		public IOLinkDevice(IODDInfo iodd, Product product, string productId, Int32 port)
			: base(product)
		{
			// A device added from a product selection gets a generated Id and no sendCommand
			// delegate, so for it ReadSettings only rebuilds the grid.
			this.Id = GetUniqueId();
			this.iodd = iodd;
			this.ProductId = productId;
			this.Port = port;
			if (IODD != null)       //IoddFileが取り込まれている場合
			{
				// Same image selection as the network constructor: the device icon and vendor logo
				// come from the description's image directory, with the same fallbacks.
				string deviceImagePath = Path.Combine(IODD.ImageFileDirectoryName, DeviceVariant.DeviceIcon);
				string vendorImagePath = Path.Combine(IODD.ImageFileDirectoryName, IODD.CurrentDescription.DeviceIdentity.VendorLogo);
				InvokeOnUiThread((Action)(() =>
				{
					if (File.Exists(deviceImagePath))
						DeviceImage = new BitmapImage(new Uri(deviceImagePath));
					else
						DeviceImage = new BitmapImage(new Uri(Path.Combine(AppPath.Instance.PortalCachePath, @"_System/ProductImg/_dummy.png")));
					if (File.Exists(vendorImagePath))
						VendorImage = new BitmapImage(new Uri(vendorImagePath));
					else
						VendorImage = null;
				}));
			}
			else                    //IoddFileが取り込まれていない場合
			{
				string imagePath = Path.Combine(AppPath.Instance.PortalCachePath, this.ProductInfo.Thumbnail);
				InvokeOnUiThread((Action)(() =>
				{
					if (File.Exists(imagePath))
						DeviceImage = new BitmapImage(new Uri(imagePath));
					else
						DeviceImage = new BitmapImage(new Uri(Path.Combine(AppPath.Instance.PortalCachePath, "_dummy.png")));
				}));
			}
		}

		#region UserControls propertyのバインドを制御するプロパティ
		/// <summary>
		/// Grid bound to the parameter page. It is only cleared and refilled in place, so the bound
		/// collection instance never changes.
		/// </summary>
		public ObservableCollection<PropertyGridItemBase> Parameters { get; } = new ObservableCollection<PropertyGridItemBase>();
		/// <summary>
		/// Nothing here adds to it; the device is a leaf in the tree, consistent with
		/// HasChildrenItem returning false.
		/// </summary>
		public List<IDeviceTreeItem> Children { get; private set; } = new List<IDeviceTreeItem>();

		public static List<UserRole> UserRoles
		{
			// Builds a new list on every get from all values of UserRole, for binding to a
			// selector.
			get { return Enum.GetValues(typeof(UserRole)).Cast<UserRole>().ToList(); }
		}

		/// <summary>
		/// Assigning a description immediately rebuilds Parameters, which discards the values shown
		/// in the grid. The constructors set the field directly and do not rebuild.
		/// </summary>
		public IODDInfo IODD
		{
			get { return this.iodd; }

			set
			{
				this.iodd = value;
				RebuildParameters();
			}
		}
		/// <summary>
		/// Static, so the chosen role applies to every IOLinkDevice. RebuildParameters passes it to
		/// BuildMenuRole to choose which menus appear, and a change takes effect only on the next
		/// rebuild.
		/// </summary>
		public static UserRole UserRole { get; set; } = UserRole.Operator;

		public DeviceVariant_t DeviceVariant
		{
			get
			{
				// Searches the variants for one whose ProductId equals this device's ProductId and
				// caches it. If none matches, the field stays null and the search repeats on every
				// get.
				if (deviceVariant == null)
				{
					foreach (var variant in this.iodd.CurrentDescription.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants)
					{
						if (variant.ProductId == this.ProductId)
						{
							deviceVariant = variant;
							break;
						}
					}
				}
				return this.deviceVariant;
			}
		}

		// ポート番号
		public Int32 Port { get; private set; }

		// 製品ID
		public String ProductId {
			// Only string.Empty triggers the fallback: with a description loaded, it returns the
			// first variant's ProductId; a null ID is returned as is.
			get { return ((productId == string.Empty) && (IODD != null) ? IODD.CurrentDescription.DeviceIdentity.DeviceVariantCollection.DeviceVariants.First().ProductId : productId); }
			set { productId = value; }
		} private String productId;

		// ベンダー画像
		public ImageSource VendorImage { get; private set; }

		// 管理コントローラへの実行コマンドに必要なXY-Top番号
		public Int32 XyTop { get; set; }

		// 入出力データ(プロセスデータイン)の先頭アドレス
		public Int32 ReadIndexIn { get; set; }

		// 入出力データ(プロセスデータアウト)の先頭アドレス
		public Int32 ReadIndexOut { get; set; }

		// 入出力データ(プロセスデータアウト)の書き込み先アドレス
		public Int32 WriteIndexOut { get; set; }

		// Treeでのタイプ（新規追加）
		public DeviceTreeItemTypes DeviceTreeItemTypes { get { return DeviceTreeItemTypes.Device; } }

    // ポート番号
    public int SequenceNo { get { return this.Port + 1; } }

    // 機種名称
    public String ModelName
    {
      // Without a description the catalog product name is used; with one, the name of the matching
      // variant is used.
      get { return (IODD == null ? ProductInfo.Name : DeviceVariant.Name.Value); }
    }

		// エラーの総数
		public int ErrorCount { get; private set; }

		// 警報の総数
		public int WarningCount { get; private set; }

		// 通信方式の種類
		public ConnectionTypes ConnectionType { get { return ConnectionTypes.IoLink; } }

		// 通信状態のステータス
		public ConnectionStatus ConnectionState
		{
			get
			{
				// Offline devices report NotCompensation without reading DeviceInfo.
				return IsOnline ? DeviceInfo.ConnectionInfo.ConnectionState : ConnectionStatus.NotCompensation;
			}
			set
			{
				// Assignments are ignored while offline. An accepted assignment also raises
				// DisplayState and DisplayStateText, because both read ConnectionState.
				if (IsOnline)
				{
					DeviceInfo.ConnectionInfo.ConnectionState = value;
					OnPropertyChanged(() => ConnectionState);
					OnPropertyChanged(() => DisplayState);
					OnPropertyChanged(() => DisplayStateText);
				}
			}
		}

		// TreeのTreeItemに子が１つ以上存在する場合に、Expander（展開用三角アイコン）を表示する。
		public bool HasChildrenItem { get { return false; } }

		// TreeでのDevice名前テキスト部がTreeからはみ出ているかどうか（Tipsで表示するために利用する）
		public bool IsClipping
		{
			get { return this.isClipping; }
			set
			{
				this.isClipping = value;
				OnPropertyChanged(() => IsClipping);
			}
		} private bool isClipping = false;

		// 表示（通常、IoT異常(未通信、IoT対象ID不一致)、Error、Warning、Notification）
		public DisplayStates DisplayState
		{
			// Checks run in priority order. Offline gives None and a connection error gives Error.
			// For maintenance devices, sensor status Error gives Error, Warning and Caution both
			// give Warning, then the notification bit gives Notification. Other devices show
			// Notification only when IsEvent is set. For example, a maintenance device with
			// Caution status and the notification bit set shows Warning.
			get
			{
				if (IsOnline == false)
				{
					return DisplayStates.None;
				}
				if (ConnectionState == ConnectionStatus.Error)
				{
					return DisplayStates.Error;
				}

				if (this.IsLorvolinMaintenanceDevice)
				{
					if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Error)
					{
						return DisplayStates.Error;
					}
					else if(LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Warning)
					{
						return DisplayStates.Warning;
					}
          // 第二次要求対象機種Start
					else if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Caution)
					{
						return DisplayStates.Warning;
					}
					else if (IsNotification == true)
					{
						return DisplayStates.Notification;
					}
          // 第二次要求対象機種End
					return DisplayStates.Normal;
				}

        // 第二次要求対象機種Start
        if (IsEvent == true)
				{
					return DisplayStates.Notification;
				}
        // 第二次要求対象機種End

        return DisplayStates.Normal;
			}
		}

		// 表示（通常、IoT異常(未通信、IoT対象ID不一致)、Error、Warning、Notification）
		public string DisplayStateText
		{
			// Follows the same branches as DisplayState, so the text always matches the state.
			// Caution shares the Warning state but gets its own caution text, and IsEvent gets
			// event text.
			get
			{
				if (IsOnline == false)
				{
					return string.Empty;
				}
				if (ConnectionState == ConnectionStatus.Error)
				{
					return Resources.IOLinkDeviceDisplayStateDisconnect;
				}

				if (this.IsLorvolinMaintenanceDevice)
				{
					if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Error)
					{
						return Resources.IOLinkDeviceDisplayStateError;
					}
					else if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Warning)
					{
						return Resources.IOLinkDeviceDisplayStateWarning;
					}
          // 第二次要求対象機種Start
					else if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Caution)
					{
						return Resources.IOLinkDeviceDisplayStateCaution;
					}
					else if(IsNotification == true)
					{
						return Resources.IOLinkDeviceDisplayStateNotification;
					}
          // 第二次要求対象機種End

					return Resources.IOLinkDeviceDisplayStateNormal;
				}

        // 第二次要求対象機種Start
        if (IsEvent == true)
				{
					return Resources.IOLinkDeviceDisplayStateEvent;
				}
        // 第二次要求対象機種End

        return Resources.IOLinkDeviceDisplayStateNormal;
			}
		}

		// 　Top画面端末の動作表示。
		public string OperationAppText { get { return null; } }

		// Top画面-自動Tab-計測値。　計測値或いはUI情報欄に表示する情報。
		public string MeasuredValueText { get; private set; }

		// Top画面-自動Tab-詳細計測値。　詳細計測値欄に表示する情報。
		public string MeasuredValueDetailText { get { return string.Empty; } }

		// IoT対象機器のステータス
		public IoTFlagTypes IoTFlagType { get { return this.IsOnline ? this.DeviceInfo.Status.IotFlagType : IoTFlagTypes.NotTarget; } }

		// HeadType表示文字列
		public string HeadTypeText { get { return null; } }

		// 子要素追加ボタン有効無効状態
		public bool IsAddDeviceButtonEnabled { get { return false; } }

		// 有効無効状態
		public bool IsEnabled
		{
			// Returns false for the same five product keys whose label the network constructor
			// takes from the product name; the setter discards any value.
			get
			{
				//1次5機種及び2次オリジナル機種の場合は無効化
				if ((ProductInfo.Key == 0xfee001) || (ProductInfo.Key == 0xfee002) || (ProductInfo.Key == 0xfee003) || (ProductInfo.Key == 0xfee004) || (ProductInfo.Key == 0xfee005))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			set
			{
			}
		}

		// TreeのTreeItemが展開されている状態かどうかのプロパティ
		public bool IsExpanded { get { return false; } set { } }

		// TreeのTreeItemが選択状態かどうかのプロパティ
		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				OnPropertyChanged(() => IsSelected);
			}
		} private bool isSelected = false;

		// ツリーの最後の要素かどうか。(使用していない)
		public bool IsLastItem
		{
			get
			{
				return this.isLastItem;
			}
			set
			{
				this.isLastItem = value;
				OnPropertyChanged(() => IsLastItem);
			}
		} private bool isLastItem = false;

		// 親要素が選択状態かどうか。
		public bool IsParentSelected
		{
			get
			{
				return this.isParentSelected;
			}
			set
			{
				this.isParentSelected = value;
				OnPropertyChanged(() => IsParentSelected);
			}
		} private bool isParentSelected = false;

		// マスター再生可能状態かどうか。
		public bool IsMaster { get { return false; } }

    /// <summary>
    /// Set only by ReadErrorAndAlarm, from the notification bit of the process data input.
    /// </summary>
    public bool IsNotification { get; private set; }

		#endregion

    #region 第二次要求対象機種

    /// イベントコード
    public UInt16 EventCode { get; private set; } = 0;

    /// イベントコードの文字列
    public string EventText { get; private set; }

    /// 運転時間
    public UInt32 OperatingTime { get; private set; }

    /// 書き込み回数
    public UInt32 WriteCount { get; private set; }

    #endregion

    #region

    /// <summary>
    /// 保全対象検出器判定
    /// </summary>
    public bool IsLorvolinMaintenanceDevice
		{
			// Only the eight listed product keys count as maintenance devices. For them, status
			// comes from process data and ReadMaintenanceInfo reads the counters.
			get
			{
				if ((this.ProductInfo.Key == 0xC0100) || (this.ProductInfo.Key == 0xC0101) || (ProductInfo.Key == 0xC0102) || (ProductInfo.Key == 0xC0103) || (ProductInfo.Key == 0xC0104) || (ProductInfo.Key == 0xC0300) || (ProductInfo.Key == 0xC0F01) || (ProductInfo.Key == 0xC0F02) )
        {
					return true;
        }
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// 検出器Status
		/// </summary>
		public IOLinkLorvolinCensorStatus LorvolinCensorStatue { get; private set;}

		/// <summary>
		/// 検出器Event
		/// </summary>
		public bool IsEvent { get; set; }
		#endregion



		#region IDeviceTreeItem メンバ

		/// <summary>
		/// 表示・非表示プロパティ
		/// </summary>
		public System.Windows.Visibility Visibility
		{
			get
			{
				return this.visibility;
			}
			set
			{
				this.visibility = value;
				OnPropertyChanged(() => Visibility);
			}
		} private System.Windows.Visibility visibility = System.Windows.Visibility.Visible;

		/// <summary>
		/// ラベルエラー状態
		/// </summary>
		public bool IsLabelError { get; set; }

		#endregion

		#region Monitor

		/// <summary>
		/// 計測値を検出し、保存。(必ず成功)
		/// </summary>
		/// <returns>常にTrue</returns>
		public bool ReadTreeValue()
		{
			// Uses the first process data entry that defines an input, reads the buffers, and
			// decodes the measured value. For a record it decodes the first record item at that
			// item's bit offset, for an array the first item at offset 0, and otherwise the whole
			// datatype at offset 0. The method returns true even when nothing is read.
			if (IODD != default)
			{
				// プロセスデータインが定義された要素を取得
				var processDataIn = default(ProcessDataInOut_t);
				foreach (var process in IODD.CurrentDescription.ProcessDataCollection.Items)
				{
					if (process.ProcessDataIn != default)
					{
						processDataIn = process.ProcessDataIn;
						break;
					}
				}
				if (processDataIn != default)
				{
					// プロセスデータインの値を取得
					if (ReadProcessData())
					{
						// RecordまたはArrayの場合は、最初のRecordItemを計測値とする
						var datatype = processDataIn.Datatype;
						// For a record whose first item has a BitOffset of 8, that 8 is passed as
						// the extractor offset into the reversed input buffer.
						if (datatype is Record_t record)
						{
							var recordItem = record.RecordItems.First();
							if (recordItem != default)
							{
								this.MeasuredValueText = GetProcessDataText(recordItem.SimpleDatatype, recordItem.BitOffset);
								OnPropertyChanged(() => MeasuredValueText);
							}
						}
						else if (datatype is Datatypes.Array_t array)
						{
							var arrayItem = array.Items.First();
							if (arrayItem != default)
							{
								this.MeasuredValueText = GetProcessDataText(arrayItem.SimpleDatatype, 0);
								OnPropertyChanged(() => MeasuredValueText);
							}
						}
						else
						{
							this.MeasuredValueText = GetProcessDataText(processDataIn.Datatype, 0);
							OnPropertyChanged(() => MeasuredValueText);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// IOインジケータを点滅させることを指令。IOLinkは未実装。
		/// </summary>
		/// <returns>常にTrue</returns>
		public bool ReadIoIndicator()
		{
			// 未実装
			return true;
		}

		/// <summary>
		/// 未実装
		/// </summary>
		/// <returns></returns>
		public LoggingStatus ReadLoggingValue()
		{
			// 未実装
			return LoggingStatus.Stop;
		}

		/// <summary>
		/// 未実装
		/// </summary>
		public void ClearLoggingValue()
		{
			// 未実装
		}

		/// <summary>
		/// エラー検出
		/// </summary>
		/// <returns>エラー状態の読み込みに失敗した場合はfalse</returns>
		public bool ReadErrorAndAlarm()
		{
			// For maintenance devices it refreshes process data, decodes status and notification
			// from the first byte, and clears the last event. It then reads one event code
			// parameter, chosen by status. Other devices read nothing and only re-raise the
			// display properties.
			if (this.IsLorvolinMaintenanceDevice)
			{
				if (ReadProcessData() == false)
				{
					return false;
				}
				// After ByteHelper.Reverse, data[0] is the byte the two status masks are applied
				// to.
				var data = ByteHelper.Reverse(this.processDataIn, true);
				
				// Notification
				IsNotification = ((data[0] & NotificationMask) != 0);
				
				// Warning
				Int32 state = (data[0] & NotificationStateMask) >> 6;
				// The two-bit value is cast straight to IOLinkLorvolinCensorStatus, so that enum's
				// numeric values must follow the device's encoding.
				LorvolinCensorStatue = (IOLinkLorvolinCensorStatus)state;

				// Cleared before any read, so a failed or skipped read leaves code 0 and empty
				// text instead of the previous event.
				EventText = string.Empty;
				EventCode = 0;

				// Error and Warning both read the error event index and Caution reads the exchange
				// index. The notification bit is checked last, so the notification index is read
				// only when the status is none of these three.
				if ((LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Error) || (this.LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Warning))
				{
					//Errorの場合
					var command = new IOLinkParameterCommand() { Port = this.Port, Index = ErrorEventIndex, SubIndex = 0x00 };
					if (sendCommand(command))
					{
						data = ByteHelper.Reverse(command.Data, true);
						// The reply is reversed and read as a UInt16 from offset 0, so at least
						// two bytes are needed. The code is then looked up in the description, and
						// the text stays empty for an unknown code.
						EventCode = BitConverter.ToUInt16(data, 0);
						var eventInfo = IODD.CurrentDescription.GetEvent(EventCode);
						if(eventInfo != null)
						{
              EventText = eventInfo.Name.Value;
            }
          }
				}
        else if (LorvolinCensorStatue == IOLinkLorvolinCensorStatus.Caution)
        {
          //Warningの場合
          var command = new IOLinkParameterCommand() { Port = this.Port, Index = ExchangeEventIndex, SubIndex = 0x00 };
          if (sendCommand(command))
          {
            data = ByteHelper.Reverse(command.Data, true);
            EventCode = BitConverter.ToUInt16(data, 0);
            var eventInfo = IODD.CurrentDescription.GetEvent(EventCode);
            if (eventInfo != null)
            {
              EventText = eventInfo.Name.Value;
            }
          }
        }
        else if (IsNotification == true)
        {
          //Notificationの場合
          var command = new IOLinkParameterCommand() { Port = this.Port, Index = NotificationEventIndex, SubIndex = 0x00 };
          if (sendCommand(command))
          {
            data = ByteHelper.Reverse(command.Data, true);
            EventCode = BitConverter.ToUInt16(data, 0);
            var eventInfo = IODD.CurrentDescription.GetEvent(EventCode);
            if (eventInfo != null)
            {
              EventText = eventInfo.Name.Value;
            }
          }
        }

      }

      // Raised whether or not this is a maintenance device, so bindings re-read both display
      // properties after each poll.
      OnPropertyChanged(() => DisplayState);
      OnPropertyChanged(() => DisplayStateText);
      return true;
		}

		/// <summary>
		/// 未実装
		/// </summary>
		/// <returns></returns>
		public bool ReadInfo()
		{
			// 未実装
			return true;
		}

		/// <summary>
		/// IoT検出フラグ検出・通信対象登録状態検出。IOLinkは未実装。
		/// </summary>
		/// <returns></returns>
		public bool ReadIoTFlg()
		{
			// 未実装
			return true;
		}
		#endregion

		#region IMaintenance メンバ

		/// <summary>
		/// 保全値を検出し、保存。姿は必ず成功。
		/// </summary>
		/// <returns>常にTrue</returns>
		public bool ReadMaintenanceInfo()
		{
			// The two counters are read independently. Each reply is reversed and read as a
			// UInt32, which needs four bytes, and a failed read keeps the previous value. The
			// method returns true in every case.
			if (this.IsLorvolinMaintenanceDevice)
			{
				var command1 = new IOLinkParameterCommand() { Port = this.Port, Index = OperatingTimeIndex, SubIndex = 0x00 };
				if (sendCommand(command1))
				{
					var data = ByteHelper.Reverse(command1.Data, true);
					this.OperatingTime = BitConverter.ToUInt32(data, 0);
				}
				var command2 = new IOLinkParameterCommand() { Port = this.Port, Index = WriteCountIndex, SubIndex = 0x00 };
				if (sendCommand(command2))
				{
					var data = ByteHelper.Reverse(command2.Data, true);
					this.WriteCount = BitConverter.ToUInt32(data, 0);
				}
			}
			return true;
		}
		#endregion

		#region ISetting

		/// <summary>
		/// 親要素か子要素(制御対象)から初期化を実行する
		/// </summary>
		/// <returns></returns>
		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// 再起動を実行する
		/// </summary>
		/// <returns></returns>
		public bool Restart()
		{
			return true;
		}

		/// <summary>
		/// ラベルを書き込む
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		public bool WriteLabel(string label)
		{
			// Only a changed label raises Label and is saved under this device's Id, which the
			// network constructor later reads back through GetLabel.
			if (this.Label != label)
			{
				this.Label = label;
				OnPropertyChanged(() => Label);
				AppSettings.Instance.SetLabel(Id, Label);
			}
			return true;
		}

		/// <summary>
		/// 変更されたパラメータをデバイスに書き込む
		/// </summary>
		/// <returns></returns>
		public bool WriteSettings()
		{
			// Writes only changed and enabled items, walking the grid depth first, and stops at
			// the first failure.
			return SetDeviceParameter(Parameters);
		}

		/// <summary>
		/// コピー可能状態を返す
		/// </summary>
		/// <returns></returns>
		public CopyStatus CanCopy()
		{
			return CopyStatus.Possible;
		}

		/// <summary>
		/// 貼り付け可能状態を返す。同一ベンダー・同一デバイスの場合のみ貼り付け可能
		/// </summary>
		/// <param name="sourceObject"></param>
		/// <returns></returns>
		public PasteStatus CanPaste(object sourceObject)
		{
			// Both devices need a description, and both the vendor ID and the device ID must
			// match; product IDs and variants are not compared.
			var source = sourceObject as IOLinkDevice;
			if (source == null)
			{
				return PasteStatus.Impossible;
			}
			if (IODD == null || source.IODD == null)
			{
				return PasteStatus.Impossible;
			}
			if ((IODD.CurrentDescription.DeviceIdentity.VendorId == source.IODD.CurrentDescription.DeviceIdentity.VendorId) && (IODD.CurrentDescription.DeviceIdentity.DeviceId == source.IODD.CurrentDescription.DeviceIdentity.DeviceId))
			{
				return PasteStatus.Possible;
			}
			return PasteStatus.Impossible;
		}

		/// <summary>
		/// パラメータをIODDの内容で作り直し、オンラインなら各パラメータの値をデバイスから読む
		/// </summary>
		/// <returns>IODDが無い場合、読み出しに失敗した場合はfalse</returns>
		public bool ReadSettings()
		{
			// The rebuild comes first because GetDeviceParameter needs the datatype and write-only
			// tables that it fills. Without sendCommand, the rebuilt grid keeps the description's
			// values and the call reports success.
			if (IODD == null)
			{
				return false;
			}
			RebuildParameters();
			return sendCommand == null || GetDeviceParameter(Parameters);
		}

		/// <summary>
		/// IO-Linkデバイスにバンクは無い
		/// </summary>
		public bool ReadBank(BankNumbers number)
		{
			return false;
		}

		/// <summary>
		/// IO-Linkデバイスにバンクは無い
		/// </summary>
		public bool WriteBank(BankNumbers number)
		{
			return false;
		}

		/// <summary>
		/// コピー元として自身を返す
		/// </summary>
		public object Copy()
		{
			// The device itself is the clipboard object, so Paste later reads its live Parameters
			// rather than a snapshot.
			return this;
		}

		/// <summary>
		/// 同一ベンダー・同一デバイスの貼り付け先へ、パラメータの値をIDが同じ項目に貼り付ける
		/// </summary>
		/// <param name="sourceObject">貼り付け先のデバイス</param>
		public bool Paste(object sourceObject)
		{
			// Once CanPaste passes, any device whose grid is still empty reads its settings first,
			// and a failed read ends the call before any value changes. Values then flow from this
			// device's Parameters into the matching items of the passed device, because this grid
			// is passed as the sources.
			if (CanPaste(sourceObject) != PasteStatus.Possible)
			{
				return false;
			}
			// Parameters not yet read (the device page reads them on entry) are read first, as that page does.
			if (new[] { this, (IOLinkDevice)sourceObject }.Any(x => x.Parameters.Count == 0 && !x.ReadSettings()))
			{
				return false;
			}
			PasteParameters(Parameters, ((IOLinkDevice)sourceObject).Parameters);
			return true;
		}

		/// <summary>
		/// 選択貼り付けの項目(Enum)はIO-Linkのパラメータに無いため貼り付けない
		/// </summary>
		public bool SelectPaste(object sourceObject, List<Enum> pasteList)
		{
			return false;
		}

		/// <summary>
		/// Matches each target item to the first source with the same Id and Name and recurses into
		/// the matched children. DisplayValue is copied only to enabled items that carry an
		/// Identity, so menu items pass values only to their children. Unmatched targets keep their
		/// whole subtree unchanged, and a null collection on either side copies nothing.
		/// </summary>
		private static void PasteParameters(ObservableCollection<PropertyGridItemBase> sources, ObservableCollection<PropertyGridItemBase> targets)
		{
			foreach (var target in targets ?? new ObservableCollection<PropertyGridItemBase>())
			{
				var source = sources?.FirstOrDefault(x => x.Id == target.Id && x.Name == target.Name);
				if (source == null)
				{
					continue;
				}
				if (target.Identity != null && target.IsEnabled)
				{
					target.DisplayValue = source.DisplayValue;
				}
				PasteParameters(source.Children, target.Children);
			}
		}
		#endregion


		#region パラメータ設定で使用するメソッド

		/// <summary>
		/// propertygridをIODDの内容に書きかえる
		/// </summary>
		public void RebuildParameters()
		{
			// Clears the grid and both lookup tables, then adds one menu item per top-level menu
			// that BuildMenuRole returns for the current UserRole. Each menu item carries its
			// condition and its child items.
			Parameters.Clear();
			this.parameterDatatypes.Clear();
			this.writeOnlyParameters.Clear();
			foreach (var model in this.IODD.CurrentDescription.BuildMenuRole(UserRole))
			{
				var parent = new PropertyGridItemMenu(string.Empty, model.GetName());
				// Top-level menus get an empty Id, the same Id GetPropertyGridId gives menus, so
				// PasteParameters matches them by name.
				parent.Condition = CreatePropertyGridCondition(model.MenuModel.Condition);

				if (model.Childs().Count > 0)
				{
					parent.Children = CreatePropertyGridItems(model.Childs());
				}
				Parameters.Add(parent);
			}
		}

		/// <summary>
		/// パラメータをXMLファイルに保存する
		/// </summary>
		/// <returns></returns>
		public bool TestSerializeParameter()
		{
			// A cancelled dialog is logged and reported as success; otherwise the whole grid is
			// written as XML and the Serialize result is returned.
			var dialog = new SaveFileDialog() { Filter = "XMLファイル|*.xml" };
			if (dialog.ShowDialog() == false)
			{
				ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "OKボタンが押されませんでした。");
				return true;
			}
			return FileHelper.Serialize(Parameters, dialog.FileName, FileHelper.SerializeFormat.Xml, null, null, null);
		}

		/// <summary>
		/// XMLファイルからパラメータを読み込む
		/// </summary>
		/// <returns></returns>
		public bool TestDeSerializeParameter()
		{
			var dialog = new OpenFileDialog() { Filter = "XMLファイル|*.xml" };
			if (dialog.ShowDialog() == false)
			{
				ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "OKボタンが押されませんでした。");
				return true;
			}
			object result = null;
			// When the result is not null, each top-level item is cloned with its subtree,
			// ClickCommand is reattached to every button, and the grid is replaced. The datatype
			// and write-only tables are not rebuilt, so they still describe the grid built last.
			var error = FileHelper.Deserialize<ObservableCollection<PropertyGridItemBase>>(dialog.FileName, ref result, FileHelper.SerializeFormat.Xml, null, string.Empty);
			if (result != null)
			{
				Parameters.Clear();
				foreach (var element in (ObservableCollection<PropertyGridItemBase>)result)
				{
					var item = (PropertyGridItemBase)element.Clone();
					item.Children = this.ClonePropertyGridItems(element.Children);
					RestorePropertyGridItem(item);
					Parameters.Add(item);
				}
				return true;
			}
			ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "デシリアライズエラーです：" + error.ToString());
			return false;
		}

		/// <summary>
		/// プロセスデータ(イン・アウト)を読み込む
		/// </summary>
		/// <returns>常にTrue</returns>
		public bool ReadProcessData()
		{
			// Reads the input and output areas from controller buffer memory when their lengths in
			// the description are positive. The word count is the length halved and rounded up, so
			// a length of 3 reads 2 words and 4 also reads 2. The buffers take the command's Data
			// after each send, and the method returns true in every case.
			if (deviceType != DeviceTypes.Virtual)
			{
				var inLength = iodd.CurrentDescription.ProcessDataCollection.GetProcessDataInLength();
				if (inLength > 0)
				{
					var command = new CPUBufferMemoryCommand()
					{
						Code = EZSCommandBase.CommandCodeTypes.Read,
						FirstWordNo = (uint)ReadIndexIn,
						WordSize = (int)Math.Ceiling((decimal)inLength / 2),
						XyTop = XyTop,
					};
					sendCommand(command);
					this.processDataIn = command.Data;
				}
				var outLength = iodd.CurrentDescription.ProcessDataCollection.GetProcessDataOutLength();
				if (outLength > 0)
				{
					var command = new CPUBufferMemoryCommand()
					{
						Code = EZSCommandBase.CommandCodeTypes.Read,
						FirstWordNo = (uint)ReadIndexOut,
						WordSize = (int)Math.Ceiling((decimal)outLength / 2),
						XyTop = XyTop,
					};
					sendCommand(command);
					this.processDataOut = command.Data;
				}
			}
			return true;
		}

		/// <summary>
		/// プロセスデータアウトを書き込む
		/// </summary>
		/// <param name="data"></param>
		/// <returns>常にTrue</returns>
		public bool WriteProcessData(Byte[] data)
		{
			// Writes only when the device has output data. The word count comes from data.Length,
			// so 5 bytes are sent as 3 words starting at WriteIndexOut.
			if (deviceType != DeviceTypes.Virtual && iodd.CurrentDescription.ProcessDataCollection.GetProcessDataOutLength() > 0)
			{
				var command = new CPUBufferMemoryCommand()
				{
					Code = EZSCommandBase.CommandCodeTypes.Write,
					FirstWordNo = (uint)WriteIndexOut,
					Data = data,
					WordSize = (int)Math.Ceiling((decimal)data.Length / 2),
					XyTop = XyTop,
				};
				sendCommand(command);
			}
			return true;
		}

		/// <summary>
		/// PropGridItemを再生コマンドクリックで実行するイベントを登録する。
		/// </summary>
		/// <param name="propertyGridItem"></param>
		private void RestorePropertyGridItem(PropertyGridItemBase propertyGridItem)
		{
			// Walks the whole subtree, so buttons nested at any depth get the same click handler
			// as freshly built ones.
			if (propertyGridItem is PropertyGridItemButton)
			{
				(propertyGridItem as PropertyGridItemButton).ClickCommand = new DelegateCommand(
					new Action<object>(ExecutePropGridItemButtonCommand)
					);
			}
			if (propertyGridItem.Children != null)
			{
				foreach (var child in propertyGridItem.Children)
				{
					RestorePropertyGridItem(child);
				}
			}
		}

		/// <summary>
		/// IODDで定義された条件オブジェクトをPropertyGridの条件クラスに変化する
		/// </summary>
		/// <param name="ioddCondition"></param>
		/// <returns></returns>
		private static PropertyGridCondition CreatePropertyGridCondition(Condition_t ioddCondition)
		{
			if (ioddCondition == null)
			{
				return null;
			}
			// A missing variable or record item counts as 0. The key joins index and subindex as
			// decimal text, in the same form GetPropertyGridId gives parameters, so index 64 with
			// subindex 1 becomes "641" and refers to that grid item.
			var index = (uint)(ioddCondition.Variable?.Index ?? 0);
			var subindex = (uint)(ioddCondition.RecordItem?.Subindex ?? 0);
			return new PropertyGridCondition(index.ToString() + subindex.ToString(), ioddCondition.Value, PropertyGridCondition.ChangeActions.EnableOrVisible);
		}
		#endregion

		#region プライベートメソッド

		/// <summary>
		/// Sends items one at a time in grid order. On the first failed send or encode it logs and
		/// returns false, and earlier writes stay on the device with their SettingValue already
		/// updated. The datatype lookup sits inside the try, so an item missing from
		/// parameterDatatypes fails the same way as a value that cannot be encoded.
		/// </summary>
		private bool SetDeviceParameter(ObservableCollection<PropertyGridItemBase> propertyGridItems)
		{
			foreach (var propertyGridItem in propertyGridItems)
			{
				if (propertyGridItem.IsValueChanged == true && propertyGridItem.IsEnabled == true)
				{
					try
					{
						var command = new IOLinkParameterCommand()
						{
							Code = EZSCommandBase.CommandCodeTypes.Write,
							Port = this.Port,
							Index = propertyGridItem.Identity.Index,
							SubIndex = propertyGridItem.Identity.Subindex,
							Data = EncodeParameter(this.parameterDatatypes[(propertyGridItem.Identity.Index, propertyGridItem.Identity.Subindex)], propertyGridItem.DisplayValue),
						};
						if (sendCommand(command) == false)
						{
							ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.Operation, $"could not write {propertyGridItem.Name}, Index={propertyGridItem.Identity.Index}, Subindex={propertyGridItem.Identity.Subindex}");
							return false;
						}
						// 書き込んだ値を設定値にし、変更の印を消す
						propertyGridItem.SettingValue = propertyGridItem.DisplayValue;
					}
					catch (Exception ex)
					{
						// 値をデータ型にできない項目は書き込めない
						ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.Operation, $"could not encode {propertyGridItem.Name}: {ex.Message}");
						return false;
					}
				}
				if (propertyGridItem.Children != null)
				{
					if (SetDeviceParameter(propertyGridItem.Children) == false)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 各パラメータをデバイスから読み、IODDのデータ型で値にする（読んだ値を設定値にする）
		/// </summary>
		private bool GetDeviceParameter(ObservableCollection<PropertyGridItemBase> propertyGridItems)
		{
			// An item is read only if it has an Identity, is not write-only, has a datatype entry,
			// and that datatype has a bit extractor. Records, arrays and menus are passed over,
			// but their children are still visited. A failed read logs and stops the walk with
			// false.
			foreach (var propertyGridItem in propertyGridItems)
			{
				// 書き込み専用の項目はデバイスから読み出せない
				if (propertyGridItem.Identity != null && !this.writeOnlyParameters.Contains((propertyGridItem.Identity.Index, propertyGridItem.Identity.Subindex))
					&& this.parameterDatatypes.TryGetValue((propertyGridItem.Identity.Index, propertyGridItem.Identity.Subindex), out var dataType) && CreateBitExtractor(dataType, 0) is BitExtractorBase extractor)
				{
					var command = new IOLinkParameterCommand() { Port = this.Port, Index = propertyGridItem.Identity.Index, SubIndex = propertyGridItem.Identity.Subindex };
					if (sendCommand(command) == false)
					{
						ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.Operation, $"could not read {propertyGridItem.Name}, Index={propertyGridItem.Identity.Index}, Subindex={propertyGridItem.Identity.Subindex}");
						return false;
					}
					// The reply is put into extractor order by ToWireOrder, the same conversion
					// EncodeParameter applies in the opposite direction.
					extractor.Data = ToWireOrder(dataType, command.Data);
					var value = extractor.GetValue<object>();
					// 時刻・時間の項目は文字列で表示する
					propertyGridItem.DisplayValue = (value is DateTime || value is TimeSpan) ? value.ToString() : value;
					propertyGridItem.SettingValue = propertyGridItem.DisplayValue;
				}
				if (propertyGridItem.Children != null && GetDeviceParameter(propertyGridItem.Children) == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 値をIODDのデータ型で、プロセスデータと同じくビットエクストラクタでバイト列にする
		/// </summary>
		private static byte[] EncodeParameter(Datatype_t dataType, object value)
		{
			// Grid values are normalised before packing. Integers are rounded as decimals, so a
			// scaled 12.6 is sent as 13, and because Math.Round rounds halves to even, 12.5 is
			// sent as 12. Octet strings lose their dashes and are parsed as hex, so "01-A2"
			// becomes 0x01, 0xA2. Time and time-span text is parsed into DateTime and TimeSpan.
			switch (dataType)
			{
				case Integer_t _:
				case UInteger_t _:
					// 数値の表示値は倍率で割った小数にもなるので整数に丸める
					value = Math.Round(Convert.ToDecimal(value));
					break;
				case Datatypes.OctetString_t _:
					value = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(value.ToString().Replace("-", string.Empty)).Value;
					break;
				case Datatypes.Time_t _:
					value = DateTime.Parse(value.ToString());
					break;
				case Datatypes.TimeSpan_t _:
					value = TimeSpan.Parse(value.ToString());
					break;
			}
			// CreateBitExtractor returns null for records and arrays, so SetValue throws here;
			// SetDeviceParameter catches that and reports the item as not encodable.
			var extractor = CreateBitExtractor(dataType, 0);
			extractor.SetValue(value);
			return ToWireOrder(dataType, extractor.Data);
		}

		/// <summary>
		/// ビットエクストラクタの並び(リトルエンディアン)とIO-Linkの並び(数値はビッグエンディアン、文字列は先頭から)を入れ替える
		/// </summary>
		private static byte[] ToWireOrder(Datatype_t dataType, byte[] data)
		{
			// String and octet string bytes keep their order, and every other type is reversed, so
			// a 16-bit value received as 0x12 0x34 reaches the extractor as 0x34 0x12.
			return (dataType is Datatypes.String_t || dataType is Datatypes.OctetString_t) ? data : ByteHelper.Reverse(data, true);
		}

		/// <summary>
		/// HousingGeneratonのPropertyGridの要素を生成する。
		/// Menu、Button、
		/// </summary>
		/// <param name="models"></param>
		/// <returns></returns>
		private ObservableCollection<PropertyGridItemBase> CreatePropertyGridItems(List<AbstractModelBase_t> models)
		{
			// A model with children becomes a menu item whose children are built recursively and
			// whose condition comes from the menu or top-level menu. A leaf becomes a button, a
			// typed parameter item or a fallback. Only leaves get an Identity, and only parameter
			// leaves register their datatype and write-only flag in the shared tables.
			ObservableCollection<PropertyGridItemBase> propertyGridItems = new ObservableCollection<PropertyGridItemBase>();
			foreach (var model in models)
			{
				PropertyGridItemBase propertyGridItem = null;
				if (((ITreeElement)model).Childs().Count > 0)
				{
					propertyGridItem = new PropertyGridItemMenu(GetPropertyGridId(model), model.GetName())
					{
						Children = this.CreatePropertyGridItems(((ITreeElement)model).Childs())
					};
					PropertyGridCondition condition = null;
					if (model is MenuModel_t menu)
					{
						condition = CreatePropertyGridCondition(menu.Condition);
					}
					else if (model is TopLevelMenuModel_t topLevelMenu)
					{
						condition = CreatePropertyGridCondition(topLevelMenu.MenuModel.Condition);
					}
					propertyGridItem.Condition = condition;
				}
				else
				{
					var id = GetPropertyGridId(model);

					// 最下層のノードを振り分ける
					switch (model)
					{
						case ButtonModel_t button:
							propertyGridItem = new PropertyGridItemButton(id, button.GetName(), new DelegateCommand(new Action<object>(ExecutePropGridItemButtonCommand)));
							break;

						case VariableModel_t _:
						case RecordItemModel_t _:
						case ArrayItemModel_t _:
							propertyGridItem = CategorizeParameterClassInDataType(id, model as AbstractParameterBase_t);
							break;

						case TopLevelMenuModel_t _:
						case MenuModel_t _:
							// The Identity assigned below is null for menus, so GetDeviceParameter
							// and PasteParameters treat such a leaf as having no value.
							ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "子要素がいないのに、TopLevelMenuModel_tやMenuModel_tが来るのはおかしい。IODDファイルを確認してください。");
							propertyGridItem = new PropertyGridItemMenu(id, model.GetName());
							break;

						default:
							ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外の型は来ない想定。IODDファイルを確認してください。");
							propertyGridItem = new PropertyGridItemString(id, model.GetName(), string.Empty);
							break;
					}
					var identity = GetPropertyGridIdentity(model);
					propertyGridItem.Identity = identity;
					if (model is AbstractParameterBase_t parameter)
					{
						// Stored for every parameter leaf, whatever its access rights, so both
						// writing and reading can find its datatype.
						this.parameterDatatypes[(identity.Index, identity.Subindex)] = parameter.GetDatatype();
						if (parameter.GetAccessRights() == AccessRights.wo)
						{
							this.writeOnlyParameters.Add((identity.Index, identity.Subindex));
						}
					}
				}

				propertyGridItems.Add(propertyGridItem);
			}
			return propertyGridItems;
		}

		/// <summary>
		/// 与えられたPropertyGridを、観点を削除せず複製する
		/// </summary>
		/// <param name="propGridItems"></param>
		/// <returns></returns>
		private ObservableCollection<PropertyGridItemBase> ClonePropertyGridItems(ObservableCollection<PropertyGridItemBase> propGridItems)
		{
			//nullだったら、空の要素つくる
			if (propGridItems == null)
			{
				// A null child list becomes an empty collection, so every clone has a non-null
				// Children.
				return new ObservableCollection<PropertyGridItemBase>();
			}

			//再帰的にinstanceを解放しないように抑止してクローンを作る
			var target = new ObservableCollection<PropertyGridItemBase>();
			foreach (var element in propGridItems)
			{
				// The clone's Children is replaced with a recursively built collection, so the
				// copy holds new child item objects made by Clone.
				var temp = (PropertyGridItemBase)element.Clone();
				temp.Children = this.ClonePropertyGridItems(element.Children);
				target.Add(temp);
			}
			return target;
		}

		/// <summary>
		/// 与えられたIPPDファイルのDatatypeによって使用するPropertyGridItemを生成する
		/// </summary>
		/// <param name="id"></param>
		/// <param name="model"></param>
		/// <returns></returns>
		private PropertyGridItemBase CategorizeParameterClassInDataType(string id, AbstractParameterBase_t model)
		{
			// String, octet string, time and time-span types become text items. Numeric types with
			// single values and no ranges become drop-downs, and other numeric types become
			// numeric items. Booleans become true/false items labelled from named single values,
			// and records and arrays become text items. A UInteger with single values 0 and 1 and
			// no range becomes a drop-down; adding any range makes it numeric.
			switch (model.GetDatatype())
			{
				case Datatypes.Time_t _:
				case Datatypes.TimeSpan_t _:
				case Datatypes.String_t _:
				case Datatypes.OctetString_t _:
					return new PropertyGridItemString(id, model.GetName(), model.GetValue()) { IsEnabled = model.CanWrite() };
			
				//数値型の場合は、シングルバリューが１つでも存在すれば、Enum型で処理する。
				//無い場合は、レンジ型で処理する。
				case UInteger_t uTemp when uTemp.GetSingleValues().Count > 0 && uTemp.GetValueRanges().Count == 0:
				case Integer_t iTemp when iTemp.GetSingleValues().Count > 0 && iTemp.GetValueRanges().Count == 0:
				case Float32_t fTemp when fTemp.GetSingleValues().Count > 0 && fTemp.GetValueRanges().Count == 0:
					return CreatePropertyGridEnumItem(id, model, model.GetDatatype());

				case UInteger_t _:
				case Integer_t _:
				case Float32_t _:
					return CreatePropertyGridNumericItem(id, model, model.GetDatatype());

				case Boolean_t bTemp:
					var dictionary = new Dictionary<Boolean, string>();
					foreach (var singleValue in bTemp.SingleValues)
					{
						if (singleValue.Name != null)
						{
							// Unnamed single values are left out. Two named values that convert to
							// the same bool make Dictionary.Add throw.
							dictionary.Add(PropertyGridItemBool.StringValueToBool(singleValue.Value), singleValue.Name.Value);
						}
					}
					return new PropertyGridItemBool(id, model.GetName(), false, dictionary) { IsEnabled = model.CanWrite() };

				case Record_t _:
				case Datatypes.Array_t _:
					return new PropertyGridItemString(id, model.GetName(), model.GetValue()) { IsEnabled = model.CanWrite() };

				default:
					ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外のDataTypeは来ない想定。IODDファイルを確認してください。");
					return new PropertyGridItemString(id, model.GetName(), string.Empty);
			}

		}

		/// <summary>
		/// DisplayFormatと、datatypeにより、適切なPropertyItemNumericを作り出す
		/// </summary>
		/// <param name="id"></param>
		/// <param name="model"></param>
		/// <param name="datatype"></param>
		/// <returns></returns>
		private PropertyGridItemBase CreatePropertyGridNumericItem(string id, AbstractParameterBase_t model, Datatype_t datatype)
		{
			//デシマル桁格納用
			int decimalPrecision = 0;
			//項目の単位保存用
			string unit = ((IDisplayFormat)model).GetUnit();
			//デシマル桁を取り出し
			DisplayFormat_t dm = ((IDisplayFormat)model).GetDisplayFormat();
			// DecimalPrecision is 0 when there is no display format. The CLR type follows
			// BitLength in bands of 1–8, 9–16, 17–32 and larger up to 64, so a 12-bit signed
			// integer becomes an Int16 item. A current value that does not parse becomes 0, and
			// the type's full range is kept unless the datatype declares ranges.
			if (dm != null)
			{
				decimalPrecision = dm.DecimalPrecision;
			}
			//Gradientを保存
			var gradient = ((IDisplayFormat)model).GetGradient();
			//datatypeによる処理
			switch (datatype)
			{
				//符号付整数型
				case Integer_t temp:
					{
						var bit = temp.BitLength;
						if (bit >= 1 && bit <= 8)
						{
							SByte num;
							SByte.TryParse(model.GetValue(), out num);
							var limits = new SByte[] { SByte.MinValue, SByte.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<SByte>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 9 && bit <= 16)
						{
							Int16 num;
							Int16.TryParse(model.GetValue(), out num);
							var limits = new Int16[] { Int16.MinValue, Int16.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<Int16>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 17 && bit <= 32)
						{
							Int32 num;
							Int32.TryParse(model.GetValue(), out num);
							var limits = new Int32[] { Int32.MinValue, Int32.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<Int32>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 13 && bit <= 64)
						{
							Int64 num;
							Int64.TryParse(model.GetValue(), out num);
							var limits = new Int64[] { Int64.MinValue, Int64.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<Int64>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
					}
					break;
				//符号無し整数型
				case UInteger_t temp:
					{
						var bit = temp.BitLength;
						if (bit >= 1 && bit <= 8)
						{
							Byte num;
							Byte.TryParse(model.GetValue(), out num);
							var limits = new Byte[] { Byte.MinValue, Byte.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<Byte>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 9 && bit <= 16)
						{
							UInt16 num;
							UInt16.TryParse(model.GetValue(), out num);
							var limits = new UInt16[] { UInt16.MinValue, UInt16.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<UInt16>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 17 && bit <= 32)
						{
							UInt32 num;
							UInt32.TryParse(model.GetValue(), out num);
							var limits = new UInt32[] { UInt32.MinValue, UInt32.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<UInt32>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 13 && bit <= 64)
						{
							UInt64 num;
							UInt64.TryParse(model.GetValue(), out num);
							var limits = new UInt64[] { UInt64.MinValue, UInt64.MaxValue };
							GetNumericItemLimits(datatype, ref limits);
							return new PropertyGridItemNumeric<UInt64>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
						}
					}
					break;

				//単精度浮動小数点数型
				case Float32_t _:
					{
						float num;
						float.TryParse(model.GetValue(), out num);
						var limits = new float[] { float.MinValue, float.MaxValue };
						GetNumericItemLimits(datatype, ref limits);
						return new PropertyGridItemNumeric<float>(id, model.GetName(), num, unit, decimalPrecision, (double)gradient, limits) { IsEnabled = model.CanWrite() };
					}
			}
			// Reached for an integer BitLength of 0 or above 64; such an item falls back to text
			// after the assert.
			ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外は来ないはず・・・もし来たら検討が必要");

			return new PropertyGridItemString(id, model.GetName(), model.GetValue());
		}

		/// <summary>
		/// PropItemのコンポーネントが使用する、最大・最小をDatatypeクラスを使用して取得する、
		/// </summary>
		/// <param name="datatype"></param>
		/// <returns></returns>
		private void GetNumericItemLimits<T>(Datatype_t datatype, ref T[] limits)
		{
			//処理の都合上、limitsは必ず２つでなければならない
			if (limits.Length != 2)
			{
				ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "limitsの要素数は、2つ必要です。");
				// A wrong-sized array is replaced by two default values, so the limits no longer
				// hold the caller's type range.
				limits = new T[2];
			}
			// The first range sets both limits, and each further range can only widen them: ranges
			// 0–10 and 20–50 give limits 0 and 50, gap included. With no ranges, the type minimum
			// and maximum passed in by the caller are kept.
			var valueRange = datatype.GetValueRanges();

			if (valueRange != null && valueRange.Count > 0)
			{
				T tempLower = default;
				T tempUpper = default;

				ConvertHelper.TryParse<T>(valueRange[0].LowerValue, out tempLower);
				ConvertHelper.TryParse<T>(valueRange[0].UpperValue, out tempUpper);

				limits[0] = tempLower;
				limits[1] = tempUpper;
                
				for (int i = 1; i < valueRange.Count; i++)
				{
					// T型の上下限値を比較して、値を格納する部分
					ConvertHelper.TryParse<T>(valueRange[i].LowerValue, out tempLower);
					if (Comparer<T>.Default.Compare(tempLower, limits[0]) < 0)
					{
						limits[0] = tempLower;
					}

					ConvertHelper.TryParse<T>(valueRange[i].UpperValue, out tempUpper);
					if (Comparer<T>.Default.Compare(tempUpper, limits[1]) > 0)
					{
						limits[1] = tempUpper;
					}
				}
			}
			return;
		}

		/// <summary>
		/// 与えられたデータ型からPropGridの列挙型アイテムを生成する
		/// </summary>
		/// <param name="id"></param>
		/// <param name="model"></param>
		/// <param name="datatype"></param>
		/// <returns></returns>
		private PropertyGridItemBase CreatePropertyGridEnumItem(string id, AbstractParameterBase_t model, Datatype_t datatype)
		{
			//datatypeによる処理
			switch (datatype)
			{
				//符号付整数型
				case Integer_t temp:
					{
						// Uses the same bit-length bands as the numeric items. Single values are
						// converted with Parse, so text that does not fit the chosen type throws,
						// while the current value uses TryParse and becomes 0 on failure. A single
						// value without a name appears with an empty label.
						var bit = temp.BitLength;
						if (bit >= 1 && bit <= 8)
						{
							var values = new List<PropertyGridItemEnum<SByte>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<SByte>.TComboBoxItem(name, SByte.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							SByte.TryParse(model.GetValue(), out SByte num);
							return new PropertyGridItemEnum<SByte>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 9 && bit <= 16)
						{
							var values = new List<PropertyGridItemEnum<Int16>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<Int16>.TComboBoxItem(name, Int16.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							Int16.TryParse(model.GetValue(), out Int16 num);
							return new PropertyGridItemEnum<Int16>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 17 && bit <= 32)
						{
							var values = new List<PropertyGridItemEnum<Int32>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<Int32>.TComboBoxItem(name, Int32.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							Int32.TryParse(model.GetValue(), out Int32 num);
							return new PropertyGridItemEnum<Int32>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 13 && bit <= 64)
						{
							var values = new List<PropertyGridItemEnum<Int64>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<Int64>.TComboBoxItem(name, Int64.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							Int64.TryParse(model.GetValue(), out Int64 num);
							return new PropertyGridItemEnum<Int64>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
					}
					break;
				//符号無し整数型
				case UInteger_t temp:
					{
						var bit = temp.BitLength;
						if (bit >= 1 && bit <= 8)
						{
							var values = new List<PropertyGridItemEnum<Byte>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<Byte>.TComboBoxItem(name, Byte.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							Byte.TryParse(model.GetValue(), out Byte num);
							return new PropertyGridItemEnum<Byte>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 9 && bit <= 16)
						{
							var values = new List<PropertyGridItemEnum<UInt16>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<UInt16>.TComboBoxItem(name, UInt16.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							UInt16.TryParse(model.GetValue(), out UInt16 num);
							return new PropertyGridItemEnum<UInt16>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 17 && bit <= 32)
						{
							var values = new List<PropertyGridItemEnum<UInt32>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<UInt32>.TComboBoxItem(name, UInt32.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							UInt32.TryParse(model.GetValue(), out UInt32 num);
							return new PropertyGridItemEnum<UInt32>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
						else if (bit >= 13 && bit <= 64)
						{
							var values = new List<PropertyGridItemEnum<UInt64>.TComboBoxItem>();
							//可能な値を比較しやすく変形する
							foreach (var singleValue in temp.SingleValues)
							{
								string name = string.Empty;
								if (singleValue.Name != null)
								{
									name = singleValue.Name.Value;
								}
								values.Add(new PropertyGridItemEnum<UInt64>.TComboBoxItem(name, UInt64.Parse(singleValue.Value)));
							}
							//現時点の値を変形する
							UInt64.TryParse(model.GetValue(), out UInt64 num);
							return new PropertyGridItemEnum<UInt64>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
						}
					}
					break;

				//単精度浮動小数点数型
				case Float32_t temp:
					{
						var values = new List<PropertyGridItemEnum<float>.TComboBoxItem>();
						//可能な値を比較しやすく変形する
						foreach (var singleValue in temp.SingleValues)
						{
							string name = string.Empty;
							if (singleValue.Name != null)
							{
								name = singleValue.Name.Value;
							}
							values.Add(new PropertyGridItemEnum<float>.TComboBoxItem(name, float.Parse(singleValue.Value)));
						}
						//現時点の値を変形する
						float.TryParse(model.GetValue(), out float num);
						return new PropertyGridItemEnum<float>(id, model.GetName(), num, values) { IsEnabled = model.CanWrite() };
					}
			}

			ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外は来ないはず・・・もし来たら検討が必要");

			return new PropertyGridItemString(id, model.GetName(), model.GetValue());
		}

		/// <summary>
		/// PropGridへの表示に必要な要素をIODDファイル由来で作る(階層化用。ほんとはモデルから取りたい)
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		private string GetPropertyGridId(AbstractModelBase_t model)
		{
			// Joins index and subindex as decimal text, so index 100 with subindex 2 gives "1002".
			// Menus get an empty Id, so PasteParameters matches them by name alone.
			switch (model)
			{
				case ButtonModel_t button:
					return button.Index.ToString() + button.Subindex.ToString();

				case VariableModel_t variable:
					return variable.Index.ToString() + variable.Subindex.ToString();

				case RecordItemModel_t recordItem:
					return recordItem.Index.ToString() + recordItem.Subindex.ToString();

				case ArrayItemModel_t arrayItem:
					return arrayItem.Index.ToString() + arrayItem.Subindex.ToString();

				case TopLevelMenuModel_t _:
				case MenuModel_t _:
					return string.Empty;

				default:
					ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外の型は来ない想定。IODDファイルを確認してください。");
					return string.Empty;
			}
		}

		/// <summary>
		/// Carries the index and subindex that each parameter read and write sends. Menus get null,
		/// which marks them as having no value for reading and pasting.
		/// </summary>
		private IOLinkIdentity GetPropertyGridIdentity(AbstractModelBase_t model)
		{
			switch (model)
			{
				case ButtonModel_t button:
					return new IOLinkIdentity(button.GetName(), button.Index, button.Subindex, false);
				
				case VariableModel_t variable:
					return new IOLinkIdentity(variable.GetName(), variable.Index, variable.Subindex, false);

				case RecordItemModel_t recordItem:
					return new IOLinkIdentity(recordItem.GetName(), recordItem.Index, recordItem.Subindex, false);

				case ArrayItemModel_t arrayItem:
					return new IOLinkIdentity(arrayItem.GetName(), arrayItem.Index, arrayItem.Subindex, false);

				case TopLevelMenuModel_t _:
				case MenuModel_t _:
					return null;

				default:
					ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "上記以外の型は来ない想定。IODDファイルを確認してください。");
					return null;
			}
		}

		/// <summary>
		/// Parameterリストボタンが押された時に実行するイベント
		/// </summary>
		private void ExecutePropGridItemButtonCommand(object parameter)
		{
			// Only shows a message naming the clicked button; nothing is sent to the device.
			if (parameter is PropertyGridItemButton)
				(Application.Current.MainWindow.DataContext as MainWindowVm).ShowMessageDialog((parameter as PropertyGridItemButton).Name + "がクリックされました。", SolveRex.MessageDialog.MessageTypes.OKCancel);
			else
				ConetLog.Assert(false, ConetCommon.Logs.LogTypes.Operation, "ボタンタイプ以外のアイテムは来ない想定です。");
		}

		/// <summary>
		/// データ型に合うビットエクストラクタを作る（レコード等は無し）
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private static BitExtractorBase CreateBitExtractor(Datatype_t dataType, UInt16 offset)
		{
			// Integer bands choose the extractor: up to 8 bits uses the 8-bit one, up to 16 the
			// 16-bit, up to 32 the 32-bit, and anything larger the 64-bit, so a 10-bit unsigned
			// value uses BitExtractorUInteger16. Records, arrays and other types give null, which
			// GetDeviceParameter and GetProcessDataText skip.
			BitExtractorBase extractor = null;
			switch (dataType)
			{
				case Boolean_t temp:
					extractor = new BitExtractorBoolean(offset);
					break;

				case Integer_t temp:
					if (temp.BitLength <= 8) extractor = new BitExtractorInteger8(temp.BitLength, offset);
					else if (temp.BitLength <= 16) extractor = new BitExtractorInteger16(temp.BitLength, offset);
					else if (temp.BitLength <= 32) extractor = new BitExtractorInteger32(temp.BitLength, offset);
					else extractor = new BitExtractorInteger64(temp.BitLength, offset);
					break;

				case UInteger_t temp:
					if (temp.BitLength <= 8) extractor = new BitExtractorUInteger8(temp.BitLength, offset);
					else if (temp.BitLength <= 16) extractor = new BitExtractorUInteger16(temp.BitLength, offset);
					else if (temp.BitLength <= 32) extractor = new BitExtractorUInteger32(temp.BitLength, offset);
					else extractor = new BitExtractorUInteger64(temp.BitLength, offset);
					break;

				case Float32_t temp:
					extractor = new BitExtractorFloat32(offset);
					break;

				case Datatypes.String_t _:
					// Sized by the datatype's BitLength and decoded as UTF-8, whereas the octet
					// string extractor below is sized by FixedLength.
					extractor = new BitExtractorString(dataType.BitLength, offset, Encoding.UTF8);
					break;

				case Datatypes.Time_t temp:
					extractor = new BitExtractorTime(offset);
					break;

				case Datatypes.TimeSpan_t temp:
					extractor = new BitExtractorTimeSpan(offset);
					break;

				case Datatypes.OctetString_t temp:
					extractor = new BitExtractorOctetString(temp.FixedLength, offset);
					break;
			}
			return extractor;
		}

		/// <summary>
		/// PropGridに表示する値を、SingleValueと近い値になるように、文字列で返す
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private string GetProcessDataText(Datatype_t dataType, UInt16 offset)
		{
			// Decodes from the reversed input buffer at the given bit offset, then swaps the value
			// for the name of a matching single value. Booleans are lowercased so that True from
			// ToString matches a single value written as true. A decoded 2 whose single value "2"
			// is named Run returns Run, an unmatched value returns its own text, and a datatype
			// without an extractor gives an empty string.
			var extractor = CreateBitExtractor(dataType, offset);
			if (extractor != null)
			{
				extractor.Data = ByteHelper.Reverse(this.processDataIn, true);
				string value = string.Empty;
				if (dataType is Boolean_t)
				{
					value = (extractor.GetValue<object>()).ToString().ToLower();
				}
				else
				{
					value = extractor.GetValue<object>().ToString();
				}

				var rObject = dataType.GetSingleValues();
				if (rObject != null)
				{
					foreach (var singleValue in rObject)
					{
						if (singleValue.Value == value)
						{
							return singleValue.Name.Value;
						}
					}
					return value;
				}
				else
				{
					return value;
				}
			}
			return string.Empty;
		}
		#endregion
	}
}
