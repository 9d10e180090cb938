using System;
using System.IO;
using System.IO.Ports;
using System.Linq;

using Ivi.Visa.Interop;
using Peldenor.Devices.IO;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.IO.Visa;

namespace Peldenor.Devices
{
    /// <summary>
    /// Creates streams to device resources given a resource string.
    /// </summary>
    /// <remarks>
    /// The resource string can be in one of the following formats:
    /// COM1, COM2, etc. - name of a system serial port
    /// FTDIBUS[X]::n - where X is the port index on a device with multiple ports (i.e. Max31855)
    ///                 and n is the device index of usb hub.
    /// </remarks>
    public static class StreamFactory
    {
        /// <summary>
        /// Creates a stream for the given resource name.
        /// </summary>
        /// <param name="resourceName">Name of the resource to initialize.</param>
        /// <returns>A Stream that can be used to communicate with the given resource.</returns>
        public static Stream InitializeStream(string resourceName)
        {
            return InitializeStream(resourceName, string.Empty, null);
        }

        public static Stream InitializeStream(string resourceName, string driverOptions)
        {
            return InitializeStream(resourceName, driverOptions, null);
        }

        /// <summary>
        /// Creates a stream for the given resource name.
        /// </summary>
        /// <param name="resourceName">Name of the resource to initialize.</param>
        /// <returns>A Stream that can be used to communicate with the given resource.</returns>
        public static Stream InitializeStream(string resourceName,
                                              string driverOptions,
                                              SerialStreamConfiguration serialStreamConfiguration)
        {
            Stream stream = null;
            bool isVisa = string.IsNullOrEmpty(driverOptions) ||
                (driverOptions.IndexOf("VISA=FALSE", StringComparison.CurrentCultureIgnoreCase) == -1 && 
                driverOptions.IndexOf("VISA=0", StringComparison.CurrentCultureIgnoreCase) == -1);
            bool visaAvailable = VisaDetection.IsVisaAvailable;

            if (resourceName.StartsWith("FTDIBUS", StringComparison.InvariantCultureIgnoreCase))
            {
                FTDeviceInfoNode infoNode = FTDeviceInfoNode.ParseFromResourceName(resourceName);
                stream = InitializeFtd2xxStream(infoNode, serialStreamConfiguration);
            }
            else if (!visaAvailable || !isVisa)
            {
                stream = InitializeSerialPortStream(resourceName, serialStreamConfiguration);
            }
            else if (visaAvailable)
            {
                string visaDriverOptions = GetVisaDriverOptions(driverOptions);
                stream = InitializeVisaStream(resourceName, visaDriverOptions, serialStreamConfiguration);
            }

            if (stream == null)
            {
                throw new DeviceException("Unable to find the given resource: " + resourceName);
            }

            return stream;
        }

        /// <summary>
        /// Creates a stream on the given serial port.
        /// </summary>
        /// <param name="portName">The name of the serial port.</param>
        /// <param name="serialConfig">Configuration settings for the stream.</param>
        /// <returns>A Stream that can be used to communicate on the given serial port.</returns>
        public static Stream InitializeSerialPortStream(string portName, SerialStreamConfiguration serialConfig)
        {
            SerialPort serialPort = new SerialPort();
            serialPort.PortName = portName;
            if (serialConfig != null)
            {
                serialPort.BaudRate = serialConfig.BaudRate;
                serialPort.Parity = serialConfig.Parity;
                serialPort.DataBits = serialConfig.DataBits;
                serialPort.StopBits = serialConfig.StopBits;
                serialPort.Handshake = serialConfig.Handshake;
                serialPort.ReadTimeout = serialConfig.ReadTimeout;
                serialPort.WriteTimeout = serialConfig.WriteTimeout;
            }

            return new SerialPortStreamWrapper(serialPort);
        }

