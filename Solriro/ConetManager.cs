/*
 * Keeps one shared table of discovered devices and refreshes it on each UpdateDevices call from
 * two sources. One source is the mock devices DeviceMockManager loads from .bin files; the other
 * is replies to a search command sent through a ConetComm that starts the first time it is needed.
 * A device that stops appearing is counted out over later calls rather than dropped at once. Each
 * call drains the search replies queued since the previous call and then sends the next search, so
 * a newly reachable device shows up one call late. All table changes happen under a lock on the
 * table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Solriro.Drivers.Conet;
using Solriro.Models;
using Solriro.Types;

namespace Solriro
{
    /// <summary>
    /// 接続機器の検索と製品情報を受け持つシングルトン
    /// </summary>
    public class ConetManager
    {
        /// <summary>
        /// 更新の種類
        /// </summary>
        [Flags]
        public enum UpdateTypes
        {
            /// <summary>
            /// UpdateDevices reads only the Clear and State bits; the other bits do not change what
            /// it does.
            /// </summary>
            Existence = 0x0001,
            State = 0x0002,
            M2Topology = 0x0004,
            IOLinkTopology = 0x0008,
            IfcTopology = 0x0010,
            Update = 0x0020,
            COMSearch = 0x0040,
            Clear = 0x0080,
            Status = 0x0100,
            Parameter = 0x0200,
            IoLink = 0x0400,
            Information = 0x0800,
            /// <summary>
            /// 0x0FFF is the OR of every bit from 0x0001 through 0x0800, so All.HasFlag is true for
            /// each single type above.
            /// </summary>
            All = 0x0FFF,
        }

        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ConetManager instance;

        /// <summary>
        /// 見つかっている機器。キーは DeviceId.DeviceCodeString。
        /// </summary>
        private readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();

        /// <summary>
        /// Stays null until SearchWd finds a usable IPv4 address and Start succeeds; a failed
        /// attempt leaves it null, so the next search tries again.
        /// </summary>
        private ConetComm conetComm;

        private ConetManager()
        {
        }

        public static ConetManager Instance
        {
            get { return instance ?? (instance = new ConetManager()); }
        }

        /// <summary>
        /// DeviceMockManager が保存した Mock(*.bin)のフォルダー。末尾は区切り文字です。
        /// </summary>
        public static string MockPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Mock") + Path.DirectorySeparatorChar;

        /// <summary>製品情報。キーはプロダクトID。</summary>
        public Dictionary<int, Product> ProductInfo { get; set; } = new Dictionary<int, Product>();

        /// <summary>通知情報。キーはプロダクトIDとエラービット。</summary>
        public Dictionary<int, Dictionary<int, Notification>> NotificationInfo { get; set; } = new Dictionary<int, Dictionary<int, Notification>>();

        /// <summary>
        /// 機器を検索し、見つかっている機器を返します。Mock、COMポートの Mock、WDのEthernet検索の応答が
        /// 対象です。見つからなかった機器は NotFoundCnt を増やして返し、2回を超えたら次から外します。
        /// WDの応答は前回の検索で送ったブロードキャストに対するものです。
        /// </summary>
        public Dictionary<string, Device> UpdateDevices(UpdateTypes type)
        {
            // Locking the table makes whole refreshes run one at a time. Because SearchWd is only
            // called from here, the lock also covers the one-time ConetComm start.
            lock (devices)
            {
                if (type.HasFlag(UpdateTypes.Clear))
                {
                    devices.Clear();
                }

                // An empty mock list triggers a load from MockPath, so a folder with no readable
                // .bin files is scanned again on every call.
                if (DeviceMockManager.GetMockDevices().Count == 0)
                {
                    DeviceMockManager.LoadMocks(MockPath);
                }
                // ToList takes one snapshot of both sources. Mock entries are the same Device
                // objects DeviceMockManager holds, so status written below also lands on them.
                var found = DeviceMockManager.GetMockDevices().Concat(SearchWd()).ToList();

                // Every known device is first marked as missed once; the loop below resets the
                // counter for each device seen again.
                foreach (var d in devices.Values)
                {
                    d.NotFoundCnt++;
                }
                foreach (var d in found)
                {
                    Device dev;
                    // The first object stored for a code is kept. A later reply with the same code
                    // only resets its counter and refreshes mock status; its other data is not
                    // replaced.
                    if (!devices.TryGetValue(d.DeviceId.DeviceCodeString, out dev))
                    {
                        dev = d;
                        devices.Add(d.DeviceId.DeviceCodeString, dev);
                    }
                    dev.NotFoundCnt = 0;
                    // Only devices whose DeviceId.Type has the Mock flag get a generated status;
                    // searched devices keep the status they arrived with.
                    if (type.HasFlag(UpdateTypes.State) && dev.DeviceId.Type.HasFlag(ConetEnums.DeviceTypes.Mock))
                    {
                        dev.Status = DeviceMockManager.UpdateMockDeviceStatus(dev.DeviceId.ProductId);
                    }
                }

                // The copy is returned before pruning, so a device is still reported on the call
                // that removes it. Example: a device absent from two calls in a row goes from 0 to
                // 1 and is kept, then from 1 to 2 and is returned and removed, and it is missing
                // from the third result.
                var result = new Dictionary<string, Device>(devices);
                foreach (var d in result.Where(x => x.Value.NotFoundCnt > 1))
                {
                    devices.Remove(d.Key);
                }
                return result;
            }
        }

        /// <summary>
        /// 受信済みのWD検索応答を機器にし、次の検索を送ります。送受信は最初のIPv4アドレスで行います。
        /// </summary>
        private List<Device> SearchWd()
        {
            var result = new List<Device>();
            if (conetComm == null)
            {
                // Picks the first unicast IPv4 address that is not loopback on an interface that
                // is up. Interface order decides which one is used when several qualify.
                var local = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                var comm = new ConetComm();
                if ((local == null) || !comm.Start(local.ToString()))
                {
                    return result;
                }
                conetComm = comm;
            }

            // Drains every reply queued for the search command before sending the next search.
            // Replies to this call's search are returned only on a later call, so the first
            // successful call returns no searched devices.
            while (conetComm.GetRecvQueueCount(ConetEnums.WdCommandCode.WdSearchCommand) > 0)
            {
                var res = (WdSearchCommand)conetComm.DeqeueRecvQueue(ConetEnums.WdCommandCode.WdSearchCommand);
                // Each reply becomes a new Device built from the reply's identity, unit name,
                // connection, hardware and status fields.
                result.Add(new Device(res.DeviceId, res.UnitName, res.ConnectionInfo, res.HardwareInfo, res.DeviceStatus));
            }
            conetComm.EnqueueSendCommand(new WdSearchCommand());
            return result;
        }
    }
}
