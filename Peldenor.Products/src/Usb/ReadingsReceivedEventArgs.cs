/*
 * Carries one batch of streamed readings. The constructor copies the input into its own list, so
 * later changes to the source sequence do not show in Readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Products.Usb
{
    public class ReadingsReceivedEventArgs : EventArgs
    {
        private List<double> readings;

        public ReadingsReceivedEventArgs(IEnumerable<double> readings)
        {
            this.readings = readings.ToList();
        }

        public IEnumerable<double> Readings
        {
            get { return readings; }
        }
    }
}
