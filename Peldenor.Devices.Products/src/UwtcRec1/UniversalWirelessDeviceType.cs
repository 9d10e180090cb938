using System;
using System.ComponentModel;

namespace Peldenor.Devices.Products.UwtcRec1
{
    /// <summary>
    /// Types of Universal Wireless Devices
    /// </summary>
    public enum UniversalWirelessDeviceType : byte
    {
        /// <summary>Process Control 0</summary>
        [Description("Process Control 0")]UWProcessControl0 = 0,
        /// <summary>Process Control 1</summary>
        [Description("Process Control 1")]UWProcessControl1 = 1,
        /// <summary>Process Control 2</summary>
        [Description("Process Control 2")]UWProcessControl2 = 2,
        /// <summary>Process Control 3</summary>
        [Description("Process Control 3")]UWProcessControl3 = 3,
        /// <summary>pH</summary>
        [Description("pH")]UWph = (byte)'A',
        /// <summary>UTC Type B</summary>
        [Description("UTC Type-B")]UWUtcB = (byte)'B',
        /// <summary>UTC Type C</summary>
        [Description("UTC Type-C")]UWUtcC = (byte)'C',
        /// <summary>UTC Type E</summary>
        [Description("UTC Type-E")]UWUtcE = (byte)'E',
        /// <summary>Relative Humidity</summary>
        [Description("Relative Humidity")]UWRelativeHumidity = (byte)'H',
        /// <summary>UTC Type I</summary>
        [Description("UTC Type-I")]UWInfraredTemperature = (byte)'I',
        /// <summary>UTC Type J</summary>
        [Description("UTC Type-J")]UWUtcJ = (byte)'J',
        /// <summary>UTC Type K</summary>
        [Description("UTC Type-K")]UWUtcK = (byte)'K',
        /// <summary>UTC Type N</summary>
        [Description("UTC Type-N")]UWUtcN = (byte)'N',
        /// <summary>PELDENOR Scope</summary>
        [Description("PELDENOR Scope")]PeldenorScope = (byte)'O',
        /// <summary>RTD</summary>
        [Description("RTD")]UWResistanceTemperatureDetector = (byte)'P',
        /// <summary>UTC Type R</summary>
        [Description("UTC Type-R")]UWUtcR = (byte)'R',
        /// <summary>UTC Type S</summary>
        [Description("UTC Type-S")]UWUtcS = (byte)'S',
        /// <summary>UTC Type T</summary>
        [Description("UTC Type-T")]UWUtcT = (byte)'T',
        /// <summary>Handheld Flow</summary>
        [Description("Handheld Flow")]HandheldFlow = (byte)'V',
        /// <summary>DPG409</summary>
        [Description("DPG409")]Dpg409 = (byte)'X',
    }
}
