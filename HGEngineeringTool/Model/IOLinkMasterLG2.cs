/*
 * Represents a four-port IO-Link master whose ports are child IOLinkDevice items. Commands go over
 * UDP through SendCommand, which is also handed to each port device. An online master takes its Id
 * from the device key and its label from app settings. An offline master gets four placeholder
 * ports with no device. UpdateUnit reads the master identity, then rebuilds every port. For each
 * port it reads the vendor and device IDs, matches a registered IODD, picks a product key, derives
 * the port's device code and assigns process-data word offsets.
 */
using CommonUI.UserControls.DeviceTree;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Model.Classes;
using HGEngineeringTool.Model.Managers;
using Solriro;
using Solriro.Drivers.EZSocket;
using Solriro.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static Solriro.Types.ConetEnums;

namespace HGEngineeringTool.Model
{
	/// <summary>
	/// IO-Linkマスタ（LG2）。ポートごとのIO-Linkデバイスを子に持ち、EZSocket(SLMP/UDP)でコマンドを送る。
	/// </summary>
	public class IOLinkMasterLG2 : ConetDevice, IDeviceTreeItem
	{
		/// <summary>ポート数</summary>
		private const int MasterPortCount = 4;

		/// <summary>1ポートあたりのプロセスデータのワード数（IOLinkPortSettingのPdSizeIn/Out 32バイト）</summary>
		private const int PortProcessDataWords = 16;

		/// <summary>ダイレクトパラメータページ1のインデックス（VendorID: 7-8, DeviceID: 9-11）</summary>
		private const UInt16 DirectParameterIndex = 0x0000;

		/// <summary>製品IDのインデックス</summary>
		private const UInt16 ProductIdIndex = 0x0013;

		/// <summary>応答待ち時間(ms)</summary>
		private const int ReceiveTimeout = 3000;

		/// <summary>
		/// A single lock that serializes every request/response exchange, including those made by
		/// port devices through the delegate, so replies cannot be mixed up.
		/// </summary>
		private readonly object sendLock = new object();

		/// <summary>
		/// 接続中のマスタ
		/// </summary>
		public IOLinkMasterLG2(Device device)
			: base(device)
		{
			this.Id = device.DeviceId.Key;
			// The label is kept in app settings under Id, matching WriteLabel, rather than read
			// from the master.
			this.Label = AppSettings.Instance.GetLabel(Id);
			LoadDeviceImage();
		}

		/// <summary>
		/// オフラインのマスタ。ポートはデバイス未接続で作る。
		/// </summary>
		public IOLinkMasterLG2(Product product)
			: base(product)
		{
			LoadDeviceImage();
			// If the placeholder product is not in the database, the offline master gets no ports
			// at all.
			if (ConetManager.Instance.ProductInfo.TryGetValue(AppManager.IOLinkPortModeIOLinkOfNotDeviceProductId, out Product portProduct))
			{
				for (int port = 0; port < MasterPortCount; port++)
				{
					// Placeholder ports get no send delegate because an offline master cannot
					// communicate.
					Children.Add(new IOLinkDevice(null, portProduct, string.Empty, port));
				}
			}
		}

		#region プロパティ

		/// <summary>ポート数</summary>
		public int PortCount { get { return MasterPortCount; } }

		/// <summary>ベンダー画像（マスタはロゴを持たないため無し）</summary>
		public ImageSource VendorImage { get; private set; }

		/// <summary>ベンダー名</summary>
		public string VendorName { get; private set; }

		/// <summary>ベンダーURL（ベンダーテキスト）</summary>
		public string VendorURL { get; private set; }

		#endregion

		#region IDeviceTreeItem メンバ

		public DeviceTreeItemTypes DeviceTreeItemTypes { get { return DeviceTreeItemTypes.Parent; } }

		public int SequenceNo { get { return 0; } }

		public string ModelName { get { return ProductInfo?.Name; } }

		/// <summary>
		/// Sums over the port items; a master with no ports reports 0.
		/// </summary>
		public int ErrorCount { get { return Children.Sum(x => x.ErrorCount); } }

		public int WarningCount { get { return Children.Sum(x => x.WarningCount); } }

		public ConnectionTypes ConnectionType { get { return ConnectionTypes.IO_LINK; } }

