/*
 * Lets another tool on the same machine hand devices to this one. The constructor opens a named
 * IPC server channel and publishes an IpcReceiver. The receiver's DeviceAdd and
 * DeviceSelectedChanged forward each call to the callbacks given at construction. If the channel
 * cannot be registered, the failure is logged as a warning and no receiver is published, so calls
 * from other tools reach nothing in this process.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Solriro.Models;

namespace Solriro.Drivers.IPC
{
    /// <summary>
    /// 他のツールから機器を受け取るIPC(.NET Remoting)の受け口。ポート名はツール名、
    /// オブジェクトURIは "Device" です。
    /// </summary>
    public class IpcComm
    {
        /// <remarks>
        /// 二つ目に起動したツールでは、最初のツールがすでにポートを受け持っているため、受け口なしで動きます。
        /// </remarks>
        public IpcComm(string toolName, Action<Device> onDeviceAdd, Action<Device> onDeviceSelectedChanged)
        {
            try
            {
                ChannelServices.RegisterChannel(new IpcServerChannel(toolName), false);
            }
            catch (Exception ex)
            {
                ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.Common, "IPCの受け口を開けません: " + ex.Message);
                return;
            }
            // Marshal publishes this one instance under "Device" and serves every caller with it.
            // Device is Serializable and is not a MarshalByRefObject, so each call receives its
            // own copy of the caller's device.
            RemotingServices.Marshal(new IpcReceiver(onDeviceAdd, onDeviceSelectedChanged), "Device");
        }
    }

    /// <summary>
    /// 他のツールが呼び出すリモートオブジェクト
    /// </summary>
    public class IpcReceiver : MarshalByRefObject
    {
        private readonly Action<Device> onDeviceAdd;
        private readonly Action<Device> onDeviceSelectedChanged;

        public IpcReceiver(Action<Device> onDeviceAdd, Action<Device> onDeviceSelectedChanged)
        {
            this.onDeviceAdd = onDeviceAdd;
            this.onDeviceSelectedChanged = onDeviceSelectedChanged;
        }

        /// <summary>機器が追加されたことを通知します</summary>
        public void DeviceAdd(Device device)
        {
            onDeviceAdd(device);
        }

        /// <summary>機器の選択が変わったことを通知します</summary>
        public void DeviceSelectedChanged(Device device)
        {
            onDeviceSelectedChanged(device);
        }

        /// <summary>ツールが終わるまで破棄されないようにします</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
