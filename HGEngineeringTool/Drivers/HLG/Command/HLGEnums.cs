using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// 製品タイプ
    /// </summary>
    public enum HLG2ProductTypes
    {
        /// <summary>
        /// HLG-1P2-03
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2ProductNums203")]
        Hlg203,
        /// <summary>
        /// HLG-1P2-05
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2ProductNums205")]
        Hlg205,
        /// <summary>
        /// HLG-1P2-08
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2ProductNums208")]
        Hlg208,
        /// <summary>
        /// HLG-1P2-12
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2ProductNums212")]
        Hlg212,
        /// <summary>
        /// HLG-1P2-25
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2ProductNums225")]
        Hlg225
    }

    /// <summary>
    /// 測定範囲
    /// </summary>
    public enum HLG2RangeTypes
    {
        /// <summary>
        /// 30mm
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2RangeTypes30mm")]
        Range30,
        /// <summary>
        /// 50mm
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2RangeTypes50mm")]
        Range50,
        /// <summary>
        /// 80mm
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2RangeTypes80mm")]
        Range80,
        /// <summary>
        /// 120mm
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2RangeTypes120mm")]
        Range120,
        /// <summary>
        /// 250mm
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HLG2RangeTypes250mm")]
        Range250
    }

    /// <summary>
    /// ディスプレイの桁数
    /// </summary>
    public enum HLGDigitTypes
    {
        /// <summary>
        /// ２桁（±９）
        /// </summary>
        Digit2,
        /// <summary>
        /// ３桁（±９９）
        /// </summary>
        Digit3,
        /// <summary>
        /// ４桁超（±９９９）
        /// </summary>
        Digit4
    }

    /// <summary>
    /// サンプリングサイクル
    /// </summary>
    public enum SamplingCycleTypes
    {
        /// <summary>
        /// 速度１
        /// </summary>
        Speed1,
        /// <summary>
        /// 速度２
        /// </summary>
        Speed2,
        /// <summary>
        /// 速度３
        /// </summary>
        Speed3,
        /// <summary>
        /// 速度４
        /// </summary>
        Speed4,
        /// <summary>
        /// 速度５
        /// </summary>
        Speed5
    }

    /// <summary>
    /// 輝度設定モード
    /// </summary>
    public enum LuminanceModes
    {
        /// <summary>
        /// 低輝度
        /// </summary>
        Low,
        /// <summary>
        /// 中輝度
        /// </summary>
        Mid,
        /// <summary>
        /// 高輝度
        /// </summary>
        High
    }

    /// <summary>
    /// OFF-DELAYモード
    /// </summary>
    public enum OffDelayLevels
    {
        /// <summary>
        /// OFF
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevelsOFF")]
        Off,
        /// <summary>
        /// 2ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels2ms")]
        Level_2,
        /// <summary>
        /// 4ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels4ms")]
        Level_4,
        /// <summary>
        /// 10ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels10ms")]
        Level_10,
        /// <summary>
        /// 20ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels20ms")]
        Level_20,
        /// <summary>
        /// 40ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels40ms")]
        Level_40,
        /// <summary>
        /// 100ms
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevels100ms")]
        Level_100,
        /// <summary>
        /// HOLD
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("HGLG2OffDelayLevelsHold")]
        Hold
    }

    /// <summary>
    /// Members are single bits, so several can be set at once; test them with HasFlag or a mask
    /// rather than equality, and Non (0) only means no bit is set.
    /// </summary>
    [Flags]
    public enum HLGStatus : short
    {
        /// <summary>
        /// Zero is the empty set: HasFlag(Non) is always true, so it cannot be used to test for "no
        /// status".
        /// </summary>
        Non = 0x0000,
        /// <summary>
        /// アラーム時にONする
        /// </summary>
        Alarm = 0x00000001,
        /// <summary>
        /// 不定状態
        /// </summary>
        UndefinedState = 0x00000002,
        /// <summary>
        /// Model-Highの判定
        /// </summary>
        High = 0x00000004,
        /// <summary>
        /// Model-Goの判定
        /// </summary>
        Go = 0x00000008,
        /// <summary>
        /// Mode-Lowの判定
        /// </summary>
        Low = 0x00000010,
        /// <summary>
        /// エラー発生
        /// </summary>
        Error = 0x00000020,
        /// <summary>
        /// 警告出力
        /// </summary>
        Attention = 0x00000040,
        /// <summary>
        /// 通知出力
        /// </summary>
        Notification = 0x00000080,
        /// <summary>
        /// 外部入力解析
        /// </summary>
        TimingInput = 0x00000100,
        /// <summary>
        /// ゼロセット入力
        /// </summary>
        ZeroSetInput = 0x00000200,
        /// <summary>
        /// 発光
        /// </summary>
        Lazer = 0x00000400,
        /// <summary>
        /// システム異常
        /// </summary>
        SystemError = 0x00000800,
        /// <summary>
        /// 設定リセット
        /// </summary>
        Reset = 0x1000

    }

    /// <summary>
    /// The stored integers 0 to 2 are explicit, so reordering members keeps their meaning, but
    /// changing a number changes which bank scope is saved.
    /// </summary>
    public enum HLG2BankSetting
    {
        /// <summary>
        /// 全バンクを保存
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerBankModesAll")]
        SaveAll = 0,
        /// <summary>
        /// 閾値を保存
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerBankModesThreshold")]
        SaveThreshold = 1,
        /// <summary>
        /// 閾値とセンス調整値を保存
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerBankModesThresholdSense")]
        SaveThresholdSense = 2,
    }

    /// <summary>
    /// アラーム時のデジタル出力設定
    /// </summary>
    public enum AlarmDigitalOutputTypes
    {
        /// <summary>
        /// 出力を保持
        /// </summary>
        Hold,
        /// <summary>
        /// 出力を固定
        /// </summary>
        FixedValue
    }
}
