/*
 * Turns a tree view row, or any element inside one, into a left indent that grows with the row's
 * depth; it works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolveRex.Utilities.Helpers;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// ツリーの階層のマージンコンバータ
    /// </summary>
    public class TreeLevelMarginConverter : IValueConverter
    {
        /// <summary>
        /// マージンの長さ
        /// </summary>
        private double marginLength = 8;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TreeViewItem item = null;
            if (value is TreeViewItem)
            {
                item = value as TreeViewItem;
            }
            else
            {
                // Any other value is taken as an element inside a TreeViewItem, and the nearest
                // such item is looked up; a value that is not a DependencyObject throws on the
                // cast.
                item = TreeHelper.FindVisualParent<TreeViewItem>((DependencyObject)value);
            }

            if (item == null)
            {
                return new Thickness(0F);
            }

            int depth = item.GetDepth();
            if (depth == 0)
            {
                return new Thickness(0, -1, 0, 0);
            }

            if (item.HasItems)
            {
                return new Thickness(this.marginLength * depth, 0, 0, 0);
            }
            else
            {
                // With the 8-unit step, a depth-2 row with children gets 16, a depth-2 leaf gets 8
                // + 20 = 28, and a depth-1 leaf gets 20.
                return new Thickness((this.marginLength * (depth - 1)) + 20, 0, 0, 0);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
