/*
 * One title and value row of the maintenance information list. The title is fixed; the value can
 * be replaced later, and the change is reported to bindings.
 */
using SolveRex;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// メンテナンス情報の行
    /// </summary>
    public class ConetDeviceMaintenanceInfomationItem : ViewModelBase
    {
        private string value;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="title">項目名</param>
        /// <param name="value">値</param>
        public ConetDeviceMaintenanceInfomationItem(string title, string value)
        {
            this.Title = title;
            // The constructor writes the field rather than the property, so no change notification
            // is raised while the row is built.
            this.value = value;
        }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 値
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                OnPropertyChanged(() => Value);
            }
        }
    }
}
