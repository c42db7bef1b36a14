using System;
using System.Runtime.Serialization;
using HGEngineeringTool.Drivers.HGT.Command;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// HG-Tコントローラの設定（HGController.Settings / DisplaySettings）
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class HGControllerSetting
    {
        /// <summary>
        /// 感度調整
        /// </summary>
        [DataMember]
        public bool IsSenseAdjustment { get; set; }

        /// <summary>
        /// 動作モード
        /// </summary>
        [DataMember]
        public MeasureModes MeasureMode { get; set; }

        /// <summary>
        /// ダイレクト測定／判定
        /// </summary>
        [DataMember]
        public MeasureDirections MeasureDirection { get; set; }

        /// <summary>
        /// 測定値反転
        /// </summary>
        [DataMember]
        public bool IsMeasuredValueReverse { get; set; }

        /// <summary>
        /// ユーザーエッジ1
        /// </summary>
        [DataMember]
        public EdgeNums UserEdge1 { get; set; }

        /// <summary>
        /// ユーザーエッジ2
        /// </summary>
        [DataMember]
        public EdgeNums UserEdge2 { get; set; }

        /// <summary>
        /// 測定サイクル
        /// </summary>
        [DataMember]
        public MeasurementCycles MeasureCycle { get; set; }

        /// <summary>
        /// 応答速度
        /// </summary>
        [DataMember]
        public ResponseSpeeds ResponseSpeed { get; set; }

        /// <summary>
        /// プリセット
        /// </summary>
        [DataMember]
        public bool Preset { get; set; }

        /// <summary>
        /// プリセット値
        /// </summary>
        [DataMember]
        public double PresetValue { get; set; }

        /// <summary>
        /// プリセット対象
        /// </summary>
        [DataMember]
        public PresetDataTypes PresetData { get; set; }

        /// <summary>
        /// 演算
        /// </summary>
        [DataMember]
        public bool IsOperation { get; set; }

        /// <summary>
        /// 演算モード
        /// </summary>
        [DataMember]
        public CalculationModes OperationApp { get; set; }

        /// <summary>
        /// モニタタブキャンセル
        /// </summary>
        [DataMember]
        public bool TabCancel { get; set; }

        /// <summary>
        /// タブサンプリング数
        /// </summary>
        [DataMember]
        public int TabSamplingValue { get; set; }

        /// <summary>
        /// タブ判定しきい値
        /// </summary>
        [DataMember]
        public double TabThresholdValue { get; set; }

        /// <summary>
        /// ホールド
        /// </summary>
        [DataMember]
        public HoldTypes HoldType { get; set; }

        /// <summary>
        /// ホールドトリガー
        /// </summary>
        [DataMember]
        public HoldTriggerModes HoldTrigger { get; set; }

        /// <summary>
        /// Hi側しきい値
        /// </summary>
        [DataMember]
        public double HighValue { get; set; }

        /// <summary>
        /// Lo側しきい値
        /// </summary>
        [DataMember]
        public double LowValue { get; set; }

        /// <summary>
        /// ティーチング
        /// </summary>
        [DataMember]
        public TeachingModes TeachingMode { get; set; }

        /// <summary>
        /// 調整値
        /// </summary>
        [DataMember]
        public double TeachingTolerance { get; set; }

        /// <summary>
        /// ヒステリシス
        /// </summary>
        [DataMember]
        public double Hysteresis { get; set; }

        /// <summary>
        /// 外部入力
        /// </summary>
        [DataMember]
        public InputFunctions ExternalInput { get; set; }

        /// <summary>
        /// ティーチング一括入力
        /// </summary>
        [DataMember]
        public bool BatchInput { get; set; }

        /// <summary>
        /// 外部出力
        /// </summary>
        [DataMember]
        public OutputFunctions ExternalOutput { get; set; }

        /// <summary>
        /// 出力モード
        /// </summary>
        [DataMember]
        public OutputModes OutputMode { get; set; }

        /// <summary>
        /// 出力ディレイ
        /// </summary>
        [DataMember]
        public DelayTimerTypes DelayTimerType { get; set; }

        /// <summary>
        /// 出力ディレイ時間
        /// </summary>
        [DataMember]
        public int DelayTimer { get; set; }

        /// <summary>
        /// アナログ出力
        /// </summary>
        [DataMember]
        public AnalogOutputTypes AnalogOutputType { get; set; }

        /// <summary>
        /// アナログスケーリング
        /// </summary>
        [DataMember]
        public bool AnalogScaling { get; set; }

        /// <summary>
        /// アナログスケーリング上限
        /// </summary>
        [DataMember]
        public double AnalogScalingHighValue { get; set; }

        /// <summary>
        /// アナログスケーリング下限
        /// </summary>
        [DataMember]
        public double AnalogScalingLowValue { get; set; }

        /// <summary>
        /// アラーム猶予回数
        /// </summary>
        [DataMember]
        public int AlarmDeferredTimes { get; set; }

        /// <summary>
        /// 疑似エラー設定
        /// </summary>
        [DataMember]
        public AlarmSelectionStates AlarmSelectionState { get; set; }

        /// <summary>
        /// 汚れチェック
        /// </summary>
        [DataMember]
        public DirtyCheckTypes DirtyCheck { get; set; }

        /// <summary>
        /// 汚れチェック値
        /// </summary>
        [DataMember]
        public int DirtyCheckValue { get; set; }

        /// <summary>
        /// コネクト数チェック
        /// </summary>
        [DataMember]
        public bool IsConnectionCountCheck { get; set; }

        /// <summary>
        /// 逆挿し防止
        /// </summary>
        [DataMember]
        public bool IsReverseInsertionCheck { get; set; }

        /// <summary>
        /// バンク切換
        /// </summary>
        [DataMember]
        public BankModes BankSetting { get; set; }

        /// <summary>
        /// プリセット値の外部メモリ保存
        /// </summary>
        [DataMember]
        public bool IsExInPresetMemory { get; set; }

        /// <summary>
        /// 基準波形の外部メモリ保存
        /// </summary>
        [DataMember]
        public bool IsExInReferenceWaveMemory { get; set; }

        /// <summary>
        /// 相互干渉防止
        /// </summary>
        [DataMember]
        public bool IsInterferenceProtect { get; set; }

        /// <summary>
        /// 表示桁数
        /// </summary>
        [DataMember]
        public DigitTypes DigitType { get; set; }

        /// <summary>
        /// Eco
        /// </summary>
        [DataMember]
        public bool IsEcoMode { get; set; }

        /// <summary>
        /// オートキーロック
        /// </summary>
        [DataMember]
        public bool IsAutoKeyLock { get; set; }

        /// <summary>
        /// 校正
        /// </summary>
        [DataMember]
        public CalibrationTypes CalibrationType { get; set; }

        /// <summary>
        /// 校正値1
        /// </summary>
        [DataMember]
        public double CalibrationValue1 { get; set; }

        /// <summary>
        /// 校正値2
        /// </summary>
        [DataMember]
        public double CalibrationValue2 { get; set; }

        /// <summary>
        /// 判定フィルタ
        /// </summary>
        [DataMember]
        public int DecisionFilter { get; set; }

        /// <summary>
        /// 判定レベル
        /// </summary>
        [DataMember]
        public int DecisionLevel { get; set; }
    }
}
