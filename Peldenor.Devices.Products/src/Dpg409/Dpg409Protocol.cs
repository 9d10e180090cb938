using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Provides a collection of methods with the protocol for the DPG409.
    /// </summary>
    public class Dpg409Protocol : StreamProtocolBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Dpg409Protocol"/> class based on
        /// a specified serial port.
        /// </summary>
        /// <param name="stream">The serial port.</param>
        public Dpg409Protocol(Stream stream) : base(stream) { }

        public CultureInfo Culture { get { return culture; } }

        public virtual void WriteString(string value) { Stream.WriteString(value, Encoding.ASCII); }

        public virtual string ReadTo(string value) { return Stream.ReadTo(value, Encoding.ASCII); }
        public DpgEnquiryResponse ReadEnq()
        {
            WriteLine("ENQ");
            var device = ReadLine();
            var version = ReadLine();
            var mode = ReadLine();
            var range = ReadLine();
            return new DpgEnquiryResponse(device, version, mode, range);
        }

        public void SaveSettings() { WriteLine("WR"); ReadLine(); }

        #region Display Settings

        /// <summary>
        /// Reads the <see cref="DpgDisplayResolution"/> from the device.
        /// </summary>
        /// <returns>The display resolution currently set on the device.</returns>
        public DpgDisplayResolution ReadDisplayResolution()
        {
            WriteLine("DR");
            return (DpgDisplayResolution)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgDisplayResolution"/> to device.
        /// </summary>
        /// <param name="resolution">The <see cref="DpgDisplayResolution"/> to be set on device.</param>
        public void WriteDisplayResolution(DpgDisplayResolution resolution)
        {
            var line = String.Format(Culture, "DR {0}", (int)resolution);
            WriteLine(line);
            ReadLine();
        }
        #endregion

        #region Wireless Address
        /// <summary>
        /// Query the device and return the transmission rate.
        /// </summary>
        /// <returns>The time in seconds that the device will wirelessly transmit the data.</returns>
        public int ReadWirelessTransmissionRate()
        {
            WriteLine("INT");
            return Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Sets the transmission rate by the seconds.
        /// </summary>
        /// <param name="seconds">A Transmission time in seconds.</param>
        public void WriteWirelessTransmissionRate(int seconds)
        {
            String strTemp = String.Format(Culture, "INT {0}", seconds);
            WriteLine(strTemp);
            ReadLine();
        }


        /// <summary>
        /// Reads the device's wireless address by first putting it into command mode.
        /// </summary>
        /// <returns>The current address.</returns>
        public int ReadWirelessAddress()
        {
            int temp = 0;

            Thread.Sleep(1000);
            WriteString("+++");
            if (ReadTo("\r").Equals("OK"))
            {
                WriteLine("ATMY");
                Int32.TryParse(ReadTo("\r"), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out temp);
                WriteLine("ATCN");
                ReadTo("\r");
            }
            return temp;
        }

        /// <summary>
        /// Sets the wireless address of the device.
        /// </summary>
        /// <param name="address">The new address to be put in the device.</param>
        /// <exception cref="InvalidDataException">Unable to enter command mode.</exception>
        public void WriteWirelessAddress(int address)
        {
            Thread.Sleep(1000);
            WriteString("+++");
            if (ReadTo("\r") == "OK")
            {
                WriteString(String.Format(Culture, "ATMY{0:X}\r", address));
                ReadTo("\r");
                WriteString("ATWR\r");
                ReadTo("\r");
                WriteString("ATCN\r");
                if (ReadTo("\r").Equals("ERROR"))
                {
                    WriteString("ATCN\r");
                    ReadTo("\r");
                }
            }
            else
            {
                throw new InvalidDataException("Unable to enter command mode.");
            }
        }
        #endregion

        #region Transducer Settings
        /// <summary>
        /// Reads the <see cref="TimeSpan"/> from the device.
        /// </summary>
        /// <returns>The time between consecutive readings currently set on the device.</returns>
        public TimeSpan ReadSamplingRate()
        {
            WriteLine("SR");
            var response = ReadLine();
            return new TimeSpan(0, 0, 0, 0, Int32.Parse(response, Culture) * 125);
        }

        /// <summary>
        /// Writes the <see cref="TimeSpan"/> to device.
        /// </summary>
        /// <param name="timeBetweenReadings">The <see cref="TimeSpan"/> to be set on device.</param>
        /// <remarks>The DPG uses measurements in increments of an eighth of a second. If the time between readings is not divisible
        /// by an eighth of a second, it will be rounded to a value that is.</remarks>
        public void WriteSamplingRate(TimeSpan timeBetweenReadings)
        {
            var line = String.Format(Culture, "SR {0}", (int)Math.Round(timeBetweenReadings.TotalMilliseconds / 125, 0));
            WriteLine(line);
            ReadLine();
        }

        /// <summary>
        /// Reads the low pressure range of the transducer.
        /// </summary>
        /// <returns>The low pressure range of the transducer.</returns>
        public double ReadTransducerRangeLow()
        {
            WriteLine("DC 32");
            var lines = ReadLine().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // ReSharper disable LoopStatementNeedsBraces
            var sIndex = 2;
            for (; string.IsNullOrEmpty(lines[sIndex]); ++sIndex) ;
            return double.Parse(lines[sIndex], Culture);
        }

        /// <summary>
        /// Reads the high pressure range of the transducer.
        /// </summary>
        /// <returns>The high pressure range of the transducer.</returns>
        public double ReadTransducerRangeHigh()
        {
            WriteLine("DC 32");
            var lines = ReadLine().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var sIndex = 4;
            for (; string.IsNullOrEmpty(lines[sIndex]); ++sIndex) ;
            return double.Parse(lines[sIndex], Culture);
        }

        /// <summary>
        /// Reads the <see cref="DpgTransducerUnit"/> from the device.
        /// </summary>
        /// <returns>The transducer unit currently set on the device.</returns>
        public DpgTransducerUnit ReadTransducerUnit()
        {
            WriteLine("DC 34");
            return (DpgTransducerUnit)int.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Reads the <see cref="DpgTransducerType"/> from the device.
        /// </summary>
        /// <returns>The transducer type currently set on the device.</returns>
        public DpgTransducerType ReadTransducerType()
        {
            WriteLine("DC 35");
            return (DpgTransducerType)int.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Reads the <see cref="DpgDisplayUnit"/> from the device.
        /// </summary>
        /// <returns>The display unit currently set on the device.</returns>
        public DpgDisplayUnit ReadDisplayUnit()
        {
            WriteLine("UP");
            return (DpgDisplayUnit)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgDisplayUnit"/> to device.
        /// </summary>
        /// <param name="unit">The <see cref="DpgDisplayUnit"/> to be set on device.</param>
        public void WriteDisplayUnit(DpgDisplayUnit unit)
        {
            WriteLine(String.Format(Culture, "UP {0}", (int)unit));
            ReadLine();
        }
        #endregion

        #region Alarm Settings

        /// <summary>
        /// Reads the low limit of which the alarm will sound.
        /// </summary>
        /// <returns>The alarm's low limit.</returns>
        public double ReadAlarmLow()
        {
            WriteLine("ASL");
            return Double.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the low limit of which the alarm will sound.
        /// </summary>
        /// <param name="limit">The alarm's low limit.</param>
        public void WriteAlarmLow(double limit)
        {
            WriteLine(String.Format(Culture, "ASL {0}", limit));
            ReadLine();
        }

        /// <summary>
        /// Reads the high limit of which the alarm will sound.
        /// </summary>
        /// <returns>The alarm's high limit.</returns>
        public double ReadAlarmHigh()
        {
            WriteLine("ASH");
            return Double.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the high limit of which the alarm will sound.
        /// </summary>
        /// <param name="limit">The alarm's high limit.</param>
        public void WriteAlarmHigh(double limit)
        {
            WriteLine(String.Format(Culture, "ASH {0}", limit));
            ReadLine();
        }


        /// <summary>
        /// Reads the dead band of the alarm.
        /// </summary>
        /// <returns>The alarm's dead band.</returns>
        public double ReadAlarmDeadBand()
        {
            WriteLine("ADB");
            return Double.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the dead band of the alarm.
        /// </summary>
        /// <param name="limit">The alarm's dead band.</param>
        public void WriteAlarmDeadBand(double limit)
        {
            WriteLine(String.Format(Culture, "ADB {0}", limit));
            ReadLine();
        }

        public bool IsAlarmOn()
        {
            WriteLine("AMOD");
            return ReadLine() == "1";
        }

        public void ControlAlarm(bool enable)
        {
            var line = String.Format(Culture, "AMOD {0}", (enable ? "1" : "0"));
            WriteLine(line);
            ReadLine();
        }
        

        public bool IsAlarmDisplayed()
        {
            WriteLine("ADM");
            return ReadLine() == "1";
        }

        public void ControlAlarmDisplay(bool enable)
        {
            var line = String.Format(Culture, "ADM {0}", (enable ? "1" : "0"));
            WriteLine(line);
            ReadLine();
        }
        #endregion

        #region Scale Settings
        /// <summary>
        /// Reads the low end of the gage scale.
        /// </summary>
        /// <returns>The gage scale's low range.</returns>
        /// <remarks>This setting allows the user to determine what the analog output is going to be
        /// at the low pressure limit of the transducer.</remarks>
        public double ReadScaleLow()
        {
            WriteLine("SL");
            return Double.Parse(ReadLine().Split(' ')[3], Culture);
        }

        /// <summary>
        /// Writes the low end of the gage scale.
        /// </summary>
        /// <param name="low">The low range of the gage scale.</param>
        public void WriteScaleLow(double low)
        {
            WriteLine(String.Format(Culture, "SL {0}", low));
            ReadLine();
        }

        /// <summary>
        /// Reads the high end of the gage scale.
        /// </summary>
        /// <returns>The gage scale's high range.</returns>
        /// <remarks>This setting allows the user to determine what the analog output is going to be
        /// at the high pressure limit of the transducer.</remarks>
        public double ReadScaleHigh()
        {
            WriteLine("SH");
            return Double.Parse(ReadLine().Split(' ')[3], Culture);
        }

        /// <summary>
        /// Writes the high end of the gage scale.
        /// </summary>
        /// <param name="high">The high range of the gage scale.</param>
        public void WriteScaleHigh(double high)
        {
            WriteLine(String.Format(Culture, "SH {0}", high));
            ReadLine();
        }
        #endregion

        #region Output Settings
        /// <summary>
        /// Reads the <see cref="DpgOutputMode"/> from the device.
        /// </summary>
        /// <returns>The output mode currently set on the device.</returns>
        public DpgOutputMode ReadOutputMode()
        {
            WriteLine("OM");
            return (DpgOutputMode)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgOutputMode"/> to device.
        /// </summary>
        /// <param name="mode">The <see cref="DpgOutputMode"/> to be set on device.</param>
        public void WriteOutputMode(DpgOutputMode mode)
        {
            WriteLine(String.Format(Culture, "OM {0}", (int)mode));
            ReadLine();
        }
        #endregion

        #region User Interface

        /// <summary>
        /// Determines whether the front panel is enabled. 
        /// </summary>
        /// <returns>The state of the front panel.</returns>
        /// <remarks>This setting allows or restricts the front panel key pad to function.
        /// For example, once all of the user set points are entered, the front pad can be
        /// restricted from future use.</remarks>
        public bool IsFrontPanelEnabled()
        {
            WriteLine("KP");
            return ReadLine() == "1";
        }

        /// <summary>
        /// Enables or disables the front panel.
        /// </summary>
        /// <param name="enable">A value indicating to enable or disable the front panel.</param>
        public void ControlFrontPanel(bool enable)
        {
            var line = String.Format(Culture, "KP {0}", (enable ? "1" : "0"));
            WriteLine(line);
            ReadLine();
        }

        /// <summary>
        /// Determines whether the bargraph is shown on the display.
        /// </summary>
        /// <returns>The state of the bargraph.</returns>
        public bool IsBargraphDisplayed()
        {
            WriteLine("BG");
            return ReadLine() == "1";
        }

        /// <summary>
        /// Displays or conceals the bargraph.
        /// </summary>
        /// <param name="enable">A value indicating to show or hide the bargraph.</param>
        public void ControlBargraphDisplay(bool enable)
        {
            var line = String.Format(Culture, "BG {0}", (enable ? "1" : "0"));
            WriteLine(line);
            ReadLine();
        }

        /// <summary>
        /// Reads the <see cref="DpgBacklightIntensity"/> from the device.
        /// </summary>
        /// <returns>The backlight intensity currently set on the device.</returns>
        public DpgBacklightIntensity ReadBacklightIntensity()
        {
            WriteLine("BLI");
            return (DpgBacklightIntensity)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgBacklightIntensity"/> to device.
        /// </summary>
        /// <param name="intensity">the <see cref="DpgBacklightIntensity"/> to be set on device.</param>
        public void WriteBacklightIntensity(DpgBacklightIntensity intensity)
        {
            WriteLine(String.Format(Culture, "BLI {0}", (int)intensity));
            ReadLine();
        }

        /// <summary>
        /// Reads the <see cref="DpgBacklightTimeoutWhenPowered"/> from the device.
        /// </summary>
        /// <returns>The amount of time the backlight is on when the DPG409 is powered.</returns>
        public DpgBacklightTimeoutWhenPowered ReadBacklightTimeoutWhenPowered()
        {
            WriteLine("BLE");
            return (DpgBacklightTimeoutWhenPowered)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgBacklightTimeoutWhenPowered"/> to device.
        /// </summary>
        /// <param name="timeout">The <see cref="DpgBacklightTimeoutWhenPowered"/> to be set on device.</param>
        public void WriteBacklightTimeoutWhenPowered(DpgBacklightTimeoutWhenPowered timeout)
        {
            WriteLine(String.Format(Culture, "BLE {0}", (int)timeout));
            ReadLine();
        }

        /// <summary>
        /// Reads the <see cref="DpgBacklightTimeoutWhenNotPowered"/> from the device.
        /// </summary>
        /// <returns>The amount of time the backlight is on when the DPG409 is not powered.</returns>
        public DpgBacklightTimeoutWhenNotPowered ReadBacklightTimeoutWhenNotPowered()
        {
            WriteLine("BLM");
            return (DpgBacklightTimeoutWhenNotPowered)Int32.Parse(ReadLine(), Culture);
        }

        /// <summary>
        /// Writes the <see cref="DpgBacklightTimeoutWhenNotPowered"/> to device.
        /// </summary>
        /// <param name="timeout">The <see cref="DpgBacklightTimeoutWhenNotPowered"/> to be set on device.</param>
        public void WriteBacklightTimeoutWhenNotPowered(DpgBacklightTimeoutWhenNotPowered timeout)
        {
            WriteLine(String.Format(Culture, "BLM {0}", (int)timeout));
            ReadLine();
        }
        #endregion
        #region LineEnding Methods

        protected void WriteLine(string value)
        {
            WriteString(value + "\r\n");
        }

        protected string ReadLine()
        {
            return ReadTo("\r\n");
        }
        #endregion

        private static CultureInfo culture = CultureInfo.InvariantCulture;
    }
}
