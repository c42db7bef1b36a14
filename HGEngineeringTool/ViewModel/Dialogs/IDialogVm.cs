using System;

using SolveRex;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// ダイアログのインターフェース
    /// </summary>
    public interface IDialogVm
    {
        /// <summary>
        /// ダイアログウィンドウを閉じるアクション
        /// </summary>
        Action CloseDialogWindow { get ; set; }

        /// <summary>
        /// メッセージダイアログの関数
        /// </summary>
        Func<string, MessageDialog.MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }
        /// <summary>
        /// スプラッシュを表示するアクション
        /// </summary>
        Action<string, Action> ShowSplash { get; set; }
        
        /// <summary>
        /// スプラッシュを閉じるアクション
        /// </summary>
        Action CloseSplash { get; set; }

        /// <summary>
        /// ダイアログウィンドウを表示するアクション
        /// </summary>
        Action<IDialogVm> ShowDialogWindow { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        void EnterDialog();

        /// <summary>
        /// 終了
        /// </summary>
        void ExitDialog();

        /// <summary>
        /// デバイスを変更する
        /// </summary>
        void SelectedDeviceChanged();
    }
}
