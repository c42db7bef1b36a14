/*
 * Enumerations for controller settings, measurement options and status values used by the model
 * layer. Most members take implicit values counting up from zero, so a member's position is its
 * numeric value. Five byte-typed or bit-valued enums pin explicit hex codes instead.
 * EnumDisplayName attributes attach either a label key or a literal label to members that are
 * shown for selection. TestOutputTypes alone uses single-bit values, so its members can be
 * combined and tested by masking.
 */
namespace HGEngineeringTool.Model
{
    /// <summary>
    /// サンプリングサイクル
    /// </summary>
    public enum SamplingCycleModes
    {
        /// <summary>
        /// Declaration order gives the values: Cycle_100 is 0 and Cycle_2000 is 4. Inserting or
        /// reordering a member shifts the value of every member after it.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("100μs")]
        Cycle_100,
        [Utilities.Attributes.EnumDisplayName("200μs")]
        Cycle_200,
        [Utilities.Attributes.EnumDisplayName("500μs")]
        Cycle_500,
        [Utilities.Attributes.EnumDisplayName("1ms")]
        Cycle_1000,
        [Utilities.Attributes.EnumDisplayName("2ms")]
        Cycle_2000
    }

    /// <summary>
    /// 移動平均回数
    /// </summary>
    public enum AverageTimes
    {
        /// <summary>
        /// Average_1 is 0 and each later member is one higher, so Average_1024 is 6. The name
        /// carries the averaging count, not the numeric value.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("1time")]
        Average_1,
        [Utilities.Attributes.EnumDisplayName("4times")]
        Average_4,
        [Utilities.Attributes.EnumDisplayName("16times")]
        Average_16,
        [Utilities.Attributes.EnumDisplayName("64times")]
        Average_64,
        [Utilities.Attributes.EnumDisplayName("256times")]
        Average_256,
        [Utilities.Attributes.EnumDisplayName("512times")]
        Average_512,
        [Utilities.Attributes.EnumDisplayName("1024times")]
        Average_1024,
    }

    /// <summary>
    /// 測定モード
    /// </summary>
    public enum MeasuredModes
    {
        /// <summary>
        /// Bottom is 0, Peak is 1, Normal is 2 and PeakToPeak is 3. Each label is the literal text
        /// in its attribute.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("Bottom")]
        Bottom,
        [Utilities.Attributes.EnumDisplayName("Peak")]
        Peak,
        [Utilities.Attributes.EnumDisplayName("Normal")]
        Normal,
        [Utilities.Attributes.EnumDisplayName("PeakToPeak")]
        PeakToPeak,
    }

    /// <summary>
    /// デジタル出力
    /// </summary>
    public enum DegitalOutputModes
    {
        /// <summary>
        /// Hold is 0 and Peak is 1. The label comes from the attribute literal, not from the member
        /// name, so Hold is shown as Bottom.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("Bottom")]
        Hold,
        [Utilities.Attributes.EnumDisplayName("Peak")]
        Peak
    }

    /// <summary>
    /// オートキーロック
    /// </summary>
    public enum ControllerAutoKeyLockTypes : byte
    {
        /// <summary>
        /// Explicit byte codes: Manual is 0x00 and Auto is 0x01.
        /// </summary>
        Manual = 0x00,
        Auto = 0x01
    }

    /// <summary>
    /// アナログスケーリングタイプ
    /// </summary>
    public enum ControllerAnalogScalingTypes : byte
    {
        /// <summary>
        /// Default is 0x00 and Free is 0x01, held in a byte.
        /// </summary>
        Default = 0x00,
        Free = 0x01,
    }

    /// <summary>
    /// 変位検出の全入力
    /// </summary>
    /// <remarks>通信確認時は、HGCommの同仕様の型を参照すること</remarks>
    public enum ControllerAllInputTypes : byte
    {
        /// <summary>
        /// Individual is 0x00 and All is 0x01, both fixed rather than positional.
        /// </summary>
        Individual = 0x00,
        All = 0x01,
    }

    /// <summary>
    /// 限度感度調整の種類
    /// </summary>
    /// <remarks>通信確認時は、HGCommの同仕様の型を参照すること</remarks>
    public enum ControllerSensitivityAdjustmentTypes : byte
    {
        /// <summary>
        /// Default is 0x00 and User is 0x01.
        /// </summary>
        Default = 0x00,
        User = 0x01,
    }

    /// <summary>
    /// Each member is a distinct bit: 1, 2, 4 and 8. For example, Output1 together with Output3
    /// gives 1 | 4 = 5, and masking with 4 recovers Output3.
    /// </summary>
    public enum TestOutputTypes
    {
        Output1 = 0x00000001,
        Output2 = 0x00000002,
        Output3 = 0x00000004,
        /// <summary>
        /// IsEnabled takes bit 3 (value 8), above the three output bits.
        /// </summary>
        IsEnabled = 0x00000008
    }

    /// <summary>
    /// センサーステータス
    /// </summary>
    public enum IOLinkLorvolinCensorStatus
    {
        /// <summary>
        /// 正常状態
        /// </summary>
        Normal,
        /// <summary>
        /// 注意
        /// </summary>
        Caution,
        /// <summary>
        /// 警告
        /// </summary>
        Warning,
        /// <summary>
        /// 異常
        /// </summary>
        Error,
    }

