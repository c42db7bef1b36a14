/*
 * Row of the unit addresses to search. It holds the address as display text, a fixed enabled flag
 * and a notifying selection flag.
 */
using SolveRex;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// 検索するユニットアドレスの行
    /// </summary>
    public class UnitAddressItem : ViewModelBase
    {
        private bool isSelected;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="address">アドレス</param>
        /// <param name="isEnabled">選択可能か（検索済みのアドレスはfalse）</param>
        public UnitAddressItem(int address, bool isEnabled)
        {
            // The integer is stored as text, so 5 becomes "5". Code that needs the number has to
            // parse it back.
            this.DeviceAddress = address.ToString();
            // IsEnabled has no setter and no notification, so a row built disabled stays disabled
            // for its lifetime.
            this.IsEnabled = isEnabled;
        }

        /// <summary>
        /// アドレス
        /// </summary>
        public string DeviceAddress { get; }

        /// <summary>
        /// 選択可能か
        /// </summary>
        public bool IsEnabled { get; }

        /// <summary>
        /// 選択されているか
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }
    }
}