		public ConnectionStatus ConnectionState
		{
			get { return IsOnline ? DeviceInfo.ConnectionInfo.ConnectionState : ConnectionStatus.None; }
			set
			{
				if (IsOnline)
				{
					DeviceInfo.ConnectionInfo.ConnectionState = value;
					OnPropertyChanged(() => ConnectionState);
				}
			}
		}

		public bool HasChildrenItem { get { return Children.Count > 0; } }

		public bool IsClipping { get; set; }

		/// <summary>
		/// Unlike a computed list, this is the same list instance on every read, so UpdateUnit can
		/// clear and refill it in place.
		/// </summary>
		public List<IDeviceTreeItem> Children { get; } = new List<IDeviceTreeItem>();

		public DisplayStates DisplayState
		{
			// Online masters show Error only for an error connection state and Normal otherwise;
			// offline masters show None.
			get { return IsOnline ? (ConnectionState == ConnectionStatus.Error ? DisplayStates.Error : DisplayStates.Normal) : DisplayStates.None; }
		}

		public string DisplayStateText { get { return string.Empty; } }

		public string OperationAppText { get { return null; } }

		public string MeasuredValueText { get { return string.Empty; } }

		public string MeasuredValueDetailText { get { return string.Empty; } }

		public IoTFlagTypes IoTFlagType { get { return IoTFlagTypes.Normal; } }

		public string HeadTypeText { get { return null; } }

		public bool IsAddDeviceButtonEnabled { get { return false; } }

		public bool IsEnabled { get; set; } = true;

		public bool IsExpanded
		{
			get { return this.isExpanded; }
			set
			{
				this.isExpanded = value;
				OnPropertyChanged(() => IsExpanded);
			}
		} private bool isExpanded = false;

		public bool IsSelected
		{
			get { return this.isSelected; }
			set
			{
				this.isSelected = value;
				// 子のポートに親の選択状態を伝える
				Children.ForEach(x => x.IsParentSelected = value);
				OnPropertyChanged(() => IsSelected);
			}
		} private bool isSelected = false;

		public bool IsLastItem { get; set; }

		public bool IsParentSelected { get; set; }

		public bool IsMaster { get { return true; } }

		public Visibility Visibility { get; set; } = Visibility.Visible;

		public bool IsLabelError { get; set; }

		#endregion

		#region メソッド

