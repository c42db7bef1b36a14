using System;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// 測定値ロギングの1サンプル
    /// </summary>
    public class MeasuredValueLoggingData
    {
        /// <summary>
        /// 取得時刻
        /// </summary>
        public DateTime AcquiredTime { get; set; }

        /// <summary>
        /// 測定値
        /// </summary>
        public double MeasuredValue { get; set; }

        /// <summary>
        /// アラーム情報
        /// </summary>
        public byte AlarmInfo { get; set; }

        /// <summary>
        /// 測定値の取得に成功していればtrue
        /// </summary>
        public bool IsAcquired { get; set; }

        /// <summary>
        /// 値が格納済みであればtrue
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// 測定値プロパティ
        /// </summary>
        public MeasuredValuePropertyType MeasuredValueProperty { get; set; }
    }
}
