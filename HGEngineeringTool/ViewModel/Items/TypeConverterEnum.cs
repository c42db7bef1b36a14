using HGEngineeringTool.Utilities;
using HGEngineeringTool.Utilities.Attributes;
using HGEngineeringTool.Model;
using HGEngineeringTool.Drivers.HGT.Command;
using ConetCommon.Translate;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// OUT1とOUT2の状態
    /// </summary>
    public enum OutTypes : byte
    {
        /// <summary>
        /// NPN
        /// </summary>
        [EnumDisplayName("ControllerControllerOutTypesNPN")]
        NPN = 0x00,
        /// <summary>
        /// PNP
        /// </summary>
        [EnumDisplayName("ControllerControllerOutTypesPNP")]
        PNP = 0x01,
        /// <summary>
        /// 不明
        /// </summary>
        [EnumDisplayName("ControllerControllerOutTypesUnknown")]
        Unknown = 0x02,
    }

    /// <summary>
    /// コピー可能な項目
    /// </summary>
    public enum ParameterTypes
    {
        /// <summary>
        /// 感度調整
        /// </summary>
        [EnumDisplayName("ControllerCopiableSenseAdjustment")]
        SenseAdjustment,
        /// <summary>
        /// 動作モード
        /// </summary>
        [EnumDisplayName("ControllerCopiableOpMode")]
        OpMode,
        /// <summary>
        /// ダイレクト測定／判定
        /// </summary>
        [EnumDisplayName("ControllerCopiableDirect")]
        Direct,
        /// <summary>
        /// 測定値反転
        /// </summary>
        [EnumDisplayName("ControllerParameterMeasuredValueReverse")]
        MeasuredValueReverse,
        /// <summary>
        /// ユーザーエッジ
        /// </summary>
        [EnumDisplayName("ControllerCopiableUserEdge")]
        UserEdge,
        /// <summary>
        /// 測定サイクル
        /// </summary>
        [EnumDisplayName("ControllerCopiableMeasureCycle")]
        MeasureCycle,
        /// <summary>
        /// 速度
        /// </summary>
        [EnumDisplayName("ControllerCopiableSpeed")]
        Speed,
        /// <summary>
        /// 加算平均値
        /// </summary>
        [EnumDisplayName("ControllerCopiablePrVal")]
        PrVal,
        /// <summary>
        /// 幾つの値を加算する
        /// </summary>
        [EnumDisplayName("ControllerCopiablePrObj")]
        PrObj,
        /// <summary>
        /// 作動方式
        /// </summary>
        [EnumDisplayName("ControllerCopiablOperationalMethod")]
        OperationalMethod,
        /// <summary>
        /// モニタタブキャンセル
        /// </summary>
        [EnumDisplayName("ControllerTabCancel")]
        TabCancel,
        /// <summary>
        /// サンプリングホールド
        /// </summary>
        [EnumDisplayName("ControllerCopiableHold")]
        Hold,
        /// <summary>
        /// 屈折方向設定
        /// </summary>
        [EnumDisplayName("ControllerCopiableWorkInsertDirection")]
        WorkInsertDirection,
        /// <summary>
        /// Hi側の閾値
        /// </summary>
        [EnumDisplayName("ControllerCopiableHiSet")]
        HiSet,
        /// <summary>
        /// Lo側の閾値
        /// </summary>
        [EnumDisplayName("ControllerCopiableLoSet")]
        LoSet,
        /// <summary>
        /// 教示
        /// </summary>
        [EnumDisplayName("ControllerCopiableTeach")]
        Teach,
        /// <summary>
        /// 調整値
        /// </summary>
        [EnumDisplayName("ControllerCopiableTol")]
        Tol,
        /// <summary>
        /// ヒステリシス
        /// </summary>
        [EnumDisplayName("ControllerCopiableHyster")]
        Hyster,
        /// <summary>
        /// 外部入力設定
        /// </summary>
        [EnumDisplayName("ControllerCopiableExtIn")]
        ExtIn,
        /// <summary>
        /// ティーチング一括入力エリア
        /// </summary>
        [EnumDisplayName("ControllerCopiableBatchInput")]
        BatchInput,
        /// <summary>
        /// エリア入力情報
        /// </summary>
        [EnumDisplayName("ControllerCopiableExtOut")]
        ExtOut,
        /// <summary>
        /// 出力モード
        /// </summary>
        [EnumDisplayName("ControllerCopiableOutput")]
        Output,
        /// <summary>
        /// 出力ディレイ
        /// </summary>
        [EnumDisplayName("ControllerCopiableOutDly")]
        OutDly,
        /// <summary>
        /// 出力モード
        /// </summary>
        [EnumDisplayName("ControllerCopiableAoSel")]
        AoSel,
        /// <summary>
        /// アナログスケーリング
        /// </summary>
        [EnumDisplayName("ControllerCopiableAoScale")]
        AoScale,
        /// <summary>
        /// アラーム猶予回数
        /// </summary>
        [EnumDisplayName("ControllerCopiableAlarmDeferredTimes")]
        AlarmDeferredTimes,
        /// <summary>
        /// 疑似エラー設定
        /// </summary>
        [EnumDisplayName("ControllerCopiableAlarm")]
        Alarm,
        /// <summary>
        /// 汚れチェック機能
        /// </summary>
        [EnumDisplayName("ControllerCopiableDirtCheck")]
        DirtCheck,
        /// <summary>
        /// コネクト数チェック機能
        /// </summary>
        [EnumDisplayName("ControllerCopiableConnectionCountCheck")]
        ConnectionCountCheck,
        /// <summary>
        /// 逆挿し防止機能
        /// </summary>
        [EnumDisplayName("ControllerParameterReverseInsertionCheck")]
        ReverseInsertionCheck,
        /// <summary>
        /// バンク切換
        /// </summary>
        [EnumDisplayName("ControllerCopiableBankSetting")]
        BankSetting,
        /// <summary>
        /// 次測定値の取込
        /// </summary>
        [EnumDisplayName("ControllerCopiablePrSave")]
        PrSave,
        /// <summary>
        /// 背景補正
        /// </summary>
        [EnumDisplayName("ControllerCopiableBwSave")]
        BwSave,
        /// <summary>
        /// 相互干渉防止機能
        /// </summary>
        [EnumDisplayName("ControllerCopiableInterferenceProtect")]
        InterferenceProtect,
        /// <summary>
        /// ディスプレイの桁数
        /// </summary>
        [EnumDisplayName("ControllerCopiableDigit")]
        Digit,
        /// <summary>
        /// Eco機能
        /// </summary>
        [EnumDisplayName("ControllerCopiableEco")]
        Eco,
        /// <summary>
        /// オートキーロック
        /// </summary>
        [EnumDisplayName("ControllerCopiableAutoKeyLock")]
        AutoKeyLock,
        /// <summary>
        /// モーター変調周波数
        /// </summary>
        [EnumDisplayName("ControllerCopiableMotorCycle")]
        MotorCycle,
        /// <summary>
        /// 限度感度調整
        /// </summary>
        [EnumDisplayName("ControllerCopiableThreshold")]
        Threshold,
        /// <summary>
        /// DO
        /// </summary>
        [EnumDisplayName("ControllerCopiableDOType")]
        DOType,
        /// <summary>
        /// DEO
        /// </summary>
        [EnumDisplayName("ControllerCopiableDEOType")]
        DEOType,
        /// <summary>
        /// ゾーン
        /// </summary>
        [EnumDisplayName("ControllerCopiableZone")]
        Zone,
        /// <summary>
        /// AGV
        /// </summary>
        [EnumDisplayName("ControllerCopiableAGV")]
        AGV
    }
}
