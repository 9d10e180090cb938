/*
 * Event data holding a fixed list of measurements for handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Cake.Measures
{
    public class MeasurementsAvailableEventArgs : EventArgs
    {
        public MeasurementsAvailableEventArgs(IEnumerable<Measurement> measurements)
        {
            // ToList snapshots the sequence, so later changes to the source don't show; null input
            // throws.
            this.Measurements = measurements.ToList();
        }

        public IEnumerable<Measurement> Measurements { get; private set; }
    }
}
