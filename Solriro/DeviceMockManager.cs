/*
 * Supplies the simulated devices that ConetManager merges with real search results. Each mock is a
 * Device serialized with BinaryFormatter into one .bin file per device code in a mock folder.
 * CreateSampleMocks and CreateComMocks build and save these files, and LoadMocks reads every file
 * back into a static list that GetMockDevices hands out by reference. UpdateMockDeviceStatus and
 * ReadMockDeviceInfo return generated answers in place of status polling and register reads. All
 * state is static, so every caller shares the same list and seed counter.
 */
using ConetCommon.Utilities.Helpers;
using System;
using System.Security;
using System.Security.AccessControl;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using Solriro.Models;
using Solriro.Types;
using ConetCommon.Logs;
using OperationTypes = Solriro.Types.ConetEnums.OperationTypes;
using DeviceNotifyTypes = Solriro.Types.ConetEnums.DeviceNotifyTypes;
using ConnectionTypes = Solriro.Types.ConetEnums.ConnectionTypes;
using RegisterId = Solriro.Types.ConetEnums.RegisterId;
using DeviceTypes = Solriro.Types.ConetEnums.DeviceTypes;

namespace Solriro
{
    /// <summary>
    /// All members are static; the class keeps no per-instance state.
    /// </summary>
    public class DeviceMockManager
    {
        private static Dictionary<String, Device> webMockDic = new Dictionary<string, Device>();

        // Singleton
        private static IList<Solriro.Models.Device> mocks = new List<Solriro.Models.Device>();
        /// <summary>
        /// Seed for the next generated status. It goes up by one on each UpdateMockDeviceStatus
        /// call, so successive calls get different operation values that repeat in the same order
        /// in each process run.
        /// </summary>
        private static int seedValue = 0;

        #region Mock, WebMock取得
        /// <summary>
        /// Singleton
        /// </summary>
        public static IList<Solriro.Models.Device> GetMockDevices()
        {
            // Returns the live list, not a copy. Callers see later LoadMocks and UnloadMocks
            // changes, and ConetManager stores references to these same Device objects.
            return mocks;
        }

        #endregion

        #region Mockのロード
        public static void UnloadMocks()
        {
            // Once the list is empty, the next ConetManager.UpdateDevices call reloads it from
            // MockPath.
            mocks.Clear();
        }

        /// <summary>
        /// Mockのロード
        /// </summary>
        /// <param name="mockPath"></param>
        public static void LoadMocks(string mockPath)
        {
            // Mock
            mocks.Clear();
            // A missing folder leaves the list empty instead of throwing. Only *.bin files
            // directly in the folder are read; subfolders are ignored.
            if (Directory.Exists(mockPath))
            {
                foreach (string file in Directory.GetFiles(mockPath, "*.bin", SearchOption.TopDirectoryOnly))
                {
                    Device dev = LoadMock(file);
                    // A file that fails to deserialize comes back as null and is skipped, so the
                    // remaining files still load.
                    if (dev != null)
                    {
                        mocks.Add(dev);
                    }
                }
            }
        }

        /// <summary>
        /// Each device goes through SaveMock, so files are named by device code and an existing
        /// file with the same code is overwritten.
        /// </summary>
        public static void SaveMocks(string mockPath)
        {
            foreach (Device dev in mocks)
            {
                SaveMock(dev, mockPath);
            }
        }

        #endregion

