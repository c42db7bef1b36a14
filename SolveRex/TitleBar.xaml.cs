/*
 * Draws a custom title bar with a title and caption buttons for the window that hosts it. A bit
 * mask property selects which of the close, maximize/restore and minimize buttons appear. On load,
 * and again on each state change of the host window, the buttons are re-evaluated. The window's
 * border is switched between its captured thickness and a fixed full-screen thickness at the same
 * points. The caption buttons set the host window's state or close it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SolveRex
{
	/// <summary>
	/// TitleBar.xaml の相互作用ロジック
	/// </summary>
	public partial class TitleBar : UserControl
	{
		#region DependencyProperty

		// Title
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(TitleBar), new PropertyMetadata(string.Empty));

		// CaptionButtonVisibility
		public static readonly DependencyProperty CaptionButtonVisibilityProperty =
			DependencyProperty.Register("CaptionButtonVisibility", typeof(ButtonVisibility), typeof(TitleBar), new PropertyMetadata(ButtonVisibility.AllButton));

		#endregion

		#region fields

		/// <summary>
		/// Uniform 8 on all sides, used in place of the window's own border while maximized.
		/// </summary>
		private readonly Thickness fullScreenThickness;
		/// <summary>
		/// The host window's border as first seen. It stays null until the deferred capture runs,
		/// and while null no border switching happens.
		/// </summary>
		private Thickness? ownerThickness;
		
		#endregion

		#region constructor

		public TitleBar()
		{
			InitializeComponent();

			fullScreenThickness = new Thickness(8);

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// Deferred to Loaded priority because during construction the control has no
				// parent yet, so GetWindow would find no window. The capture is skipped in the
				// designer.
				this.Dispatcher.BeginInvoke(
					new Action(() =>
					{
						ownerThickness = Window.GetWindow(this).BorderThickness;
					}),
					DispatcherPriority.Loaded);
			}
		}

		#endregion

		#region バインドプロパティ

		/// <summary>
		/// タイトルプロパティ
		/// </summary>
		public string Title
		{
			get { return (string)this.GetValue(TitleProperty); }
			set { this.SetValue(TitleProperty, value); }
		}

		/// <summary>
		/// ボタン表示プロパティ
		/// </summary>
		public ButtonVisibility CaptionButtonVisibility
		{
			get { return (ButtonVisibility)this.GetValue(CaptionButtonVisibilityProperty); }
			set { this.SetValue(CaptionButtonVisibilityProperty, value); }
		}

		private static void CaptionButtonVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TitleBar titleBar = d as TitleBar;
			if (titleBar != null)
			{
				titleBar.SetCaptionButtonVisibility();
			}
		}

		#endregion

		#region コールバック メソッド

		private void TitleBar_Loaded(object sender, RoutedEventArgs e)
		{
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// ボタン表示変更の初期化
				SetCaptionButtonVisibility();

				// ウィンドウサイズ変更の初期化
				SetWindowBorderThickness();

				// Later maximize, restore and minimize actions then refresh both the buttons and
				// the border.
				Window.GetWindow(this).StateChanged += MainWindow_StateChanged;
			}
		}

		/// <summary>
		/// MainWindow StateChanged Event
		/// </summary>
		private void MainWindow_StateChanged(object sender, EventArgs e)
		{
			SetCaptionButtonVisibility();
			SetWindowBorderThickness();
		}

		/// <summary>
		/// 最小化ボタンアクション
		/// </summary>
		private void MinimumWindowButton_Click(object sender, RoutedEventArgs e)
		{
			Window.GetWindow(this).WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// 最大化ボタンアクション
		/// </summary>
		private void MaximumWindowButton_Click(object sender, RoutedEventArgs e)
		{
			Window.GetWindow(this).WindowState = WindowState.Maximized;
		}

		/// <summary>
		/// リサイズボタンアクション
		/// </summary>
		private void ResizeWindowButton_Click(object sender, RoutedEventArgs e)
		{
			Window.GetWindow(this).WindowState = WindowState.Normal;
		}

		/// <summary>
		/// 閉じるボタンアクション
		/// </summary>
		private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
		{
			Window.GetWindow(this).Close();
		}

		#endregion

		#region private method

		/// <summary>
		/// ウィンドウサイズを設定
		/// </summary>
		private void SetWindowBorderThickness()
		{
			// Nothing changes until the original border has been captured. After that, a maximized
			// window gets fullScreenThickness and any other state gets the captured value back.
			if (ownerThickness != null)
			{
				// ウィンドウ最大化のとき、最大化でも外部にはみ出るのをケアする
				if (Window.GetWindow(this).WindowState == WindowState.Maximized)
				{
					Window.GetWindow(this).BorderThickness = this.fullScreenThickness;
				}
				else
				{
					Window.GetWindow(this).BorderThickness = ownerThickness.Value;
				}
			}
		}

		/// <summary>
		/// CaptionButtonVisibilityにしたがってボタンの表示を制御する。
		/// </summary>
		private void SetCaptionButtonVisibility()
		{
			// ウィンドウを閉じるボタン
			if ((titleBar.CaptionButtonVisibility & ButtonVisibility.CloseButtonOnly) == ButtonVisibility.CloseButtonOnly)
			{
				// Bit 1 is tested. For example, AllButton gives 7 & 1 == 1 and shows close, while
				// NoButton gives 0 & 1 == 0 and hides it.
				titleBar.CloseWindowButton.Visibility = Visibility.Visible;
			}
			else
			{
				titleBar.CloseWindowButton.Visibility = Visibility.Collapsed;
			}

			// 最大化ボタン/リサイズボタン
			if ((titleBar.CaptionButtonVisibility & (ButtonVisibility)ButtonType.Maximum) == (ButtonVisibility)ButtonType.Maximum)
			{
				// 最大化時はリサイズボタンを表示
				if (Window.GetWindow(this).WindowState == WindowState.Maximized)
				{
					// With bit 2 set, a maximized window shows only the restore button and any
					// other state shows only maximize, so exactly one of the pair is visible.
					MaximumWindowButton.Visibility = Visibility.Collapsed;
					ResizeWindowButton.Visibility = Visibility.Visible;
				}
				else
				{
					MaximumWindowButton.Visibility = Visibility.Visible;
					ResizeWindowButton.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				// 最大化ボタン/リサイズボタン
				titleBar.MaximumWindowButton.Visibility = Visibility.Collapsed;
				titleBar.ResizeWindowButton.Visibility = Visibility.Collapsed;
			}

			// 最小化ボタン
			if ((titleBar.CaptionButtonVisibility & (ButtonVisibility)ButtonType.Minimum) == (ButtonVisibility)ButtonType.Minimum)
			{
				// Bit 4 is tested. With CloseButtonOnly, 1 & 4 == 0 collapses minimize, and 1 & 2
				// == 0 has already collapsed both maximize and restore.
				titleBar.MinimamWindowButton.Visibility = Visibility.Visible;
			}
			else
			{
				titleBar.MinimamWindowButton.Visibility = Visibility.Collapsed;
			}
		}

		#endregion

		#region enum

		// ボタンタイプ列挙値
		private enum ButtonType
		{
			/// <summary>
			/// Single-button bit flags, cast to ButtonVisibility to mask the property: 1 close, 2
			/// maximize/restore, 4 minimize.
			/// </summary>
			Close = (1 << 0),  // 閉じるボタン
			Maximum = (1 << 1),  // リサイズ/最大化ボタン
			Minimum = (1 << 2),  // 最小化ボタン
		}

		// ボタンの表示
		public enum ButtonVisibility
		{
			/// <summary>
			/// AllButton is 1 | 2 | 4 = 7. Because each button is tested bitwise, a cast value such
			/// as 5 would show close and minimize only.
			/// </summary>
			AllButton = 7,        // closebutton + maximumbutton + minimumbutton
			CloseButtonOnly = 1,  // closebutton
			/// <summary>
			/// Same value 1 as CloseButtonOnly, so either name shows the close button alone.
			/// </summary>
			Close = CloseButtonOnly,  // closebutton (the name the dialogs pass)
			NoButton = 0          // no
		}

		#endregion		
	}
}
