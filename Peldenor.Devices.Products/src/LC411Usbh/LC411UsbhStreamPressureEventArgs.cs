/*
 * Event data for LC411UsbhProtocol's streaming loop: one batch of parsed values, plus the units
 * text captured when streaming started.
 */
namespace Peldenor.Devices.Products.LC411Usbh
{
    using System;
    using System.Collections.Generic;

    public class LC411UsbhStreamPressureEventArgs : EventArgs
    {
        public LC411UsbhStreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            this.Measurements = measurements;
            this.UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements { get; private set; }

        public string UnitOfMeasure { get; private set; }
    }
}
