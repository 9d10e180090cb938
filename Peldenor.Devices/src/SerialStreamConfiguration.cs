using System.IO.Ports;

namespace Peldenor.Devices
{
    /// <summary>
    /// Defines configuration parameters for serial port or FTDI-configured device connections.
    /// </summary>
    public class SerialStreamConfiguration
    {
        #region Constructors ///
        /// <summary>
        /// Initializes a new instance of the <see cref="SerialStreamConfiguration"/> class.
        /// </summary>
        public SerialStreamConfiguration()
        {
            this.BaudRate = 9600;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
            this.Handshake = Handshake.None;
            this.ReadTimeout = SerialPort.InfiniteTimeout;
            this.WriteTimeout = SerialPort.InfiniteTimeout;
            this.LatencyTimer = 16;
        }
        #endregion ///

        #region Public properties ///
        /// <summary>
        /// Gets or sets the baud rate in bits per second for the underlying serial port.
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// Gets or sets the parity of the underlying serial port.
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// Gets or sets the number of data bits per transferred serial character.
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// Gets or sets the number of stop bits per transferred serial character.
        /// </summary>
        public StopBits StopBits { get; set; }

        /// <summary>
        /// Gets or sets the hand-shaking protocol for the underlying serial port.
        /// </summary>
        public Handshake Handshake { get; set; }

        /// <summary>
        /// Gets or sets the period of inactivity in milliseconds before a read operation fails.
        /// </summary>
        public int ReadTimeout { get; set; }

        /// <summary>
        /// Gets or sets the period of inactivity in milliseconds before a write operation fails.
        /// </summary>
        public int WriteTimeout { get; set; }

        /// <summary>
        /// Gets or sets the device latency timer, in milliseconds.
        /// </summary>
        public int LatencyTimer { get; set; }
        #endregion ///
    }
}
