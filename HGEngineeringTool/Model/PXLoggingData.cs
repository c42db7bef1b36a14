/*
 * Captures one PX measurement frame: the operation state, the time it was taken, an array of
 * per-point view data and three output flags derived from it. The main constructor ORs the
 * detection bits of all points into Outputs. The copy constructor duplicates a frame but stamps
 * the current time. GetGraphicDatas turns the points into graph points for a given mount angle,
 * and PXViewData unpacks a point's status byte into a zone number, an error flag and three
 * detection flags.
 */
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Utilities.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// ロギングデータ
    /// </summary>
    [DataContract]
    public class PXLoggingData
    {
        /// <summary>
        /// Always three entries, one per detection bit of PXViewData.IsDets.
        /// </summary>
        [DataMember]
        public bool[] Outputs { get; private set; } = new bool[3];

        [DataMember]
        public bool FlagUpdated { get; set; } = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXLoggingData(OperationState state, PXViewData[] viewDatas)
        {
            OperationState = state;
            AcquiredTime = DateTime.Now;
            ViewDatas = viewDatas;

            // An output becomes true if any point has its detection bit set. For example, flags
            // 0x01 and 0x04 on two points give Outputs {true, false, true}. A null viewDatas array
            // throws here.
            foreach (var data in viewDatas)
            {
                for (var i = 0; i < Outputs.Length; i++)
                {
                    if (!Outputs[i] && data.IsDets[i])
                    {
                        Outputs[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXLoggingData(PXLoggingData other)
        {
            this.OperationState = other.OperationState;
            // AcquiredTime is not copied: the copy gets the time of its own creation. AcquiredTime
            // carries no DataMember, so it is not part of serialized data.
            this.AcquiredTime = DateTime.Now;

            // PXViewData is a struct, so each element is copied by value into a new array, and
            // changes to either frame's array do not affect the other. A null ViewDatas in other
            // throws.
            this.ViewDatas = new PXViewData[other.ViewDatas.Length];
            for (int i = 0; i < this.ViewDatas.Length; i++)
            {
                this.ViewDatas[i] = other.ViewDatas[i];
            }

            Array.Copy(other.Outputs, this.Outputs, this.Outputs.Length);
            this.IsDisconnect = other.IsDisconnect;
            this.FlagUpdated = other.FlagUpdated;
        }

        /// <summary>
        /// ViewDatas stays null here, and GetGraphicDatas then returns an empty collection; Outputs
        /// starts all false.
        /// </summary>
        public PXLoggingData()
        {
            this.AcquiredTime = DateTime.Now;
        }

        #region public プロパティ

        /// <summary>
        /// データ取得時間を取得する
        /// </summary>
        public DateTime AcquiredTime { get; private set; }

        /// <summary>
        /// ビューデータを取得する
        /// </summary>
        [DataMember]
        public PXViewData[] ViewDatas { get; private set; }

        /// <summary>
        /// 本体の動作状態
        /// </summary>
        [DataMember]
        public OperationState OperationState { get; set; }

        /// <summary>
        /// PXとの通信が切れたか否か
        /// </summary>
        [DataMember]
        public bool IsDisconnect { get; set; }

        #endregion public プロパティ

        #region グラフ表示データ取得メソッド

        /// <summary>
        /// PXグラフ表示用ポイントコレクションを取得する
        /// </summary>
        /// <param name="mountAngle">取り付け角度</param>
        /// <returns>PXグラフ表示用ポイントコレクション</returns>
        public ObservableCollection<PXPoint> GetGraphicDatas(double mountAngle)
        {
            var points = new ObservableCollection<PXPoint>();

            if (ViewDatas == null)
            {
                ConetCommon.Logs.ConetLog.Assert(true, LogTypes.Normal, "ViewDatasが存在しません");
                return points;
            }

            // PointコレクションはビューデータのIndex数に合わせて作る
            foreach (var viewData in ViewDatas.Select((v, i) => new { v = v, i = i }))
            {
                // One point is made per view data, numbered by its array index. Distances above
                // 6000 are clamped, so 7200 becomes 6000 while 3500 is used as is.
                points.Add(new PXPoint(0, 0,
                    viewData.i,
                    (viewData.v.Distance <= 6000) ? viewData.v.Distance : 6000,
                    PXMath.ConvertAngleToDecimal(viewData.v.AngleRawData),
                    mountAngle));
            }

            return points;
        }

        #endregion グラフ表示データ取得メソッド
    }


    /// <summary>
    /// ビューデータ
    /// </summary>
    [DataContract(Name = "v")]
    public struct PXViewData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXViewData(byte statusFlag, short distance, short angleRawData)
           : this()
        {
            // For example, StatusFlag 0x2D (binary 0010 1101) gives ZoneSetNo 2 from the upper
            // four bits, IsError true from bit 3, and IsDets {true, false, true} from bits 0 to 2.
            StatusFlag = statusFlag;
            Distance = distance;
            AngleRawData = angleRawData;
        }

        /// <summary>
        /// 距離データ
        /// </summary>
        [DataMember(Name = "d")]
        public short Distance { get; private set; }

        /// <summary>
        /// 生の角度データ
        /// </summary>
        [DataMember(Name = "a")]
        public short AngleRawData { get; private set; }

        /// <summary>
        /// 計測値ステータスフラグ
        /// </summary>
        [DataMember(Name = "s")]
        public byte StatusFlag { get; private set; }

        /// <summary>
        /// ゾーン番号
        /// </summary>
        public byte ZoneSetNo => (byte)((StatusFlag & 0xF0) >> 4);

        /// <summary>
        /// エラーステータスか否か
        /// </summary>
        public bool IsError => ((StatusFlag >> 3) & 0x01) != 0;

        /// <summary>
        /// 検出ステータス
        /// </summary>
        public bool[] IsDets => new bool[] { ((StatusFlag & 0x01) != 0), (((StatusFlag >> 1) & 0x01) != 0), ((StatusFlag >> 2) & 0x01) != 0 };
    }
}
