namespace Peldenor.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Defines functionality for a Modbus (reference: http://www.modbus.org/specs.php ) protocol to send and receive device messages.
    /// </summary>
    public interface IModbusProtocol : IDisposable
    {
        /// <summary>
        /// Reads the given number of registers starting at the given register.
        /// </summary>
        /// <param name="register">The register address to start reading from.</param>
        /// <param name="range">The number of registers to read.</param>
        /// <returns>A collection of register values.</returns>
        IEnumerable<int> ReadRegisters(int register, int range);

        /// <summary>
        /// Reads the value of the given register.
        /// </summary>
        /// <param name="register">The register address to read.</param>
        /// <returns>The register value at the given address.</returns>
        int ReadRegister(int register);

        /// <summary>
        /// Writes the given value to the given register address.
        /// </summary>
        /// <param name="register">The register address to write to.</param>
        /// <param name="value">The register value to write.</param>
        void WriteRegister(int register, int value);

        /// <summary>
        /// Writes the given values to the registers starting at the given register.
        /// </summary>
        /// <param name="register">The register address to start writing to.</param>
        /// <param name="values">The collection of values to write to the registers.</param>
        void WriteRegisters(int register, IEnumerable<int> values);
    }
}
