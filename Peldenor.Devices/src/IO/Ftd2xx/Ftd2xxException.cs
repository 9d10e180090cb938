using System;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Represents an exception that occurs while interacting with the FTD2xx driver or the underlying FTDI hardware.
    /// </summary>
    [Serializable]
    public class Ftd2xxException : System.IO.IOException
    {
        /// <summary>
        /// Initializes a new instance of the Ftd2xxException class.
        /// </summary>
        public Ftd2xxException() { }

        /// <summary>
        /// Initializes a new instance of the Ftd2xxException class with the specified error message.
        /// </summary>
        /// <param name="message">The message informing the user of the cause of the exception.</param>
        public Ftd2xxException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the Ftd2xxException class with the specified error message
        /// and the exception that is the cause of the exception.
        /// </summary>
        /// <param name="message">The message informing the user of the cause of the exception.</param>
        /// <param name="inner">The exception that is the cause of the exception.</param>
        public Ftd2xxException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Initializes a new instance of the Ftd2xxException class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected Ftd2xxException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
