/*
 * Event payload that carries a sequence of integer readings; it keeps the reference it is given,
 * so a lazy sequence is enumerated only when a handler reads it.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Devices.Products.PX409Usbh
{
    public class PX409UsbhStreamCountsEventArgs
        : EventArgs
    {
        public PX409UsbhStreamCountsEventArgs(IEnumerable<int> readings)
        {
            Readings = readings;
        }

        public IEnumerable<int> Readings
        {
            get;
            private set;
        }
    }
}
