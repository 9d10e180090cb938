/*
 * Wraps a Platinum series device on a serial port resource as a sensor. Initialize detects the
 * device, switches it from Modbus to the Peldenor protocol if needed, and only then opens a new
 * PlatinumSerialDevice, replacing the one made in the constructor. Measurements are the device's
 * process reading with no unit. The static helpers open the port directly at 9600 baud, 8 data
 * bits, no parity and one stop bit. ReadDeviceId may briefly switch a device to Modbus to read its
 * id, then switch it back to the Peldenor protocol.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using Peldenor.Devices;
using Peldenor.Devices.Products.Platinum;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Properties;
using static Peldenor.Devices.ModbusHelper;
using Peldenor.Devices.IO;

namespace Peldenor.Cake.Sensors {
	public class PlatinumSerialDeviceWrapper : ISensor, ISerialPortSensor, IFirmwareDescription {
		#region Fields



		string portName;
		int deviceId;
		bool isSerialPort;
		PlatinumSerialDevice platDevice;

		#endregion
		/// <summary>
		/// deviceId stays 0 and isSerialPort stays false here, so any protocol switch in Initialize
		/// writes the USB protocol setting.
		/// </summary>
		public PlatinumSerialDeviceWrapper(string portName) {
			this.portName = portName;

			platDevice = new PlatinumSerialDevice();
			Identifier = "PLATINUM - " + PortName;
		}
		/// <summary>
		/// The identifier uses the device id rather than the port name; serial chooses whether the
		/// serial or the USB protocol setting is rewritten.
		/// </summary>
		public PlatinumSerialDeviceWrapper(string portName, int deviceId, bool serial = false) {
			this.portName = portName;
			this.deviceId = deviceId;
			isSerialPort = serial;

			platDevice = new PlatinumSerialDevice();
			Identifier = "PLATINUM - " + deviceId.ToString();
		}

		#region Properties

		public string FirmwareName { get { return "Platinum Series"; } }
		public string FirmwareVersion { get {return platDevice.FirmwareVersion.ToString(); } }
		
		
		public string PortName { get { return portName; } }
		
		public string Identifier {
			get ;
			private set;
		}

		public string ConnectionResourceName {
			get { return portName; }
		}

		/// <summary>
		/// The null check covers a device object that is not set.
		/// </summary>
		public bool IsInitialized {
			get { return platDevice != null && platDevice.Initialized; }
		}
		public TareMode TareMode {
			get { return platDevice.TareMode; }
			set { platDevice.TareMode = value; }
		}
		#endregion
		#region ISensor Members

		public void Initialize() {
			
			// If nothing is detected on the port, no switch is attempted and initialization still
			// goes ahead.
			DetectedPlatinumInfo device =PlatinumDetection.DetectPlatinumOnSerialPort(portName).FirstOrDefault();
			if(device != null) {
				if(device.Protocol != CommunicationProtocol.PeldenorProtocol) {
					SwitchToPeldenorProtocol(device,isSerialPort);
				}
			}

			// The device is opened only after the protocol switch, so the new session talks to a
			// device already in the Peldenor protocol.
			platDevice=new PlatinumSerialDevice();

			platDevice.Initialize(portName,false,false,"CACHE=TRUE;DriverSetup=VISA=false");
			PlatinumDeviceConfiguration.ReadFromSensor(this);
		}

		/// <summary>
		/// Close the device.
		/// </summary>
		public void Close() {
			platDevice.Close();
		}

		/// <summary>
		/// Gets the current measurement point.
		/// </summary>
		/// <value>The current measure point instance.</value>
		public Measurement GetMeasurement()
		{
			// The reading is tagged Unitless; PollingSensor later rebuilds it with a timestamp.
			return new Measurement(platDevice.GetProcessReading(), EngineeringUnit.Unitless);
		}

		#endregion

		#region IDisposable Members

		public void Dispose() {
			platDevice.Dispose();
		}

		#endregion

		/// <summary>
		/// Switches a platinum into Peldenor Protocol.
		/// </summary>
		/// <param name="detectedPlatInfo">The detected device.</param>
		/// <param name="serial">Whether the serial port protocol is switched instead of the USB one.</param>
		public static void SwitchToPeldenorProtocol(DetectedPlatinumInfo detectedPlatInfo, bool serial) {
			// Devices already in another protocol are left unchanged.
			if(detectedPlatInfo.Protocol == CommunicationProtocol.ModbusProtocol) {
				IModbusFrameEncoder frameEncoder = null;
				if(detectedPlatInfo.ModbusProtocol == ModbusProtocolFormat.Ascii)
					frameEncoder = new AsciiModbusFrameEncoder();
				else if(detectedPlatInfo.ModbusProtocol == ModbusProtocolFormat.Rtu)
					frameEncoder = new RtuModbusFrameEncoder();

				// The port is closed when this using block ends, which frees it before Initialize
				// opens the device on the same resource.
				using(var serialPort = new SerialPort(detectedPlatInfo.ResourceName, 9600, Parity.None, 8, StopBits.One)) {
					serialPort.Handshake = Handshake.None;
					serialPort.ReadTimeout = 2000;
					serialPort.WriteTimeout = 2000;
					serialPort.Open();

					using(var protocol = new PlatinumModbusProtocol(new SerialPortStreamWrapper(serialPort), frameEncoder)) {
						if(serial)
							protocol.WriteSerialProtocol(detectedPlatInfo.ModbusAddress, CommunicationProtocol.PeldenorProtocol);
						else
							protocol.WriteUsbProtocol(detectedPlatInfo.ModbusAddress, CommunicationProtocol.PeldenorProtocol);
					}
				}
			}
		}
        /// <summary>
        /// A device id that is not zero in the detected info is returned without touching the port.
        /// </summary>
        public static int ReadDeviceId(DetectedPlatinumInfo detectedPlatInfo, bool serial)
        {
	        int device=0;
	        if(detectedPlatInfo.DeviceId!=0)
		        return detectedPlatInfo.DeviceId;
	        
            // The id is read over Modbus, so a device in the Peldenor protocol is first moved to
            // Modbus on the chosen interface.
            if (detectedPlatInfo.Protocol == CommunicationProtocol.PeldenorProtocol)
            {
                using (var dev = new PlatinumSerialDevice())
                {
	                dev.Initialize(detectedPlatInfo.ResourceName,false,false,"CACHE=TRUE;DriverSetup=VISA=false");
	                
                    PeldenorProtocolSerialCommunicationConfig config;
                    if (serial)
                    {
                        config = dev.SerialCommunicationConfig;
	                    // With a 50 ms read timeout, a TimeoutException while writing the new
	                    // config is ignored and the code goes on to detect again.
	                    dev.Protocol.Stream.ReadTimeout=50;
						config.CommunicationProtocol = CommunicationProtocol.ModbusProtocol;
	                    try
	                    {
		                    dev.SerialCommunicationConfig = config;
	                    }catch(System.TimeoutException) {
						    
	                    }
                    }
                    else
                    {
                        config = dev.UsbCommunicationConfig;
	                    dev.Protocol.Stream.ReadTimeout=50;
						config.CommunicationProtocol = CommunicationProtocol.ModbusProtocol;
	                    try
	                    {
		                    dev.UsbCommunicationConfig = config;
	                    }catch(System.TimeoutException) {
						    
	                    }
                    }
                }
            }


            // Detection runs again to learn the Modbus format and address now in use; First throws
            // if nothing is found.
            DetectedPlatinumInfo info = PlatinumDetection.DetectPlatinumOnSerialPort(detectedPlatInfo.ResourceName).First();
            using (SerialPort sp =
                        new SerialPort(detectedPlatInfo.ResourceName, 9600, Parity.None, 8, StopBits.One))
            {
                IModbusFrameEncoder frameEncoder = null;
                if (info.ModbusProtocol == ModbusProtocolFormat.Ascii)
                {
                    frameEncoder = new AsciiModbusFrameEncoder();
                }
                if (info.ModbusProtocol == ModbusProtocolFormat.Rtu)
                {
                    frameEncoder = new RtuModbusFrameEncoder();
                }


                using (PlatinumModbusProtocol protocol = new PlatinumModbusProtocol(new SerialPortStreamWrapper(sp), frameEncoder))
                {
		            // After the id is read, the device is put back into the Peldenor protocol on
		            // the same interface setting.
		            device = protocol.ReadDeviceId(info.ModbusAddress);
		            if(serial)
						protocol.WriteSerialProtocol(info.ModbusAddress, CommunicationProtocol.PeldenorProtocol);
					else
						protocol.WriteUsbProtocol(info.ModbusAddress, CommunicationProtocol.PeldenorProtocol);
                }
            }
            return device;
        }
	}
}
