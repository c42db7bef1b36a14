using System;
using System.Web;
using Solriro;
using Conet.Utilities;

namespace Solriro.Drivers.EZSocket
{
    /// <summary>
    /// CommMode
    /// </summary>
    public enum CommModes : int
    {
        /// <summary>
        /// COM1
        /// </summary>
        COM1 = 0,
        /// <summary>
        /// COM2
        /// </summary>
        COM2 = 1,
        /// <summary>
        /// COM3 / ENET
        /// </summary>
        COM3 = 2
    }
    /// <summary>
    /// Connection Response Identifier (Reference: Maintenance Information Read (CRID))
    /// </summary>
    public enum CRID : byte
    {
        /// <summary>
        /// V1.0
        /// </summary>
        V10 = 0x10,
        /// <summary>
        /// V1.1 or later
        /// </summary>
        V11 = 0x11
    }
    /// <summary>
    /// DataStorageTypes
    /// </summary>
    public enum DataStorageTypes : byte
    {
        /// <summary>
        /// disable
        /// </summary>
        DISABLED = 0x00,
        /// <summary>
        /// enable (upload only)
        /// </summary>
        ENABLED_UPLOAD_ONLY = 0x81,
        /// <summary>
        /// enable (download only)
        /// </summary>
        ENABLED_DOWNLOAD_ONLY = 0x82,
        /// <summary>
        /// enable (both)
        /// </summary>
        ENABLED_BOTH = 0x83
    }
    /// <summary>
    /// PortModeDetails
    /// </summary>
    public enum PortModeDetails : byte
    {
        /// <summary>
        /// PP switch
        /// </summary>
        PP_SWITCH = 0x00,
        /// <summary>
        /// LS switch
        /// </summary>
        LS_SWITCH = 0x40,
        /// <summary>
        /// HS switch
        /// </summary>
        HS_SWITCH = 0x80
    }
    /// <summary>
    /// PortModeTypes
    /// </summary>
    public enum PortModes : byte
    {
        /// <summary>
        /// Inactive
        /// </summary>
        INACTIVE = 0x00,
        /// <summary>
        /// IO-Link Preoperate
        /// </summary>
        IOLINK_PREOPERATE = 0x01,
        /// <summary>
        /// SIO Input
        /// </summary>
        SIO_INPUT = 0x03,
        /// <summary>
        /// SIO Output
        /// </summary>
        SIO_OUTPUT = 0x04,
        /// <summary>
        /// IOLINK_OPERATE
        /// </summary>
        IOLINK_OPERATE = 0x0C
    }
    /// <summary>
    /// IO Indicator
    /// </summary>
    public enum SensorStatusTypes : int
    {
        /// <summary>
        /// 0x00 : Disconnected
        /// </summary>
        DISCONNECTED = 0x00,
        /// <summary>
        /// 0x40 : Misconnection
        /// </summary>
        MISCONNECTION = 0x40,
        /// <summary>
        /// 0x80 : Preoperation
        /// </summary>
        PREOPERATION = 0x80,
        /// <summary>
        /// 0xFF : IO-Link Operation
        /// </summary>
        OPERATION = 0xFF,
    }

    /// <summary>
    /// Validation And Backup Type
    /// </summary>
    public enum ValidationAndBackupTypes : byte
    {
        /// <summary>
        /// No check
        /// </summary>
        NoCheck = 0,
        /// <summary>
        /// Slave device (Device is not data storage-capable, V1.0 device, V1.1 or later device)
        /// </summary>
        V10DeviceNoDS = 1,
        /// <summary>
        /// V1.1 or later device, not Data Storage-supported
        /// </summary>
        V11DeviceNoDS = 2,
        /// <summary>
        /// V1.1 device (Restore is enabled, Backup is enabled)
        /// </summary>
        V11DeviceBackupAndRestore = 3,
        /// <summary>
        /// V1.1 device (Restore is enabled, Backup is disabled)
        /// </summary>
        V11DeviceRestore = 4
    }

}