		/// <summary>
		/// マスタと各ポートのデバイスを読み直す。
		/// ポートのデバイスはベンダーID・デバイスIDで登録済みIODDを探し、無ければ不明なデバイスにする。
		/// </summary>
		/// <returns>マスタから応答が無ければfalse</returns>
		public bool UpdateUnit()
		{
			// If the identity command fails, the state becomes Error and false is returned, and
			// the existing ports are left untouched.
			var identity = new IOLinkSerialNumberCommand();
			if (!SendCommand(identity))
			{
				ConnectionState = ConnectionStatus.Error;
				return false;
			}
			ConnectionState = ConnectionStatus.Ok;
			VendorName = identity.VendorName;
			VendorURL = identity.VendorText;
			SerialNo = identity.SerialNumber;
			Version = identity.HardwareRevision;

			// All previous port items are dropped and rebuilt from scratch on every successful
			// update.
			Children.Clear();
			for (int port = 0; port < PortCount; port++)
			{
				// These defaults stand if the direct-parameter read fails or returns fewer than 12
				// bytes, so the port is shown as having no device.
				int productKey = AppManager.IOLinkPortModeIOLinkOfNotDeviceProductId;
				IODDInfo iodd = null;
				string productId = string.Empty;
				var direct = new IOLinkParameterCommand() { Port = port, Index = DirectParameterIndex, SubIndex = 0x00 };
				if (SendCommand(direct) && direct.Data != null && direct.Data.Length >= 12)
				{
					// Bytes 7 and 8 form a big-endian value; for example, 0x01, 0x2C gives 0x012C.
					var vendorId = (UInt16)((direct.Data[7] << 8) | direct.Data[8]);
					// Three bytes are combined big-endian; for example, 0x00, 0x01, 0x02 gives
					// 0x000102.
					var deviceId = (UInt32)((direct.Data[9] << 16) | (direct.Data[10] << 8) | direct.Data[11]);
					iodd = IODDManager.Instance.Iodds.FirstOrDefault(x => x.CurrentDescription.DeviceIdentity.VendorId == vendorId && x.CurrentDescription.DeviceIdentity.DeviceId == deviceId);
					// A port that answered but matched no IODD is marked as an unknown device
					// instead of as empty.
					productKey = iodd != null ? AppManager.IOLinkDeviceProductId : AppManager.IOLinkPortModeIOLinkOfUnknownDeviceProductId;
					var product = new IOLinkParameterCommand() { Port = port, Index = ProductIdIndex, SubIndex = 0x00 };
					// The product ID is only read once an IODD has matched, so unknown devices
					// keep an empty productId.
					if (iodd != null && SendCommand(product) && product.Data != null)
					{
						// The reply is taken as ASCII text with trailing NUL padding removed
						// before it is compared with product names.
						productId = Encoding.ASCII.GetString(product.Data).TrimEnd('\0');
						// デバイスの報告する機種がデータベースにあれば、その製品にする（保全対象の機種はイベント等を読む）
						productKey = ConetManager.Instance.ProductInfo.Values.FirstOrDefault(x => x.Name == productId)?.Key ?? productKey;
					}
				}

				// ポートの機器コードは先頭3バイトをポートのプロダクトID、4バイト目をポート番号にする
				var code = (byte[])DeviceInfo.DeviceId.DeviceCode.Clone();
				// The clone keeps the master's own code unchanged. Only the low 24 bits of
				// productKey are used; for example, 0x123456 on port 2 gives 0x12, 0x34, 0x56,
				// 0x02.
				code[0] = (byte)(productKey >> 16);
				code[1] = (byte)(productKey >> 8);
				code[2] = (byte)productKey;
				code[3] = (byte)port;
				var portDevice = new Device(new DeviceId(code), DeviceInfo.Name, DeviceInfo.ConnectionInfo, DeviceInfo.HardwareInfo, new DeviceStatus());
				// Inputs use words port*16 (0, 16, 32, 48). Outputs use words (4+port)*16 (64, 80,
				// 96, 112), and reading and writing an output share the same offset.
				Children.Add(new IOLinkDevice(SendCommand, portDevice, iodd, productId, port)
				{
					ReadIndexIn = port * PortProcessDataWords,
					ReadIndexOut = (PortCount + port) * PortProcessDataWords,
					WriteIndexOut = (PortCount + port) * PortProcessDataWords,
				});
			}
			OnPropertyChanged(() => Children);
			return true;
		}

		/// <summary>
		/// ラベルを書き込む（マスタには書き込まず、IOLinkDeviceと同じくアプリ設定にIdで保持する）
		/// </summary>
		public bool WriteLabel(string label)
		{
			// The label is set and stored only when it changes. The method always returns true
			// because nothing is sent to the master.
			if (this.Label != label)
			{
				this.Label = label;
				OnPropertyChanged(() => Label);
				AppSettings.Instance.SetLabel(Id, Label);
			}
			return true;
		}

		/// <summary>
		/// コマンドをマスタに送り、応答を解析する（IPv4の1つ目のアドレスとポート1、UDP）。
		/// </summary>
		/// <param name="command">コマンド</param>
		/// <returns>応答を解析できればtrue</returns>
		private bool SendCommand(EZSCommandBase command)
		{
			var ipv4 = DeviceInfo.ConnectionInfo.IPv4[0];
			lock (sendLock)
			{
				try
				{
					// A new client is created for each command and disposed afterwards, so there
					// is never a socket left open between exchanges.
					using (var client = new UdpClient())
					{
						// A reply slower than 3000 ms makes Receive throw; the catch turns that
						// into false.
						client.Client.ReceiveTimeout = ReceiveTimeout;
						var data = command.GetData();
						client.Send(data, data.Length, ipv4.IpAddress, ipv4.Port1.Number);
						System.Net.IPEndPoint remote = null;
						// Success means the reply was parsed by the command, not merely that some
						// datagram arrived.
						return command.SetData(client.Receive(ref remote));
					}
				}
				catch (Exception ex)
				{
					// Send, receive and timeout errors are all logged as warnings and reported as
					// false, so callers only see a failed command.
					ConetLog.Print(LogLevels.WRN, LogTypes.Application, "IO-Linkマスタとの通信に失敗 msg:" + ex.Message);
					return false;
				}
			}
		}

		#endregion
	}
}
