/*
 * View model of the IO-Link master's port tab. Each time the page is entered, it rebuilds one
 * IOLinkPortSetting per connected IO-Link device from the selected master's children, keeping
 * their order.
 */
using SolveRex;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// IO-Linkマスタのポート設定タブのViewModel（ポートごとに接続デバイスの識別情報を並べる）
    /// </summary>
    public class IOLinkMasterPortSettingTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// 選択中のマスタ
        /// </summary>
        public IOLinkMasterLG2 Master { get; private set; }

        /// <summary>
        /// ポート設定（ポート順）
        /// </summary>
        public List<IOLinkPortSetting> PortSettings { get; private set; } = new List<IOLinkPortSetting>();

        /// <summary>
        /// ページ表示時の処理
        /// </summary>
        public void EnterPage()
        {
            // A selected device that is not an IOLinkMasterLG2 gives null here and an empty list
            // below. Children that are not IOLinkDevice are skipped. A device without IODD gets
            // vendor and device ID 0 and vendor name "-". ProductName always comes from ModelName.
            this.Master = AppManager.Instance.SelectedDevice as IOLinkMasterLG2;
            // IODDの無いポートのベンダ名は「-」（登録なし）
            this.PortSettings = this.Master?.Children.OfType<IOLinkDevice>().Select(x => new IOLinkPortSetting
            {
                VendorId = x.IODD?.CurrentDescription.DeviceIdentity.VendorId ?? 0,
                VendorName = x.IODD?.CurrentDescription.DeviceIdentity.VendorName ?? "-",
                DeviceId = x.IODD?.CurrentDescription.DeviceIdentity.DeviceId ?? 0,
                ProductName = x.ModelName,
            }).ToList() ?? new List<IOLinkPortSetting>();
            // PortSettings is a plain List replaced on each entry, so bindings only see the new
            // rows through this refresh.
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
