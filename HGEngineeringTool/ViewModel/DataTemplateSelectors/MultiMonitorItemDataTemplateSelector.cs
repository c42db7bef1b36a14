/*
 * Chooses the WPF DataTemplate for a MultiMonitorItem from the runtime type of its ConetDevice,
 * looking the template up by key through the container. A container that is not a
 * FrameworkElement, an item of another type, a null device or an unlisted device type all throw
 * ArgumentException.
 */
using HGEngineeringTool.Model;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.ViewModel.DataTemplateSelectors
{
    public class MultiMonitorItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            MultiMonitorItem deviceItem = item as MultiMonitorItem;

            if (element == null || deviceItem == null)
            {
                throw new ArgumentException("elementかdeviceItemがnullです。");
            }

            string dataTemplateName = string.Empty;
            ConetDevice dev = deviceItem.ConetDevice;
            if (dev != null)
            {
                // Cases are tested in order, so a device type matching both patterns gets
                // HGDataTemplate.
                switch (dev)
                {
                    case HGController o:
                        dataTemplateName = "HGDataTemplate";
                        break;
                    case HLGController o:
                        dataTemplateName = "HLGDataTemplate";
                        break;
                    default:
                        throw new ArgumentException("DeviceTreeItemTypesが不正です。");
                }
            }
            else
            {
                throw new ArgumentException("DeviceTreeItemTypesが不正です。");
            }

            // FindResource searches up the element tree and the application resources, and throws
            // if the key is missing.
            return element.FindResource(dataTemplateName) as DataTemplate;
        }
    }
}
