/*
 * Shows a scaled snapshot of an element that follows the drag point, centered on it. The
 * constructor renders the element to a bitmap, paints it into a rectangle of DesiredSize times
 * scale, and can pulse the image's opacity. Setting Position asks the adorner layer to update. The
 * layer then calls GetDesiredTransform, which offsets the rectangle so its center sits on the
 * position.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace SolveRex.Utilities.Adorners
{
	/// <summary>
	/// ドラッグアドーナー
	/// </summary>
	public class DragAdorner : Adorner
	{
		// ドラッグ座標の中央
		private readonly double xCenter;
		/// <summary>
		/// Half the scaled size, subtracted from Position so the point lands at the image center.
		/// For example, a 100x40 element at scale 0.5 gives a 50x20 rectangle with centers 25 and
		/// 10.
		/// </summary>
		private readonly double yCenter;

		// 座標
		private Point position;

		// 子要素
		private UIElement child;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="adornedElement">ドラッグされる要素</param>
		/// <param name="scale">倍率</param>
		/// <param name="opacity">透過率</param>
		public DragAdorner(UIElement adornedElement, double scale, double opacity, bool isAnimation) : base(adornedElement)
		{
			// ビジュアル要素に変換
			ImageBrush brush = this.CreateImageBrush(adornedElement);
			brush.Opacity = opacity;
			// The rectangle is sized from DesiredSize while the bitmap uses RenderSize.
			// Stretch.Fill fits the image to the rectangle either way.
			Rectangle rectangle = new Rectangle()
			{
				Width = adornedElement.DesiredSize.Width * scale,
				Height = adornedElement.DesiredSize.Height * scale,
				Fill = brush
			};
			
			// ドラッグ座標を中央に設定
			this.xCenter = rectangle.Width / 2;
			this.yCenter = rectangle.Height / 2;

			if(isAnimation)
			{
				// Runs opacity from 0.5 to 1.0 in half a second and back, repeating forever. While
				// it runs, it replaces the opacity value passed in.
				DoubleAnimation doubleAnimation = new DoubleAnimation(
					0.5,
					1.0,
					new Duration(TimeSpan.FromSeconds(0.5)));
				doubleAnimation.AutoReverse = true;
				doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;

				brush.BeginAnimation(Brush.OpacityProperty, doubleAnimation);
			}

			this.child = rectangle;
		}

		/// <summary>
		/// ドラッグ中の座標
		/// </summary>
		public Point Position
		{
			get
			{
				return this.position;
			}

			set
			{
				this.position = value;
				this.UpdatePosition();
			}
		}

		/// <summary>
		/// ビジュアル要素の数
		/// </summary>
		protected override int VisualChildrenCount
		{
			get
			{
				// The rectangle is the only child, which is why GetVisualChild ignores its index.
				return 1;
			}
		}

		/// <summary>
		/// 描画範囲の取得
		/// </summary>
		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			// トランスフォーム
			GeneralTransformGroup result = new GeneralTransformGroup();

			// 座標が中央になるように、座標を調整して表示
			result.Children.Add(new TranslateTransform(position.X - xCenter, position.Y - yCenter));

			// The transform passed in is not included, so only Position minus the centers decides
			// where the image appears.
			return result;
		}

		/// <summary>
		/// サイズの測定
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			this.child.Measure(constraint);
			return this.child.DesiredSize;
		}

		/// <summary>
		/// 子要素の配置
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			this.child.Arrange(new Rect(finalSize));
			return finalSize;
		}
		
		/// <summary>
		/// 指定した子要素を返し、親のビジュアルツリーに追加
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			return this.child;
		}

		/// <summary>
		/// 描画領域を更新
		/// </summary>
		private void UpdatePosition()
		{
			AdornerLayer adornerLayer = this.Parent as AdornerLayer;

			// アドーナーレイヤーがある場合は、更新
			if (adornerLayer != null)
			{
				// Update makes the layer query GetDesiredTransform again, which moves the image.
				// Before the adorner is in a layer, setting Position only stores the value.
				adornerLayer.Update(this.AdornedElement);
			}
		}
		
		/// <summary>
		/// Visual要素をImageBrushに変換
		/// </summary> 
		private ImageBrush CreateImageBrush(UIElement element)
		{
			// ビジュアルブラシの生成
			VisualBrush visualBrush = new VisualBrush(element);

			// 要素のサイズ
			Size elementSize = element.RenderSize;

			// ビジュアル要素を生成
			DrawingVisual drawingVisual = new DrawingVisual();

			// ビジュアルのコンテキストを取得
			using (DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				// ビジュアルブラシを描画
				drawingContext.DrawRectangle(visualBrush, null, new Rect(elementSize));
			}

			// レンダーターゲットビットマップを生成
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(
				(int)elementSize.Width, (int)elementSize.Height, 96, 96, PixelFormats.Pbgra32);

			// レンダーターゲットビットマップにビジュアルを設定
			renderTargetBitmap.Render(drawingVisual);

			// イメージブラシを生成して返す
			ImageBrush result = new ImageBrush(renderTargetBitmap);
			// The bitmap is a snapshot of the element's current look, with its size truncated to
			// whole pixels at 96 DPI. Later changes to the element do not show in the image.
			result.Stretch = Stretch.Fill;

			return result;
		}
	}
}
