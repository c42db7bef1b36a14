/*
 * Code-behind for the controller information page's templates. When the label text box loads, it
 * hands the page's view model a callback that pushes the box's current text into its binding
 * source.
 */
using HGEngineeringTool.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// ControllerInfomationTabPageVmのビュー
    /// </summary>
    public partial class ControllerInfomationTabPage : ResourceDictionary
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ControllerInfomationTabPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ラベル入力欄の内容をページを閉じる前に反映させる処理をVMに渡す
        /// </summary>
        private void LabelTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (textBox.DataContext is ControllerInfomationTabPageVm vm)
            {
                // The action is kept on the view model so it can flush text the box still holds,
                // because TextBox.Text updates its source only on focus loss by default. Each
                // Loaded replaces the action with the newest box. With no binding on Text, the
                // null-conditional makes the call do nothing.
                vm.UpdateLabelTextBoxAction = () => textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }
        }
    }
}
