/*
 * Event data that holds a sequence of integer readings exactly as passed to the constructor,
 * without copying it.
 */
namespace Peldenor.Devices.Products.LC411Usbh
{
    using System;
    using System.Collections.Generic;

    public class LC411UsbhStreamCountsEventArgs : EventArgs
    {
        public LC411UsbhStreamCountsEventArgs(IEnumerable<int> readings)
        {
            this.Readings = readings;
        }

        public IEnumerable<int> Readings { get; private set; }
    }
}
