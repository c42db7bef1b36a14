/*
 * Searches the WPF visual tree, either up to the nearest ancestor or down to the first descendant
 * of a given type. Overloads also require a matching Name. The ancestor search falls back to the
 * logical Parent when the visual tree query throws. The descendant search returns null on any
 * exception.
 */
using System.Windows;
using System.Windows.Media;

namespace SolveRex.Utilities.Helpers
{
	/// <summary>
	/// TreeViewで利用
	/// </summary>
	public class TreeHelper
	{
		/// <summary>
		/// ビジュアルツリーの親を返す
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject d) where T : DependencyObject
		{
			// The recursion ends here once GetParent returns null at the root.
			if (d == null)
			{
				return null;
			}

			try
			{
				// 親要素を取得
				DependencyObject parent = VisualTreeHelper.GetParent(d);

				// 親要素があれば
				if (parent != null && parent is T)
				{
					return parent as T;
				}

				// そうでなければ再帰処理
				else
				{
					T childOfParent = FindVisualParent<T>(parent);

					if (childOfParent != null)
					{
						return childOfParent;
					}

					else
					{
						return null;
					}
				}
			}
			catch
			{
				// ロジカルツリーの場合
				if (d is FrameworkElement)
				{
					// GetParent throws for objects that are not visuals, such as content elements.
					// In that case the logical Parent is checked, and the search continues upward
					// from it.
					FrameworkElement element = (FrameworkElement)d;
					if (element.Parent is T)
					{
						return element.Parent as T;
					}

					else
					{
						return FindVisualParent<T>(element.Parent);
					}
				}

				return null;
			}
		}

		/// <summary>
		/// ビジュアルツリーの親を返す
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject d, string name) where T : DependencyObject
		{
			// Repeatedly finds the next ancestor of type T above the last one found and returns
			// the first whose Name matches. A match that is not a FrameworkElement ends the search
			// with null.
			DependencyObject parent = d;
			while (true)
			{
				DependencyObject result = FindVisualParent<T>(parent);
				if (result == null)
				{
					return null;
				}

				else
				{
					if (result is FrameworkElement)
					{
						if (((FrameworkElement)result).Name == name)
						{
							return result as T;
						}
					}
					else
					{
						return null;
					}
				}

				parent = result;
			}
		}

		/// <summary>
		/// ビジュアルツリーの子要素を返す
		/// </summary>
		public static T FindVisualChild<T>(DependencyObject d) where T : DependencyObject
		{
			if (d == null)
			{
				return null;
			}

			try
			{
				int childCount = VisualTreeHelper.GetChildrenCount(d);
				// The search is depth-first in child order: each child's whole subtree is searched
				// before the next sibling. So the first hit in that order is returned, not the
				// shallowest one.
				for (int index = 0; index < childCount; index++)
				{
					// 子要素を取得
					DependencyObject child = VisualTreeHelper.GetChild(d, index);

					// 子要素を取得
					if (child != null && child is T)
					{
						return child as T;
					}

					// そうでなければ再帰処理
					else
					{
						T childOfChild = FindVisualChild<T>(child);

						if (childOfChild != null)
						{
							return childOfChild;
						}
					}
				}

				// 一致する子要素が見つからない場合
				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// ビジュアルツリーの子要素を返す
		/// </summary>
		public static T FindVisualChild<T>(DependencyObject d, string name) where T : DependencyObject
		{
			if (d == null)
			{
				return null;
			}

			try
			{
				int childCount = VisualTreeHelper.GetChildrenCount(d);
				for (int index = 0; index < childCount; index++)
				{
					// 子要素を取得
					DependencyObject child = VisualTreeHelper.GetChild(d, index);

					// 子要素を取得
					if (child != null && child is T)
					{
						// A T child with another name does not stop the search, and its subtree is
						// still searched below. A T child that is not a FrameworkElement returns
						// null from this level, so its later siblings are skipped.
						if (child is FrameworkElement)
						{
							if (((FrameworkElement)child).Name == name)
							{
								return child as T;
							}
						}
						else
						{
							return null;
						}
					}

					// そうでなければ再帰処理
					{
						T childOfChild = FindVisualChild<T>(child, name);

						if (childOfChild != null)
						{
							return childOfChild;
						}
					}
				}

				// 一致する子要素が見つからない場合
				return null;
			}
			catch
			{
				return null;
			}
		}
	}
}
