/*
 * Wraps a single native EEPROM programming structure and exposes its fields as properties. The
 * wrapped structure is either built and pre-filled by the parameterless constructor or supplied by
 * the caller through the internal constructor. Every property reads from or writes to that one
 * field, so values set here are what the ProgramData accessor later hands back. Boolean properties
 * map flags to 0 or 1. Integer properties narrow to 16 bits, with different overflow behaviour for
 * the USB version properties. Byte and enum properties pass values through unchanged. Apart from
 * MaxPower, no property checks its value against the chip's rules.
 */
using System;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Container for data to be programmmed into an EEPROM chip. 
    /// </summary>
    internal class FTProgramData
    {
        #region Private fields ///
        /// <summary>
        /// Holds the only copy of the data this class manages. Every property getter and setter,
        /// and the ProgramData accessor, works directly on this field.
        /// </summary>
        private NativeMethods.FTProgramData programData;
        #endregion Private fields ///

        #region Constructors ///
        /// <summary>
        /// Builds a blank structure ready to be filled through the properties. Fields not assigned
        /// below keep their default zero, false or null values.
        /// </summary>
        public FTProgramData()
        {
            programData = new NativeMethods.FTProgramData();
            // The two signature fields and the version field are set to fixed values here. A
            // caller that builds data with this constructor inherits them unless it overwrites the
            // underlying structure.
            programData.signature1 = 0;
            programData.signature2 = 0xffffffff;
            // Defaults the structure's version field to the FT232H value. The properties never
            // change it, so it stays whatever this line or the internal constructor supplied.
            programData.version = NativeMethods.FTProgramDataVersion.FT232H;
            // The four strings start as empty rather than null, so their getters return "" until
            // assigned. Their setters accept null without checking.
            programData.manufacturer = string.Empty;
            programData.manufacturerId = string.Empty;
            programData.description = string.Empty;
            programData.serialNumber = string.Empty;
        }

        /// <summary>
        /// Adopts a structure supplied by the caller without copying or validating any field. Reads
        /// and writes through the properties then act on that structure's values as held in this
        /// instance.
        /// </summary>
        internal FTProgramData(NativeMethods.FTProgramData programData)
        {
            this.programData = programData;
        }
        #endregion ///

        #region Public properties ///
        #region Header properties ///
        /// <summary>
        /// Returns the stored 16-bit value widened to int, so reads always fall within 0 to 65535.
        /// </summary>
        public int VendorId
        {
            get { return this.programData.vendorId; }
            // In the default unchecked context the cast keeps only the low 16 bits, with no range
            // check. For example, 70000 is stored as 4464 and -1 as 65535.
            set { this.programData.vendorId = (ushort)value; }
        }

        /// <summary>
        /// Stored the same way as VendorId: out-of-range ints wrap to 16 bits instead of raising an
        /// error.
        /// </summary>
        public int ProductId
        {
            get { return this.programData.productId; }
            set { this.programData.productId = (ushort)value; }
        }

        /// <summary>
        /// Plain pass-through to the structure's string field. No length or content check is done
        /// here, so any limit the native side imposes is not enforced by this class.
        /// </summary>
        public string Manufacturer
        {
            get { return this.programData.manufacturer; }
            set { this.programData.manufacturer = value; }
        }

        public string ManufacturerId
        {
            get { return this.programData.manufacturerId; }
            set { this.programData.manufacturerId = value; }
        }

        public string Description
        {
            get { return this.programData.description; }
            set { this.programData.description = value; }
        }

        public string SerialNumber
        {
            get { return this.programData.serialNumber; }
            set { this.programData.serialNumber = value; }
        }

        /// <summary>
        /// The only property in this class that validates its input.
        /// </summary>
        public int MaxPower
        {
            get { return this.programData.maxPower; }
            set
            {
                // Accepts 0 through 500 inclusive. For example, 500 is stored and 501 or -1 throws
                // ArgumentException naming "value", leaving the stored value unchanged. Because of
                // this check the ushort cast below cannot wrap.
                if (value < 0 || value > 500)
                    throw new ArgumentException(
                        "Value must be between 0 and 500 inclusive.", "value");
                this.programData.maxPower = (ushort)value;
            }
        }

        /// <summary>
        /// The header flags are stored as ushort. The getter treats only the exact value 1 as true,
        /// so a stored 2 would read as false. The setter always writes 0 or 1.
        /// </summary>
        public bool Pnp
        {
            get { return this.programData.PnP == 1; }
            set { this.programData.PnP = (ushort)(value ? 1 : 0); }
        }

        public bool SelfPowered
        {
            get { return this.programData.SelfPowered == 1; }
            set { this.programData.SelfPowered = (ushort)(value ? 1 : 0); }
        }

        public bool RemoteWakeup
        {
            get { return this.programData.RemoteWakeup == 1; }
            set { this.programData.RemoteWakeup = (ushort)(value ? 1 : 0); }
        }
        #endregion ///

        #region FT2232 specific properties ///
        /// <summary>
        /// From here on, boolean flags are stored as single bytes but follow the same rule: only 1
        /// reads as true, and writes are normalised to 0 or 1.
        /// </summary>
        public bool IsRev4
        {
            get { return this.programData.Rev4 == 1; }
            set { this.programData.Rev4 = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Reading a stored non-1 value such as 2 and writing it back replaces it with 0, because
        /// the getter reports false.
        /// </summary>
        public bool IsoIn
        {
            get { return this.programData.IsoIn == 1; }
            set { this.programData.IsoIn = (byte)(value ? 1 : 0); }
        }

        public bool IsoOut
        {
            get { return this.programData.IsoOut == 1; }
            set { this.programData.IsoOut = (byte)(value ? 1 : 0); }
        }

        public bool PullDownEnabled
        {
            get { return this.programData.PullDownEnable == 1; }
            set { this.programData.PullDownEnable = (byte)(value ? 1 : 0); }
        }

        public bool SerialNumberEnabled
        {
            get { return this.programData.SerNumEnable == 1; }
            set { this.programData.SerNumEnable = (byte)(value ? 1 : 0); }
        }

        public bool UsbVersionEnabled
        {
            get { return this.programData.USBVersionEnable == 1; }
            set { this.programData.USBVersionEnable = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Unlike VendorId, this property uses Convert.ToUInt16, which throws OverflowException for
        /// values outside 0 to 65535 instead of wrapping. For example, 70000 throws, while 256 is
        /// stored as is.
        /// </summary>
        public int UsbVersion
        {
            get { return this.programData.USBVersion; }
            // If the conversion throws, the previous value stays in place because nothing is
            // written.
            set { this.programData.USBVersion = Convert.ToUInt16(value); }
        }
        #endregion ///

        #region FT2232H specific properties ///
        /// <summary>
        /// These properties mirror the flags above but target separate "5" fields of the structure.
        /// Setting one group does not affect the other; for example, PullDownEnabled and
        /// PullDownEnabled5 are independent.
        /// </summary>
        public bool IsRev5
        {
            get { return this.programData.Rev5 == 1; }
            set { this.programData.Rev5 = (byte)(value ? 1 : 0); }
        }

        public bool IsoInA
        {
            get { return this.programData.IsoInA == 1; }
            set { this.programData.IsoInA = (byte)(value ? 1 : 0); }
        }

        public bool IsoInB
        {
            get { return this.programData.IsoInB == 1; }
            set { this.programData.IsoInB = (byte)(value ? 1 : 0); }
        }

        public bool IsoOutA
        {
            get { return this.programData.IsoOutA == 1; }
            set { this.programData.IsoOutA = (byte)(value ? 1 : 0); }
        }

        public bool IsoOutB
        {
            get { return this.programData.IsoOutB == 1; }
            set { this.programData.IsoOutB = (byte)(value ? 1 : 0); }
        }

        public bool PullDownEnabled5
        {
            get { return this.programData.PullDownEnable5 == 1; }
            set { this.programData.PullDownEnable5 = (byte)(value ? 1 : 0); }
        }

        public bool SerialNumberEnabled5
        {
            get { return this.programData.SerNumEnable5 == 1; }
            set { this.programData.SerNumEnable5 = (byte)(value ? 1 : 0); }
        }

        public bool UsbVersionEnabled5
        {
            get { return this.programData.USBVersionEnable5 == 1; }
            set { this.programData.USBVersionEnable5 = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Same OverflowException behaviour as UsbVersion, applied to the separate USBVersion5
        /// field.
        /// </summary>
        public int UsbVersion5
        {
            get { return this.programData.USBVersion5; }
            set { this.programData.USBVersion5 = Convert.ToUInt16(value); }
        }

        /// <summary>
        /// The per-channel current and interface-mode flags are independent booleans. Nothing here
        /// stops several of IFAIsFifo, IFAIsFifoTar and IFAIsFastSer being true at once.
        /// </summary>
        public bool AIsHighCurrent
        {
            get { return this.programData.AIsHighCurrent == 1; }
            set { this.programData.AIsHighCurrent = (byte)(value ? 1 : 0); }
        }

        public bool BIsHighCurrent
        {
            get { return this.programData.BIsHighCurrent == 1; }
            set { this.programData.BIsHighCurrent = (byte)(value ? 1 : 0); }
        }

        public bool IFAIsFifo
        {
            get { return this.programData.IFAIsFifo == 1; }
            set { this.programData.IFAIsFifo = (byte)(value ? 1 : 0); }
        }

        public bool IFAIsFifoTar
        {
            get { return this.programData.IFAIsFifoTar == 1; }
            set { this.programData.IFAIsFifoTar = (byte)(value ? 1 : 0); }
        }

        public bool IFAIsFastSer
        {
            get { return this.programData.IFAIsFastSer == 1; }
            set { this.programData.IFAIsFastSer = (byte)(value ? 1 : 0); }
        }

        public bool AIsVCP
        {
            get { return this.programData.AIsVCP == 1; }
            set { this.programData.AIsVCP = (byte)(value ? 1 : 0); }
        }

        public bool IFBIsFifo
        {
            get { return this.programData.IFBIsFifo == 1; }
            set { this.programData.IFBIsFifo = (byte)(value ? 1 : 0); }
        }

        public bool IFBIsFifoTar
        {
            get { return this.programData.IFBIsFifoTar == 1; }
            set { this.programData.IFBIsFifoTar = (byte)(value ? 1 : 0); }
        }

        public bool IFBIsFastSer
        {
            get { return this.programData.IFBIsFastSer == 1; }
            set { this.programData.IFBIsFastSer = (byte)(value ? 1 : 0); }
        }

        public bool BIsVCP
        {
            get { return this.programData.BIsVCP == 1; }
            set { this.programData.BIsVCP = (byte)(value ? 1 : 0); }
        }
        #endregion ///

        #region FT232R specific properties ///
        /// <summary>
        /// These booleans use the same 0/1 byte mapping as the groups above, against the
        /// structure's fields with the R suffix or without one.
        /// </summary>
        public bool UseExternalOscillator
        {
            get { return this.programData.UseExtOsc == 1; }
            set { this.programData.UseExtOsc = (byte)(value ? 1 : 0); }
        }

        public bool HighDriveIOs
        {
            get { return this.programData.HighDriveIOs == 1; }
            set { this.programData.HighDriveIOs = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// A raw byte passed straight through, so any value from 0 to 255 is accepted without a
        /// check.
        /// </summary>
        public byte EndpointSize
        {
            get { return programData.EndpointSize; }
            set { programData.EndpointSize = value; }
        }

        public bool PullDownEnableR
        {
            get { return this.programData.PullDownEnableR == 1; }
            set { this.programData.PullDownEnableR = (byte)(value ? 1 : 0); }
        }

        public bool SerialNumberEnableR
        {
            get { return this.programData.SerNumEnableR == 1; }
            set { this.programData.SerNumEnableR = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Each Invert property controls one separate byte flag in the structure. Setting one never
        /// touches the others.
        /// </summary>
        public bool InvertTXD
        {
            get { return this.programData.InvertTXD == 1; }
            set { this.programData.InvertTXD = (byte)(value ? 1 : 0); }
        }

        public bool InvertRXD
        {
            get { return this.programData.InvertRXD == 1; }
            set { this.programData.InvertRXD = (byte)(value ? 1 : 0); }
        }

        public bool InvertRTS
        {
            get { return this.programData.InvertRTS == 1; }
            set { this.programData.InvertRTS = (byte)(value ? 1 : 0); }
        }

        public bool InvertCTS
        {
            get { return this.programData.InvertCTS == 1; }
            set { this.programData.InvertCTS = (byte)(value ? 1 : 0); }
        }

        public bool InvertDTR
        {
            get { return this.programData.InvertDTR == 1; }
            set { this.programData.InvertDTR = (byte)(value ? 1 : 0); }
        }

        public bool InvertDSR
        {
            get { return this.programData.InvertDSR == 1; }
            set { this.programData.InvertDSR = (byte)(value ? 1 : 0); }
        }

        public bool InvertDCD
        {
            get { return this.programData.InvertDCD == 1; }
            set { this.programData.InvertDCD = (byte)(value ? 1 : 0); }
        }

        public bool InvertRI
        {
            get { return this.programData.InvertRI == 1; }
            set { this.programData.InvertRI = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// The five CBUS properties in this group are typed as FT232RCBusOption and store the enum
        /// value directly. Like any C# enum, a cast integer outside the defined members is still
        /// accepted.
        /// </summary>
        public FT232RCBusOption Cbus0
        {
            get { return this.programData.Cbus0; }
            set { this.programData.Cbus0 = value; }
        }

        public FT232RCBusOption Cbus1
        {
            get { return this.programData.Cbus1; }
            set { this.programData.Cbus1 = value; }
        }

        public FT232RCBusOption Cbus2
        {
            get { return this.programData.Cbus2; }
            set { this.programData.Cbus2 = value; }
        }

        public FT232RCBusOption Cbus3
        {
            get { return this.programData.Cbus3; }
            set { this.programData.Cbus3 = value; }
        }

        public FT232RCBusOption Cbus4
        {
            get { return this.programData.Cbus4; }
            set { this.programData.Cbus4 = value; }
        }

        /// <summary>
        /// Follows the same rule as the other byte-backed booleans: only a stored 1 reads as true.
        /// </summary>
        public bool RIsD2XX
        {
            get { return this.programData.RIsD2XX == 1; }
            set { this.programData.RIsD2XX = (byte)(value ? 1 : 0); }
        }
        #endregion ///

        #region FT2232H/FT4232H/FT232H specific properties ///
        /// <summary>
        /// From this group onward most properties expose the raw byte instead of a bool. Callers
        /// must supply the exact encoding the native structure expects, since no mapping or check
        /// happens here.
        /// </summary>
        public bool PullDownEnable7
        {
            get { return this.programData.PullDownEnable7 == 1; }
            set { this.programData.PullDownEnable7 = (byte)(value ? 1 : 0); }
        }

        public bool SerNumEnable7
        {
            get { return this.programData.SerNumEnable7 == 1; }
            set { this.programData.SerNumEnable7 = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// The slew, Schmitt-input and drive-current values for each channel half are stored
        /// unchanged. Any byte is accepted, including values the device may not support.
        /// </summary>
        public byte ALSlowSlew
        {
            get { return programData.ALSlowSlew; }
            set { programData.ALSlowSlew = value; }
        }

        public byte ALSchmittInput
        {
            get { return programData.ALSchmittInput; }
            set { programData.ALSchmittInput = value; }
        }

        public byte ALDriveCurrent
        {
            get { return programData.ALDriveCurrent; }
            set { programData.ALDriveCurrent = value; }
        }

        public byte AHSlowSlew
        {
            get { return programData.AHSlowSlew; }
            set { programData.AHSlowSlew = value; }
        }

        public byte AHSchmittInput
        {
            get { return programData.AHSchmittInput; }
            set { programData.AHSchmittInput = value; }
        }

        public byte AHDriveCurrent
        {
            get { return programData.AHDriveCurrent; }
            set { programData.AHDriveCurrent = value; }
        }

        public byte BLSlowSlew
        {
            get { return programData.BLSlowSlew; }
            set { programData.BLSlowSlew = value; }
        }

        public byte BLSchmittInput
        {
            get { return programData.BLSchmittInput; }
            set { programData.BLSchmittInput = value; }
        }

        public byte BLDriveCurrent
        {
            get { return programData.BLDriveCurrent; }
            set { programData.BLDriveCurrent = value; }
        }

        public byte BHSlowSlew
        {
            get { return programData.BHSlowSlew; }
            set { programData.BHSlowSlew = value; }
        }

        public byte BHSchmittInput
        {
            get { return programData.BHSchmittInput; }
            set { programData.BHSchmittInput = value; }
        }

        public byte BHDriveCurrent
        {
            get { return programData.BHDriveCurrent; }
            set { programData.BHDriveCurrent = value; }
        }

        /// <summary>
        /// Unlike the boolean IFAIsFifo above, this property exposes a byte that maps to a separate
        /// field. A value such as 2 is kept as 2 rather than being folded to 0 or 1.
        /// </summary>
        public byte IFAIsFifo7
        {
            get { return this.programData.IFAIsFifo7; }
            set { this.programData.IFAIsFifo7 = value; }
        }

        public byte IFAIsFifoTar7
        {
            get { return this.programData.IFAIsFifoTar7; }
            set { this.programData.IFAIsFifoTar7 = value; }
        }

        public byte IFAIsFastSer7
        {
            get { return this.programData.IFAIsFastSer7; }
            set { this.programData.IFAIsFastSer7 = value; }
        }

        public byte AIsVCP7
        {
            get { return this.programData.AIsVCP7; }
            set { this.programData.AIsVCP7 = value; }
        }

        public byte IFBIsFifo7
        {
            get { return this.programData.IFBIsFifo7; }
            set { this.programData.IFBIsFifo7 = value; }
        }

        public byte IFBIsFifoTar7
        {
            get { return this.programData.IFBIsFifoTar7; }
            set { this.programData.IFBIsFifoTar7 = value; }
        }

        public byte IFBIsFastSer7
        {
            get { return this.programData.IFBIsFastSer7; }
            set { this.programData.IFBIsFastSer7 = value; }
        }

        public byte BIsVCP7
        {
            get { return this.programData.BIsVCP7; }
            set { this.programData.BIsVCP7 = value; }
        }

        /// <summary>
        /// Raw byte pass-through with the same caveats as the other byte-typed flags in this group.
        /// </summary>
        public byte PowerSaveEnable
        {
            get { return this.programData.PowerSaveEnable; }
            set { this.programData.PowerSaveEnable = value; }
        }
        #endregion ///

        #region FT4232H specific properties ///
        /// <summary>
        /// The "8"-suffixed flags are raw bytes, independent of the similarly named "5" and "7"
        /// fields.
        /// </summary>
        public byte PullDownEnable8
        {
            get { return this.programData.PullDownEnable8; }
            set { this.programData.PullDownEnable8 = value; }
        }

        public byte SerNumEnable8
        {
            get { return this.programData.SerNumEnable8; }
            set { this.programData.SerNumEnable8 = value; }
        }

        /// <summary>
        /// Channels A through D each have their own slew, Schmitt and drive-current bytes, and all
        /// are stored unchanged.
        /// </summary>
        public byte ASlowSlew
        {
            get { return this.programData.ASlowSlew; }
            set { this.programData.ASlowSlew = value; }
        }

        public byte ASchmittInput
        {
            get { return this.programData.ASchmittInput; }
            set { this.programData.ASchmittInput = value; }
        }

        public byte ADriveCurrent
        {
            get { return this.programData.ADriveCurrent; }
            set { this.programData.ADriveCurrent = value; }
        }

        public byte BSlowSlew
        {
            get { return this.programData.BSlowSlew; }
            set { this.programData.BSlowSlew = value; }
        }

        public byte BSchmittInput
        {
            get { return this.programData.BSchmittInput; }
            set { this.programData.BSchmittInput = value; }
        }

        public byte BDriveCurrent
        {
            get { return this.programData.BDriveCurrent; }
            set { this.programData.BDriveCurrent = value; }
        }

        public byte CSlowSlew
        {
            get { return this.programData.CSlowSlew; }
            set { this.programData.CSlowSlew = value; }
        }

        public byte CSchmittInput
        {
            get { return this.programData.CSchmittInput; }
            set { this.programData.CSchmittInput = value; }
        }

        public byte CDriveCurrent
        {
            get { return this.programData.CDriveCurrent; }
            set { this.programData.CDriveCurrent = value; }
        }

        public byte DSlowSlew
        {
            get { return this.programData.DSlowSlew; }
            set { this.programData.DSlowSlew = value; }
        }

        public byte DSchmittInput
        {
            get { return this.programData.DSchmittInput; }
            set { this.programData.DSchmittInput = value; }
        }

        public byte DDriveCurrent
        {
            get { return this.programData.DDriveCurrent; }
            set { this.programData.DDriveCurrent = value; }
        }

        /// <summary>
        /// Each of the four channels has its own byte flag here, passed through without
        /// normalisation.
        /// </summary>
        public byte ARIIsTXDEN
        {
            get { return this.programData.ARIIsTXDEN; }
            set { this.programData.ARIIsTXDEN = value; }
        }

        public byte BRIIsTXDEN
        {
            get { return this.programData.BRIIsTXDEN; }
            set { this.programData.BRIIsTXDEN = value; }
        }

        public byte CRIIsTXDEN
        {
            get { return this.programData.CRIIsTXDEN; }
            set { this.programData.CRIIsTXDEN = value; }
        }

        public byte DRIIsTXDEN
        {
            get { return this.programData.DRIIsTXDEN; }
            set { this.programData.DRIIsTXDEN = value; }
        }

        /// <summary>
        /// These per-channel bytes are distinct from AIsVCP and AIsVCP7. Setting one leaves the
        /// others as they were.
        /// </summary>
        public byte AIsVCP8
        {
            get { return this.programData.AIsVCP8; }
            set { this.programData.AIsVCP8 = value; }
        }

        public byte BIsVCP8
        {
            get { return this.programData.BIsVCP8; }
            set { this.programData.BIsVCP8 = value; }
        }

        public byte CIsVCP8
        {
            get { return this.programData.CIsVCP8; }
            set { this.programData.CIsVCP8 = value; }
        }

        public byte DIsVCP8
        {
            get { return this.programData.DIsVCP8; }
            set { this.programData.DIsVCP8 = value; }
        }
        #endregion ///

        #region FT232H specific properties ///
        /// <summary>
        /// The H-suffixed fields are raw bytes with no validation, and they are separate from the
        /// fields used by the other groups.
        /// </summary>
        public byte PullDownEnableH
        {
            get { return programData.PullDownEnableH; }
            set { programData.PullDownEnableH = value; }
        }

        public byte SerNumEnableH
        {
            get { return programData.SerNumEnableH; }
            set { programData.SerNumEnableH = value; }
        }

        public byte ACSlowSlewH
        {
            get { return programData.ACSlowSlewH; }
            set { programData.ACSlowSlewH = value; }
        }

        public byte ACSchmittInputH
        {
            get { return programData.ACSchmittInputH; }
            set { programData.ACSchmittInputH = value; }
        }

        public byte ACDriveCurrentH
        {
            get { return programData.ACDriveCurrentH; }
            set { programData.ACDriveCurrentH = value; }
        }

        public byte ADSlowSlewH
        {
            get { return programData.ADSlowSlewH; }
            set { programData.ADSlowSlewH = value; }
        }

        public byte ADSchmittInputH
        {
            get { return programData.ADSchmittInputH; }
            set { programData.ADSchmittInputH = value; }
        }

        public byte ADDriveCurrentH
        {
            get { return programData.ADDriveCurrentH; }
            set { programData.ADDriveCurrentH = value; }
        }

        /// <summary>
        /// Unlike Cbus0 through Cbus4, which use FT232RCBusOption, these ten CBUS properties are
        /// plain bytes. Callers therefore pass the numeric code directly, and nothing limits it to
        /// a valid option.
        /// </summary>
        public byte Cbus0H
        {
            get { return programData.Cbus0H; }
            set { programData.Cbus0H = value; }
        }

        public byte Cbus1H
        {
            get { return programData.Cbus1H; }
            set { programData.Cbus1H = value; }
        }

        public byte Cbus2H
        {
            get { return programData.Cbus2H; }
            set { programData.Cbus2H = value; }
        }

        public byte Cbus3H
        {
            get { return programData.Cbus3H; }
            set { programData.Cbus3H = value; }
        }

        public byte Cbus4H
        {
            get { return programData.Cbus4H; }
            set { programData.Cbus4H = value; }
        }

        public byte Cbus5H
        {
            get { return programData.Cbus5H; }
            set { programData.Cbus5H = value; }
        }

        public byte Cbus6H
        {
            get { return programData.Cbus6H; }
            set { programData.Cbus6H = value; }
        }

        public byte Cbus7H
        {
            get { return programData.Cbus7H; }
            set { programData.Cbus7H = value; }
        }

        public byte Cbus8H
        {
            get { return programData.Cbus8H; }
            set { programData.Cbus8H = value; }
        }

        public byte Cbus9H
        {
            get { return programData.Cbus9H; }
            set { programData.Cbus9H = value; }
        }

        public byte IsFifoH
        {
            get { return programData.IsFifoH; }
            set { programData.IsFifoH = value; }
        }

        public byte IsFifoTarH
        {
            get { return programData.IsFifoTarH; }
            set { programData.IsFifoTarH = value; }
        }

        public byte IsFastSerH
        {
            get { return programData.IsFastSerH; }
            set { programData.IsFastSerH = value; }
        }

        /// <summary>
        /// The FT1248 mode byte and the clock-polarity, bit-order and flow-control bytes below are
        /// stored independently. No property keeps them consistent with IsFifoH or IsFastSerH.
        /// </summary>
        public byte IsFT1248H
        {
            get { return programData.IsFT1248H; }
            set { programData.IsFT1248H = value; }
        }

        public byte FT1248CpolH
        {
            get { return programData.FT1248CpolH; }
            set { programData.FT1248CpolH = value; }
        }

        public byte FT1248LsbH
        {
            get { return programData.FT1248LsbH; }
            set { programData.FT1248LsbH = value; }
        }

        public byte FT1248FlowControlH
        {
            get { return programData.FT1248FlowControlH; }
            set { programData.FT1248FlowControlH = value; }
        }

        public byte IsVCPH
        {
            get { return programData.IsVCPH; }
            set { programData.IsVCPH = value; }
        }

        /// <summary>
        /// Raw byte pass-through, separate from the PowerSaveEnable field.
        /// </summary>
        public byte PowerSaveEnableH
        {
            get { return programData.PowerSaveEnableH; }
            set { programData.PowerSaveEnableH = value; }
        }
        #endregion ///
        #endregion ///

        #region Internal properties ///
        /// <summary>
        /// Hands the wrapped structure to internal callers. Whatever the properties have written is
        /// what this returns; this class does not check it for consistency first.
        /// </summary>
        internal NativeMethods.FTProgramData ProgramData
        {
            get { return this.programData; }
        }
        #endregion ///
    }
}
