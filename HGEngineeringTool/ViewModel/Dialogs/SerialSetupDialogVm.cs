using HGEngineeringTool.Properties;
using HGEngineeringTool.Utilities.Attributes;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// シリアルユニットのタイプ
    /// </summary>
    public enum SerialUnitTypes
    {
        /// <summary>
        /// HG
        /// </summary>
        [EnumDisplayName("SerialUnitTypesHGT")]
        HGT,
        /// <summary>
        /// マルチタイプ
        /// </summary>
        [EnumDisplayName("SerialUnitTypesHLG2")]
        HLG2,
    }
    /// <summary>
    /// シリアルプロトコールのタイプ
    /// </summary>
    public enum SerialProtocolTypes
    {
        /// <summary>
        /// Modbus
        /// </summary>
        [EnumDisplayName("SerialProtocolTypesModbus")]
        MODBUS,
        /// <summary>
        /// Mewtocol
        /// </summary>
        [EnumDisplayName("SerialProtocolTypesMewtocol")]
        MEWTOCOL,
    }

    /// <summary>
    /// シリアル転送のタイプ
    /// </summary>
    public enum SerialTransferTypes
    {
        /// <summary>
        /// RTU
        /// </summary>
        [EnumDisplayName("SerialTransferTypesRTU")]
        RTU,
        /// <summary>
        /// ASCII
        /// </summary>
        [EnumDisplayName("SerialTransferTypesASCII")]
        ASCII,
    }
}