        /// <summary>
        /// Creates a stream on the given VISA session.
        /// </summary>
        /// <param name="resourceName">The name of the VISA resource.</param>
        /// <param name="serialConfig">Configuration settings for the stream (if the VISA session is serial).</param>
        /// <returns>A Stream that can be used to communicate on the given serial port.</returns>
        public static Stream InitializeVisaStream(string resourceName, string optionString, SerialStreamConfiguration serialConfig)
        {
            ResourceManager rm = new ResourceManager();
            IVisaSession session = null;
            IMessage msgSession;
            try
            {
                session = ((IResourceManager3)rm).Open(resourceName, AccessMode.NO_LOCK, 2000, optionString);
                ISerial serial = session as ISerial;
                if (serial != null && serialConfig != null)
                {
                    serial.BaudRate = serialConfig.BaudRate;
                    serial.Parity = GetVisaParity(serialConfig.Parity);
                    serial.DataBits = (short)serialConfig.DataBits;
                    serial.StopBits = GetVisaStopBits(serialConfig.StopBits);
                    serial.FlowControl = GetVisaFlowControl(serialConfig.Handshake);
                    serial.Timeout = Math.Max(serialConfig.ReadTimeout, serialConfig.WriteTimeout);
                }
                msgSession = session as IMessage;
                return new VisaStream(msgSession);
            }
            catch (Exception) { if (session != null) session.Close(); throw; }
            
        }

        /// <summary>
        /// Creates a stream on the given FTDI device.
        /// </summary>
        /// <param name="infoNode">Node containing settings for which FTDI device to connect to.</param>
        /// <param name="serialConfig">Configuration settings for the stream.</param>
        /// <returns>A Stream that can be used to communicate on the given serial port.</returns>
        public static Stream InitializeFtd2xxStream(FTDeviceInfoNode infoNode, SerialStreamConfiguration serialConfig)
        {
            if (serialConfig == null)
            {
                serialConfig = new SerialStreamConfiguration();
            }
            Ftd2xxStream stream = new Ftd2xxStream(infoNode,
                serialConfig.BaudRate,
                serialConfig.Parity,
                serialConfig.DataBits,
                serialConfig.StopBits,
                serialConfig.Handshake);

            var latency = serialConfig.LatencyTimer;
            stream.LatencyTimer = (byte)(latency <= 1 ? 1 : (latency >= 255 ? 255 : latency));
            stream.ReadTimeout = serialConfig.ReadTimeout;
            stream.WriteTimeout = serialConfig.WriteTimeout;
            return stream;
        }

        private static SerialFlowControl GetVisaFlowControl(Handshake handshake)
        {
            switch (handshake)
            {
                case Handshake.RequestToSend: return SerialFlowControl.ASRL_FLOW_RTS_CTS;
                case Handshake.RequestToSendXOnXOff: return SerialFlowControl.ASRL_FLOW_RTS_CTS_AND_XON_XOFF;
                case Handshake.XOnXOff: return SerialFlowControl.ASRL_FLOW_XON_XOFF;
                case Handshake.None:
                default: return SerialFlowControl.ASRL_FLOW_NONE;
            }
        }

        private static SerialParity GetVisaParity(Parity parity)
        {
            switch (parity)
            {
                case Parity.Even: return SerialParity.ASRL_PAR_EVEN;
                case Parity.Mark: return SerialParity.ASRL_PAR_MARK;
                case Parity.Odd: return SerialParity.ASRL_PAR_ODD;
                case Parity.Space: return SerialParity.ASRL_PAR_SPACE;
                case Parity.None:
                default:
                    return SerialParity.ASRL_PAR_NONE;
            }
        }

        private static SerialStopBits GetVisaStopBits(StopBits stopBits)
        {
            switch (stopBits)
            {
                case StopBits.Two: return SerialStopBits.ASRL_STOP_TWO;
                case StopBits.OnePointFive: return SerialStopBits.ASRL_STOP_ONE5;
                case StopBits.One:
                default:
                    return SerialStopBits.ASRL_STOP_ONE;
            }
        }

        private static string GetVisaDriverOptions(string driverOptions)
        {
            string visaDriverOptions = string.Empty;
            var visaOffset = driverOptions.IndexOf("VISA=TRUE", StringComparison.CurrentCultureIgnoreCase);
            var optionsOffset = visaOffset + "VISA=TRUE".Length;
            if (visaOffset == -1)
            {
                visaOffset = driverOptions.IndexOf("VISA=1", StringComparison.CurrentCultureIgnoreCase);
                optionsOffset = visaOffset + "VISA=1".Length;
            }
            if (visaOffset != -1)
            {
                visaDriverOptions = driverOptions.Substring(optionsOffset);
            }
            return visaDriverOptions;
        }
    }
}
