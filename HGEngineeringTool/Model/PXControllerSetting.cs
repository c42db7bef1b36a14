using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Drivers.PX.Commnad;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXの設定
    /// </summary>
    [Serializable]
    [DataContract]
    public class PXControllerSetting
    {
        /// <summary>
        /// ゾーンセット数
        /// </summary>
        public const int ZoneSetCount = 16;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXControllerSetting()
        {
            ZoneSetting = Enumerable.Range(1, ZoneSetCount).Select(no => new PXZoneSetSetting(no)).ToArray();
        }

        /// <summary>
        /// ゾーンセット設定(16ゾーンセット)
        /// </summary>
        [DataMember]
        public PXZoneSetSetting[] ZoneSetting { get; set; }

        /// <summary>
        /// 検知出力の出力モード
        /// </summary>
        [DataMember]
        public OutputModes OutputMode { get; set; }

        /// <summary>
        /// エラー出力の出力モード
        /// </summary>
        [DataMember]
        public OutputModes ErrorOutputMode { get; set; }

        /// <summary>
        /// ヒステリシスの有効/無効
        /// </summary>
        [DataMember]
        public bool IsHysteresisEnabled { get; set; }

        /// <summary>
        /// ヒステリシス
        /// </summary>
        [DataMember]
        public HysteresisTypes HysteresisType { get; set; }

        /// <summary>
        /// モーター変調周波数
        /// </summary>
        [DataMember]
        public MotorCyclesTypes MotorCyclesType { get; set; } = MotorCyclesTypes.Hz_20;

        /// <summary>
        /// 設置角度[°](-180～180、0.5°刻み)
        /// </summary>
        [DataMember]
        public double MountAngle { get; set; }

        /// <summary>
        /// 左右反転
        /// </summary>
        [DataMember]
        public bool IsUpsideDown { get; set; }

        /// <summary>
        /// AGVの大きさの有効/無効
        /// </summary>
        [DataMember]
        public bool IsAgvSizeEnabled { get; set; }

        /// <summary>
        /// AGVの大きさ[mm](AgvSizeTypesの順:側面長さ, 前面長さ, 前面からの位置, 側面からの位置)
        /// </summary>
        [DataMember]
        public decimal[] AgvSize { get; set; } = { 1000, 1000, 500, 500 };

        /// <summary>
        /// 複製する
        /// </summary>
        public PXControllerSetting DeepCopy()
        {
            return DeepCopyHelper.DeepCopy(this);
        }

        /// <summary>
        /// 値が等しいかどうかを返す
        /// </summary>
        public bool ValueEquals(PXControllerSetting other)
        {
            return EqualsHelper.ValueEquals(this, other);
        }
    }
}
