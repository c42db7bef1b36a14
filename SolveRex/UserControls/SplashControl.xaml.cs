using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SolveRex.UserControls
{
	/// <summary>
	/// SplashControl.xaml の相互作用ロジック（処理中メッセージとキャンセルボタン）
	/// </summary>
	public partial class SplashControl : UserControl
	{
		/// <summary>
		/// キャンセルボタンクリック時の操作（nullならボタンを出さない）
		/// </summary>
		private Action cancelAction;

		public SplashControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 表示（フェードイン）の完了を待つタスク。閉じる前に待つことで、すぐ閉じても表示がちらつかない。
		/// </summary>
		public Task WaitTask { get; private set; }

		/// <summary>
		/// メッセージを表示する
		/// </summary>
		/// <param name="message">待機中に表示するメッセージ</param>
		/// <param name="cancel">キャンセルボタンクリック時の操作</param>
		public void Open(string message, Action cancel)
		{
			ChangeText(message);
			cancelAction = cancel;
			cancelButton.Visibility = (cancel != null) ? Visibility.Visible : Visibility.Collapsed;

			var shown = new TaskCompletionSource<bool>();
			WaitTask = shown.Task;
			AnimationManager.Do(this, (s, e) => shown.TrySetResult(true), AnimationManager.AnimationTypes.FadeIn);
		}

		/// <summary>
		/// メッセージを変更する
		/// </summary>
		public void ChangeText(string message)
		{
			messageText.Text = message;
		}

		/// <summary>
		/// 閉じる（プログレスのアニメーションを止め、キャンセルを受け付けない）
		/// </summary>
		public void Close()
		{
			progress.IsIndeterminate = false;
			cancelAction = null;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// The action runs once; the button stays disabled until the splash closes.
			cancelButton.IsEnabled = false;
			cancelAction?.Invoke();
		}
	}
}
