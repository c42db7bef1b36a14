/*
 * Maps a property grid item's data type to a keyed data template found from the container's
 * resources, falling back to the string template whenever the item or its type gives no match. The
 * view therefore needs the keys ButtonTemplate, StringTemplate, MenuTemplate, NumericTemplate,
 * EnumTemplate and BoolTemplate within reach of the container.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// プロパティグリッドのデータテンプレセレクタ
    /// </summary>
    public class PropertyGridDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element == null)
            {
                throw new ArgumentException("element is null");
            }

            // A null item, or one not derived from PropertyGridItemBase, yields a null type, which
            // skips the switch and lands on the string template.
            var type = (item as PropertyGridItemBase)?.DataType;

            if (type.HasValue)
            {
                // Record and Array have no case here, so such items are shown with the string
                // template.
                switch (type.Value)
                {
                    case PropertyGridItemBase.DataTypes.Button:
                        {
                            return element.FindResource("ButtonTemplate") as DataTemplate;
                        }
                    case PropertyGridItemBase.DataTypes.String:
                        {
                            return element.FindResource("StringTemplate") as DataTemplate;
                        }
                    case PropertyGridItemBase.DataTypes.Menu:
                        {
                            return element.FindResource("MenuTemplate") as DataTemplate;
                        }
                    case PropertyGridItemBase.DataTypes.Numeric:
                        {
                            return element.FindResource("NumericTemplate") as DataTemplate;
                        }
                    case PropertyGridItemBase.DataTypes.Enum:
                        {
                            return element.FindResource("EnumTemplate") as DataTemplate;
                        }
                    case PropertyGridItemBase.DataTypes.Bool:
                        {
                            return element.FindResource("BoolTemplate") as DataTemplate;
                        }
                }
            }

            // 該当するテンプレートが無い場合は、StringTemplateとする。
            return element.FindResource("StringTemplate") as DataTemplate;
        }
    }
}
