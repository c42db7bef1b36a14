/*
 * View model of a dialog window that hosts one IDialogVm page and ties that page's EnterDialog and
 * ExitDialog to the window's Loaded and Closed events.
 */
using SolveRex;
using HGEngineeringTool.ViewModel.Dialogs;
using System.Linq;
using System.Windows;

namespace HGEngineeringTool.ViewModel
{
    /// <summary>
    /// ダイアログウィンドウのViewModel
    /// </summary>
    public class DialogWindowVm : ViewModelBase
    {
        private IDialogVm dialogPageVm;

        /// <summary>
        /// ダイアログに表示するページのVM
        /// </summary>
        public IDialogVm DialogPageVm
        {
            get
            {
                return this.dialogPageVm;
            }
            set
            {
                this.dialogPageVm = value;
                OnPropertyChanged(() => DialogPageVm);

                // このVMを持つウィンドウの表示で初期化、閉じたときに終了を呼ぶ
                var window = Application.Current.Windows.OfType<Window>().First(w => w.DataContext == this);
                // The window is found by its DataContext. This VM must already be the DataContext
                // of an open window when the property is set, or First throws. The property must
                // also be set before the window loads, because Loaded fires only once.
                window.Loaded += (s, e) => value.EnterDialog();
                // Both lambdas capture the value being assigned, so the calls go to the page that
                // was set at that moment.
                window.Closed += (s, e) => value.ExitDialog();
            }
        }
    }
}
