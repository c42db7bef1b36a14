/*
 * Builds a 64-byte WD search reply from a Device, laid out so that WdSearchCommand.SetResponse
 * reads back the same fields. ValidCommand recognises the 88 40 00 search request that this reply
 * answers. GetBytes draws the network fields from Ipv4ToBytes and the product bytes from the
 * device code; SetResponse does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solriro.Models;
using ConetCommon.Utilities.Helpers;
using ConetCommon.Logs;

namespace Solriro.Drivers.Conet
{
    class WdSearchResponceCommand : BroadcastCommand
    {
        Device dev;

        public WdSearchResponceCommand(Device dev)
        {
            this.dev = dev;
        }

        public static bool ValidCommand(byte[] response)
        {
            // Reads bytes 0-2 with no length check, so the array must hold at least three bytes.
            if ((response[0] != 0x88) || (response[1] != 0x40) || (response[2] != 0x00))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The frame is fixed at 64 bytes, and unused trailing bytes stay zero. With 32 header
        /// bytes and 2 port bytes, the name carries at most its first 30 Shift_JIS bytes.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] cmdArray = new byte[64];

            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            int indexBase = 32;
            var name = enc.GetBytes(dev.Name);
            Array.Resize(ref name, Math.Min(name.Length, cmdArray.Length - indexBase - 2));

            byte[] ip = Ipv4ToBytes(dev.ConnectionInfo.IPv4[0]);

            cmdArray[0] = 0x88;
            cmdArray[1] = 0xC0;
            cmdArray[2] = 0x00;

            // Bytes 0-12 of the Ipv4ToBytes output are DHCP, IP, subnet and gateway, and they land
            // at frame bytes 3-15 where the parser reads them.
            Array.Copy(ip, 0, cmdArray, 3, 13);
            // This skips the DNS fields in the Ipv4ToBytes output and copies the MAC (offset 22)
            // into frame bytes 16-21 and Port1 (offset 28) into frame bytes 24-25.
            Array.Copy(ip, 22, cmdArray, 16, 6);
            Array.Copy(ip, 28, cmdArray, 24, 2);

            cmdArray[27] = dev.DeviceId.DeviceCode[1];
            cmdArray[28] = dev.DeviceId.DeviceCode[0];
            cmdArray[29] = 0x00;
            cmdArray[30] = dev.DeviceId.DeviceCode[2];
            // Holds the possibly truncated name length, so the parser's 32 + n offset finds Port2
            // right after the name.
            cmdArray[31] = (byte)name.Length;

            foreach (var c in name)
            {
                cmdArray[indexBase++] = c;
            }

            // Port2 follows the name directly, at 32 + n. For example, a 10-byte name puts Port2
            // at frame bytes 42-43.
            Array.Copy(ip, 30, cmdArray, indexBase, 2);

            return cmdArray;
        }

        protected override void SetResponse(byte[] response)
        {

        }

        byte[] Ipv4ToBytes(EthernetOptions eo)
        {
            byte[] cmdArray = new byte[64];
            List<byte> list = new List<byte>();

            try
            {
                // The offsets in GetBytes assume this order: DHCP at 0, three 4-byte addresses up
                // to 12, DNS mode at 13, two DNS addresses up to 21, the 6-byte MAC at 22, Port1
                // at 28 and Port2 at 30.
                list.Add((byte)eo.Dhcp);
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToIPAddress(eo.IpAddress)));
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToIPAddress(eo.Subnet)));
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToIPAddress(eo.Gateway)));
                list.Add((byte)eo.Dns);
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToIPAddress(eo.PreferredDns)));
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToIPAddress(eo.AlternateDns)));
                list.AddRange(ConvertHelper.ToBytes(ConvertHelper.ToMacAddress(eo.MacAddress)));
                list.AddRange(ConvertHelper.ToBytes(eo.Port1.Number, true));
                list.AddRange(ConvertHelper.ToBytes(eo.Port2.Number, true));

                cmdArray = list.ToArray();
            }
            catch (Exception)
            {
                // On any conversion exception this logs and returns null instead of the bytes.
                ConetLog.Print(LogLevels.Error, LogTypes.None, "IPv4情報をバイト配列に変換失敗");
                cmdArray = null;
            }
            return cmdArray;
        }
    }
}
