/*
 * Row of the copyable setting items. It pairs a ParameterTypes value with its display label and a
 * check box that starts checked.
 */
using ConetCommon.Utilities.Attributes;
using SolveRex;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// コピーできる設定項目の行
    /// </summary>
    public class ConetDeviceParameterItem : ViewModelBase
    {
        /// <summary>
        /// Starts true, so every item is pasted unless the user unchecks it.
        /// </summary>
        private bool isChecked = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parameterType">設定項目</param>
        public ConetDeviceParameterItem(ParameterTypes parameterType)
        {
            // The parameter type is fixed for the row's lifetime. Label is looked up from it
            // through EnumDisplayNameBaseAttribute on every read, so it never needs a change
            // notification.
            this.ControllerParameterType = parameterType;
        }

        /// <summary>
        /// 設定項目
        /// </summary>
        public ParameterTypes ControllerParameterType { get; }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Label => EnumDisplayNameBaseAttribute.GetLabel(this.ControllerParameterType);

        /// <summary>
        /// 貼り付ける項目か（ダイアログは全項目チェック済みで始まる）
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                OnPropertyChanged(() => IsChecked);
            }
        }
    }
}
