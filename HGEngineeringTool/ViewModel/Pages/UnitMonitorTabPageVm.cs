/*
 * View model of the unit monitor tab, listing the controllers of the selected HG unit.
 */
using SolveRex;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using System.Collections.Generic;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// ユニットモニタタブのViewModel（選択中のHGユニットのコントローラを並べる）
    /// </summary>
    public class UnitMonitorTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// 選択中のユニットのコントローラ（値はツリー値のポーリングで更新される）
        /// </summary>
        public List<HGController> Controllers { get; private set; } = new List<HGController>();

        /// <summary>
        /// ページ表示時の処理
        /// </summary>
        public void EnterPage()
        {
            // The unit's own Children_ list is used rather than a copy, so later changes to it
            // appear here. A selection that is not an HGUnit, or whose Children_ is null, gives an
            // empty list. Bindings are refreshed because the property was replaced.
            this.Controllers = (AppManager.Instance.SelectedDevice as HGUnit)?.Children_ ?? new List<HGController>();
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
