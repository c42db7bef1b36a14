/*
 * Handles the WD search exchange. GetBytes builds the three-byte request 88 40 00. SetResponse
 * parses a reply accepted by ValidResponse into connection data, device id, status, unit name and
 * firmware version. CommThread calls ValidResponse before the parsing constructor, which is what
 * guarantees that the fixed bytes up to byte 31 exist.
 */
using System;
using System.Text;
using Solriro.Models;
using Solriro.Types;
using ConetCommon.Utilities;
using ConetCommon.Utilities.Helpers;
using ConetCommon.Logs;


namespace Solriro.Drivers.Conet
{
    class WdSearchCommand : BroadcastCommand
    {
        /// <summary>
        /// Raw version bytes from reply bytes 22-23. The field is null until SetResponse runs, so
        /// VersionValue and Version need a parsed reply.
        /// </summary>
        byte[] ver;

        public WdSearchCommand() { }
        public WdSearchCommand(byte[] responseData, DateTime timeStamp)
        {
            this.ReceivedTimeStamp = timeStamp;
            this.SetResponse(responseData);
        }

        public DeviceId DeviceId { get; protected set; }
        public DeviceStatus DeviceStatus { get; protected set; }
        public ConetEnums.WdError WdErrorCode { get; protected set; }
        public ConnectionInfo ConnectionInfo { get; protected set; }
        public HardwareInfo HardwareInfo { get; protected set; }
        public string UnitName { get; protected set; }
        public ushort VersionValue
        {
            get
            {
                // Bytes are combined high byte first. When the top nibble is zero the value moves
                // up one nibble, so 0x12,0x34 gives 0x1234 but 0x01,0x23 gives 0x1230.
                ushort ver = this.ver[0];
                ver <<= 8;
                ver |= this.ver[1];
                if ((this.ver[0] & 0xF0) == 0) ver <<= 4;
                return ver;
            }
        }
        public string Version
        {
            get
            {
                UInt16 ver = this.VersionValue;
                // The top nibble becomes a two-digit major part and the low 12 bits a three-digit
                // minor part; for example, 0x1234 gives "01.234".
                return ((ver>>12)&0xF).ToString("X2") + "." + (ver&0xFFF).ToString("X3");
            }
        }

        public static bool ValidResponse(byte[] response)
        {
            // More than 31 bytes means byte 31, the name length, can be read. The name and Port2
            // are length-checked separately in SetResponse.
            if ((response.Length <= 31) || (response[0] != 0x88) || (response[1] != 0xC0) || (response[2] != 0x00))
            {
                return false;
            }
            return true;
        }

        public override byte[] GetBytes()
        {
            byte[] commandArray = new byte[3];

            commandArray[0] = 0x88;
            commandArray[1] = 0x40;
            commandArray[2] = 0x00;

            return commandArray;
        }
        protected override void SetResponse(byte[] response)
        {
            ConnectionInfo = new ConnectionInfo();
            ConnectionInfo.Type = ConetEnums.ConnectionTypes.IPv4;

            // A DHCP byte outside the enum's defined values falls back to Disabled instead of
            // being stored as an undefined value.
            if (Enum.IsDefined(typeof(ConetEnums.DhcpMode), response[3]))
            {
                ConnectionInfo.IPv4[0].Dhcp = (ConetEnums.DhcpMode)response[3];
            }
            else
            {
                ConnectionInfo.IPv4[0].Dhcp = ConetEnums.DhcpMode.Disabled;
            }

            // Bytes 4-15 hold IP, subnet and gateway, four bytes each. Each is read as a UInt32
            // and passed through SwapUS32 before ConvIp.
            ConnectionInfo.IPv4[0].IpAddress = EthernetCommon.ConvIp(EthernetCommon.SwapUS32(BitConverter.ToUInt32(response, 4)));
            ConnectionInfo.IPv4[0].Subnet = EthernetCommon.ConvIp(EthernetCommon.SwapUS32(BitConverter.ToUInt32(response, 8)));
            ConnectionInfo.IPv4[0].Gateway = EthernetCommon.ConvIp(EthernetCommon.SwapUS32(BitConverter.ToUInt32(response, 12)));

            byte[] macAddress = new byte[6];
            macAddress[0] = response[16];
            macAddress[1] = response[17];
            macAddress[2] = response[18];
            macAddress[3] = response[19];
            macAddress[4] = response[20];
            macAddress[5] = response[21];
            ConnectionInfo.IPv4[0].MacAddress = EthernetCommon.ConvMacAddr(macAddress);

            // Copied here so that Version, used at the end of this method, already has its bytes.
            ver = new byte[2];
            Array.Copy(response, 22, ver, 0, 2);

            ConnectionInfo.IPv4[0].Port1.Number = EthernetCommon.SwapUS16(BitConverter.ToUInt16(response, 24));

            // The device code is built as the two product bytes in reversed order, the third
            // product byte (byte 30), three zero bytes, and then the 6-byte MAC. The reply sender
            // writes bytes 27, 28 and 30 from DeviceCode[1], [0] and [2], so the order round-trips.
            byte[] deviceCode = new byte[12];
            deviceCode[0] = response[28];
            deviceCode[1] = response[27];       // プロダクトタイプ
            deviceCode[2] = response[30];
            deviceCode[3] = 0;
            deviceCode[4] = 0;
            deviceCode[5] = 0;
            Array.Copy(response, 16, deviceCode, 6, 6);     // MACアドレス
            DeviceId = new DeviceId(deviceCode);
            DeviceId.Type = ConetEnums.DeviceTypes.Wd;

            DeviceStatus = new DeviceStatus();

            if (response[26] == 1) // Run
            {
                DeviceStatus.Operation = ConetEnums.OperationTypes.Runnning;
            }
            else if (response[26] == 0) // Stop
            {
                DeviceStatus.Operation = ConetEnums.OperationTypes.Stopped;
            }
            else if (response[26] == 2) // Init
            {
                DeviceStatus.Operation = ConetEnums.OperationTypes.Initializing;
            }
            else if (response[26] == 5) // Test
            {
                DeviceStatus.Operation = ConetEnums.OperationTypes.Test;
            }
            else
            {
                DeviceStatus.Operation = ConetEnums.OperationTypes.Unsupported;
            }


            // Only a single error byte is carried in the reply. Byte 30 is the third product byte.
            UInt16 errorCode = response[29];

            // NoError adds nothing and UnsupportedError sets Errors to null. Any other value is
            // recorded as one DeviceError under the device's ProductId.
            if (errorCode != DeviceStatus.NoError)
            {
                if (errorCode == DeviceStatus.UnsupportedError)
                {
                    DeviceStatus.Errors = null;
                }
                else
                {
                    DeviceStatus.Errors.Add(new DeviceError(DeviceId.ProductId, errorCode, 0, null, ConetEnums.DeviceNotifyTypes.Error));
                }
            }

            DeviceStatus.Pushes = null;

            // Byte 31 gives the name length n. The name is read only when all n bytes are present,
            // and Port2 only when both of its bytes follow; for example, n = 10 needs at least 42
            // bytes for the name and 44 for Port2.
            int n = response[31];
            int stringLen = n;
            if (response.Length >= 32 + stringLen)
            {
                UnitName = EthernetCommon.GetString(response, 32, stringLen);
            }

            if (response.Length > 32 + n + 1)
            {
                ConnectionInfo.IPv4[0].Port2.Number = EthernetCommon.SwapUS16(BitConverter.ToUInt16(response, 32 + n));
            }

            HardwareInfo = new HardwareInfo();
            HardwareInfo.FirmwareVersionForWd = this.Version;
        }
    }
}
