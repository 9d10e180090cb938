/*
 * Carries one batch of streamed measurement values, together with the unit-of-measure text they
 * are expressed in, to handlers of the streaming event.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Devices.Products.PX409RS485
{
    public class PX409RS485StreamPressureEventArgs : EventArgs
    {
        public PX409RS485StreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            Measurements = measurements;
            UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements { get; private set; }
        public string UnitOfMeasure { get; private set; }
    }
}
