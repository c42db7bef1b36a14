/*
 * Row of the paste-target controller list. It wraps an HG or a PX controller with a check state
 * for receiving the paste and a flag for whether the row may be chosen.
 */
using SolveRex;
using HGEngineeringTool.Model;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// 貼り付け先コントローラの行
    /// </summary>
    public class ConetDeviceItem : ViewModelBase
    {
        private bool isChecked;
        /// <summary>
        /// Rows start selectable and unchecked.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// コンストラクタ（HGコントローラ）
        /// </summary>
        /// <param name="controller">コントローラ</param>
        public ConetDeviceItem(HGController controller)
        {
            // Only these two constructors exist, so a row can hold an HG or a PX controller but no
            // other ConetDevice. The controller is still exposed through the common base type.
            this.Controller = controller;
        }

        /// <summary>
        /// コンストラクタ（PXコントローラ）
        /// </summary>
        /// <param name="controller">コントローラ</param>
        public ConetDeviceItem(PXController controller)
        {
            this.Controller = controller;
        }

        /// <summary>
        /// コントローラ
        /// </summary>
        public ConetDevice Controller { get; }

        /// <summary>
        /// 貼り付け対象か
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                // The setter raises PropertyChanged on every assignment, even when the value is
                // unchanged. IsEnabled below does the same.
                OnPropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// 選択可能か
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }
    }
}
