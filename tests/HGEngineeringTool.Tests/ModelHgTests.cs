using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using Solriro.Models;
using Solriro.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// HG-T model: a controller's settings over the Modbus ASCII line of its unit, and the project file.
    /// </summary>
    public class ModelHgTests
    {
        /// <summary>
        /// Test peer: the far end of a pseudo-terminal answers Modbus ASCII frames (read 03, write 06
        /// and 10) from a register map, as an HG-T unit on the serial line would.
        /// </summary>
        private sealed class AsciiUnitPeer : IDisposable
        {
            [DllImport("libc")] private static extern int posix_openpt(int flags);
            [DllImport("libc")] private static extern int grantpt(int fd);
            [DllImport("libc")] private static extern int unlockpt(int fd);
            [DllImport("libc")] private static extern IntPtr ptsname(int fd);
            [DllImport("libc")] private static extern int read(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern int write(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern int close(int fd);

            private readonly int master;

            public AsciiUnitPeer(Dictionary<int, ushort> registers)
            {
                Registers = registers;
                master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
                grantpt(master);
                unlockpt(master);
                PortName = Marshal.PtrToStringAnsi(ptsname(master));
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public Dictionary<int, ushort> Registers { get; }

            public string PortName { get; }

            private void Serve()
            {
                var frame = new StringBuilder();
                var buffer = new byte[256];
                int n;
                while ((n = read(master, buffer, (IntPtr)buffer.Length)) > 0)
                {
                    foreach (var c in Encoding.ASCII.GetString(buffer, 0, n))
                    {
                        if (c == ':')
                        {
                            frame.Clear();
                        }
                        frame.Append(c);
                        if (c == '\n' && frame[0] == ':')
                        {
                            Answer(frame.ToString().Trim());
                            frame.Clear();
                        }
                    }
                }
            }

            private void Answer(string frame)
            {
                var b = Enumerable.Range(0, (frame.Length - 1) / 2).Select(i => Convert.ToByte(frame.Substring(1 + i * 2, 2), 16)).ToArray();
                int address = b[2] << 8 | b[3];
                int count = b[4] << 8 | b[5];
                var reply = new List<byte> { b[0], b[1] };
                switch (b[1])
                {
                    case 0x03:
                        reply.Add((byte)(count * 2));
                        for (int r = 0; r < count; r++)
                        {
                            reply.Add((byte)(Registers[address + r] >> 8));
                            reply.Add((byte)Registers[address + r]);
                        }
                        break;
                    case 0x06:
                        Registers[address] = (ushort)count;
                        reply.AddRange(b.Skip(2).Take(4));
                        break;
                    case 0x10:
                        for (int r = 0; r < count; r++)
                        {
                            Registers[address + r] = (ushort)(b[7 + r * 2] << 8 | b[8 + r * 2]);
                        }
                        reply.AddRange(b.Skip(2).Take(4));
                        break;
                }
                reply.Add((byte)-reply.Sum(x => (int)x));
                var text = Encoding.ASCII.GetBytes(":" + BitConverter.ToString(reply.ToArray()).Replace("-", string.Empty) + "\r\n");
                write(master, text, (IntPtr)text.Length);
            }

            public void Dispose()
            {
                close(master);
            }
        }

        [Fact]
        public void HgtSettingsReadAndWrittenThroughModbusAsciiFrames()
        {
            var registers = new Dictionary<int, ushort>
            {
                { 1052, 1 }, { 1128, 1 }, { 1130, 0xE240 }, { 1131, 0x0001 }, { 1132, 1 }, { 1134, 0 },
                { 2550, 1 }, { 2572, 10000 }, { 2573, 0 },
            };
            using (var peer = new AsciiUnitPeer(registers))
            {
                var options = new SerialOptions
                {
                    Port = peer.PortName,
                    Baundrate = ConetEnums.Baudrates.Br9600bps,
                    DataBit = ConetEnums.DataBits.SEVEN,
                    ParityBit = ConetEnums.ParityBits.EVEN,
                    StopBit = ConetEnums.StopBits.ONE,
                    DeviceAddress = 1,
                    ProtocolType = ConetEnums.ProtocolTypes.MEWTOCOL485ASCII,
                };
                var connection = new ConnectionInfo { Type = ConetEnums.ConnectionTypes.SC_HG1_485, SerialOptions = options };
                var unit = new HGUnit(new Device(new DeviceId(new byte[] { 2, 3, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 }), "SC-HG1-485", connection, new HardwareInfo(), new DeviceStatus()));
                var controller = new HGController((Product)null);
                unit.AddController(controller);

                try
                {
                    Assert.True(controller.ReadSettings());
                    Assert.Equal(OutputModes.NC, controller.Settings.OutputMode);
                    Assert.True(controller.Settings.Preset);
                    Assert.Equal(12.3456, controller.Settings.PresetValue);
                    Assert.Equal(PresetDataTypes.Judge, controller.Settings.PresetData);
                    Assert.True(controller.Settings.IsExInReferenceWaveMemory);
                    Assert.Equal(1.0, controller.Settings.TabThresholdValue);
                    Assert.False(controller.IsModified);

                    // The preset value goes out as two registers, low word first; the key lock has
                    // no HG-T command and comes back as an unsupported parameter.
                    controller.DisplaySettings.PresetValue = -0.5;
                    controller.DisplaySettings.IsAutoKeyLock = true;
                    var unsupported = new List<string>();
                    Assert.True(controller.WriteSettings(unsupported));
                    Assert.Equal(0xEC78, registers[1130]);
                    Assert.Equal(0xFFFF, registers[1131]);
                    Assert.Single(unsupported);
                    Assert.False(controller.IsModified);
                }
                finally
                {
                    AppManager.Instance.PortList[peer.PortName].Close();
                }
            }
        }

        [Fact]
        public void HgtProjectWithTwoControllersSavedAndOpenedBackEqual()
        {
            var unit = new HGUnit(new Product { Key = 131840, Name = "SC-HG1-485", Thumbnail = "none.png" });
            var parent = new HGController(new Product { Key = 204800, Name = "HG-TC101", Thumbnail = "none.png" }) { ControllerNo = 0 };
            var child = new HGController(new Product { Key = 204802, Name = "HG-TC111", Thumbnail = "none.png" }) { ControllerNo = 1 };
            parent.WriteLabel("line-1");
            child.WriteLabel("line-2");
            child.DisplaySettings.HighValue = 0.25;
            child.DisplaySettings.MeasureMode = MeasureModes.OpeCEN;
            unit.AddController(child);
            unit.AddController(parent);

            var path = Path.Combine(Path.GetTempPath(), "modelhg-" + Guid.NewGuid().ToString("N") + ".xml");
            AppManager.Instance.ClearDevices();
            AppManager.Instance.AddDevice(unit);
            try
            {
                Assert.True(AppManager.Instance.ProjectFileSave(path));
                Assert.True(AppManager.Instance.ProjectFileOpen(path, error => true));

                var opened = AppManager.Instance.EditDevices.OfType<HGUnit>().Single();
                Assert.NotSame(unit, opened);
                Assert.Equal(new[] { "line-1", "line-2" }, opened.Children_.Select(c => c.Label));
                Assert.Equal(new[] { 204800, 204802 }, opened.Children_.Select(c => c.ProductInfo.Key));
                Assert.True(opened.Children_.Zip(unit.Children_, (o, s) => EqualsHelper.ValueEquals(o.Settings, s.DisplaySettings)).All(equal => equal));
                Assert.False(opened.Children_[1].IsModified);
            }
            finally
            {
                AppManager.Instance.ClearDevices();
                File.Delete(path);
                File.Delete(Path.ChangeExtension(path, ".lock"));
            }
        }
    }
}
