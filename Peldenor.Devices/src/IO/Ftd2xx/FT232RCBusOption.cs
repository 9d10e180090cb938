namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Specifies the CBUS option of the FT232R device.
    /// </summary>
    public enum FT232RCBusOption : byte
    {
        /// <summary>
        /// Indicates that the pin should function as the TXD data transmitter.
        /// </summary>
        TxDataEnable = 0,

        /// <summary>
        /// Indicates that the pin should be set to high while the device is on.
        /// </summary>
        PowerOn,

        /// <summary>
        /// Indicates that the pin should function as the RX LED.
        /// </summary>
        RxLed,

        /// <summary>
        /// Indicates that the pin should function as the TX LED.
        /// </summary>
        TxLed,

        /// <summary>
        /// Indicates that the pins should function as the TX/RX LED.
        /// </summary>
        TxRxLed,

        /// <summary>
        /// Indicates that the pins should function as a sleep indicator.
        /// </summary>
        Sleep,

        /// <summary>
        /// Indicates that the device is to use an external 48 MHz clock.
        /// </summary>
        Clock48MHz,

        /// <summary>
        /// Indicates that the device is to use an external 24 MHz clock.
        /// </summary>
        Clock24MHz,
        
        /// <summary>
        /// Indicates that the device is to use an external 12 MHz clock.
        /// </summary>
        Clock12MHz,

        /// <summary>
        /// Indicates that the device is to use an external 6 MHz clock.
        /// </summary>
        Clock6MHz,

        /// <summary>
        /// Indicates that the pins should function in IO mode.
        /// </summary>
        IoMode,

        /// <summary>
        /// Indicates that the pin should function as the BITBANG_WR strobe.
        /// </summary>
        BitBangWriteStrobe,

        /// <summary>
        /// Indicates that the pin should function as the BITBANG_RD strobe.
        /// </summary>
        BitBangReadStrobe
    }
}
