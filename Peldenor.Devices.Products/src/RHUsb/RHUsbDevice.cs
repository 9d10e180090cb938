/*
 * Wraps a humidity and temperature probe behind a serial protocol (9600 baud, 8 data bits, no
 * parity, one stop bit) and turns its raw numbers into RelativeHumidity and Temperature values.
 * The only cached item is the ENQ identity reply. It is read once when Cache is on and on every
 * access when Cache is off. In simulation all readings are zero, and the identity comes from fixed
 * values set when Simulate becomes true. Leaving simulation replaces the cache, so the next
 * identity read goes to the device.
 */
using System.Diagnostics.Contracts;
using System.IO.Ports;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Measurements;
namespace Peldenor.Devices.Products.RHUsb
{
    [Ftd2xxProtocol("RH-USB")]
	public class RHUsbDevice : ProtocolDevice<RHUsbProtocol>
	{
		public RHUsbDevice()
		{
		    this.stateCache = new StateCache();
			this.ProtocolFactory = new StreamProtocolFactory<RHUsbProtocol>
			{
			    SerialStreamConfiguration = new SerialStreamConfiguration()
			    {
			        BaudRate = 9600,
			        Parity = Parity.None,
			        DataBits = 8,
			        StopBits = StopBits.One,
			        Handshake = Handshake.None,
			        ReadTimeout = 5000,
			        WriteTimeout = 2000
			    }
			};
		}

        private class StateCache
        {
            public RHUsbProtocol.EnqResponse Enq { get; set; }

            internal void InitializeSimulatedValues()
            {
                this.Enq = new RHUsbProtocol.EnqResponse()
                {
                    FirmwareName = "RHUSB1",
                    FirmwareRevision = "110727"
                };
            }
        }

        private StateCache stateCache;

        public RHUsbProtocol.EnqResponse Enq
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || this.stateCache.Enq == null)
                    {
                        this.stateCache.Enq = this.Protocol.ReadEnq();
                    }
                }
                return this.stateCache.Enq;
            }
        }

		public override bool Simulate
		{
			get { return base.Simulate; }
			
			set
			{
			    // The previous value is captured first so the cache is replaced only on a
			    // true-to-false change.
			    bool wasSimulating = base.Simulate;
			    base.Simulate = value;
			    if (value)
			    {
			        this.stateCache.InitializeSimulatedValues();
			    }
			    else if (wasSimulating)
			    {
			        this.stateCache = new StateCache();
			    }
			}
		}

        /// <summary>
        /// Sends the humidity command; in simulation it returns 0 without a device call.
        /// </summary>
        public RelativeHumidity Measure()
        {
            if (Simulate)
            {
                return new RelativeHumidity(0, Uom.RelativeHumidity);
            }
            else
            {
                return new RelativeHumidity(this.Protocol.ReadRelativeHumidity(), Uom.RelativeHumidity);
            }
        }

        /// <summary>
        /// Uses the protocol's Celsius read and tags the value in degrees Celsius.
        /// </summary>
        public Temperature ReadTemperature()
        {
            if (Simulate)
            {
                return new Temperature(0, Uom.DegreeCelsius);
            }
            else
            {
                return new Temperature(this.Protocol.ReadTemperatureInCelsius(), Uom.DegreeCelsius);
            }
        }

        /// <summary>
        /// One PA exchange supplies both values. Here the temperature is tagged in degrees
        /// Fahrenheit, while ReadTemperature uses Celsius, and in simulation both values are zero.
        /// </summary>
        public RelativeHumidity ReadRelativeHumidityAndTemperature(out Temperature temperature)
        {
            if (Simulate)
            {
                temperature = new Temperature(0, Uom.DegreeFahrenheit);
                return new RelativeHumidity(0, Uom.RelativeHumidity);
            }
            var paResponse = this.Protocol.ReadHumidityAndTemperature();
            temperature = new Temperature(paResponse.Temperature, Uom.DegreeFahrenheit);
            return new RelativeHumidity(paResponse.RelativeHumidity, Uom.RelativeHumidity);
        }
	}
}
