/*
 * Carries one batch of streamed measurements plus their unit text for the device's streaming
 * event; both values are set once in the constructor.
 */
using System.Collections.Generic;

namespace Peldenor.Devices.Products.PX409RS232
{
    public class PX409RS232StreamPressureEventArgs : System.EventArgs
    {
        public PX409RS232StreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            Measurements = measurements;
            UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements { get; private set; }

        public string UnitOfMeasure { get; private set; }


    }
}
