using System.Windows;

namespace SolveRex.Common
{
	/// <summary>
	/// Bindingで利用
	/// </summary>
	public class BindingProxy : Freezable
	{
		// Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

		/// <summary>
		/// Dataプロパティ
		/// </summary>
		public object Data
		{
			// As a Freezable in Resources it inherits the DataContext, so elements outside the
			// visual tree can bind to Data.
			get { return this.GetValue(DataProperty); }
			set { this.SetValue(DataProperty, value); }
		}

		/// <summary>
		/// インスタンスの生成
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable needs this factory for cloning.
			return new BindingProxy();
		}
	}
}
