/*
 * Picks a context menu entry's style by item type: a MenuItem gets one named resource and a
 * Separator another, both looked up from the container.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolveRex.Common
{
	public class ContextMenuItemStyleSelector : StyleSelector
	{
		public override Style SelectStyle(object item, DependencyObject container)
		{
			FrameworkElement element = container as FrameworkElement;
			if (element != null && item != null)
			{
				if (item is MenuItem)
				{
					return element.FindResource("SolriroContextMenuItem") as Style;
				}
				else if (item is Separator)
				{
					return element.FindResource("SolriroContextMenuSeparator") as Style;
				}
			}

			// Null here means no style is chosen.
			return null;
		}
	}
}