        public static DeviceStatus UpdateMockDeviceStatus(Int32 productId)
        {
            DeviceStatus ds = new DeviceStatus();
            // Next(20) gives 0 to 19, and % 4 maps that onto 0 to 3, with five inputs for each
            // result; for example, 13 % 4 = 3. A new Random is seeded from seedValue on every
            // call, so the same call count always yields the same operation value within a run.
            ds.Operation = (OperationTypes)(new Random(seedValue++).Next(20) % 4);
            ds.Errors = new List<DeviceError>();
            ds.Warnings = new List<DeviceError>();
            ds.Pushes = new List<DeviceEvent>();

            // A few fixed product IDs get fixed error and warning lists. The codes pass straight
            // into DeviceError with zero and null for the other arguments.
            switch (productId)
            {
                case 12544:
                    ds.Errors.Add(new DeviceError(productId, 2, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 211, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 230, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Error));
                    ds.Warnings.Add(new DeviceError(productId, 600, 0, null, DeviceNotifyTypes.Error));
                    ds.Warnings.Add(new DeviceError(productId, 602, 0, null, DeviceNotifyTypes.Error));
                    break;
                case 20736:
                    ds.Errors.Add(new DeviceError(productId, 1, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 20, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 40, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 100, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Error));
                    ds.Warnings.Add(new DeviceError(productId, 121, 0, null, DeviceNotifyTypes.Warning));
                    break;
                case 21504:
                    ds.Errors.Add(new DeviceError(productId, 1, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 4, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 6, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 7, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 9, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Error));
                    break;
                case 23808:
                    ds.Errors.Add(new DeviceError(productId, 20, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 27, 0, null, DeviceNotifyTypes.Error));
                    ds.Errors.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Error));
                    ds.Warnings.Add(new DeviceError(productId, 50, 0, null, DeviceNotifyTypes.Warning));
                    break;
                default:
                    // All three counts are zero, so any other product ID gets empty error, warning
                    // and push lists.
                    Int32 eN = 0;
                    Int32 wN = 0;
                    Int32 pN = 0;
                    for (int i = 0; i < eN; i++)
                    {
                        ds.Errors.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Error));
                    }
                    for (int i = 0; i < wN; i++)
                    {
                        ds.Warnings.Add(new DeviceError(productId, 0, 0, null, DeviceNotifyTypes.Warning));
                    }
                    for (int i = 0; i < pN; i++)
                    {
                        ds.Pushes.Add(new DeviceEvent(productId, 20480, 0, null, 0xffff, DateTime.MinValue, false, DateTime.MinValue, DeviceEvent.Levels.Infomation));
                    }
                    break;
            }

            // Counts are narrowed to Byte. The longest list built here has six entries, well
            // inside the 0 to 255 range.
            ds.ErrorNum = (Byte)ds.Errors.Count;
            ds.WarningNum = (Byte)ds.Warnings.Count;
            return ds;
        }

        #region Mock保存

        public static void SaveMock(Device dev, string mockPath)
        {
            // Creates the folder on first save, so SaveMocks and CreateSampleMocks also work on a
            // path that does not exist yet.
            if (!Directory.Exists(mockPath))
            {
                Directory.CreateDirectory(mockPath);
            }

            // オブジェクトのディープコピーを作る
            Device targetDevice = DeepCopyHelper.DeepCopy(dev);

            // mockPath is concatenated without adding a separator, so it must already end with
            // one, as MockPath does. FileMode.Create truncates any existing file, so saving a
            // device whose code string matches an existing mock replaces that mock.
            string path = mockPath + targetDevice.DeviceId.DeviceCodeString + ".bin";
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                //アクセス制御
                fs.SetAccessControl(new FileSecurity(path, AccessControlSections.None));

                BinaryFormatter f = new BinaryFormatter();
                // The whole object graph of the copy is written; LoadMock reads it back with the
                // same formatter and casts the result to Device.
                f.Serialize(fs, targetDevice);
            }
        }

        /// <summary>
        /// Builds and saves a fixed set of sample mocks in sequence. Each block draws fresh random
        /// Ethernet settings, chooses connection-type flags, and saves at once, so a failure
        /// partway through leaves the earlier files on disk. Each 12-byte array is passed to
        /// DeviceId, whose DeviceCodeString names the file, so two arrays that give the same code
        /// string overwrite each other.
        /// </summary>
        public static void CreateSampleMocks(string mockPath)
        {
            #region Mockサンプル 製品なし, Debugシスイテムです

            byte[] dcbytes = new byte[]{ 0x00, 0x24, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x31 };

            // Create EthernetOptions
            EthernetOptions eo = MakeEthernetOptions();

            // ConnectionInfo
            ConnectionInfo cInfo = new ConnectionInfo();
            // Every sample sets the Mock connection flag alongside its transport flags; the hop,
            // serial port and cloud arguments stay empty unless a block needs them.
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            // Kept in dev because a later sample uses its DeviceId as its hop.
            Device dev = MakeMock(dcbytes, "サンプル", eo, cInfo);
            SaveMock(dev, mockPath);
            #endregion

            #region Mockサンプル 製品なし, エミュレーション

            dcbytes = new byte[] { 0x00, 0x25, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x41 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c | ConnectionTypes.Usb, eo, null, null, string.Empty);

            // The mock is built and saved in one expression because no later block refers to it.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, 接続不可

            dcbytes = new byte[] { 0x00, 0x26, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x51 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, 未設定

            dcbytes = new byte[] { 0x00, 0x27, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x60 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();


            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, IPアドレス, 通行都合
            dcbytes = new byte[] { 0x00, 0x28, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x70 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Rs232c, eo, dev.DeviceId, null, string.Empty);

            // dev01 hops through dev, and later samples hop through dev01, forming a two-level
            // chain. dev and dev01 must be built before the blocks that use them.
            Device dev01 = MakeMock(dcbytes, "サンプル", eo, cInfo);
            SaveMock(dev01, mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ受け側

            dcbytes = new byte[] { 0x00, 0x2B, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x80 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Rs232c, eo, dev01.DeviceId, null, string.Empty);

            // Hop is dev01, so this sample sits one level below dev01 and two below dev.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ送り側

            dcbytes = new byte[] { 0x00, 0x2C, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x90 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Usb, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ小
            dcbytes = new byte[] { 0x00, 0x30, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x00 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock | ConnectionTypes.Rs232c, eo, dev01.DeviceId, null, string.Empty);

            // Also hops through dev01, giving dev01 a second device below it.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x31, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x10 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x33, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x20 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x34, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x30 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x35, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x40 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x36, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x50 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x37, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x60 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x38, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x70 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, マルチホップ孫
            dcbytes = new byte[] { 0x00, 0x40, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x80 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, 通信状態 ON
            dcbytes = new byte[] { 0x00, 0x51, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x40, 0x90 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Rs232c | ConnectionTypes.Usb, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル わたしの 通信状態 ON

            dcbytes = new byte[] { 0x00, 0x5D, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x31 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Cloud | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "わたしのFP0H", eo, cInfo), mockPath);

            // Same leading bytes as the previous sample but a different last byte, so the two
            // samples save to separate files.
            dcbytes = new byte[] { 0x00, 0x5D, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x30, 0x32 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo((ConnectionTypes.Mock | ConnectionTypes.Usb), eo, null, "COM5", string.Empty);

            // Only the Mock and Usb flags, plus serial port COM5 passed through
            // MakeConnectionInfo.
            SaveMock(MakeMock(dcbytes, "あなたのFP0H", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品 IO-LINKマスタユニット ON

            dcbytes = new byte[] { 0x00, 0x53, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x00 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c | ConnectionTypes.Usb, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 FP0H ON

            dcbytes = new byte[] { 0x00, 0x54, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x10 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4 | ConnectionTypes.Rs232c | ConnectionTypes.Usb, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 MEWNETLink-7es

            dcbytes = new byte[] { 0x00, 0x55, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x20 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 MEWNETLink-7es

            dcbytes = new byte[] { 0x00, 0x58, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x30 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 MEWNETLink-7es

            dcbytes = new byte[] { 0x00, 0x5A, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x40 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品 ゲートウェイ

            dcbytes = new byte[] { 0x01, 0x01, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x50 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 Touch DIO

            dcbytes = new byte[] { 0x01, 0x02, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x60 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Other | ConnectionTypes.Mock, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion
            #region Mockサンプル 製品 ET-10,ET-20.HMI
            dcbytes = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x70 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品 UT Series(Ethernet)
            dcbytes = new byte[] { 0x02, 0x01, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x80 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv6, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品 Plps
            dcbytes = new byte[] { 0x03, 0x10, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x90 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Usb, eo, null, null, string.Empty);

            // This sample and the next differ only in their last code byte and name, so they save
            // to two files that share their leading bytes.
            SaveMock(MakeMock(dcbytes, "LINK対応サンプル1", eo, cInfo), mockPath);
            #endregion
            
            #region Mockサンプル 製品 Plps
            dcbytes = new byte[] { 0x03, 0x10, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x50, 0x91 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Usb, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "LINK対応サンプル2", eo, cInfo), mockPath);
            #endregion


            #region Serialサンプルその１
            dcbytes = new byte[] { 0x04, 0x01, 0x00, 0x00, 0x00, 0x00, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Usb, eo, null, "COM1", string.Empty);

            // Serial port COM1 with the Mock and Usb flags.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);

            #endregion
            #region Serialサンプルその２
            dcbytes = new byte[] { 0x04, 0x02, 0x00, 0x00, 0x00, 0x00, 0x53, 0x45, 0x52, 0x49, 0x41, 0x4C };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv4, eo, null, null, string.Empty);

            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, 通信状態 ON(IPv6)

            dcbytes = new byte[] { 0x06, 0x00, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x60, 0x20 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.IPv6, eo, null, null, string.Empty);

            // IPv6 flag set, although MakeConnectionInfo fills only the first IPv4 entry with the
            // random settings.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion

            #region Mockサンプル 製品なし, 通信状態 ON(CLOUD)

            dcbytes = new byte[] { 0x06, 0x01, 0x00, 0x00, 0x20, 0x20, 0x43, 0x43, 0x30, 0x30, 0x60, 0x30 };

            // Create EthernetOptions
            eo = MakeEthernetOptions();

            // ConnectionInfo
            cInfo = MakeConnectionInfo(ConnectionTypes.Mock | ConnectionTypes.Cloud, eo, null, null, string.Empty);

            // Cloud flag set with an empty cloud id argument.
            SaveMock(MakeMock(dcbytes, "サンプル", eo, cInfo), mockPath);
            #endregion


            // CC-Linkユニット
            dcbytes = new byte[] { 0xFF, 0x0F, 0x00, 0x00, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 };
            // The last four samples go through CreateComMocks, which chooses the connection
            // settings from the single type flag it is given.
            CreateComMocks(mockPath, dcbytes, ConnectionTypes.CCLinkIEField);

            // USB小使用
            dcbytes = new byte[] { 0x02, 0x02, 0x00, 0x00, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 };
            CreateComMocks(mockPath, dcbytes, ConnectionTypes.Usb);

            // USB大使用
            dcbytes = new byte[] { 0x04, 0x03, 0x00, 0x00, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 };
            CreateComMocks(mockPath, dcbytes, ConnectionTypes.Usb);

            // IPv4使用
            dcbytes = new byte[] { 0x00, 0x63, 0x00, 0x00, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 };
            CreateComMocks(mockPath, dcbytes, ConnectionTypes.IPv4);
        }

        /// <summary>
        /// The switch compares the exact value passed, so a combined flag value falls to default
        /// and the mock is saved with a ConnectionInfo straight from its constructor, with no type
        /// set.
        /// </summary>
        public static void CreateComMocks(string mockPath, byte[] deviceCode, ConnectionTypes type)
        {
            // Create EthernetOptions
            EthernetOptions eo = MakeEthernetOptions();

            // ConnectionInfo
            ConnectionInfo ci = new ConnectionInfo();
            switch (type)
            {
                case ConnectionTypes.Usb:
                    // Every Usb mock made here gets serial port COM0.
                    ci = MakeConnectionInfo((ConnectionTypes.Mock | ConnectionTypes.Usb), eo, null, "COM0", string.Empty);
                    break;
                case ConnectionTypes.IPv4:
                    ci = MakeConnectionInfo((ConnectionTypes.Mock | ConnectionTypes.IPv4), eo, null, null, string.Empty);
                    break;
                case ConnectionTypes.CCLinkIEField:
                    ci = MakeConnectionInfo((ConnectionTypes.Mock | ConnectionTypes.CCLinkIEField), eo, null, null, string.Empty);
                    // This type also receives EZSocketOptions, built here with a null first
                    // argument and zero numbers.
                    ci.EZSocketOptions = new EZSocketOptions(null, 0, 0);
                    break;
                default:
                    break;
            }

            // Saves under the device code, replacing any earlier file with the same code.
            SaveMock(MakeMock(deviceCode, "サンプル", eo, ci), mockPath);
        }

        public static void DestroyComMocks(string mockPath, Device dev)
        {
            // Uses the same name rule as SaveMock. File.Delete does not throw when the file is
            // already gone.
            File.Delete(mockPath + dev.DeviceId.DeviceCodeString + ".bin");
        }

        #endregion

        #region 読書
        /// <summary>
        /// Returns the readDev field that matches regId after a random delay. An unknown regId is
        /// logged and gives null, so callers must allow a null result.
        /// </summary>
        internal static object ReadMockDeviceInfo(Device readDev, RegisterId regId)
        {
            object retVal = null;
            // Blocks the calling thread for 0 to 1499 ms before answering.
            System.Threading.Thread.Sleep(new Random().Next(1500));
            switch (regId)
            {
                case RegisterId.Name:
                    retVal = readDev.Name;
                    break;
                case RegisterId.HardwareInfo:
                    retVal = readDev.HardwareInfo;
                    break;
                case RegisterId.ResponceFilter:
                    retVal = readDev.ResponseFilter;
                    break;
                case RegisterId.IPv4_Main:
                    // Each read stores a new random MAC address on the device's first IPv4 entry
                    // and returns that same entry, so the caller holds the object kept on the
                    // device and successive reads report different MAC addresses.
                    readDev.ConnectionInfo.IPv4[0].MacAddress = MakeRandomMacAddress(":");
                    retVal = readDev.ConnectionInfo.IPv4[0];
                    break;
                case RegisterId.IPv6_Main:
                    // Same as the IPv4 case, but for the first IPv6 entry.
                    readDev.ConnectionInfo.IPv6[0].MacAddress = MakeRandomMacAddress(":");
                    retVal = readDev.ConnectionInfo.IPv6[0];
                    break;
                case RegisterId.Serial:
                    retVal = readDev.ConnectionInfo.SerialOptions;
                    break;
                default:
                    ConetLog.Print(LogLevels.ERROR, LogTypes.System, "定義されていない値、または処理が作成されていません。regId[" + regId + "]");
                    break;
            }
            return retVal;
        }
        #endregion


        #region Mock機器データ生成関数
        private static Device LoadMock(string filename)
        {
            Device dev = null;
            // The file is opened outside the try, so a missing or locked file throws out of
            // LoadMocks; only failures while reading the content are caught.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter f = new BinaryFormatter();
                try
                {
                    // A payload that is not a Device makes the cast throw InvalidCastException,
                    // which the general handler below catches.
                    dev = (Device)f.Deserialize(fs);
                }
                catch (SerializationException)
                {
                    // 工事中でも起動できるように
                }
                catch (Exception ex)
                {
                    // Other failures are written to the console. In every failure case dev stays
                    // null and LoadMocks skips the file.
                    Console.WriteLine(ex);
                }
            }
            return dev;
        }

        #region ダミー機器データ生成関数
        private static Device MakeMock(Byte[] dc, String name, EthernetOptions eo, ConnectionInfo ci)
        {
            // DeviceId.Type is set to Mock; ConetManager.UpdateDevices checks that flag to decide
            // which devices get a generated status. Every new mock starts with an empty
            // DeviceStatus.
            Device dev = new Device(new DeviceId(dc) { Type = DeviceTypes.Mock },
                name,
                ci,
                MakeRandomHardwareInfo(),
                new DeviceStatus());
            return dev;
        }

        /// <summary>
        /// Nested initializers such as Port1 = { Number = port1 } set Number on the Port1 object
        /// EthernetOptions already holds instead of assigning a new port object.
        /// </summary>
        private static EthernetOptions MakeEthernetOptions(string interfaceIpAddress, string gateway, string ipAddress,
                string mac, UInt16 port1, UInt16 port2, string subnetMask)
        {
            return new EthernetOptions()
            {
                Gateway = gateway,
                IpAddress = ipAddress,
                MacAddress = mac,
                Port1 = { Number = port1 },
                Port2 = { Number = port2 },
                Subnet = subnetMask
            };
        }

        private static EthernetOptions MakeEthernetOptions()
        {
            EthernetOptions eo = new EthernetOptions();
            {
                // The pause gives DateTime.Now time to move on, so back-to-back calls are less
                // likely to seed Random with the same ticks and repeat the same addresses and
                // ports.
                System.Threading.Thread.Sleep(1);
                Random rnd = new Random((int)DateTime.Now.Ticks);
                // Each octet is Next(256), from 0 to 255, so any dotted address can come out,
                // including all-zero or all-255 ones.
                eo.Gateway = rnd.Next(256) + "." + rnd.Next(256) + "." + rnd.Next(256) + "." + rnd.Next(256);
                eo.IpAddress = rnd.Next(256) + "." + rnd.Next(256) + "." + rnd.Next(256) + "." + rnd.Next(256);
                // Next(65535) yields 0 to 65534, which always fits in ushort.
                eo.Port1.Number = (ushort)rnd.Next(65535);
                eo.Port2.Number = (ushort)rnd.Next(65535);
                eo.Subnet = "255.255.255.0";
                eo.Dhcp = Solriro.Types.ConetEnums.DhcpMode.Disabled;
                eo.Dns = Solriro.Types.ConetEnums.DnsMode.Enabled;
            }
            return eo;
        }

        private static ConnectionInfo MakeConnectionInfo(ConnectionTypes cit, EthernetOptions eo, DeviceId hop, string comPort, string cloudGatewayId)
        {
            // IPv4 = { [0] = eo } is an index initializer: it sets element 0 of the collection the
            // ConnectionInfo constructor created. SerialOptions is filled the same way, so a null
            // comPort leaves Port null. Hop may be null for a device with no hop.
            return new ConnectionInfo()
            {
                Type = cit,
                IPv4 = { [0] = eo },
                SerialOptions = { Port = comPort },
                Hop = hop,
            };
        }

        private static HardwareInfo MakeRandomHardwareInfo()
        {
            HardwareInfo hi = new HardwareInfo();
            // Fixed values, so every mock carries the same firmware and system version.
            hi.FirmwareVersionForWd = "1.2.34";
            hi.SystemVersion = new Byte[]{ 1, 2, 52, 86 };
            return hi;
        }

        private static String MakeRandomMacAddress(string separator, byte[] vendor = null)
        {
            // Seeded from the current ticks, so two calls within the same tick return the same
            // address.
            Random rnd = new Random((int)DateTime.Now.Ticks);

            byte[] octets = new byte[6];
            String[] mac = new string[octets.Length];
            rnd.NextBytes(octets);
            // A vendor shorter than three bytes is ignored, and all six octets stay random.
            if (vendor != null && vendor.Length >= 3)
            {
                octets[0] = vendor[0];
                octets[1] = vendor[1];
                octets[2] = vendor[2];
            }
            for (int i = 0; i < octets.Length; i++)
            {
                // X2 gives two uppercase hex digits per octet. For example, octets 10, 27 and 0
                // joined with ":" start "0A:1B:00".
                mac[i] = octets[i].ToString("X2");
            }
            return String.Join(separator, mac);
        }
        #endregion

        #endregion
    }
}
