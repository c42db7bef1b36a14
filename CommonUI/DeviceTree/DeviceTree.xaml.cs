/*
 * A WPF user control that shows a tree of device items through two dependency properties:
 * ItemsSource holds the items to show, and SelectedItem follows the tree's selection. The tree's
 * selection-changed handler copies each new selection into SelectedItem, so anything bound to it
 * sees the current item.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace CommonUI.UserControls.DeviceTree
{
	/// <summary>
	/// 機器ツリー（アイテムのテンプレートは DeviceTreeItemDataTemplateSelector が種類で選ぶ）
	/// </summary>
	public partial class DeviceTree : UserControl
	{
		/// <summary>
		/// ツリーに表示するアイテム（IDeviceTreeItem）
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DeviceTree), new PropertyMetadata(null));

		/// <summary>
		/// 選択されたアイテム（双方向が既定）
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(IDeviceTreeItem), typeof(DeviceTree),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public DeviceTree()
		{
			InitializeComponent();
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public IDeviceTreeItem SelectedItem
		{
			get { return (IDeviceTreeItem)GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// A cleared selection, or a selected object that is not an IDeviceTreeItem, sets
			// SelectedItem to null. The property binds two-way by default, so a bound source
			// receives the value without an explicit binding mode.
			SelectedItem = e.NewValue as IDeviceTreeItem;
		}
	}
}
