using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace CommonUI.Utilities.Helpers
{
	/// <summary>
	/// 画面要素をキャプチャしてPNGで保存する
	/// </summary>
	public static class VisualCaptureHelper
	{
		/// <summary>
		/// 画面要素を画像にする（表示倍率に合わせた解像度、白背景）
		/// </summary>
		/// <param name="visual">キャプチャする要素</param>
		/// <returns>キャプチャ画像</returns>
		public static BitmapSource GetCapture(Visual visual)
		{
			var bounds = VisualTreeHelper.GetDescendantBounds(visual);
			var dpi = VisualTreeHelper.GetDpi(visual);
			var size = new Rect(new Point(), bounds.Size);

			// The visual is drawn through a brush, so its offset inside the parent does not shift the image.
			var drawing = new DrawingVisual();
			using (var context = drawing.RenderOpen())
			{
				context.DrawRectangle(Brushes.White, null, size);
				context.DrawRectangle(new VisualBrush(visual), null, size);
			}

			var bitmap = new RenderTargetBitmap(
				(int)Math.Ceiling(bounds.Width * dpi.DpiScaleX), (int)Math.Ceiling(bounds.Height * dpi.DpiScaleY),
				dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
			bitmap.Render(drawing);
			return bitmap;
		}

		/// <summary>
		/// 画像をPNGで保存する
		/// </summary>
		/// <param name="source">保存する画像</param>
		/// <param name="fileName">保存先（nullなら保存ダイアログで選ぶ。キャンセルなら保存しない）</param>
		public static void SaveCapture(BitmapSource source, string fileName = null)
		{
			if (fileName == null)
			{
				var dialog = new SaveFileDialog { Filter = "PNG|*.png" };
				if (dialog.ShowDialog() != true)
				{
					return;
				}
				fileName = dialog.FileName;
			}

			var encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(source));
			using (var stream = File.Create(fileName))
			{
				encoder.Save(stream);
			}
		}
	}
}
