using System;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Represents an attribute used to mark a type as an implementation of a FTDI protocol.
    /// </summary>
    /// <remarks>
    /// This attribute can be used to determine whether a connected FTDI device uses the protocol
    /// expected by a particular implementation. For example, HiTechnic devices use a 
    /// specific description on the FTDI EEPROM, so a check on their Ftd2xxProtocolAttribute's
    /// DescriptionPattern property can be used to determine whether a selected device is a HiTechnic device.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class Ftd2xxProtocolAttribute : Attribute
    {
        private readonly string descriptionPattern;

        /// <summary>
        /// Initializes a new instance of the Ftd2xxProtocolAttribute class.
        /// </summary>
        /// <param name="descriptionPattern">The description pattern expected by the associated protocol implementation.</param>
        public Ftd2xxProtocolAttribute(string descriptionPattern)
        {
            this.descriptionPattern = descriptionPattern;
        }

        /// <summary>
        /// Gets the description pattern expected by the associated protocol implementation.
        /// </summary>
        public string DescriptionPattern
        {
            get { return descriptionPattern; }
        }
    }
}
