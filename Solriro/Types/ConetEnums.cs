/*
 * Gathers the tool's protocol and configuration codes as enums nested in one static class: command
 * and result codes for the Conet and Wd protocols, serial and network settings, device and
 * connection kinds, and register identifiers. Several byte enums reserve 0xFF for an unsupported
 * or hardware-defined setting. Many enums add alias members that share another member's value, so
 * one value reads under several names and ToString may return any of them. Flags enums combine
 * with bitwise OR and are tested with HasFlag, and several ConnectionTypes members are themselves
 * such combinations. Display-name attributes attach keys to the members shown to users.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EnumDescriptionAttribute = System.ComponentModel.DescriptionAttribute;
using Conet.Utilities;

namespace Solriro.Types
{
    public static class ConetEnums
    {
        /// <summary>
        /// Product keys (Product.Key, DeviceId.ProductId) of the units the tool can add offline.
        /// </summary>
        public enum ProductTypes
        {
            /// <summary>
            /// Members are plain int keys with no order or bit meaning used here; casting an
            /// unlisted key yields an unnamed value that Enum.IsDefined reports as false.
            /// </summary>
            IOL_HG = 131584,
            EIP_HG = 131840,
            PX = 262912,
            HLG2_M14 = 25344,
            HLG2_M18 = 212992,
            HLG2_SQ25 = 208896,
            IOL_WORLD = 790274,
        }

        //Constants
        public enum ConetCommandCode : byte
        {
            /// <summary>
            /// Common at 0x30 stands apart from the request and response codes, where each response
            /// is its request plus one, e.g. RegRead 0x06 pairs with RegRead_Res 0x07 and
            /// FileDelete 0x16 with 0x17. Link and SimpleLink have no response member.
            /// </summary>
            Common = 0x30,
            Search = 0x00,
            Search_Res = 0x01,
            SimpleSearch = 0x02,
            SimpleSearch_Res = 0x03,
            RegRead = 0x06,
            RegRead_Res = 0x07,
            RegWrite = 0x08,
            RegWrite_Res = 0x09,
            FileUpload = 0x10,
            FileUpload_Res = 0x11,
            FileDownload = 0x12,
            FileDownload_Res = 0x13,
            FileGetList = 0x14,
            FileGetList_Res = 0x15,
            FileDelete = 0x16,
            FileDelete_Res = 0x17,
            Link = 0x20,
            SimpleLink = 0x22,
            /// <summary>
            /// These aliases share their request codes, so ToString on RegRead may print either
            /// name.
            /// </summary>
            ConetSearchCommand = Search,
            ConetSimpleSearchCommand = SimpleSearch,
            ConetRegisterReadCommand = RegRead,
            ConetRegisterWriteCommand = RegWrite,
            ConetFileUploadCommand = FileUpload,
            ConetFileDownloadCommand = FileDownload,
            ConetFileGetListCommand = FileGetList,
            ConetFileDeleteCommand = FileDelete,

        }

        /// <summary>
        /// Response codes set the top bit of the request: Search 0x40 | 0x80 gives SearchRes 0xC0,
        /// and Ip 0x41 gives IpRes 0xC1. Mac, Firm and the setting read and write codes have no
        /// response member here, and None is 0, which is also default(WdCommandCode).
        /// </summary>
        public enum WdCommandCode : byte
        {
            None = 0x00,
            Search = 0x40,
            Ip = 0x41,
            Mac = 0x42,
            Firm = 0x43,
            SetRead = 0x50,
            SetWrite = 0x51,
            SetReadV101 = 0x52,
            SetWriteV101 = 0x53,
            SearchRes = 0xC0,
            IpRes = 0xC1,
            WdSearchCommand = Search,
            WdIpSettingCommand = Ip,
        }

        /// <summary>
        /// Success is zero and each listed error lies between 0x01 and 0x06; a byte outside that
        /// range casts to an unnamed WdError that Enum.IsDefined rejects.
        /// </summary>
        public enum WdError : byte
        {
            Success = 0x00,
            Format = 0x01,
            UserPassword = 0x02,
            Mode = 0x03,
            FromWrite = 0x04,
            MacAddress = 0x05,
            ResponseBusy = 0x06
        }
        /// <summary>
        /// Int-based although every code fits a byte; the codes run without gaps from Success 0x00
        /// to Offset 0x09.
        /// </summary>
        public enum ConetFileErrorCode
        {
            Success = 0x00,
            FragmentSize = 0x01,
            CheckSum = 0x02,
            SizeOver = 0x03,
            Abort = 0x04,
            Format = 0x05,
            FilePath = 0x06,
            Access = 0x07,
            Update = 0x08,
            Offset = 0x09,
        }



        /// <summary>
        /// Also int-based, with codes running from Success 0x00 to Access 0x05.
        /// </summary>
        public enum RegisterResult
        {
            Success = 0x00,
            Unknown = 0x01,
            Format = 0x02,
            RegisterId = 0x03,
            Data = 0x04,
            Access = 0x05,
        }

        //Generali Types
        //LCID ref http://msdn.microsoft.com/ja-jp/library/cc233965.aspx
        public enum LCIDTypes
        {
            /// <summary>
            /// Values are Windows locale identifiers, so Ja_JP is 0x0411, or 1041 in decimal. The
            /// English-named aliases cover Japanese, US English, simplified Chinese and Korean
            /// only, leaving the Hong Kong, Singapore, Taiwan and Macao entries without one.
            /// </summary>
            Ja_JP = 0x0411,
            En_US = 0x0409,
            Zh_CN = 0x0804,
            Zh_HK = 0x0C04,
            Zh_SG = 0x1004,
            Zh_TW = 0x0404,
            Zh_MO = 0x1404,
            Ko_KR = 0x0412,
            Japanese = Ja_JP,
            English = En_US,
            SimpliedChinese = Zh_CN,
            Korean = Ko_KR,
        }

        public enum DataBits : byte
        {
            /// <summary>
            /// Members are setting codes, not bit counts: SEVEN is 0x00 and EIGTH is 0x01, so
            /// casting the number 8 yields an unnamed value. HARDWARE_DATA_BIT 0xFF has no
            /// display-name key.
            /// </summary>
            [ConetEnumDisplayName("EnumDataBitsBit7")] SEVEN = 0x00,
            [ConetEnumDisplayName("EnumDataBitsBit8")] EIGTH = 0x01,
            HARDWARE_DATA_BIT = 0xFF,
        }
        public enum Baudrates : byte
        {
            /// <summary>
            /// Codes do not follow rate order: 0x00 is 115200 bps, 0x01 is 9600 and 0x07 is 1200,
            /// so comparing codes does not compare speeds. Only members up to 0x0A carry
            /// display-name keys.
            /// </summary>
            [ConetEnumDisplayName("EnumBaudratesBr115200bps")] Br115200bps = 0x00,
            [ConetEnumDisplayName("EnumBaudratesBr9600bps")] Br9600bps = 0x01,
            [ConetEnumDisplayName("EnumBaudratesBr2400bps")] Br2400bps = 0x02,
            [ConetEnumDisplayName("EnumBaudratesBr4800bps")] Br4800bps = 0x03,
            [ConetEnumDisplayName("EnumBaudratesBr19200bps")] Br19200bps = 0x04,
            [ConetEnumDisplayName("EnumBaudratesBr38400bps")] Br38400bps = 0x05,
            [ConetEnumDisplayName("EnumBaudratesBr57600bps")] Br57600bps = 0x06,
            [ConetEnumDisplayName("EnumBaudratesBr1200bps")] Br1200bps = 0x07,
            [ConetEnumDisplayName("EnumBaudratesBr230400bps")] Br230400bps = 0x08,
            [ConetEnumDisplayName("EnumBaudratesBr460800bps")] Br460800bps = 0x09,
            [ConetEnumDisplayName("EnumBaudratesBr921600bps")] Br921600bps = 0x0A,
            /// <summary>
            /// The 250000, 500000 and 1000000 rates take their own codes 0x0B to 0x0D; the other
            /// BAUD_ names alias the Br codes, e.g. BAUD_9600 equals Br9600bps at 0x01.
            /// </summary>
            BAUD_250000 = 0x0B,
            BAUD_500000 = 0x0C,
            BAUD_1000000 = 0x0D,
            BAUD_1200 = Br1200bps,
            BAUD_2400 = Br2400bps,
            BAUD_4800 = Br4800bps,
            BAUD_9600 = Br9600bps,
            BAUD_19200 = Br19200bps,
            BAUD_38400 = Br38400bps,
            BAUD_57600 = Br57600bps,
            BAUD_115200 = Br115200bps,
            Unuspported = 0xFF,
        }
        public enum CharacterCodes : byte
        {
            Shift_JIS = 0x00,
            UTF_16 = 0x01,
            UTF_8 = 0x02
        }
        /// <summary>
        /// Tcp and Udp are 0x00 and 0x01, and 0xFF marks the setting as unsupported, a pattern that
        /// DnsMode, DhcpMode and SntpState repeat.
        /// </summary>
        public enum CommunicationProtocols : byte
        {
            Tcp = 0x00,
            Udp = 0x01,
            Unsupported = 0xFF,
        }
        public enum DnsMode : byte
        {
            Disabled = 0x00,
            Enabled = 0x01,
            Unsupported = 0xFF,
        }
        public enum DhcpMode : byte
        {
            Disabled = 0x00,
            Enabled = 0x01,
            Unsupported = 0xFF,
        }
        public enum ExpantionDispPosTypes : byte
        {
            Left = 0x00,
            Right = 0x01,
            Bottom = 0x02
        }

        /// <summary>
        /// Firmware file upload type
        /// </summary>
        public enum FileUploadTypes : byte
        {
            FileSystem = 0x00,
            Firmware = 0x01
        }
        /// <summary>
        /// Other 0xFE and Unsupported 0xFF are separate values above the two connection modes, the
        /// same pair that ProtocolTypes uses.
        /// </summary>
        public enum OpenMethodTypes : byte
        {
            ServerConnection = 0x00,
            ClientConnection = 0x01,
            Other = 0xFE,
            Unsupported = 0xFF
        }

        /// <summary>
        /// Every member has a display-name key, Unsupported 0xFF included; Runnning is 0x00 and is
        /// therefore also default(OperationTypes).
        /// </summary>
        public enum OperationTypes : byte
        {
            [ConetEnumDisplayName("EnumDeviceStatusOperationTypesRuning")] Runnning = 0x00,
            [ConetEnumDisplayName("EnumDeviceStatusOperationTypesStopped")] Stopped = 0x01,
            [ConetEnumDisplayName("EnumDeviceStatusOperationTypesInitializing")] Initializing = 0x02,
            [ConetEnumDisplayName("EnumDeviceStatusOperationTypesTest")] Test = 0x03,
            [ConetEnumDisplayName("EnumDeviceStatusOperationTypesUnsupported")] Unsupported = 0xFF
        }

        /// <summary>
        /// Flags: Wd | Real gives 0x14, and HasFlag tests each part. Unsupported is 0, so
        /// HasFlag(Unsupported) is true for every value and an unsupported device must be tested
        /// with equality. Virtual is an alias of Mock.
        /// </summary>
        [Flags]
        public enum DeviceTypes
        {
            Unsupported = 0x00000000,
            Other = 0x00000001,
            Mock = 0x00000002,
            Wd = 0x00000004,
            Conet = 0x00000008,
            Real = 0x00000010,
            Virtual = Mock,
        }
        /// <summary>
        /// Flags with no zero member: Error | Log is 0x09, and default(DeviceNotifyTypes) is an
        /// unnamed 0.
        /// </summary>
        [Flags]
        public enum DeviceNotifyTypes
        {
            Error = 0x00000001,
            Warning = 0x00000002,
            Push = 0x00000004,
            Log = 0x00000008,
        }

        /// <summary>
        /// Broadcast is 0, so it is also the default value of the type.
        /// </summary>
        public enum ResponseTypes
        {
            Broadcast = 0,

            Unicast = 1
        }


        /// <summary>
        /// Success is 0x00, and codes 0x01 to 0x05 each name a distinct failure.
        /// </summary>
        public enum SecurityResults : byte
        {
            Success = 0x00,
            InvalidSecurityOption = 0x01,
            MismatchPassword = 0x02,
            RejectedByLockout = 0x03,
            DetectedFalsification = 0x04,
            NotRegistedSessionKey = 0x05
        }
        /// <summary>
        /// Setting codes, not stop-bit counts: ONE is 0x00, OnePointFive 0x01 and TWO 0x02. NONE
        /// and HARDWARE_STOP_BITS have no display-name key.
        /// </summary>
        public enum StopBits : byte
        {
            [ConetEnumDisplayName("EnumStopBitsOne")] ONE = 0x00,
            [ConetEnumDisplayName("EnumStopBitsOnePointFive")] OnePointFive = 0x01,
            [ConetEnumDisplayName("EnumStopBitsTwo")] TWO = 0x02,
            NONE = 0x03,
            HARDWARE_STOP_BITS = 0xFF,
        }

        /// <summary>
        /// Byte flags: a read-only hidden directory is 0x01 | 0x02 | 0x10 = 0x13. Normal is 0, so
        /// HasFlag(Normal) is always true, and a file with no attributes must be tested with
        /// equality.
        /// </summary>
        [Flags]
        public enum ConetFileAttribute : byte
        {
            Normal = 0x00,
            ReadOnly = 0x01,
            Hidden = 0x02,
            System = 0x04,
            VolumeLabel = 0x08,
            Directory = 0x10,
            Archive = 0x20,
        }

        /// <summary>
        /// Codes run without gaps from MewtocolCOM 0x01 to MEWTOCOLMODBUS 0x12, and no member takes
        /// 0x00, so default(ProtocolTypes) is an unnamed value.
        /// </summary>
        public enum ProtocolTypes : byte
        {
            MewtocolCOM = 0x01,
            Mewtocol7 = 0x02,
            ModbusTCP = 0x03,
            MewtocolDAT = 0x04,
            GeneralComm = 0x05,
            McProtocol = 0x06,
            EtherNetIP = 0x07,
            Profinet = 0x08,
            CcLinkIE = 0x09,
            Http = 0x0A,
            Https = 0x0B,
            Hlc2 = 0x0C,
            ModbusRTU = 0x0D,
            ModbusASCII = 0x0E,
            HLG2 = 0x0F,
            MEWTOCOL485 = 0x10,
            MEWTOCOL485ASCII = 0x11,
            MEWTOCOLMODBUS = 0x12,
            Other = 0xFE,
            Unsupported = 0xFF,
        }
        public enum SntpState : byte
        {
            Disabled = 0x00,
            Enabled = 0x01,
            Unsupported = 0xFF,
        }

        public enum SntpAddressTypes : byte
        {
            IPv4 = 0x00,
            IPv6 = 0x01,
            DomainName = 0x02,
        }
        /// <summary>
        /// NO_PARITY is shown through the key EnumParityBitsInvalid; HARDWARE_PARITY 0xFF has no
        /// key.
        /// </summary>
        public enum ParityBits : byte
        {
            [ConetEnumDisplayName("EnumParityBitsInvalid")] NO_PARITY = 0x00,
            [ConetEnumDisplayName("EnumParityBitsOdd")] ODD = 0x01,
            [ConetEnumDisplayName("EnumParityBitsEven")] EVEN = 0x02,
            HARDWARE_PARITY = 0xFF,
        }
        /// <summary>
        /// Here the unsupported marker is 0x00, not 0xFF as elsewhere, so default(LinkModes) reads
        /// as UnSupported, while Non at 0x01 is a separate value.
        /// </summary>
        public enum LinkModes : byte
        {
            UnSupported = 0x00,
            Non = 0x01,
            NormalLink = 0x02,
            SelectedLink = 0x03
        }
        /// <summary>
        /// These are ushort codes, and Free at 0xF000 sits far above Operator 0x0000 and
        /// SupportState 0x0001.
        /// </summary>
        public enum DeviceMemoTypes : ushort
        {
            Operator = 0x0000,
            SupportState = 0x0001,
            Free = 0xF000,
        }
        /// <summary>
        /// Ok, Open, Online, ConnectionSucceeded and Writable all equal Connected 0x01, so
        /// comparing with any of them is true for every connected value, and ToString may print any
        /// of the six names. Only 0x00 to 0x03 and 0xFF carry display-name keys.
        /// </summary>
        public enum ConnectionStatus : int
        {
            [ConetEnumDisplayName("EnumConnectionStatusTypesConnecting")] Connecting = 0x00,
            [ConetEnumDisplayName("EnumConnectionStatusTypesConnected")] Connected = 0x01,
            [ConetEnumDisplayName("EnumConnectionStatusTypesDisconnecting")] Disconnecting = 0x02,
            [ConetEnumDisplayName("EnumConnectionStatusTypesDisconnected")] Disconnected = 0x03,
            [ConetEnumDisplayName("EnumConnectionStatusTypesUnsupported")] Unsupported = 0xFF,
            Ok = Connected,
            Open = Connected,
            Online = Connected,
            ConnectionSucceeded = Connected,
            Writable = Connected,
            /// <summary>
            /// The states from None 0x04 onward add values beyond the four connection phases, and
            /// 0x07 has no member. Readable 0x06 differs from Writable, which aliases Connected.
            /// </summary>
            None = 0x04,
            Error = 0x05,
            Readable = 0x06,
            Timeout = 0x08,
            UsbConvertor = 0x09,
            MCModule = 0x0A,
            NotCompensation = 0x0B,
            ConnectionFailed = 0x0C,
        }
        [Flags]
        public enum ConnectionTypes
        {
            /// <summary>
            /// Flags, with each medium on its own bit. Other takes bit 0x8000 rather than 0, so
            /// HasFlag(Other) is true only when that bit is set.
            /// </summary>
            [ConetEnumDisplayName("EnumConnectionTypesOther")] Other = 0x00008000,
            [ConetEnumDisplayName("EnumConnectionTypesMock")] Mock = 0x00000001,
            [ConetEnumDisplayName("EnumConnectionTypesCloud")] Cloud = 0x00000002,
            [ConetEnumDisplayName("EnumConnectionTypesIPv4")] IPv4 = 0x00000004,
            [ConetEnumDisplayName("EnumConnectionTypesIPv6")] IPv6 = 0x00000008,
            [ConetEnumDisplayName("EnumConnectionTypesRs232c")] Rs232c = 0x00000010,
            [ConetEnumDisplayName("EnumConnectionTypesUsb")] Usb = 0x00000020,
            [ConetEnumDisplayName("EnumConnectionTypesExpantion")] Expantion = 0x00000040,
            [ConetEnumDisplayName("EnumConnectionTypesIoLink")] IoLink = 0x00000080,
            [ConetEnumDisplayName("EnumConnectionTypesMitsubishiUsb")] MitsubishiUsb = 0x00000100,
            [ConetEnumDisplayName("EnumConnectionTypesMitsubishiEther")] MitsubishiEther = 0x00000200,
            [ConetEnumDisplayName("EnumConnectionTypesRs485")] Rs485 = 0x00000400,
            [ConetEnumDisplayName("EnumConnectionTypesProfinet")] Profinet = 0x00000800,
            [ConetEnumDisplayName("EnumConnectionTypesCCLinkIEField")] CCLinkIEField = 0x00001000,
            [ConetEnumDisplayName("EnumConnectionTypesEtherNetIp")] EtherNetIp = 0x00002000,
            /// <summary>
            /// The names below are the ones the tool uses. A plain alias names the same medium;
            /// a combined value carries its medium's flag as well, so HasFlag on the medium holds.
            /// The links the RS-485 search makes carry Serial (a COM port, as an offline HL-G2 reports)
            /// and an RS485_T2 flag (as an offline HG unit reports and the scanned addresses test).
            /// </summary>
            Loop = Mock,
            /// <summary>
            /// These are plain aliases: Tcp and IPv4FE1 are IPv4 0x04, Serial and COM are Rs232c
            /// 0x10, and Loop is Mock 0x01, so reading one back cannot tell it from its medium.
            /// </summary>
            Tcp = IPv4,
            IPv4FE1 = IPv4,
            Serial = Rs232c,
            COM = Rs232c,
            USB = Usb,
            RS485 = Rs485,
            IOLink = IoLink,
            IO_LINK = IoLink,
            /// <summary>
            /// HG and MonitoringObject take their own bits, 0x4000 and 0x10000, and carry no medium
            /// flag.
            /// </summary>
            HG = 0x00004000,
            MonitoringObject = 0x00010000,
            /// <summary>
            /// IPv4GIG1 is 0x20004, so IPv4GIG1.HasFlag(IPv4) is true but IPv4.HasFlag(IPv4GIG1) is
            /// false.
            /// </summary>
            IPv4GIG1 = IPv4 | 0x00020000,
            /// <summary>
            /// RS485_T2 is 0x40400 and RS485_T2_Without34Gds is 0x80400; both hold Rs485, yet
            /// neither holds the other's extra bit.
            /// </summary>
            RS485_T2 = Rs485 | 0x00040000,
            RS485_T2_Without34Gds = Rs485 | 0x00080000,
            /// <summary>
            /// SC_HG1_485 works out to 0x10 | 0x80400 | 0x100000 = 0x180410, so it holds Serial and
            /// Rs485 but not RS485_T2, because bit 0x40000 is clear.
            /// </summary>
            SC_HG1_485 = Serial | RS485_T2_Without34Gds | 0x00100000,
            /// <summary>
            /// UsbHLG2 works out to 0x10 | 0x20 | 0x40400 | 0x200000 = 0x240430, so HasFlag holds
            /// for Serial, Usb, Rs485 and RS485_T2.
            /// </summary>
            UsbHLG2 = Serial | Usb | RS485_T2 | 0x00200000,
            /// <summary>
            /// Usb_Hgt is a plain alias of Usb 0x20, unlike UsbHLG2, which adds further bits.
            /// </summary>
            Usb_Hgt = Usb,
            /// <summary>
            /// SiriusWin_IOLink is 0x800080, which holds IoLink plus its own bit.
            /// </summary>
            SiriusWin_IOLink = IoLink | 0x00800000,
        }

        [Flags]
        public enum SecurityOptions : byte
        {
            NoSecurity = 0x00,
            Authentication = 0x01,
            OfficialEncryption = 0x02,
            SimpleEncryption = 0x04,
            Null = 0x40,
            SSL = 0x80
        }
        /// <summary>
        /// Byte flags: Backup | Restore is 0x03, and UnControl is 0, the value with no bit set.
        /// </summary>
        [Flags]
        public enum ToolCtrlTypes : byte
        {
            UnControl = 0x00,
            Backup = 0x01,
            Restore = 0x02,
            RemoteConnect = 0x04,
        }
        /// <summary>
        /// ushort register identifiers are grouped by range: 0x0001 to 0x000A, then 0x00F0 to
        /// 0x00F7 with 0x00F2 to 0x00F4 unused, then 0x01xx, 0x02xx and 0x0300, with None at 0.
        /// </summary>
        public enum RegisterId : ushort
        {
            /// <summary>
            /// none
            /// </summary>
            None = 0x0000,
            /// <summary>
            /// 機器名情報
            /// </summary>
            Name = 0x0001,
            /// <summary>
            /// ハードウェア情報
            /// </summary>
            HardwareInfo = 0x0002,
            /// <summary>
            /// コマンド応答フィルター設定
            /// </summary>
            ResponceFilter = 0x0003,
            /// <summary>
            /// 動作ステータス情報
            /// </summary>
            OperationStatus = 0x0004,
            /// <summary>
            /// エラー情報
            /// </summary>
            ErrorInfo = 0x0005,
            /// <summary>
            /// 警告情報
            /// </summary>
            WarningInfo = 0x0006,
            /// <summary>
            /// Push(保守・点検情報)
            /// </summary>
            PushInfo = 0x0007,
            /// <summary>
            /// 時計情報
            /// </summary>
            TimeInfo = 0x0008,
            /// <summary>
            /// SNTP設定
            /// </summary>
            Sntp = 0x0009,
            /// <summary>
            /// ファイル転送情報
            /// </summary>
            FileTransferInfo = 0x000A,
            /// <summary>
            /// レジスター通信セキュリティ設定
            /// </summary>
            RegisterSecurityDefinitions = 0x00F0,
            /// <summary>
            /// ファイル通信セキュリティ設定
            /// </summary>
            FileSecurityDefinitions = 0x00F1,
            /// <summary>
            /// 認証設定
            /// </summary>
            AuthSetting = 0x00F5,
            /// <summary>
            /// SSL設定
            /// </summary>
            Ssl = 0x00F6,
            /// <summary>
            /// AESセッションキー
            /// </summary>
            AesSessionKey = 0x00F7,
            /// <summary>
            /// IPv4メインネットワーク設定
            /// </summary>
            IPv4_Main = 0x0100,
            /// <summary>
            /// IPv4サブネットワーク設定
            /// </summary>
            IPv4_Sub = 0x0101,
            /// <summary>
            /// IPv6メインネットワーク設定
            /// </summary>
            IPv6_Main = 0x0110,
            /// <summary>
            /// IPv6サブネットワーク設定
            /// </summary>
            IPv6_Sub = 0x0111,
            /// <summary>
            /// シリアル情報
            /// </summary>
            Serial = 0x0120,
            /// <summary>
            /// イベントログ情報
            /// </summary>
            EventLog = 0x0200,
            /// <summary>
            /// 実行状態情報
            /// </summary>
            RunningInfo = 0x0201,
            /// <summary>
            /// IOLINK情報
            /// </summary>
            IoLink = 0x0300,

            /// <summary>
            /// Specific0000 opens the 0xF000 range, far above every other identifier.
            /// </summary>
            Specific0000 = 0xF000,
        }
    }
}
