/*
 * Carries one batch of streamed values together with the unit text captured when streaming
 * started; both are set only in the constructor.
 */
namespace Peldenor.Devices.Products.InlineUsbh
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    #endregion

    public class InlineUsbhStreamPressureEventArgs : EventArgs
    {
        public InlineUsbhStreamPressureEventArgs(IEnumerable<double> measurements, string uom)
        {
            this.Measurements = measurements;
            this.UnitOfMeasure = uom;
        }

        public IEnumerable<double> Measurements { get; private set; }

        public string UnitOfMeasure { get; private set; }
    }
}
