using System.Runtime.Serialization;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// ヒステリシス
    /// </summary>
    public enum HysteresisTypes
    {
        /// <summary>
        /// 無効
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHysteresisTypesNon")]
        Non,
        /// <summary>
        /// 1%
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHysteresisTypesPercent1")]
        Percent1,
        /// <summary>
        /// 3%
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHysteresisTypesPercent3")]
        Percent3,
        /// <summary>
        /// 5%
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHysteresisTypesPercent5")]
        Percent5,
    }

    /// <summary>
    /// モーター変調周波数 
    /// </summary>
    public enum MotorCyclesTypes
    {
        /// <summary>
        /// 19Hz
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMotorCyclesTypes19Hz")]
        Hz_19,
        /// <summary>
        /// 20Hz
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMotorCyclesTypes20Hz")]
        Hz_20,
        /// <summary>
        /// 21Hz
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMotorCyclesTypes21Hz")]
        Hz_21
    }

    /// <summary>
    /// ゾーンの保存スコープ
    /// </summary>
    public enum SavingScope
    {
        /// <summary>
        ///  全て
        /// </summary>
        All,               
        /// <summary>
        /// ゾーン情報
        /// </summary>
        Zone,          
        /// <summary>
        /// センサ情報
        /// </summary>
        Sensor,            
    }

    /// <summary>
    /// ゾーンセット
    /// </summary>
    public enum ZoneSetTypes
    {
        /// <summary>
        /// Zero means the zone set comes from the inputs; 1 to 16 select a fixed set, so the code
        /// equals the set number, e.g. SelectedZoneSet10 = 0x000A = 10.
        /// </summary>
        FollowInputInformation = 0x0000,
        SelectedZoneSet1 = 0x0001,
        SelectedZoneSet2 = 0x0002,
        SelectedZoneSet3 = 0x0003,
        SelectedZoneSet4 = 0x0004,
        SelectedZoneSet5 = 0x0005,
        SelectedZoneSet6 = 0x0006,
        SelectedZoneSet7 = 0x0007,
        SelectedZoneSet8 = 0x0008,
        SelectedZoneSet9 = 0x0009,
        SelectedZoneSet10 = 0x000A,
        SelectedZoneSet11 = 0x000B,
        SelectedZoneSet12 = 0x000C,
        SelectedZoneSet13 = 0x000D,
        SelectedZoneSet14 = 0x000E,
        SelectedZoneSet15 = 0x000F,
        SelectedZoneSet16 = 0x0010
    }

    /// <summary>
    /// 動作状態
    /// </summary>
    [DataContract]
    public enum OperationState
    {
        /// <summary>
        /// レディ
        /// </summary>
        [EnumMember]
        Ready = 0x0000,
        /// <summary>
        /// レンジング
        /// </summary>
        [EnumMember]
        Ranging = 0x0001,
        /// <summary>
        /// ストップ
        /// </summary>
        [EnumMember]
        Stop = 0x0002,
        /// <summary>
        /// ティーチング
        /// </summary>
        [EnumMember]
        Teaching = 0x0003,
        /// <summary>
        /// 異常
        /// </summary>
        [EnumMember]
        Abnormal = 0x10,
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public enum PXParameterClearType
    {
        /// <summary>
        /// 全て
        /// </summary>
        All = 0x00,
        /// <summary>
        /// ゾーンデータ
        /// </summary>
        ZoneData = 0x01,
        /// <summary>
        /// センサ情報
        /// </summary>
        Sensorinformation = 0x02,
    }
    /// <summary>
    /// エリア設定のモード
    /// </summary>
    [DataContract]
    public enum AreaSettingModes : byte
    {
        /// <summary>
        /// ポリゴン
        /// </summary>
        [EnumMember]
        Polygon = 0x00,
        /// <summary>
        /// アーク
        /// </summary>
        [EnumMember]
        Arc = 0x01
    }
}
