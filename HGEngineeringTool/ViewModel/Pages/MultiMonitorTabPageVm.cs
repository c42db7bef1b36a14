/*
 * View model of the multi-monitor tab. Each time the page is entered, it wraps every ConetDevice
 * child of the selected monitoring object in a new MultiMonitorItem.
 */
using SolveRex;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Items;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// 複数モニタタブのViewModel（選択中のモニタリングオブジェクトの配下を並べる）
    /// </summary>
    public class MultiMonitorTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// モニタする行
        /// </summary>
        public List<MultiMonitorItem> Items { get; private set; } = new List<MultiMonitorItem>();

        /// <summary>
        /// ページ表示時の処理
        /// </summary>
        public void EnterPage()
        {
            var monitoringObject = AppManager.Instance.SelectedDevice as MonitoringObject;
            // A selection that is not a MonitoringObject, or one whose Children is null, gives an
            // empty list. Children that are not ConetDevice are skipped. All bindings are
            // refreshed because the list is replaced on every entry.
            this.Items = monitoringObject?.Children?.OfType<ConetDevice>().Select(x => new MultiMonitorItem(x)).ToList() ?? new List<MultiMonitorItem>();
            this.RaiseAllPropertyChanged();
        }

        /// <summary>
        /// ページ離脱時の処理
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool ExitPage()
        {
            return true;
        }
    }
}
