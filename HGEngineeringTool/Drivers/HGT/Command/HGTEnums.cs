namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 測定モードの定義
    /// </summary>
    public enum MeasureModes : byte
    {
        /// <summary>
        /// 自動測定モード
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesAT")]
        OpeAT = 0x00,
        /// <summary>
        /// 手動測定モード
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesMT")]
        OpeMT = 0x01,
        /// <summary>
        /// 絶対位置出力モード
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesOUT")]
        OpeOUT = 0x02,
        /// <summary>
        /// インモード(測定無し)
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesIN")]
        OpeIN = 0x03,
        /// <summary>
        /// センターモード
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesCEN")]
        OpeCEN = 0x05,
        /// <summary>
        /// ユーザーモード
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerMeasureModesUSR")]
        OpeUSR = 0x08
    }


    /// <summary>
    /// 測定タイプの定義
    /// </summary>
    public enum MeasurementCycles : byte
    {
        /// <summary>
        /// スタンダード
        /// </summary>
        Standard = 0,
        /// <summary>
        /// エクスプレス
        /// </summary>
        Express = 1
    }

    /// <summary>
    /// 測定方向設定の定義
    /// </summary>
    public enum MeasureDirections : byte
    {
        /// <summary>
        /// トップ
        /// </summary>
        Top = 0x00,
        /// <summary>
        /// ボトム
        /// </summary>
        Bottom = 0x01
    }

    /// <summary>
    /// 屈折方向設定の定義
    /// </summary>
    public enum WorkInsertDirections : byte
    {
        /// <summary>
        /// トップ
        /// </summary>
        Top = 0x00,
        /// <summary>
        /// ボトム
        /// </summary>
        Bottom = 0x01,
        /// <summary>
        /// ノーン
        /// </summary>
        Non = 0x02
    }

    /// <summary>
    /// 外部入力設定遅延の定義
    /// </summary>
    public enum ResponseSpeeds
    {
        /// <summary>
        /// 1倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesOnce")]
        Once = 0,
        /// <summary>
        /// 2倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTwice")]
        Twice = 1,
        /// <summary>
        /// 4倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes4")]
        Times4 = 2,
        /// <summary>
        /// 8倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes8")]
        Times8 = 3,
        /// <summary>
        /// 16倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes16")]
        Times16 = 4,
        /// <summary>
        /// 32倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes32")]
        Times32 = 5,
        /// <summary>
        /// 64倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes64")]
        Times64 = 6,
        /// <summary>
        /// 128倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes128")]
        Times128 = 7,
        /// <summary>
        /// 256倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes256")]
        Times256 = 8,
        /// <summary>
        /// 512倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes512")]
        Times512 = 9,
        /// <summary>
        /// 1024倍
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerResponseSpeedTypesTimes1024")]
        Times1024 = 10
    }

    /// <summary>
    /// 出力モードの定義
    /// </summary>
    public enum OutputModes : byte
    {
        /// <summary>
        /// Values 0 and 1 are the raw byte codes exchanged with the device; renumbering them would
        /// change what is read and written.
        /// </summary>
        NO = 0x00,
        NC = 0x01
    }

    /// <summary>
    /// アナログ出力の定義
    /// </summary>
    public enum OutputFunctions : byte
    {
        /// <summary>
        /// The numeric values here are wire codes, not display order, so inserting a member must
        /// keep each existing code unchanged.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerExternalOutputTypesVal3")]
        Val3 = 0x00,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalOutputTypesVal2")]
        Val2 = 0x01,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalOutputTypesLogic")]
        Logic = 0x02,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalOutputTypesLogic2")]
        Logic2 = 0x03,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalOutputTypesHold")]
        Hold = 0x04,
        /// <summary>
        /// ビジー出力（マスターのみ）
        /// </summary>
        BUSY = 0x05
    }

    /// <summary>
    /// 外部入力設定の定義
    /// </summary>
    public enum InputFunctions : byte
    {
        /// <summary>
        /// Each code from 0x00 to 0x04 maps one external input function; a value outside this range
        /// has no named member and will not resolve to a display name.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerExternalInputTypesPRT")]
        PRT = 0x00,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalInputTypesBP")]
        BP = 0x01,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalInputTypesBR")]
        BR = 0x02,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalInputTypesBT")]
        BT = 0x03,
        [Utilities.Attributes.EnumDisplayName("ControllerExternalInputTypesPTL")]
        PTL = 0x04
    }

    /// <summary>
    /// サンプリングホールド設定の定義
    /// </summary>
    public enum HoldTypes : ushort
    {
        /// <summary>
        /// サンプル
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesSample")]
        Sample = 0x0000,
        /// <summary>
        /// ピーク
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesPeak")]
        Peak = 0x1000,
        /// <summary>
        /// ボトム
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesBottom")]
        Bottom = 0x2000,
        /// <summary>
        /// ピークピーク
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesPeakPeak")]
        PeakPeak = 0x3000,
        /// <summary>
        /// ＮＧ
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesNg")]
        Ng = 0x5000,
        /// <summary>
        /// タブキャンセル
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerHoldTypesTabCancel")]
        TabCancel = 0x9000
    }

    /// <summary>
    /// プリセットデータのタイプ
    /// </summary>
    public enum PresetDataTypes : byte
    {
        /// <summary>
        /// 通常
        /// </summary>
        Normal = 0x00,
        /// <summary>
        /// 判定
        /// </summary>
        Judge = 0x01
    }

    /// <summary>
    /// ティーチングモードの定義
    /// </summary>
    public enum TeachingModes : byte
    {
        /// <summary>
        /// 1点
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerTeachingModesPoint1")]
        Point1 = 0x00,
        /// <summary>
        /// 2点
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerTeachingModesPoint2")]
        Point2 = 0x01,
        /// <summary>
        /// 3点
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerTeachingModesPoint3")]
        Point3 = 0x02
    }
}
