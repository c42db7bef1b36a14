/*
 * Binding converter that turns a TreeViewItem into its nesting depth by calling GetDepth, giving 0
 * for a top-level item. Any other input is logged as an assertion and yields null, and converting
 * back throws NotSupportedException.
 */
using System.Windows.Controls;
using System.Windows.Data;
using ConetCommon.Logs;

namespace CommonUI.UserControls.PropertyGrid
{
    public class TreeLevelConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
            {
                ConetLog.Assert(false, ConetCommon.Logs.LogTypes.DialogOk, "TreeViewItem以外のvalueが来ることは想定されていない。" );
                return null;
            }

            return item.GetDepth();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
