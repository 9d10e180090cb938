/*
 * Event argument types for streamed readings; PX51UsbhProtocol raises the pressure variant for
 * each parsed batch, with the unit captured when streaming started.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Devices.Products.PX51Usbh
{
    public class PX51UsbhStreamCountsEventArgs : EventArgs
    {
        public PX51UsbhStreamCountsEventArgs(IEnumerable<int> readings)
        {
            this.Readings = readings;
        }

        public IEnumerable<int> Readings { get; private set; }
    }

    public class PX51UsbhStreamPressureEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the sequence as passed; the protocol passes a new list for each batch.
        /// </summary>
        public PX51UsbhStreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            this.Measurements = measurements;
            this.UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements { get; private set; }

        public string UnitOfMeasure { get; private set; }
    }
}
