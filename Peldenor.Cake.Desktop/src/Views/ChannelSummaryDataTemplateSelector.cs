/*
 * Picks the channel summary template: configuration items whose sensor view model is the RS485
 * addressed device type get the RS485 template, and other configuration items get the default one.
 */
using System.Windows;
using System.Windows.Controls;
using Peldenor.Cake.Desktop.ViewModels;

namespace Peldenor.Cake.Desktop.Views
{
    public class ChannelSummaryDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var fe = container as FrameworkElement;
            var channelConfigViewModel = item as ChannelConfigurationViewModel.ChannelConfigurationItemViewModel;
            // Other items, or containers that are not framework elements, go to the base selector,
            // because FindResource needs an element to search from.
            if (fe != null && channelConfigViewModel != null)
            {
                if (channelConfigViewModel.SensorConfigurationVM is PX409RS485AddressedDeviceConfigurationViewModel)
                {
                    return fe.FindResource("RS485ChannelSummaryDataTemplate") as DataTemplate;
                }
                else
                {
                    return fe.FindResource("DefaultChannelSummaryDataTemplate") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
