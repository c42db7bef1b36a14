/*
 * Describes one zone set by its number and its three area settings, both assigned only at
 * construction.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXのゾーンセット設定
    /// </summary>
    [Serializable]
    [DataContract]
    public class PXZoneSetSetting
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="no">ゾーンセット番号(1-16)</param>
        public PXZoneSetSetting(int no)
        {
            // The number is stored as given, with no range check here.
            No = no;
            // Always creates exactly three area settings, passing each its index 0, 1 or 2.
            AreaSettings = Enumerable.Range(0, 3).Select(i => new PXAreaSetting(i)).ToArray();
        }

        /// <summary>
        /// ゾーンセット番号(1-16)
        /// </summary>
        [DataMember]
        public int No { get; private set; }

        /// <summary>
        /// エリア設定(3エリア)
        /// </summary>
        [DataMember]
        public PXAreaSetting[] AreaSettings { get; private set; }
    }
}