    /// <summary>
    /// Normalモードの測定値プロパティタイプ
    /// </summary>
    public enum MeasuredValuePropertyType
    {
        /// <summary>
        /// Valid is 0 and each later case is one higher. Alarm2 is 3, Error is 6, Over_Plus is 7
        /// and Over_Minus is 8.
        /// </summary>
        Valid,
        Alarm1_With_Value,
        Alarm1_Without_Value,
        Alarm2,
        Indefinite,
        Indefinite_With_Alarm1,
        Error,
        Over_Plus,
        Over_Minus,
    }

    /// <summary>
    /// シャッター値
    /// </summary>
    public enum ShutterValueLevels
    {
        /// <summary>
        /// Auto is 0, so SpeedN has the value N: Speed1 is 1 and Speed31 is 31. Auto has a literal
        /// Japanese label, while the others have literal percentage labels that rise to 100%.
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("自動")]
        Auto,
        [Utilities.Attributes.EnumDisplayName("0.04%")]
        Speed1,
        [Utilities.Attributes.EnumDisplayName("0.05%")]
        Speed2,
        [Utilities.Attributes.EnumDisplayName("0.06%")]
        Speed3,
        [Utilities.Attributes.EnumDisplayName("0.08%")]
        Speed4,
        [Utilities.Attributes.EnumDisplayName("0.11%")]
        Speed5,
        [Utilities.Attributes.EnumDisplayName("0.14%")]
        Speed6,
        [Utilities.Attributes.EnumDisplayName("0.18%")]
        Speed7,
        [Utilities.Attributes.EnumDisplayName("0.24%")]
        Speed8,
        [Utilities.Attributes.EnumDisplayName("0.31%")]
        Speed9,
        [Utilities.Attributes.EnumDisplayName("0.40%")]
        Speed10,
        [Utilities.Attributes.EnumDisplayName("0.53%")]
        Speed11,
        [Utilities.Attributes.EnumDisplayName("0.68%")]
        Speed12,
        [Utilities.Attributes.EnumDisplayName("0.89%")]
        Speed13,
        [Utilities.Attributes.EnumDisplayName("1.16%")]
        Speed14,
        [Utilities.Attributes.EnumDisplayName("1.50%")]
        Speed15,
        [Utilities.Attributes.EnumDisplayName("1.95%")]
        Speed16,
        [Utilities.Attributes.EnumDisplayName("2.54%")]
        Speed17,
        [Utilities.Attributes.EnumDisplayName("3.30%")]
        Speed18,
        [Utilities.Attributes.EnumDisplayName("4.29%")]
        Speed19,
        [Utilities.Attributes.EnumDisplayName("5.58%")]
        Speed20,
        [Utilities.Attributes.EnumDisplayName("7.25%")]
        Speed21,
        [Utilities.Attributes.EnumDisplayName("9.43%")]
        Speed22,
        [Utilities.Attributes.EnumDisplayName("12.30%")]
        Speed23,
        [Utilities.Attributes.EnumDisplayName("15.90%")]
        Speed24,
        [Utilities.Attributes.EnumDisplayName("20.70%")]
        Speed25,
        [Utilities.Attributes.EnumDisplayName("26.90%")]
        Speed26,
        [Utilities.Attributes.EnumDisplayName("35.00%")]
        Speed27,
        [Utilities.Attributes.EnumDisplayName("45.50%")]
        Speed28,
        [Utilities.Attributes.EnumDisplayName("59.20%")]
        Speed29,
        [Utilities.Attributes.EnumDisplayName("76.90%")]
        Speed30,
        [Utilities.Attributes.EnumDisplayName("100%")]
        Speed31
    }

    /// <summary>
    /// バンク切換
    /// </summary>
    public enum BankModes
    {
        /// <summary>
        /// SaveAll is the only member, so its value is 0.
        /// </summary>
        SaveAll,
    }

    /// <summary>
    /// 演算モード
    /// </summary>
    public enum CalculationModes
    {
        /// <summary>
        /// NonSelect is 0, so the five modes Stand through Thick take 1 to 5.
        /// </summary>
        NonSelect,
        Stand,
        Average,
        Max,
        Min,
        Thick,
    }

    /// <summary>
    /// ユーザーエッジ番号
    /// </summary>
    public enum EdgeNums
    {
        /// <summary>
        /// Val01 is 0 and Val02 is 1, one less than the number in each name.
        /// </summary>
        Val01,
        Val02,
    }

    /// <summary>
    /// 出力ディレイタイマー
    /// </summary>
    public enum DelayTimerTypes
    {
        /// <summary>
        /// Off is the only member, value 0.
        /// </summary>
        Off,
    }

    /// <summary>
    /// 汚れチェック
    /// </summary>
    public enum DirtyCheckTypes
    {
        Off,
    }

    /// <summary>
    /// ホールドトリガー
    /// </summary>
    public enum HoldTriggerModes
    {
        /// <summary>
        /// Hold is the only member, value 0.
        /// </summary>
        Hold,
    }

    /// <summary>
    /// アナログ出力
    /// </summary>
    public enum AnalogOutputTypes
    {
        Current,
    }

    /// <summary>
    /// 疑似エラー設定
    /// </summary>
    public enum AlarmSelectionStates
    {
        Alarm,
    }

    /// <summary>
    /// ディスプレイの桁数
    /// </summary>
    public enum DigitTypes
    {
        /// <summary>
        /// Digit1 is the only member, so its value is 0, not the 1 in its name.
        /// </summary>
        Digit1,
    }

    /// <summary>
    /// 校正
    /// </summary>
    public enum CalibrationTypes
    {
        /// <summary>
        /// Default is 0 and User is 1.
        /// </summary>
        Default,
        User,
    }
}
