/*
 * Defines the shared contract for a pressure transducer reached over an RS-485 bus, in either
 * standalone or multidrop mode, along with the sample rate codes the implementations exchange with
 * the bus.
 */
namespace Peldenor.Products.RS485
{
    /// <summary>
    /// Implementations cast between these members and raw integers, so each member's number must
    /// stay fixed: Sps40 is sent as 3.
    /// </summary>
    public enum PX409RS485SampleRate
    {
        Sps5 = 0,
        Sps10 = 1,
        Sps20 = 2,
        Sps40 = 3,
        Sps80 = 4,
        Sps160 = 5,
        Sps320 = 6
    }

    public interface IPX409RS485
    {
        #region Properties
        PX409RS485Bus RS485Bus { get; }

        bool IsStandaloneMode { get; }

        int UnitAddress { get; }

        string FirmwareRevision { get; }

        double RangeLow { get; }

        double RangeHigh { get;  }

        string SerialNumber { get; }

        string Units { get; }

        /// <summary>
        /// In both implementations, each getter caches the first value it reads, and each setter
        /// caches whatever the bus write call returns.
        /// </summary>
        int IirFilter { get; set; }

        int MovingAverageFilter { get; set; }

        int BoxcarFilter { get; set; }

        PX409RS485SampleRate SampleRate { get; set; }

        bool IsAnalogOutputEnabled { get; set; }

        bool IsTerminationResistorEnabled { get; set; }
        #endregion

        #region Methods

        double ReadPressure();

        void ChangeUnitAddress(int address);

        #endregion
    }
}
