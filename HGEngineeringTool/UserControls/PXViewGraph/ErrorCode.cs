using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Drawing = System.Drawing;
using HGEngineeringTool.Drivers.PX;
using HGEngineeringTool.Drivers.PX.Commnad;

namespace HGEngineeringTool.UserControls.PXViewGraph
{
    /// <summary>
    /// エリア形状作成時のエラーコード
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// DrawingVisualが作れない場合
        /// </summary>
        CannotDraw      = 1,
        /// <summary>
        /// 形状が出来ていない場合のみ
        /// </summary>
        CannotDrop      = 2,
        /// <summary>
        /// エリア形状の範囲外の場合
        /// </summary>
        OutOfRange      = 3,
        /// <summary>
        /// 出来た線が交差している場合
        /// </summary>
        CrossLine       = 4,
    }
}
