/*
 * Holds application-wide device state behind a lazily created singleton. It keeps two string-keyed
 * dictionaries: devices discovered on the connection layer (foundDevices) and devices placed in
 * the edit tree (editDevices). The private constructor opens the cache database and hands its
 * product and notification tables to ConetManager, so the first Instance access does that I/O.
 * UpdateDevices wraps connection-layer devices by product id and refreshes the unclaimed COM port
 * list, while AddDevice, RemoveDevice and ClearDevices change the tree under a lock on
 * editDevices. ProjectFileSave and ProjectFileOpen move the tree to and from an XML project file
 * and hold a sibling .lock file that decides read-only mode.
 */
#region Usings

using Solriro;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using DordeLin;
using HGEngineeringTool.ViewModel.Pages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml;

#endregion

namespace HGEngineeringTool.Model.Managers
{
    /// <summary>
    /// アプリ全体を統括するシングルトンクラスです。
    /// </summary>
    public class AppManager
    {
        #region Public Constants

        /// <summary>
        /// HG-T（USB）のプロダクトID
        /// </summary>
        public const int HgtUsbProductId = 131584;

        /// <summary>
        /// HG-T（RS485）のプロダクトID
        /// </summary>
        public const int HgtRs485ProductId = 131840;

        /// <summary>
        /// PX300（USB）のプロダクトID
        /// </summary>
        public const int Px300UsbProductId = 262912;

        /// <summary>
        /// HLG2（IPv4）のプロダクトID
        /// </summary>
        public const int Hlg2IPv4ProductId = 25344;

        /// <summary>
        /// HLG2（RS485）のプロダクトID
        /// </summary>
        public const int Hlg2Rs485ProductId = 212992;

        /// <summary>
        /// HLG1（RS485）のプロダクトID
        /// </summary>
        public const int Hlg1Rs485ProductId = 208896;

        /// <summary>
        /// SC-LG2（CEF）のプロダクトID
        /// </summary>
        public const int ScLg2CefProductId = 790274;

        /// <summary>
        /// IOLinkデバイスのプロダクトID
        /// </summary>
        public const int IOLinkDeviceProductId = 16703488;

        /// <summary>
        /// IOLinkポートモード（無効）のプロダクトID
        /// </summary>
        public const int IOLinkPortModeDeactiveProductId = 16703489;

        /// <summary>
        /// IOLinkポートモード（DI）のプロダクトID
        /// </summary>
        public const int IOLinkPortModeDIProductId = 16703490;

        /// <summary>
        /// IOLinkポートモード（DO）のプロダクトID
        /// </summary>
        public const int IOLinkPortModeDOProductId = 16703491;

        /// <summary>
        /// IOLinkポートモード（デバイス未接続）のプロダクトID
        /// </summary>
        public const int IOLinkPortModeIOLinkOfNotDeviceProductId = 16703492;

        /// <summary>
        /// IOLinkポートモード（不明なデバイス）のプロダクトID
        /// </summary>
        public const int IOLinkPortModeIOLinkOfUnknownDeviceProductId = 16703493;

        /// <summary>
        /// HG-C1030のプロダクトID
        /// </summary>
        public const int HGC1030ProductId = 786688;

        /// <summary>
        /// HG-C1050のプロダクトID
        /// </summary>
        public const int HGC1050ProductId = 786689;

        /// <summary>
        /// HG-C1100のプロダクトID
        /// </summary>
        public const int HGC1100ProductId = 786690;

        /// <summary>
        /// HG-C1200のプロダクトID
        /// </summary>
        public const int HGC1200ProductId = 786691;

        /// <summary>
        /// HG-C1400のプロダクトID
        /// </summary>
        public const int HGC1400ProductId = 786692;

        /// <summary>
        /// FX-551のプロダクトID
        /// </summary>
        public const int FX551ProductId = 787200;

        /// <summary>
        /// DP-101のプロダクトID
        /// </summary>
        public const int DP101ProductId = 790273;

        /// <summary>
        /// DP-102のプロダクトID
        /// </summary>
        public const int DP102ProductId = 790274;

        /// <summary>
        /// IP変更を表すキー
        /// </summary>
        public const string IpChange = "ipChange";

        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="AppManager"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private AppManager()
        {
            // The database directory is <entry assembly folder>\System\Cache.
            var dir = Path.Combine(
                Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                "System",
                "Cache");
            // The constructor does no exception handling, so a failure to create or open
            // Default.db propagates out of the first Instance access.
            Database = new Database(dir);
            Database.Open("Default.db");
            // ConetManager receives both tables before any other AppManager member can run, since
            // every member is reached through Instance.
            ConetManager.Instance.ProductInfo = Database.GetProducts();
            ConetManager.Instance.NotificationInfo = Database.GetNotifications();
        }

        #endregion

        #region Public Propertys

