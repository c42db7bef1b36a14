using HGEngineeringTool.Model;
using HGEngineeringTool.Utilities.Attributes;
using ConetCommon.Translate;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// ユーザゾーンデータナンバー
    /// </summary>
    public enum UserZoneDataNos : byte
    {
        /// <summary>
        /// ナンバー１
        /// </summary>
        Data1 = 0,
        /// <summary>
        /// ナンバー２
        /// </summary>
        Data2 = 1,
        /// <summary>
        /// ナンバー３
        /// </summary>
        Data3 = 2,
        /// <summary>
        /// ナンバー４
        /// </summary>
        Data4 = 3
    }
}
