/*
 * Finds how deep a TreeViewItem sits by walking up the visual tree, adding one for each
 * TreeViewItem ancestor met before a TreeView or the top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonUI.UserControls.PropertyGrid
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            while ( ( parent = GetParent( item ) ) != null )
            {
                return GetDepth( parent ) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            // Steps past visual elements that are neither items nor the tree; reaching a TreeView,
            // or running out of parents, gives null.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                if (parent == null) return null;

                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