        /// <summary>
        /// AppManagerのインスタンスを取得、もしくは作成して取得します。
        /// </summary>
        public static AppManager Instance
        {
            get
            {
                // The instance is created on the first access and kept in the static field; later
                // reads return that same object.
                if (instance == null)
                {
                    instance = new AppManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// 未使用のCOMポート一覧を取得します。
        /// </summary>
        public List<string> UnknownComPorts
        {
            // UpdateDevices replaces this list with a new one on each call, so readers should
            // re-read the property instead of holding on to an old list.
            get;
            private set;
        } = new List<string>();

        /// <summary>
        /// サンプリング周期を取得、もしくは設定します。
        /// </summary>
        public int SamplingCycle
        {
            get;
            set;
        } = 200;

        /// <summary>
        /// ポート一覧を取得、もしくは設定します。
        /// </summary>
        public Dictionary<string, Solriro.Drivers.CdcConnector> PortList
        {
            get;
            set;
        } = new Dictionary<string, Solriro.Drivers.CdcConnector>();

        /// <summary>
        /// DBを取得します（Private Set）
        /// </summary>
        public Database Database
        {
            get;
            private set;
        }

        /// <summary>
        /// 編集対象のデバイスを特定するような所属情報を持つデバイス情報を取得、
        /// もしくは設定します。
        /// </summary>
        public ConetDevice SelectedDevice
        {
            get;
            set;
        }

        /// <summary>
        /// 編集データを保存済みか取得、もしくは設定します
        /// </summary>
        public bool IsSaved
        {
            // Set to true after a successful save or open.
            get;
            set;
        }

        /// <summary>
        /// Editコンテナに格納されているデータを取得します。
        /// </summary>
        public List<ConetDevice> EditDevices
        {
            // Builds a new flat list for the tree view on every read. Online root devices, each
            // followed by its children, come first, and offline roots with their children follow.
            // Example: an online HG unit whose controllers have SequenceNo 0, 1 and 2, plus an
            // offline PX controller, yields unit, seq 2, seq 1, seq 0, PX.
            get
            {
                var editDevices = this.editDevices.Values;

                var allConectedDevices = new List<ConetDevice>();
                var otherDevices = new List<ConetDevice>();
                foreach (var ed in editDevices)
                {
                    if (ed.IsOnline == false)
                    {
                        // 未接続のデバイスをTreeViewに表示
                        otherDevices.Add(ed);
                        var eHGUnit = ed as HGUnit;
                        if (eHGUnit != null)
                        {
                            // Negating SequenceNo makes OrderBy sort the controllers in descending
                            // order.
                            var controllers = eHGUnit.Children_.OrderBy(x => -x.SequenceNo);
                            foreach (var c in controllers)
                            {
                                otherDevices.Add(c);
                                if (c.ControllerNo == 0)
                                {
                                    // Only a controller with ControllerNo 0 has IsLastItem set
                                    // here; the other controllers keep whatever value they already
                                    // had.
                                    c.IsLastItem = true;
                                }
                            }
                        }
                        else
                        {
                            var eMaster = ed as IOLinkMasterLG2;
                            if (eMaster != null)
                            {
                                foreach (var child in eMaster.Children)
                                {
                                    // The cast throws InvalidCastException if any child of the
                                    // master is not an IOLinkDevice.
                                    otherDevices.Add((IOLinkDevice)child);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This branch repeats the offline branch, but the entries go to the list
                        // that is placed first.
                        allConectedDevices.Add(ed);
                        var eHGUnit = ed as HGUnit;
                        if (eHGUnit != null)
                        {
                            var controllers = eHGUnit.Children_.OrderBy(x => -x.SequenceNo);
                            foreach (var c in controllers)
                            {
                                allConectedDevices.Add(c);
                                if (c.ControllerNo == 0)
                                {
                                    c.IsLastItem = true;
                                }
                            }
                        }
                        else
                        {
                            // 対象デバイスはIOLinkMasterLG2
                            var eMaster = ed as IOLinkMasterLG2;
                            if (eMaster != null)
                            {
                                foreach (var child in eMaster.Children)
                                {
                                    allConectedDevices.Add((IOLinkDevice)child);
                                }
                            }
                        }
                    }
                }

                // 切断されていないデバイス、切断されたデバイスを結合してTreeViewに表示
                var onlines = new List<ConetDevice>(allConectedDevices);
                onlines.AddRange(otherDevices);
                return onlines;
            }
        }

        /// <summary>
        /// FoundコンテナからListコレクションを取得します。
        /// </summary>
        public List<ConetDevice> FoundDevices
        {
            get
            {
                // Returns a new list on each read, so changes to that list do not affect
                // foundDevices; the device objects themselves are shared.
                return this.foundDevices.Values.ToList();
            }
        }

        /// <summary>
        /// 渡された引数（ファイル名）を取得、もしくは設定します。
        /// </summary>
        /// <value>
        /// The hg arguments.
        /// </value>
        public string[] HgArgs
        {
            get;
            set;
        }

        /// <summary>
        /// 自動チェック読み取りを行うかを取得、もしくは設定します。
        /// </summary>
        public bool IsAutoCheck
        {
            get;
            set;
        }

        /// <summary>
        /// バックアップ・リストアの読み込みを行うかを取得、もしくは設定します。
        /// </summary>
        public bool IsBackupCheck
        {
            get;
            set;
        }

        /// <summary>
        /// コントローラーのグラフタイプを取得、もしくは設定します。
        /// </summary>
        public GraphTypes ControllerGraphType
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 接続デバイスの更新を行います。
        /// </summary>
        public bool UpdateDevices(ConetManager.UpdateTypes type = ConetManager.UpdateTypes.All)
        {
            // The result is true when at least one device was added to or removed from
            // foundDevices during this pass.
            List<Solriro.Models.Device> removeDevices = new List<Solriro.Models.Device>();
            bool result = false;

            //全変更を通知する時はAllにすること

            // 変更された接続機器の情報を取得
            var devices = ConetManager.Instance.UpdateDevices(type);
            // HGT USB, PX300, HL-G2 IPv4 and IO-Link master devices are added. A new device with
            // another ProductId hits continue, which also skips the NotFoundCnt check below.
            foreach (var d in devices.Values.ToList())

            {
                // Devices are matched by DeviceCodeString, and a code already in foundDevices is
                // not wrapped again.
                if (this.foundDevices.ContainsKey(d.DeviceId.DeviceCodeString) == false)
                {
                    ConetDevice newDevice = null;
                    switch (d.DeviceId.ProductId)
                    {
                        case HgtUsbProductId:
                            newDevice = new HGUnit(d);
                            break;

                        case Px300UsbProductId:
                            newDevice = new PXController(d);
                            break;

                        case Hlg2IPv4ProductId:
                            newDevice = new HLGController(d);
                            break;

                        case ScLg2CefProductId:
                            newDevice = new IOLinkMasterLG2(d);
                            break;

                        default:
                            continue;
                    }

                    this.foundDevices.Add(d.DeviceId.DeviceCodeString, newDevice);
                    result = true;
                }

                // Any device whose NotFoundCnt is 2 or more is queued for removal. This includes
                // one added above in this same pass.
                if (d.NotFoundCnt > 1)
                {
                    removeDevices.Add(d);
                    result = true;
                }
            }

            foreach (var d in removeDevices)
            {
                this.foundDevices.Remove(d.DeviceId.DeviceCodeString);
            }

            // This runs after foundDevices is up to date, because GetComPorts leaves out ports
            // already claimed by found Usb_Hgt devices.
            this.UnknownComPorts = GetComPorts();

            return result;
        }

        /// <summary>
        /// 指定したデバイスをFoundDevicesに格納
        /// </summary>
        /// <param name="device">追加したいデバイス</param>
        public void AppendRs485Device(Solriro.Models.Device device)
        {
            // Only the two RS485 product ids produce a wrapper here; the USB and IPv4 ids are
            // handled in UpdateDevices.
            ConetDevice conetDevice = null;
            switch (device.DeviceId.ProductId)
            {
                case HgtRs485ProductId:
                    conetDevice = new HGUnit(device);
                    break;

                case Hlg2Rs485ProductId:
                    conetDevice = new HLGController(device);
                    break;

                // An unrecognised ProductId leaves conetDevice null, and the add below skips it.
                default:
                    ConetLog.Assert(false, LogTypes.Application, $"想定外のProductIDを検出しました Id:{device.DeviceId.ProductId}");
                    break;
            }

            // A device code already in foundDevices is left as it is, so repeated calls for the
            // same device add it only once.
            if (conetDevice != null && !this.foundDevices.ContainsKey(device.DeviceId.DeviceCodeString))
            {
                this.foundDevices.Add(device.DeviceId.DeviceCodeString, conetDevice);
            }
        }

        /// <summary>
        /// 検知したデバイスからアドレス一覧を取得します。
        /// </summary>
        /// <param name="port"></param>
        /// <returns>検知しているデバイスのアドレス一覧</returns>
        public List<int> GetScannedRs485DeviceAddresses(string port)
        {
            // Collects the addresses of found devices on the given port whose connection type has
            // either RS485 flag set. string.Equals compares exactly, so "COM3" and "com3" do not
            // match.
            List<int> devices = new List<int>();
            foreach (var d in this.foundDevices.Values)
            {
                var ci = d.DeviceInfo.ConnectionInfo;
                if (ci.Type.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.RS485_T2) ||
                    ci.Type.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.RS485_T2_Without34Gds))
                {
                    if (ci.SerialOptions.Port.Equals(port))
                    {
                        devices.Add(ci.SerialOptions.DeviceAddress);
                    }
                }
            }

            return devices;
        }

        /// <summary>
        /// プロジェクトファイルを保存する.
        /// </summary>
        /// <param name="filePath">保存先のファイルパス.</param>
        /// <returns>成功時true.</returns>
        public bool ProjectFileSave(string filePath)
        {
            bool openOnly = false;

            // Before serializing, each HG controller stashes its Settings with SaveSettingsToTemp
            // and gets a deep copy of DisplaySettings. PX and HLG controllers get the same copy
            // but no stash.
            this.editDevices.Values.ToList().ForEach(conetDevice =>
            {
                switch (conetDevice)
                {
                    case HGUnit dev:
                        dev.Children_.ForEach(controller =>
                        {
                            controller.SaveSettingsToTemp();
                            controller.Settings = DeepCopyHelper.DeepCopy(controller.DisplaySettings);
                        });
                        break;

                    case PXController device:
                        device.Settings = DeepCopyHelper.DeepCopy(device.DisplaySettings);
                        break;

                    case HLGController device:
                        device.Settings = DeepCopyHelper.DeepCopy(device.DisplaySettings);
                        break;

                    default:
                        break;
                }
            });

            // The executable's file version is written into the file along with
            // ProjectFileVersion.
            var xmlVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            // The file holds every device of the tree whose class is a data contract.
            var editList = new Dictionary<string, ConetDevice>();
            foreach (var key in this.editDevices)
            {
                // The check uses the exact runtime type, so an instance of a subclass of a listed
                // type is not written.
                if (ProjectFileDeviceTypes.Contains(key.Value.GetType())) editList.Add(key.Key, key.Value);
            }

            bool result = Write(editList, ProjectFileDeviceTypes, filePath,
                ProjectFileVersion, FileHelper.SerializeFormat.Indent, xmlVersion.FileVersion);

            // Only HG controllers get their stashed Settings back, and they get them whether or
            // not the write succeeded. PX and HLG devices keep the copied DisplaySettings as their
            // Settings.
            this.editDevices.Values.ToList().ForEach(conetDevice =>
            {
                switch (conetDevice)
                {
                    case HGUnit dev:
                        dev.Children_.ForEach(controller =>
                        {
                            controller.LoadSettingsFromTemp();
                        });
                        break;

                    default:
                        break;
                }
            });

            // A failed write returns here, leaving the lock file, IsSaved and the AppSettings
            // fields untouched.
            if (!result)
            {
                return false;
            }

            // Any lock held on the previous project is released and its .lock file deleted before
            // the new one is locked. This also happens when the file is saved under the same path.
            if (AppSettings.Instance.LockFileSteram != null)
            {
                var name = AppSettings.Instance.LockFileSteram.Name;
                AppSettings.Instance.LockFileSteram.Dispose();
                File.Delete(name);
            }

            try
            {
                var lockFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                    Path.GetFileNameWithoutExtension(filePath) + ".lock");
                // Example: C:\work\line1.dat gives C:\work\line1.lock. The stream is opened with
                // FileShare.None and kept open, so a second opener's FileStream constructor throws
                // and that opener falls into read-only mode below.
                AppSettings.Instance.LockFileSteram = new FileStream(lockFilePath,
                    FileMode.OpenOrCreate,
                    FileAccess.Read, FileShare.None);
                openOnly = false;
            }
            catch (Exception ex)
            {
                openOnly = true;
                // A lock failure does not fail the save; the file is already written, and only the
                // read-only flag records the failure.
                ConetLog.Print(LogLevels.FAL, LogTypes.Application, "ロックファイルのロック取得に失敗 msg:" + ex.Message);
            }

            this.IsSaved = true;
            AppSettings.Instance.LastFilePath = filePath;
            AppSettings.Instance.IsFileReadOnlyOpen = openOnly;

            return true;
        }

        /// <summary>
        /// プロジェクトファイルを開く.
        /// </summary>
        /// <param name="filePath">開く対象のファイルパス.</param>
        /// <param name="errorFunction">読込エラー時に処理を続行するかを判定する関数.</param>
        /// <returns>成功時true.</returns>
        public bool ProjectFileOpen(string filePath, Func<FileHelper.DeserializeErrors, bool> errorFunction)
        {
            bool openOnly = false;

            // The whole open runs under fileLockObject, the same lock Write uses, so reads here
            // never overlap a write in Write.
            lock (fileLockObject)
            {
                var lockFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + ".lock");

                if (AppSettings.Instance.LockFileSteram != null)
                {
                    var name = AppSettings.Instance.LockFileSteram.Name;
                    AppSettings.Instance.LockFileSteram.Dispose();
                    File.Delete(name);
                }

                try
                {
                    AppSettings.Instance.LockFileSteram = new FileStream(lockFilePath,
                        FileMode.OpenOrCreate,
                        FileAccess.Read, FileShare.None);
                    openOnly = false;
                }
                catch (Exception ex)
                {
                    openOnly = true;
                    ConetLog.Print(LogLevels.FAL, LogTypes.Application, "ロックファイルのロック取得に失敗 msg:" + ex.Message);
                }

                var xmlFileVersion = FileHelper.GetXmlFileVersion(filePath);

                object readObject = null;

                FileHelper.DeserializeErrors readResult;
                if (xmlFileVersion == null)
                {
                    readResult = FileHelper.DeserializeErrors.Owner;
                }
                else if (xmlFileVersion.CompareTo(new Version("1.0.0.0")) == 0)
                {
                    var tempFilePath = string.Empty;

                    FileHelper.DeserializeErrors createTempFile()
                    {
                        try
                        {
                            tempFilePath = Path.GetTempFileName();
                        }
                        catch (IOException ex)
                        {
                            ConetLog.Print(LogLevels.INF, LogTypes.Application, "一時ファイル作成に失敗 msg:" + ex.Message);
                            return FileHelper.DeserializeErrors.Owner;
                        }

                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, loading does not fetch external DTDs or entities.
                            doc.XmlResolver = null;
                            doc.Load(filePath);
                            // The hash is checked on the original file, not on the temp copy.
                            var fileResult = FileHelper.CheckXmlFileHash(filePath);
                            // PreserveWhitespace is set only after Load, so whitespace dropped
                            // while loading stays dropped. Because it is true at Save, XmlDocument
                            // writes the copy without indentation, which matches the Normal format
                            // used to read it.
                            doc.PreserveWhitespace = true;
                            doc.Save(tempFilePath);
                            switch (fileResult)
                            {
                                case FileHelper.CheckXmlFileHashResultType.Success:
                                    return FileHelper.DeserializeErrors.Success;

                                case FileHelper.CheckXmlFileHashResultType.Unknown:
                                    return FileHelper.DeserializeErrors.Same;

                                case FileHelper.CheckXmlFileHashResultType.Fail:
                                    return FileHelper.DeserializeErrors.NoSigned;

                                default:
                                    return FileHelper.DeserializeErrors.Owner;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A temp file created before the failure is removed here; the outer
                            // finally would also remove it.
                            if (File.Exists(tempFilePath))
                            {
                                File.Delete(tempFilePath);
                            }

                            ConetLog.Print(LogLevels.INF, LogTypes.Application, "FileVersion 1.0.0.0 をインデント無しにするため一時ファイル保存中にエラー msg:" + ex.Message);
                            return FileHelper.DeserializeErrors.Owner;
                        }
                    }

                    try
                    {
                        // The hash result is always passed to errorFunction, even Success. A false
                        // answer aborts the open before any deserialization.
                        if (!errorFunction.Invoke(createTempFile()))
                        {
                            return false;
                        }

                        readResult = ReadProjectDevices(tempFilePath, ref readObject, FileHelper.SerializeFormat.Normal);
                    }
                    finally
                    {
                        // This also runs on the early return above, so the temp copy never
                        // outlives this block.
                        if (File.Exists(tempFilePath))
                        {
                            File.Delete(tempFilePath);
                        }
                    }
                }
                else
                {
                    readResult = ReadProjectDevices(filePath, ref readObject, FileHelper.SerializeFormat.Indent);
                }

                // 読み込みでエラーを発生した際にユーザに選択を求める.
                if (readResult != FileHelper.DeserializeErrors.Success && !errorFunction.Invoke(readResult))
                {
                    return false;
                }

                // The edit tree has not been touched yet, so returning here keeps the current
                // tree.
                if (readObject == null)
                {
                    // 中身が違うファイル
                    ConetLog.Print(LogLevels.FAL, LogTypes.Application, "中身が違う設定ファイルをデシリアライズしようとした。");
                    return false;
                }

                // ReadProjectDevices reshapes legacy HG-only files into this same dictionary type,
                // so the cast holds for both file layouts.
                var openDevices = (Dictionary<string, ConetDevice>)readObject;
                foreach (var device in openDevices.Values.OfType<HGUnit>().ToList())
                {
                    device.UpdateFileVersion(xmlFileVersion); // UpdateFileVersionはOpenedEditTreeを更新してしまうのでClearDevices前に行わないとPortNameがnullになる
                }

                // The tree is cleared only after a successful read, so any failed open above keeps
                // the existing tree.
                this.ClearDevices();

                foreach (var device in openDevices.Values.ToList())
                {
                    var expanderable = device as CommonUI.UserControls.DeviceTree.IDeviceTreeItem;
                    if (expanderable != null)
                    {
                        // Each root is expanded and enabled before AddDevice. AddDevice then
                        // deselects earlier items and selects the new one, so after the loop the
                        // last added root is selected.
                        expanderable.IsExpanded = true;
                        expanderable.IsEnabled = true;
                    }

                    this.AddDevice(device);
                }

                // ツリーを更新した後に選択をかける
                foreach (var device in this.EditDevices)
                {
                    // Selects the first tree item in EditDevices order, with online roots before
                    // offline ones, then stops.
                    var expanderable = device as CommonUI.UserControls.DeviceTree.IDeviceTreeItem;
                    if (expanderable != null)
                    {
                        expanderable.IsSelected = true;
                        break;
                    }
                }

                this.IsSaved = true;
            }

            // Reached only on a successful open; these fields are set after the lock is released.
            AppSettings.Instance.LastFilePath = filePath;
            AppSettings.Instance.IsFileReadOnlyOpen = openOnly;

            return true;
        }

        /// <summary>
        /// 編集ツリーにデバイス情報を追加します。
        /// </summary>
        /// <param name="device">追加したいデバイス</param>
        public void AddDevice(ConetDevice device)
        {
            // RemoveDevice and ClearDevices lock the same dictionary object, so changes to the
            // tree made through these three methods do not interleave.
            lock (this.editDevices)
            {
                // A duplicate id is ignored without an error, and the device already in the tree
                // is kept.
                if (this.IsDeviceContains(device.Id))
                {
                    return;
                }

                // Deselects every item already listed and collapses their children, so only the
                // device added below ends up selected and expanded.
                foreach (var editDevice in this.EditDevices)
                {
                    var ed = editDevice as CommonUI.UserControls.DeviceTree.IDeviceTreeItem;
                    if (ed != null)
                    {
                        ed.IsSelected = false;
                        if (ed.Children != null)
                        {
                            foreach (var c in ed.Children)
                            {
                                c.IsSelected = false;
                                c.IsExpanded = false;
                            }
                        }
                    }
                }

                {
                    var dev = device as CommonUI.UserControls.DeviceTree.IDeviceTreeItem;
                    if (dev != null)
                    {
                        dev.IsSelected = true;
                        dev.IsExpanded = true;
                    }
                }

                // The device is added after the deselect loop, so that loop never touches it.
                this.editDevices.Add(device.Id, device);
            }
        }

        /// <summary>
        /// ファイルパスから画像を取得します（取得できない場合はダミー画像取得）
        /// </summary>
        /// <param name="fileName">画像ファイル名</param>
        /// <returns>画像</returns>
        public BitmapImage GetDeviceImage(string fileName)
        {
            try
            {
                // fileName uses '/' as the separator. Example: "img/a/b.png" becomes
                // PortalCachePath\img\a\b.png.
                var folders = fileName.Split('/');
                var imgPath = string.Empty;
                foreach (var folder in folders)
                {
                    imgPath = Path.Combine(imgPath, folder);
                }

                imgPath = Path.Combine(AppPath.Instance.PortalCachePath, imgPath);

                // 画像ファイルが存在していればそのデバイスの画像を反映する
                if (File.Exists(imgPath))
                {
                    return new BitmapImage(new Uri(imgPath));
                }
                else
                {
                    // 画像が存在しない場合はダミー画像を表示する
                    imgPath = Path.Combine(AppPath.Instance.PortalProductImgPath, "_dummy.png");
                    // The dummy image comes from PortalProductImgPath, not from the cache folder.
                    if (File.Exists(imgPath))
                    {
                        return new BitmapImage(new Uri(imgPath));
                    }
                }
            }
            catch (Exception ife)
            {
                ConetLog.Print(LogLevels.FAL, LogTypes.Application, ife.Message);
            }

            // Reached when neither file exists or an exception was caught; a null fileName also
            // ends up here. Falls back to a relative /Images/_dummy.png URI.
            return new BitmapImage(new Uri("/Images/_dummy.png", UriKind.Relative));
        }

        /// <summary>
        /// 編集ツリーから指定のデバイスを削除します。
        /// </summary>
        /// <param name="device">削除したいデバイス</param>
        public void RemoveDevice(ConetDevice device)
        {
            lock (this.editDevices)
            {
                // An id that is not in the tree is not an error. The deselect pass still runs and
                // leaves no item selected.
                var key = device.Id;
                if (this.IsDeviceContains(key))
                {
                    this.editDevices.Remove(key);
                }

                foreach (var editDevice in this.EditDevices)
                {
                    var ed = editDevice as CommonUI.UserControls.DeviceTree.IDeviceTreeItem;
                    if (ed != null)
                    {
                        ed.IsSelected = false;
                        if (ed.Children != null)
                        {
                            foreach (var c in ed.Children)
                            {
                                c.IsSelected = false;
                                c.IsExpanded = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 編集ツリーを全てクリアします
        /// </summary>
        public void ClearDevices()
        {
            lock (this.editDevices)
            {
                // Only the edit tree is emptied; foundDevices keeps its entries.
                this.editDevices.Clear();
            }
        }

        /// <summary>
        /// 編集ツリーのデバイスが含まれているか
        /// </summary>
        /// <param name="key">判定するキー</param>
        /// <returns>含まれているかどうか</returns>
        public bool IsDeviceContains(string key)
        {
            return this.editDevices.ContainsKey(key);
        }

        /// <summary>
        /// 編集ツリーから指定のデバイスを取得します。
        /// </summary>
        /// <param name="key">取得するデバイスのキー</param>
        /// <returns>取得したデバイス</returns>
        public ConetDevice GetDevice(string key)
        {
            if (!this.IsDeviceContains(key))
            {
                // An unknown key returns null instead of throwing.
                return null;
            }

            return this.editDevices[key];
        }

        /// <summary>
        /// 選択中のデバイスの情報を更新する
        /// </summary>
        /// <returns>デバイスの更新が成功したかどうか</returns>
        public bool UpdateDeviceOf(ConetDevice device)
        {
            // Dispatches on runtime type. An HG unit drops its controllers and then re-reads, an
            // IO-Link master re-reads its unit, and a PX controller must pass ReadInfo and then
            // ReadSettings. An HLG controller re-reads its maintenance info, and any other type
            // returns false.
            if (device is HGUnit unit)
            {
                unit.ClearController();
                return unit.UpdateUnit();
            }

            if (device is IOLinkMasterLG2 master)
            {
                return master.UpdateUnit();
            }

            if (device is PXController pxController)
            {
                // ReadSettings runs only after ReadInfo succeeds.
                if (!pxController.ReadInfo())
                {
                    return false;
                }

                if (!pxController.ReadSettings())
                {
                    return false;
                }

                return true;
            }

            if (device is HLGController hlgController)
            {
                if (!hlgController.ReadMaintenanceInfo())
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Terminate Methods

        /// <summary>
        /// トラブルシューティングプログラム終了時の処理
        /// </summary>
        public void AppManagerEnd()
        {
            // すべてのスレッドを破棄
            foreach (System.Diagnostics.ProcessThread th in System.Diagnostics.Process.GetCurrentProcess().Threads)
            {
                th.Dispose();
            }

            /// プログラム終了情報の更新
            ConetLog.Print(LogLevels.FAL, LogTypes.Application, "End:AppManager");

            return;
        }
        #endregion
        #region Private Propertys

        /// <summary>
        /// ProjectFileのVersion
        /// </summary>
        private static readonly Version ProjectFileVersion = new Version("1.1.0.0");

        /// <summary>
        /// ProjectFileに保存するデバイスの型 (データコントラクトのデバイス)
        /// </summary>
        private static readonly List<Type> ProjectFileDeviceTypes = new List<Type> { typeof(HGUnit), typeof(PXController), typeof(HLGController) };

        /// <summary>
        /// AppManagerのインスタンスを格納
        /// </summary>
        private static AppManager instance = null;

        /// <summary>
        /// 接続機器の情報を格納されている
        /// </summary>
        private Dictionary<string, ConetDevice> editDevices = new Dictionary<string, ConetDevice>();

        /// <summary>
        /// 見つかった接続機器を格納する
        /// </summary>
        private Dictionary<string, ConetDevice> foundDevices = new Dictionary<string, ConetDevice>();

        /// <summary>
        /// ファイル入出力を行う場合のロックオブジェクト
        /// </summary>
        private static object fileLockObject = new object();

        #endregion
        #region Private Methods

        /// <summary>
        /// StreamingContextのInt値に対応するConnectionType
        /// </summary>
        public static Dictionary<int, Solriro.Types.ConetEnums.ConnectionTypes> ConnectionTypeMapping
        {
            // Keys are product ID constants of the units that can be added offline.
            get;
            // HgtRs485ProductId maps to RS485_T2_Without34Gds, one of the two flags
            // GetScannedRs485DeviceAddresses tests.
            private set;
        } = new Dictionary<int, Solriro.Types.ConetEnums.ConnectionTypes>() { { HgtUsbProductId, Solriro.Types.ConetEnums.ConnectionTypes.Usb_Hgt },
                                                                            { HgtRs485ProductId, Solriro.Types.ConetEnums.ConnectionTypes.RS485_T2_Without34Gds },
                                                                            { Px300UsbProductId, Solriro.Types.ConetEnums.ConnectionTypes.USB }, { Hlg2IPv4ProductId, Solriro.Types.ConetEnums.ConnectionTypes.IPv4FE1 },
                                                                            { Hlg2Rs485ProductId, Solriro.Types.ConetEnums.ConnectionTypes.SC_HG1_485 }, { ScLg2CefProductId, Solriro.Types.ConetEnums.ConnectionTypes.IO_LINK } };

        /// <summary>
        /// プロジェクトファイルのデバイスを読み込みます。HGユニットだけを持つ以前のファイルも読み込みます。
        /// </summary>
        private static FileHelper.DeserializeErrors ReadProjectDevices(string path, ref object readObject, FileHelper.SerializeFormat format)
        {
            // First tries the current layout, a ConetDevice dictionary with the three project
            // device types as known types. Any result other than SymbolNotFound, failures
            // included, is returned unchanged.
            var result = FileHelper.Deserialize<Dictionary<string, ConetDevice>>(path, ref readObject, format, ProjectFileVersion, knownTypes: ProjectFileDeviceTypes);
            if (result != FileHelper.DeserializeErrors.SymbolNotFound)
            {
                return result;
            }

            // On SymbolNotFound, the file is read again as an HGUnit dictionary with no extra
            // known types. The result is then re-typed to a ConetDevice dictionary with the same
            // keys, so callers see one shape.
            result = FileHelper.Deserialize<Dictionary<string, HGUnit>>(path, ref readObject, format, ProjectFileVersion);
            if (readObject is Dictionary<string, HGUnit> units)
            {
                readObject = units.ToDictionary(unit => unit.Key, unit => (ConetDevice)unit.Value);
            }

            return result;
        }

        /// <summary>
        /// 指定のデバイス情報をシリアライズします。
        /// </summary>
        /// <typeparam name="T">シリアライズするオブジェクト型</typeparam>
        /// <param name="writeObject">シリアライズするオブジェクト</param>
        /// <param name="fileName">保存ファイル</param>
        /// <param name="fileVersion">保存ファイルバージョン</param>
        /// <returns>正常に保存できたかどうか</returns>
        private static bool Write<T>(
           T writeObject,
           List<Type> knownTypes,
           string fileName,
           Version fileVersion = null,
           FileHelper.SerializeFormat format = FileHelper.SerializeFormat.Normal,
           string softVersion = "")
        {
            lock (fileLockObject)
            {
                // A null file name is passed as an empty string. A false from Serialize is logged
                // as a warning and returned.
                if (!FileHelper.Serialize(writeObject, knownTypes, fileName ?? string.Empty, format, fileVersion, softVersion))
                {
                    ConetLog.Print(LogLevels.WRN, LogTypes.Application, "[HgManager]FileWriteError");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Com番号一覧を取得する
        /// </summary>
        /// <returns>PCのCの番号一覧</returns>
        private List<string> GetComPorts()
        {
            List<string> newCOMs = new List<string>();

            foreach (var port in System.IO.Ports.SerialPort.GetPortNames())
            {
                // Drops a port only when a found device with connection type exactly Usb_Hgt uses
                // it. Null entries in foundDevices are skipped.
                if (this.foundDevices.Values.Any(device => device != null && device.DeviceInfo.ConnectionInfo.Type == Solriro.Types.ConetEnums.ConnectionTypes.Usb_Hgt && device.DeviceInfo.ConnectionInfo.SerialOptions.Port.Equals(port)) == false)
                {
                    newCOMs.Add(port);
                }
            }

            // HGComMock.exe is looked up relative to the current working directory.
            if (File.Exists("HGComMock.exe"))
            {
                // デバッグ時
                if (System.Diagnostics.Process.GetProcessesByName("HGComMock").Length > 0)
                {
                    // When a process named HGComMock is already running, COM0 is appended to the
                    // list.
                    newCOMs.Add("COM0");
                }
                else
                {
                    // USB_DEVICEが認識されているとき
                    if (this.foundDevices.Values.Any(device => device != null && device.DeviceInfo.ConnectionInfo.Type.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.Usb)) == true)
                    {
                        try
                        {
                            var p = System.Diagnostics.Process.Start("HGComMock.exe");

                            // Polls every 50 ms, blocking this thread, until the started process
                            // shows a main window or exits; Refresh reloads MainWindowHandle each
                            // time.
                            while (p.MainWindowHandle == IntPtr.Zero && !p.HasExited)
                            {
                                System.Threading.Thread.Sleep(50);
                                p.Refresh();
                            }

                            // Close releases only this Process object; the started process keeps
                            // running.
                            p.Close();
                        }
                        catch (System.ComponentModel.Win32Exception exWin32)
                        {
                            ConetLog.Print(LogLevels.WRN, LogTypes.Application, exWin32);

                            System.Windows.MessageBox.Show(
                                "[HGComMock.exe]が実行ディレクトリに存在しないため起動できません。\n[HGComMock]プロジェクトをリビルドすることで解決できます。",
                                "通信モックの起動失敗");
                        }
                        catch (System.Exception ex)
                        {
                            ConetLog.Print(LogLevels.WRN, LogTypes.Application, ex);
                        }
                    }
                }
            }

            return newCOMs;
        }
        #endregion
    }
}
