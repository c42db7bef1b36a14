using HGEngineeringTool.Model;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// 複数モニタの行
    /// </summary>
    public class MultiMonitorItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conetDevice">モニタするデバイス</param>
        public MultiMonitorItem(ConetDevice conetDevice)
        {
            this.ConetDevice = conetDevice;
        }

        /// <summary>
        /// モニタするデバイス
        /// </summary>
        public ConetDevice ConetDevice { get; }
    }
}
