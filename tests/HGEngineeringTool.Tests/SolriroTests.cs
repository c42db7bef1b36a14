using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using Solriro;
using Solriro.Drivers.Conet;
using Solriro.Models;
using Solriro.Types;
using Xunit;

namespace HGEngineeringTool.Tests
{
    public class SolriroTests
    {
        /// <summary>
        /// A peer on 127.0.0.1 answers the search request with the reply frame built by
        /// WdSearchResponceCommand; WdSearchCommand must read every field back, the IO-Link
        /// master's product (790274, which AppManager takes in) with its third byte.
        /// </summary>
        [Fact]
        public void WdSearchCommandParsesReplyFromPeer()
        {
            var eo = new EthernetOptions
            {
                IpAddress = "192.168.1.10", Subnet = "255.255.255.0", Gateway = "192.168.1.1",
                PreferredDns = "0.0.0.0", AlternateDns = "0.0.0.0", MacAddress = "00:11:22:33:44:55",
                Port1 = { Number = 502 }, Port2 = { Number = 8080 },
            };
            var ci = new ConnectionInfo { IPv4 = { [0] = eo } };
            var dev = new Device(new DeviceId(new byte[] { 0x0C, 0x0F, 0x02, 0, 0, 0, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }), "SC-LG2", ci, new HardwareInfo(), new DeviceStatus());

            using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                peer.Client.ReceiveTimeout = client.Client.ReceiveTimeout = 3000;
                byte[] request = new WdSearchCommand().GetBytes();
                client.Send(request, request.Length, (IPEndPoint)peer.Client.LocalEndPoint);

                IPEndPoint from = null;
                Assert.True(WdSearchResponceCommand.ValidCommand(peer.Receive(ref from)));
                byte[] reply = new WdSearchResponceCommand(dev).GetBytes();
                peer.Send(reply, reply.Length, from);

                byte[] received = client.Receive(ref from);
                Assert.True(WdSearchCommand.ValidResponse(received));
                var res = new WdSearchCommand(received, DateTime.Now);

                var ip = res.ConnectionInfo.IPv4[0];
                Assert.Equal("192.168.1.10", ip.IpAddress);
                Assert.Equal("192.168.1.1", ip.Gateway);
                Assert.Equal("00:11:22:33:44:55", ip.MacAddress);
                Assert.Equal(502, ip.Port1.Number);
                Assert.Equal(8080, ip.Port2.Number);
                Assert.Equal("SC-LG2", res.UnitName);
                Assert.Equal(HGEngineeringTool.Model.Managers.AppManager.ScLg2CefProductId, res.DeviceId.ProductId);
            }

            // A name longer than the frame holds goes out as its first 30 bytes, the port after it.
            dev.Name = "SC-LG2 line 1 left side of the press";
            var longName = new WdSearchCommand(new WdSearchResponceCommand(dev).GetBytes(), DateTime.Now);
            Assert.Equal("SC-LG2 line 1 left side of the", longName.UnitName);
            Assert.Equal(8080, longName.ConnectionInfo.IPv4[0].Port2.Number);
        }

        /// <summary>
        /// ConetManager lists the mocks DeviceMockManager loads, and drops one that is no longer
        /// found after reporting it twice as not found.
        /// </summary>
        [Fact]
        public void ConetManagerListsMockDevicesAndDropsLostOnes()
        {
            ConetComm.BroadcastAddress = IPAddress.Loopback;
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            // SaveMock sets a Windows ACL, which Mono lacks, so the mock file is written here in
            // the BinaryFormatter form that DeviceMockManager.LoadMocks reads (as CreateComMocks
            // makes it for the HG-T USB unit on COM0).
            var ci = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.Mock | ConetEnums.ConnectionTypes.Usb, SerialOptions = { Port = "COM0" } };
            var mock = new Device(new DeviceId(new byte[] { 0x02, 0x02, 0, 0, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 }) { Type = ConetEnums.DeviceTypes.Mock }, "サンプル", ci, new HardwareInfo(), new DeviceStatus());
            Directory.CreateDirectory(dir);
            using (var fs = File.Create(dir + mock.DeviceId.DeviceCodeString + ".bin"))
            {
                new BinaryFormatter().Serialize(fs, mock);
            }
            ConetManager.MockPath = dir;
            DeviceMockManager.UnloadMocks();
            var types = ConetManager.UpdateTypes.Existence | ConetManager.UpdateTypes.State;

            var devices = ConetManager.Instance.UpdateDevices(types);

            var dev = devices["020200003132333435363738"];
            Assert.Equal(131584, dev.DeviceId.ProductId);
            Assert.Equal("COM0", dev.ConnectionInfo.SerialOptions.Port);
            Assert.Equal(0, dev.NotFoundCnt);

            Directory.Delete(dir, true);
            DeviceMockManager.UnloadMocks();
            Assert.Equal(1, ConetManager.Instance.UpdateDevices(types)[dev.DeviceId.DeviceCodeString].NotFoundCnt);
            Assert.Equal(2, ConetManager.Instance.UpdateDevices(types)[dev.DeviceId.DeviceCodeString].NotFoundCnt);
            Assert.False(ConetManager.Instance.UpdateDevices(types).ContainsKey(dev.DeviceId.DeviceCodeString));
        }

        /// <summary>
        /// A second instance of the program finds the IPC port taken by the first: it goes on
        /// without the IPC server instead of failing at the start.
        /// </summary>
        [Fact]
        public void SecondIpcServerOfOneToolStartsWithoutThePort()
        {
            var name = "HGEngineeringToolTest" + Guid.NewGuid().ToString("N");
            new Solriro.Drivers.IPC.IpcComm(name, d => { }, d => { });
            new Solriro.Drivers.IPC.IpcComm(name, d => { }, d => { });
        }
    }
}
