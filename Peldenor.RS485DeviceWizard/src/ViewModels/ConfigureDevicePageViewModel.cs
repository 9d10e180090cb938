/*
 * Wizard page state for editing the settings of one detected PX409 RS485 device. Choosing
 * SelectedDevice fills the list of unit addresses the user may pick and decides whether the RS
 * mode may be changed. Both follow from what the device service reports as in use. The editable
 * properties read and write straight through to the base class's DeviceConfiguration and raise
 * change notifications by hand, so DeviceConfiguration must be set before they are read.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.RS485DeviceWizard.Resources;
using Peldenor.RS485DeviceWizard.Services;
using Peldenor.Devices.Products.PX409RS485;

namespace Peldenor.RS485DeviceWizard.ViewModels
{
    public class ConfigureDevicePageViewModel : WizardPageViewModelBase
    {
        private IRS485DeviceService rs485Service;
        private string deviceAnalogOutputType;
        private bool canChangeRSMode;
        
        public ConfigureDevicePageViewModel(IRS485DeviceService rs485Service)
        {
            this.rs485Service = rs485Service;

            // In design mode the full 1–126 range is filled in for preview. At run time the list
            // stays null until a non-null SelectedDevice is set.
            if (IsInDesignMode)
            {
                // Code runs in Blend --> create design time data.
                AvailableUnitAddresses = Enumerable.Range(1, 126);
            }

            DisplayName = Strings.ConfigureDevicePageTitle;
        }

        public IEnumerable<int> AvailableUnitAddresses { get; private set; }

        /// <summary>
        /// Both read-only pass-throughs dereference SelectedDevice and throw if it is null.
        /// </summary>
        public string PortName { get { return SelectedDevice.PortName; } }
        
        public string UnitSerialNumber { get { return SelectedDevice.SerialNumber; } }
        
        public override DetectedRS485Info SelectedDevice
        {
            get
            {
                return base.SelectedDevice;
            }
            set
            {
                // Recomputes only on an actual change. Assigning the same device, or null, leaves
                // AvailableUnitAddresses and CanChangeRSMode as they were.
                if (!object.Equals(SelectedDevice, value))
                {
                    base.SelectedDevice = value;

                    if (SelectedDevice != null)
                    {
                        // Free addresses in 1–126 plus the device's own address, so its current
                        // value stays selectable even when the service lists it as in use. For
                        // example, in use {3,7} with the device at 7 gives 1,2,4,5,6,7,8…126.
                        AvailableUnitAddresses = Enumerable.Range(1, 126)
                            .Except(rs485Service.AddressesInUse)
                            .Concat(new[] { SelectedDevice.UnitAddress })
                            .OrderBy(a => a)
                            .ToList();

                        // The mode may change only while fewer than two addresses are in use: {4}
                        // gives true, {4,9} gives false.
                        CanChangeRSMode = rs485Service.AddressesInUse.Count < 2;
                    }
                }
            }
        }
        
        public int SelectedUnitAddress
        {
            get
            {
                return DeviceConfiguration.UnitAddress;
            }
            set
            {
                DeviceConfiguration.UnitAddress = value;
                RaisePropertyChanged(() => SelectedUnitAddress);
            }
        }

        public bool CanChangeRSMode
        {
            get { return canChangeRSMode; }
            set { Set(() => CanChangeRSMode, ref canChangeRSMode, value); }
        }
        
        public bool IsInStandaloneMode
        {
            get
            {
                // Any RSMode other than single-channel reads as false, and setting false always
                // writes multi-channel.
                return DeviceConfiguration.RSMode == PX409RS485Protocol.RSMode.RS485SingleChannel;
            }
            set
            {
                DeviceConfiguration.RSMode = value
                    ? PX409RS485Protocol.RSMode.RS485SingleChannel
                    : PX409RS485Protocol.RSMode.RS485MultiChannel;
                RaisePropertyChanged(() => IsInStandaloneMode);
            }
        }

        public bool IsDeviceAnalogOutputEnabled
        {
            get
            {
                return DeviceConfiguration.IsAnalogOutputEnabled;
            }
            set
            {
                DeviceConfiguration.IsAnalogOutputEnabled = value;
                RaisePropertyChanged(() => IsDeviceAnalogOutputEnabled);
            }
        }
        
        public string DeviceAnalogOutputType //This property is informative. It doesn't do anything.
        {
            get { return deviceAnalogOutputType; }
            set { Set(() => DeviceAnalogOutputType, ref deviceAnalogOutputType, value); }
        }

        public bool IsDeviceTerminationResistorEnabled
        {
            get
            {
                return DeviceConfiguration.IsTerminalResistorEnabled;
            }
            set
            {
                DeviceConfiguration.IsTerminalResistorEnabled = value;
                RaisePropertyChanged(() => IsDeviceTerminationResistorEnabled);
            }
        }
    }
}
