/*
 * Payload of StreamingMeasurementsReceived: one batch of values parsed by the streaming loop, and
 * the unit text captured when streaming began. Both are kept exactly as they were passed in.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Devices.Products.PX409Usbh
{
    public class PX409UsbhStreamPressureEventArgs
        : EventArgs
    {
        public PX409UsbhStreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            Measurements = measurements;
            UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements
        {
            get;
            private set;
        }

        public string UnitOfMeasure
        {
            get;
            private set;
        }
    }
}
