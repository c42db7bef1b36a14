/*
 * A half-transparent cover whose WPF Visibility follows the bool ControlVisibility property, so a
 * view model can show or hide it through a binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolveRex.UserControls
{
	/// <summary>
	/// 画面を覆って背面の操作を止めるオーバーレイ
	/// </summary>
	public class OverlayControl : UserControl
	{
		/// <summary>
		/// 表示状態関連付けプロパティ（双方向が既定：コードで設定してもビューモデルとのバインドは残る）
		/// </summary>
		public static readonly DependencyProperty ControlVisibilityProperty =
			DependencyProperty.Register("ControlVisibility", typeof(bool), typeof(OverlayControl),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ControlVisibilityPropertyChanged));

		public OverlayControl()
		{
			// Alpha 0x80 is 128 out of 255, which puts black over the screen at about half
			// opacity.
			Background = new SolidColorBrush(Color.FromArgb(0x80, 0x00, 0x00, 0x00));
			// Starts collapsed to match the property's default of false, because the changed
			// callback runs only when the value changes.
			Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// 表示状態
		/// </summary>
		public bool ControlVisibility
		{
			get { return (bool)GetValue(ControlVisibilityProperty); }
			set { SetValue(ControlVisibilityProperty, value); }
		}

		private static void ControlVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((OverlayControl)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
