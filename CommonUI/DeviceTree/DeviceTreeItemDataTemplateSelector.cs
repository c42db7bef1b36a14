/*
 * Picks the WPF data template for a device tree row from the row's item kind, looking the template
 * up by key in the resources reachable from the container.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CommonUI.UserControls.DeviceTree
{
    /// <summary>
    /// デバイスツリーアイテムのデータテンプレセレクタ
    /// </summary>
    public class DeviceTreeItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            IDeviceTreeItem deviceItem = item as IDeviceTreeItem;

            // A container that is not a FrameworkElement, or an item that is not an
            // IDeviceTreeItem (null included), stops template selection with an exception instead
            // of falling back.
            if (element == null || deviceItem == null)
            {
                throw new ArgumentException("elementかdeviceItemがnullです。");
            }

            string dataTemplateKeyName = string.Empty;
            switch (deviceItem.DeviceTreeItemTypes)
            {
                case DeviceTreeItemTypes.Parent:
                    dataTemplateKeyName = "ParentDataTemplate";
                    break;
                case DeviceTreeItemTypes.Child:
                    dataTemplateKeyName = "ChildDataTemplate";
                    break;
                case DeviceTreeItemTypes.MonitoringObject:
                    dataTemplateKeyName = "MonitoringObjectDataTemplate";
                    break;
                // A kind outside the three handled values also throws, so a new kind needs its own
                // case and a matching resource key.
                default:
                    throw new ArgumentException("DeviceTreeItemTypesが不正です。");
            }

            return element.FindResource(dataTemplateKeyName) as DataTemplate;
        }
    }
}
