/*
 * Lays a splash overlay over its owner window, copying the owner's state, size and size limits.
 * Its own moves, resizes and state changes are pushed back so both windows stay together. Show
 * starts the embedded splash control, and Close waits for that control's pending task before the
 * window may close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SolveRex.Dialogs
{
	/// <summary>
	/// SplashDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class SplashDialog : Window
	{
		/// <summary>
		/// Set only in Close. Until then OnClosing cancels every close request, so the window
		/// ignores any other way of being closed.
		/// </summary>
		private bool close;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="owner">親ウィンドウ</param>
		public SplashDialog(Window owner)
		{
			InitializeComponent();

			this.Owner = owner;

			// ウィンドウステータスを親と同様に変更
			this.WindowState = this.Owner.WindowState;

			this.Width = this.Owner.RenderSize.Width;
			this.Height = this.Owner.RenderSize.Height;

			this.MinWidth = this.Owner.MinWidth;
			this.MinHeight = this.Owner.MinHeight;
			this.MaxWidth = this.Owner.MaxWidth;
			this.MaxHeight = this.Owner.MaxHeight;

			this.Loaded += this.SplashDialog_Loaded;
		}

		public void Show(string message, Action cancelAction)
		{
			this.splashControl.Open(message, cancelAction);
			this.Show();
		}

		public void SplashChangeRequest(string message)
		{
			this.splashControl.ChangeText(message);
		}

		/// <summary>
		/// When the splash control's wait task is still running, the caller gets control back at
		/// the await and the window closes after the task ends.
		/// </summary>
		public async void Close()
		{
			if (this.splashControl.WaitTask != null && !this.splashControl.WaitTask.IsCompleted)
			{
				await this.splashControl.WaitTask;
			}
			this.splashControl.Close();
			this.close = true;
			base.Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!close)
			{
				e.Cancel = true;
				return;
			}

			base.OnClosing(e);
		}

		private void SplashDialog_Loaded(object sender, RoutedEventArgs e)
		{
			this.Top = this.Owner.Top;
			this.Left = this.Owner.Left;
		}

		private void SplashDialog_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}

		private void SplashDialog_StateChanged(object sender, EventArgs e)
		{
			this.Owner.WindowState = this.WindowState;
		}

		private void SplashDialog_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Maximized
			if (this.Owner.WindowState != WindowState.Maximized)
			{
				// Size is copied back only while the owner is not maximized, so a maximized owner
				// keeps its maximized layout.
				this.Owner.Width = this.Width;
				this.Owner.Height = this.Height;
			}
		}

		private void SplashDialog_LocationChanged(object sender, EventArgs e)
		{
			// Moves made before Loaded places the dialog over the owner are not copied, so they
			// cannot shift the owner.
			if(this.IsLoaded)
			{
				this.Owner.Top = this.Top;
				this.Owner.Left = this.Left;
			}
		}
	}
}
