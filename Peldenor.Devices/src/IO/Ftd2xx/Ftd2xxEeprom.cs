using System;
using System.Linq;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Provides an abstract class that is the base class for all FTDI EEPROM instances.
    /// </summary>
    public abstract class FTEeprom
    {
        private NativeMethods.FTEepromHeader common;
        private string manufacturer;
        private string manufacturerId;
        private string description;
        private string serialNumber;

        internal FTEeprom(NativeMethods.FTEepromHeader common, string manufacturer,
            string manufacturerId, string description, string serialNumber)
        {
            this.common = common;
            this.manufacturer = manufacturer;
            this.manufacturerId = manufacturerId;
            this.description = description;
            this.serialNumber = serialNumber;
        }

        internal FTEeprom(FTDeviceType deviceType)
        {
            common = new NativeMethods.FTEepromHeader();
            common.deviceType = deviceType;
        }

        /// <summary>
        /// Gets the type of device related to this instance.
        /// </summary>
        public FTDeviceType DeviceType
        {
            get
            {
                return common.deviceType;
            }
        }

        /// <summary>
        /// Gets or sets the USB vendor ID.
        /// </summary>
        public int VendorId
        {
            get
            {
                return common.vendorId;
            }
            set
            {
                common.vendorId = Convert.ToUInt16(value);
            }
        }

        /// <summary>
        /// Gets or sets the USB product ID.
        /// </summary>
        public int ProductId
        {
            get
            {
                return common.productId;
            }
            set
            {
                common.productId = Convert.ToUInt16(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a serial number is enabled.
        /// </summary>
        public bool SerialNumberEnabled
        {
            get
            {
                return common.serialNumberEnable;
            }
            set
            {
                common.serialNumberEnable = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum power the device is allowed to draw in milliAmperes.
        /// </summary>
        public int MaxPower
        {
            get
            {
                return common.maxPower;
            }
            set
            {
                if (value < 0 || value > 500)
                {
                    throw new ArgumentException("value must be between 0 and 500 inclusive", "value");
                }
                common.maxPower = Convert.ToUInt16(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device gets its power from the USB port.
        /// </summary>
        public bool IsSelfPowered
        {
            get
            {
                return common.selfPowered;
            }
            set
            {
                common.selfPowered = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device has a remote wakeup signalling capability.
        /// </summary>
        public bool RemoteWakeupEnabled
        {
            get
            {
                return common.remoteWakeup;
            }
            set
            {
                common.remoteWakeup = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the FTDI device should use a pull-down on the USB D- and D+ inputs line when suspended.
        /// </summary>
        /// <remarks>
        /// This property is only relevent when the FTDI hardware connects to an active USB network of other devices.
        /// </remarks>
        public bool PullDownEnabled
        {
            get
            {
                return common.pullDownEnable;
            }
            set
            {
                common.pullDownEnable = value;
            }
        }

        /// <summary>
        /// Gets or sets the manufacturer description of the device.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return manufacturer;
            }
            set
            {
                manufacturer = value;
            }
        }

        /// <summary>
        /// Gets or sets the manufacturer ID of the device.
        /// </summary>
        public string ManufacturerId
        {
            get
            {
                return manufacturerId;
            }
            set
            {
                manufacturerId = value;
            }
        }

        /// <summary>
        /// Gets or sets the description description of the device.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets or sets the serial number of the device.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }

        internal NativeMethods.FTEepromHeader Common
        {
            get
            {
                return common;
            }
        }
    }


    /// <summary>
    /// The FT232REeprom class provides a FTDI EEPROM instance associated with devices using the FT232R protocol.
    /// </summary>
    public class FT232REeprom : FTEeprom
    {
        private NativeMethods.FTEeprom232R eeprom;

        /// <summary>
        /// Initializes a new instance of the FT232REeprom class.
        /// </summary>
        public FT232REeprom() : base(FTDeviceType.Device232R)
        {
            eeprom = new NativeMethods.FTEeprom232R();
        }

        internal FT232REeprom(NativeMethods.FTEeprom232R eeprom, string manufacturer,
            string manufacturerId, string description, string serialNumber) :
            base(eeprom.common, manufacturer, manufacturerId, description, serialNumber)
        {
            this.eeprom = eeprom;
        }

        internal FT232REeprom(NativeMethods.FTProgramData programData) : base(FTDeviceType.Device232R)
        {
            VendorId = programData.vendorId;
            ProductId = programData.productId;
            SerialNumberEnabled = programData.SerNumEnableR == 1;
            MaxPower = programData.maxPower;
            IsSelfPowered = programData.SelfPowered == 1;
            RemoteWakeupEnabled = programData.RemoteWakeup == 1;
            PullDownEnabled = programData.PullDownEnableR == 1;
            Manufacturer = programData.manufacturer;
            ManufacturerId = programData.manufacturerId;
            Description = programData.description;
            SerialNumber = programData.serialNumber;
            IsHighCurrent = programData.HighDriveIOs == 1;
            UseExternalOscillator = programData.UseExtOsc == 1;
            InvertClearToSend = programData.InvertCTS == 1;
            InvertCarrierDetect = programData.InvertDCD == 1;
            InvertDataSetReady = programData.InvertDSR == 1;
            InvertDataTerminalReady = programData.InvertDTR == 1;
            InvertRingIndicator = programData.InvertRI == 1;
            InvertRequestToSend = programData.InvertRTS == 1;
            InvertReceivedData = programData.InvertRXD == 1;
            InvertTransmittedData = programData.InvertTXD == 1;
            Cbus0MuxControl = programData.Cbus0;
            Cbus1MuxControl = programData.Cbus1;
            Cbus2MuxControl = programData.Cbus2;
            Cbus3MuxControl = programData.Cbus3;
            Cbus4MuxControl = programData.Cbus4;
            DriverType = programData.RIsD2XX == 1 ? FTDriverType.D2XX : FTDriverType.Vcp;
        }

        /// <summary>
        /// Gets or sets a value indicating whether IOs are set in High-Current mode.
        /// </summary>
        public bool IsHighCurrent
        {
            get
            {
                return eeprom.IsHighCurrent;
            }
            set
            {
                eeprom.IsHighCurrent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device uses an external oscillator.
        /// </summary>
        public bool UseExternalOscillator
        {
            get
            {
                return eeprom.UseExtOsc;
            }
            set
            {
                eeprom.UseExtOsc = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Clear To Send signal is inverted.
        /// </summary>
        public bool InvertClearToSend
        {
            get
            {
                return eeprom.InvertCTS;
            }
            set
            {
                eeprom.InvertCTS = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Data Carrier Detect signal is inverted.
        /// </summary>
        public bool InvertCarrierDetect
        {
            get
            {
                return eeprom.InvertDCD;
            }
            set
            {
                eeprom.InvertDCD = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Data Set Ready signal is inverted.
        /// </summary>
        public bool InvertDataSetReady
        {
            get
            {
                return eeprom.InvertDSR;
            }
            set
            {
                eeprom.InvertDSR = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Data Terminal Ready signal is inverted.
        /// </summary>
        public bool InvertDataTerminalReady
        {
            get
            {
                return eeprom.InvertDTR;
            }
            set
            {
                eeprom.InvertDTR = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Ring Indicator signal is inverted.
        /// </summary>
        public bool InvertRingIndicator
        {
            get
            {
                return eeprom.InvertRI;
            }
            set
            {
                eeprom.InvertRI = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Request To Send signal is inverted.
        /// </summary>
        public bool InvertRequestToSend
        {
            get
            {
                return eeprom.InvertRTS;
            }
            set
            {
                eeprom.InvertRTS = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Receive Data signal is inverted.
        /// </summary>
        public bool InvertReceivedData
        {
            get
            {
                return eeprom.InvertRXD;
            }
            set
            {
                eeprom.InvertRXD = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RS232 Transmit Data signal is inverted.
        /// </summary>
        public bool InvertTransmittedData
        {
            get
            {
                return eeprom.InvertTXD;
            }
            set
            {
                eeprom.InvertTXD = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the function of the CBUS0 pin.
        /// </summary>
        public FT232RCBusOption Cbus0MuxControl
        {
            get
            {
                return eeprom.Cbus0;
            }
            set
            {
                eeprom.Cbus0 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the function of the CBUS1 pin.
        /// </summary>
        public FT232RCBusOption Cbus1MuxControl
        {
            get
            {
                return eeprom.Cbus1;
            }
            set
            {
                eeprom.Cbus1 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the function of the CBUS2 pin.
        /// </summary>
        public FT232RCBusOption Cbus2MuxControl
        {
            get
            {
                return eeprom.Cbus2;
            }
            set
            {
                eeprom.Cbus2 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the function of the CBUS3 pin.
        /// </summary>
        public FT232RCBusOption Cbus3MuxControl
        {
            get
            {
                return eeprom.Cbus3;
            }
            set
            {
                eeprom.Cbus3 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the function of the CBUS4 pin.
        /// </summary>
        public FT232RCBusOption Cbus4MuxControl
        {
            get
            {
                return eeprom.Cbus4;
            }
            set
            {
                eeprom.Cbus4 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the driver the device should use.
        /// </summary>
        public FTDriverType DriverType
        {
            get
            {
                return (FTDriverType)eeprom.DriverType;
            }
            set
            {
                eeprom.DriverType = (byte)value;
            }
        }

        /// <summary>
        /// Gets the Ftd2xx native EEPROM related to this instance.
        /// </summary>
        internal NativeMethods.FTEeprom232R Eeprom
        {
            get
            {
                eeprom.common = this.Common;
                return eeprom;
            }
        }

        internal FTProgramData GetProgramData()
        {
            FTProgramData programData = new FTProgramData();
            programData.VendorId = VendorId;
            programData.ProductId = ProductId;
            programData.SerialNumberEnabled = SerialNumberEnabled;
            programData.MaxPower = MaxPower;
            programData.SelfPowered = IsSelfPowered;
            programData.RemoteWakeup = RemoteWakeupEnabled;
            programData.PullDownEnabled = PullDownEnabled;
            programData.Manufacturer = Manufacturer;
            programData.ManufacturerId = ManufacturerId;
            programData.Description = Description;
            programData.SerialNumber = SerialNumber;
            programData.HighDriveIOs = IsHighCurrent;
            programData.UseExternalOscillator = UseExternalOscillator;
            programData.InvertCTS = InvertClearToSend;
            programData.InvertDCD = InvertCarrierDetect;
            programData.InvertDSR = InvertDataSetReady;
            programData.InvertDTR = InvertDataTerminalReady;
            programData.InvertRI = InvertRingIndicator;
            programData.InvertRTS = InvertRequestToSend;
            programData.InvertRXD = InvertReceivedData;
            programData.InvertTXD = InvertTransmittedData;
            programData.Cbus0 = Cbus0MuxControl;
            programData.Cbus1 = Cbus1MuxControl;
            programData.Cbus2 = Cbus2MuxControl;
            programData.Cbus3 = Cbus3MuxControl;
            programData.Cbus4 = Cbus4MuxControl;
            programData.RIsD2XX = DriverType == FTDriverType.D2XX;
            return programData;
        }
    }
}
