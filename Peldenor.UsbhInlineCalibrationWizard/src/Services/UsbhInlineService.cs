/*
 * Talks to inline USB sensors over a serial port. DetectSensors lists USB-serial devices through
 * native driver calls, finds each one's COM port, and yields only devices that answer a full
 * configuration read. Each public operation opens its own SerialPort from ConnectToSensor, sends
 * text commands, and parses each reply by splitting on spaces and taking the third token.
 * WriteInlineSensorConfiguration runs on a started Task and can log the configuration before and
 * after. It writes scale, units, gain, output counts, output scale values and, on newer firmware,
 * the alarm value, in that order. UsbhUnit supplies the name-to-code table that the static
 * constructor loads for unit writes.
 */
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.UsbhInlineCalibrationWizard.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Peldenor.UsbhInlineCalibrationWizard.Services
{
    public class UsbhInlineService : IUsbhInlineService
    {
        #region Member Variables & Properties
        /// <summary>
        /// Copied into every configuration this class reads; it is not read from the sensor.
        /// </summary>
        private const double FactoryMillivoltValue = 12.8d;
        private const double AppliedSensorExcitation = 4.096d;
        /// <summary>
        /// Compared through System.Version; the alarm value is read and written only when the
        /// firmware version is strictly greater than this.
        /// </summary>
        public const string FirmwareVersionSensorAlarmUpdate = "1.1.14.1010";
        /// <summary>
        /// Firmware at or above this version gets a 16-character command limit instead of 15.
        /// </summary>
        public const string FirmwareVersionCommandSizeUpdate = "1.1.15.0330";

        /// <summary>
        /// Invariant culture keeps numbers sent to and parsed from the sensor in dot-decimal form,
        /// e.g. 1.5 stays "1.5" whatever the machine's locale.
        /// </summary>
        private static CultureInfo sensorCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Case-insensitive keys, so a unit written as "LB" still finds the "lb" code.
        /// </summary>
        private static Dictionary<string, int> unitToCodeMapping = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
        private static string logFilePath;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs once, before the type is first used. It fills the unit table and tries to create
        /// the log directory. A failure to create it is swallowed, so the type still loads and the
        /// problem only shows when the log file is opened.
        /// </summary>
        static UsbhInlineService()
        {
            logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                     "Peldenor",
                                                     "Digital Transducer Application",
                                                     "usbh_inline_wizard.log");

            // Dictionary.Add throws on a repeated name (ignoring case), which would make this
            // static constructor fail and every later use of the type throw.
            UsbhUnit.SupportedUnits.ToList().ForEach(u => unitToCodeMapping.Add(u.Name, u.Code));

            if (!Directory.Exists(Path.GetDirectoryName(logFilePath)))
            {
                try { Directory.CreateDirectory(Path.GetDirectoryName(logFilePath)); }
                catch (Exception) { }
            }
        }
        #endregion

        #region Implementation of IUsbhInlineService
        public string LogFilePath
        {
            get { return logFilePath; }
        }

        public IEnumerable<string> ValidUnits
        {
            get { return unitToCodeMapping.Keys; }
        }

        /// <summary>
        /// Being an iterator, this runs only when enumerated, and it probes every device again on
        /// each enumeration.
        /// </summary>
        public IEnumerable<DetectedSensorInfo> DetectSensors()
        {
            FTStatus status;
            uint numDevices;
            // The count comes from the driver's device-list snapshot; the loop indexes into that
            // snapshot.
            status = NativeMethods.FT_CreateDeviceInfoList(out numDevices);

            for (uint idx = 0; idx < numDevices; idx++)
            {
                NativeMethods.DeviceInfoFlags flags;
                FTDeviceType type;
                uint id;
                uint comPortNumber;
                uint locationId;
                var serialNum = new StringBuilder(64);
                var description = new StringBuilder(64);
                SafeFtdiHandle ftHandleTemp;
                status = NativeMethods.FT_GetDeviceInfoDetail(idx,
                                                              out flags,
                                                              out type,
                                                              out id,
                                                              out locationId,
                                                              serialNum,
                                                              description,
                                                              out _);

                // Entries whose details cannot be read, or that the driver flags as already
                // opened, are skipped.
                if (status == FTStatus.Ok && (flags & NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED) == 0)
                {
                    // The device is opened by location only to learn its COM port number. The
                    // using block closes that handle before the serial probe below opens the port.
                    status = NativeMethods.FT_OpenEx(locationId, NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_LOCATION, out ftHandleTemp);
                    if (status == FTStatus.Ok)
                    {
                        using (ftHandleTemp)
                        {
                            status = NativeMethods.FT_GetComPortNumber(ftHandleTemp, out comPortNumber);
                        }

                        if (status == FTStatus.Ok)
                        {
                            var info = new DetectedSensorInfo { SerialNumber = serialNum.ToString(), Description = description.ToString(), PortName = $"COM{comPortNumber}" };
                            var inlineSensor = false;
                            // Any exception during the probe, such as a timeout, a busy port or an
                            // unparsable reply, drops the device silently. Only devices that
                            // finish a full read are yielded.
                            try
                            {
                                ReadInlineSensorConfiguration(info);
                                inlineSensor = true;
                            }
                            catch (Exception) { }

                            if (inlineSensor)
                            {
                                yield return info;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All reads share one connection, which is disposed on return or on an exception. Firmware
        /// is read first because its version decides the alarm read and the command size.
        /// </summary>
        public InlineSensorConfiguration ReadInlineSensorConfiguration(DetectedSensorInfo sensorInfo)
        {
            using (var serial = ConnectToSensor(sensorInfo))
            {
                serial.Open();

                var configuration = new InlineSensorConfiguration();

                string unitOfMeasure;
                configuration.FirmwareDescription = ReadSensorFirmware(serial, out unitOfMeasure);
                configuration.FactoryMillivolts = FactoryMillivoltValue;
                configuration.GainApplied = ReadGainValue(serial);
                configuration.SensorAppliedVolts = AppliedSensorExcitation;
                configuration.FactoryZeroCounts = ReadFactoryZeroCounts(serial);
                configuration.FactoryHighCounts = ReadFactoryFullCounts(serial);
                configuration.UserSensorLowScale = ReadUserSensorZeroScale(serial);
                configuration.UserSensorHighScale = ReadUserSensorFullScale(serial);
                configuration.UserSensorScaleUnitOfMeasure = unitOfMeasure;
                configuration.UserSensorLowOutputCounts = ReadUserSensorZeroOutputCounts(serial);
                configuration.UserSensorHighOutputCounts = ReadUserSensorFullOutputCounts(serial);
                configuration.UserSensorLowOutputScaleValue = ReadUserSensorZeroOutputScaleValue(serial);
                configuration.UserSensorHighOutputScaleValue = ReadUserSensorFullOutputScaleValue(serial);
                // Example: version "1.1.14.1010" equals the threshold and is not greater, so no
                // alarm read; "1.1.14.1011" triggers it. A version string that is not dotted
                // numbers makes the Version constructor throw.
                if (new Version(configuration.FirmwareDescription.Version).CompareTo(new Version(FirmwareVersionSensorAlarmUpdate)) > 0)
                {
                    configuration.SensorOverloadAlarmValue = ReadSensorAlarmValue(serial);
                }
                // Example: "1.1.15.0329" keeps 15, while "1.1.15.0330" and later give 16.
                configuration.MaxCommandCharacters = 15;
                if (new Version(configuration.FirmwareDescription.Version).CompareTo(new Version(FirmwareVersionCommandSizeUpdate)) >= 0)
                {
                    configuration.MaxCommandCharacters = 16;
                }

                return configuration;
            }
        }

        /// <summary>
        /// Averages five conversions taken over one connection.
        /// </summary>
        public int ReadCounts(DetectedSensorInfo sensorInfo)
        {
            double accumulator = 0d;

            using (var serial = ConnectToSensor(sensorInfo))
            {
                serial.Open();
                for (int count = 0; count < 5; ++count)
                {
                    serial.WriteLine("UATOD");
                    // The first ReadTo discards the text up to the first carriage return, the
                    // second holds the count, and the read up to ">" drains the rest so the next
                    // command starts clean.
                    var tmp = serial.ReadTo("\r");
                    tmp = serial.ReadTo("\r");
                    serial.ReadTo(">");
                    // A leading "@" is stripped, e.g. "@123456" parses as 123456. Any other
                    // non-numeric reply makes Int32.Parse throw.
                    if (tmp.StartsWith("@")) tmp = tmp.Substring(1);
                    var value = Int32.Parse(tmp, sensorCulture);
                    // Running mean with no large sum. Example: readings 10 then 20 give 10, then
                    // 10 + (20 − 10) / 2 = 15; after five readings it equals their plain average.
                    accumulator = accumulator + (value - accumulator) / ((double)(count + 1));
                }
            }

            // Math.Round rounds halves to even here, e.g. 2.5 gives 2 and 3.5 gives 4.
            return Convert.ToInt32(Math.Round(accumulator, 0));
        }

        public int ReadGainApplied(DetectedSensorInfo sensorInfo)
        {
            using (var serial = ConnectToSensor(sensorInfo))
            {
                serial.Open();

                return ReadGainValue(serial);
            }
        }

        public void WriteGainApplied(DetectedSensorInfo sensorInfo, int value)
        {
            using (var serial = ConnectToSensor(sensorInfo))
            {
                serial.Open();
                // The comparison uses power-of-two gain values, so an unchanged gain costs only a
                // UGAIN query. A value like 100 differs from a read 128, is written as exponent 7,
                // and leaves the gain at 128.
                if (value != ReadGainValue(serial))
                {
                    WriteGainValue(serial, value);
                }
            }
        }

        public Task WriteInlineSensorConfiguration(DetectedSensorInfo sensorInfo, InlineSensorConfiguration config, Action<int, string> progressAction, bool writeToLog)
        {
            // The task is created cold and started below. Exceptions inside it fault the task and
            // surface when it is awaited or waited on, not from this call.
            var task = new Task(() =>
            {
                InlineSensorConfiguration originalConfiguration = null;
                // If this read throws, the task faults before anything is written to the sensor.
                if (writeToLog)
                {
                    // Read the original configuration as a seperate connection if we are logging
                    originalConfiguration = ReadInlineSensorConfiguration(sensorInfo);
                    // The timestamp uses a 12-hour clock with an AM/PM marker.
                    WriteConfigurationToLog(logFilePath,
                                            originalConfiguration,
                                            $"Original Configuration for {sensorInfo.Description} - {sensorInfo.SerialNumber}\r\n" +
                                            $"Software version {FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).ProductVersion}\r\n" +
                                            $"Read on {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt")}");
                }

                // Progress goes from 0 to 95 in this method and runs on the task's thread; a null
                // callback is allowed.
                progressAction?.Invoke(0, Strings.ConnectingToSensorMessage);
                using (var serial = ConnectToSensor(sensorInfo))
                {
                    serial.Open();
                    progressAction?.Invoke(25, Strings.WritingScaleMessage);
                    WriteUserSensorZeroScale(serial, config.UserSensorLowScale);
                    progressAction?.Invoke(30, Strings.WritingScaleMessage);
                    WriteUserSensorFullScale(serial, config.UserSensorHighScale);
                    progressAction?.Invoke(35, Strings.WritingScaleMessage);
                    WriteUserSensorScaleUom(serial, config.UserSensorScaleUnitOfMeasure);
                    progressAction?.Invoke(50, Strings.WritingOutputMessage);
                    WriteGainValue(serial, config.GainApplied);
                    // Called after gain is written and before output values are checked and sent,
                    // so the values sent below are those present after this call.
                    config.AdjustUserCalibrationForMaxCharacters(config.MaxCommandCharacters);
                    // By this point scale, units and gain have already been sent. Throwing here
                    // faults the task without restoring them.
                    if (config.UserSensorHighOutputScaleValue < 0)
                    {
                        throw new InvalidOperationException("Output scale values cannot be below zero.");
                    }
                    progressAction?.Invoke(75, Strings.WritingOutputMessage);
                    WriteUserSensorZeroOutputCounts(serial, config.Uzraw);
                    progressAction?.Invoke(80, Strings.WritingOutputMessage);
                    WriteUserSensorFullOutputCounts(serial, config.Ufsraw);
                    progressAction?.Invoke(85, Strings.WritingOutputMessage);
                    // MaxCommandCharacters decides where the formatted command is cut; see
                    // WriteUserSensorZeroOutputScaleValue.
                    WriteUserSensorZeroOutputScaleValue(serial, config.UserSensorLowOutputScaleValue, config.MaxCommandCharacters);
                    progressAction?.Invoke(90, Strings.WritingOutputMessage);
                    WriteUserSensorFullOutputScaleValue(serial, config.UserSensorHighOutputScaleValue, config.MaxCommandCharacters);
                    if (new Version(config.FirmwareDescription.Version).CompareTo(new Version(FirmwareVersionSensorAlarmUpdate)) > 0)
                    {
                        progressAction?.Invoke(95, Strings.WritingOutputMessage);
                        // SaturationAlarmValue is what gets sent; the value the sensor reports
                        // back is stored in SensorOverloadAlarmValue.
                        config.SensorOverloadAlarmValue = WriteSensorAlarmValue(serial, config.SaturationAlarmValue);
                    }

                    if (writeToLog)
                    {
                        // Logged after all writes, so the entry includes the alarm value the
                        // sensor reported back.
                        WriteConfigurationToLog(logFilePath,
                                                config,
                                                $"New Configuration for {sensorInfo.Description} - {sensorInfo.SerialNumber}\r\n" +
                                                $"Software version {FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).ProductVersion}\r\n" +
                                                $"Read on {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt")}");
                    }
                }
            });

            task.Start();

            return task;
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Appends one block per call, with fixed-width labels so the colons line up. StreamWriter
        /// throws if the log directory does not exist.
        /// </summary>
        private static void WriteConfigurationToLog(string logFile, InlineSensorConfiguration config, string message)
        {

            using (var logger = new StreamWriter(logFile, true))
            {
                logger.WriteLine(message);
                logger.WriteLine("    {0}:{1}", "Firmware    ", config.FirmwareDescription.Name);
                logger.WriteLine("    {0}:{1}", "Version     ", config.FirmwareDescription.Version);
                logger.WriteLine("    {0}:{1}", "Low A2D Cal ", config.FactoryZeroCounts);
                logger.WriteLine("    {0}:{1}", "High A2D Cal", config.FactoryHighCounts);
                logger.WriteLine("    {0}:{1}", "Low Scale   ", config.UserSensorLowScale);
                logger.WriteLine("    {0}:{1}", "High Scale  ", config.UserSensorHighScale);
                logger.WriteLine("    {0}:{1}", "Units       ", config.UserSensorScaleUnitOfMeasure);
                logger.WriteLine("    {0}:{1}", "Gain        ", config.GainApplied);
                logger.WriteLine("    {0}:{1}", "Low Ratio   ", config.UserSensorLowOutputRatiometric);
                logger.WriteLine("    {0}:{1}", "High Ratio  ", config.UserSensorHighOutputRatiometric);
                logger.WriteLine("    {0}:{1}", "UZSRAW      ", config.Uzraw);
                logger.WriteLine("    {0}:{1}", "UFSRAW      ", config.Ufsraw);
                logger.WriteLine("    {0}:{1}", "UZCAL       ", config.UserSensorLowOutputScaleValue);
                logger.WriteLine("    {0}:{1}", "UFSCAL      ", config.UserSensorHighOutputScaleValue);
                logger.WriteLine("    {0}:{1}", "OVRALRM     ", config.SaturationAlarmValue);
                logger.WriteLine();
            }
        }

        /// <summary>
        /// Returns an unopened port that the caller must open and dispose. NewLine applies to both
        /// WriteLine and ReadLine, and a read with no reply within 6 seconds throws
        /// TimeoutException.
        /// </summary>
        private static SerialPort ConnectToSensor(DetectedSensorInfo info)
        {
            return new SerialPort
            {
                PortName = info.PortName,
                BaudRate = 115200,
                DataBits = 8,
                Parity = Parity.None,
                StopBits = StopBits.One,
                Handshake = Handshake.None,
                NewLine = "\r\n",
                ReadTimeout = 6000,
                WriteTimeout = 1000,
            };
        }

        /// <summary>
        /// ENQ yields a name line, a version line, then a line whose fourth space-separated field
        /// is the unit. The split is limited to four, so that field keeps any spaces in it, and
        /// fewer fields give an empty unit. ReadExisting then drops buffered leftovers so the next
        /// reply starts fresh.
        /// </summary>
        private static FirmwareDescription ReadSensorFirmware(SerialPort serial, out string unitOfMeasure)
        {
            serial.WriteLine("ENQ");
            var firmware = new FirmwareDescription { Name = serial.ReadLine().Trim(), Version = serial.ReadLine().Trim() };
            var tokens = serial.ReadLine().Split(new[] { ' ' }, 4);
            unitOfMeasure = (tokens.Length == 4 ? tokens[3] : string.Empty);
            serial.ReadExisting();

            return firmware;
        }

        /// <summary>
        /// The reply must split into four fields and the value is the third. The split limit keeps
        /// any trailing text in the fourth field, and fewer fields throw.
        /// </summary>
        private static double ReadUserSensorZeroScale(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("URNGL");
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2].Trim(), sensorCulture);
        }

        private static double WriteUserSensorZeroScale(SerialPort serial, double value)
        {
            var separators = new[] { ' ' };
            // "0.#####" sends up to five decimals without trailing zeros, e.g. 12.5 becomes "URNGL
            // 12.5" and 1.234567 becomes "URNGL 1.23457". The returned value is what the sensor
            // reports.
            serial.WriteLine(String.Format(sensorCulture, "URNGL {0:0.#####}", value));
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// Same four-field reply rule as the low-scale read, for the high end of the range.
        /// </summary>
        private static double ReadUserSensorFullScale(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("URNGH");
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2], sensorCulture); ;
        }

        private static double WriteUserSensorFullScale(SerialPort serial, double value)
        {
            var separators = new[] { ' ' };
            serial.WriteLine(String.Format(sensorCulture, "URNGH {0:0.#####}", value));
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// Called only for firmware newer than FirmwareVersionSensorAlarmUpdate; it uses the same
        /// four-field reply rule.
        /// </summary>
        private static double ReadSensorAlarmValue(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("OVRALRM");
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2], sensorCulture); ;
        }

        /// <summary>
        /// Returns the sensor's reported value after the write, which the caller stores as the
        /// configuration's alarm value.
        /// </summary>
        private static double WriteSensorAlarmValue(SerialPort serial, double value)
        {
            var separators = new[] { ' ' };
            serial.WriteLine(String.Format(sensorCulture, "OVRALRM {0:0.#####}", value));
            var tmp = serial.ReadLine();
            serial.ReadExisting();
            var tokens = tmp.Split(separators, 4);
            if (tokens.Length < 4) throw new Exception("Unexpected response from sensor");
            return Double.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// Expects at least three fields; the third is trimmed and returned.
        /// </summary>
        private static string ReadUserSensorScaleUom(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UUNITS");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return tokens[2].Trim();
        }

        private static string WriteUserSensorScaleUom(SerialPort serial, string uom)
        {
            var separators = new[] { ' ' };
            // An unknown name throws ArgumentException before any command is sent. A known name is
            // sent as its numeric code, e.g. "lb" becomes "UUNITS 63".
            if (!unitToCodeMapping.TryGetValue(uom, out int unitCode)) throw new ArgumentException("Unknown unit of measure, " + uom, "uom");
            serial.WriteLine(String.Format(sensorCulture, "UUNITS {0}", unitCode));
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return tokens[2].Trim();
        }

        /// <summary>
        /// Factory counts are read-only here; the third reply field is parsed as an integer.
        /// </summary>
        private static int ReadFactoryZeroCounts(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("SZSRAW");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        private static int ReadFactoryFullCounts(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("SFSRAW");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// The sensor holds gain as a power-of-two exponent, so a reply of 7 returns 2^7 = 128.
        /// </summary>
        private static int ReadGainValue(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UGAIN");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            var value = Int32.Parse(tokens[2].Trim(), sensorCulture);
            return (int)Math.Round(Math.Pow(2, value), 0);
        }

        private static int WriteGainValue(SerialPort serial, int gainValue)
        {
            // Gain becomes the nearest exponent, e.g. 100 gives log2 ≈ 6.64, which rounds to 7 and
            // is sent as "UGAIN 7". The method then returns the sensor's reply as a power of two,
            // here 128.
            var value = (int)Math.Round(Math.Log(gainValue, 2), 0);
            var separators = new[] { ' ' };
            serial.WriteLine(String.Format(sensorCulture, "UGAIN {0}", value));
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            value = Int32.Parse(tokens[2].Trim(), sensorCulture);
            return (int)Math.Round(Math.Pow(2, value), 0);
        }

        private static int ReadUserSensorZeroOutputCounts(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UZRAW");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// Sends the integer count and returns the count the sensor reports back.
        /// </summary>
        private static int WriteUserSensorZeroOutputCounts(SerialPort serial, int value)
        {
            var separators = new[] { ' ' };
            serial.WriteLine(String.Format(sensorCulture, "UZRAW {0}", value));
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        private static double ReadUserSensorZeroOutputScaleValue(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UCAL0");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return double.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// When the formatted command reaches maxCommandLength, it is cut to maxCommandLength − 1
        /// characters, dropping digits rather than rounding. Example with 15: "UCAL0 123.45678" is
        /// 15 characters and becomes "UCAL0 123.4567".
        /// </summary>
        private static double WriteUserSensorZeroOutputScaleValue(SerialPort serial, double value, int maxCommandLength = 15)
        {
            var separators = new[] { ' ' };
            var command = String.Format(sensorCulture, "UCAL0 {0:0.#####}", value);
            if (command.Length >= maxCommandLength)
            {
                command = command.Substring(0, maxCommandLength - 1);
            }
            serial.WriteLine(command);
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return double.Parse(tokens[2].Trim(), sensorCulture);
        }

        private static int ReadUserSensorFullOutputCounts(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UFSRAW");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        /// <summary>
        /// Sends the integer count and returns the count the sensor reports back.
        /// </summary>
        private static int WriteUserSensorFullOutputCounts(SerialPort serial, int value)
        {
            var separators = new[] { ' ' };
            serial.WriteLine(String.Format(sensorCulture, "UFSRAW {0}", value));
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return Int32.Parse(tokens[2].Trim(), sensorCulture);
        }

        private static double ReadUserSensorFullOutputScaleValue(SerialPort serial)
        {
            var separators = new[] { ' ' };
            serial.WriteLine("UCALFS");
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return double.Parse(tokens[2], sensorCulture);
        }

        /// <summary>
        /// Same cut rule as the zero value. The 7-character "UCALFS " prefix leaves room for at
        /// most 7 number characters when the limit is 15, or 8 when it is 16.
        /// </summary>
        private static double WriteUserSensorFullOutputScaleValue(SerialPort serial, double value, int maxCommandLength = 15)
        {
            var separators = new[] { ' ' };
            var command = String.Format(sensorCulture, "UCALFS {0:0.#####}", value);
            if (command.Length >= maxCommandLength)
            {
                command = command.Substring(0, maxCommandLength - 1);
            }
            serial.WriteLine(command);
            var tokens = serial.ReadLine().Split(separators, 3);
            if (tokens.Length < 3) throw new Exception("Unexpected response from sensor");
            return double.Parse(tokens[2].Trim(), sensorCulture);
        }

        #endregion
    }

    /// <summary>
    /// Its constructor is private, so the only instances are those in the static lists below, and
    /// each is immutable once built.
    /// </summary>
    public class UsbhUnit
    {
        #region Properties
        private readonly int code;
        private readonly string name;

        public static IEnumerable<UsbhUnit> PressureUnits { get { return pressureUnits; } }
        public static IEnumerable<UsbhUnit> LoadUnits { get { return loadUnits; } }
        public static IEnumerable<UsbhUnit> TorqueUnits { get { return torqueUnits; } }
        public static IEnumerable<UsbhUnit> SupportedUnits { get { return supportedUnits; } }

        public int Code { get { return code; } }
        public string Name { get { return name; } }
        #endregion

        #region Variables
        /// <summary>
        /// Code is the number sent with UUNITS; Name is the case-insensitive key callers pass as
        /// the unit of measure.
        /// </summary>
        private static List<UsbhUnit> pressureUnits = new List<UsbhUnit>{
        // PSIG
        new UsbhUnit(7, "PSI G"),
        // PSIA
        new UsbhUnit(8, "PSI A"),
        // PSID
        new UsbhUnit(9, "PSI D"),
        // PSIV
        new UsbhUnit(10, "PSI V"),
        // IN-H2O
        new UsbhUnit(11, "in-H2O"),
        // in-Hg
        new UsbhUnit(12, "in-Hg A"),
        // hPa
        new UsbhUnit(13, "hPa A"),
        // in-H2O D
        new UsbhUnit(14, "in-H2O D"),
        // bar g
        new UsbhUnit(15, "bar G"),
        // bar a
        new UsbhUnit(16, "bar A"),
        // bar d
        new UsbhUnit(17, "bar D"),
        // bar v
        new UsbhUnit(18, "bar V"),
        // mb g
        new UsbhUnit(19, "mb G"),
        // mb a
        new UsbhUnit(20, "mb A"),
        // mb d
        new UsbhUnit(21, "mb D"),
        // mb v
        new UsbhUnit(22, "mb V"),
        // in-H2O a
        new UsbhUnit(23, "in-H2O A"),
        // in-H2O v
        new UsbhUnit(24, "in-H2O V"),
        // torr g
        new UsbhUnit(25, "torr G"),
        // torr a
        new UsbhUnit(26, "torr A"),
        // torr d
        new UsbhUnit(27, "torr D"),
        // torr v
        new UsbhUnit(28, "torr V"),
        // ft-H2O g
        new UsbhUnit(29, "ft-H2O G"),
        // ft-H2O a
        new UsbhUnit(30, "ft-H2O A"),
        // ft-H2O d
        new UsbhUnit(31, "ft-H2O D"),
        // ft-H2O v
        new UsbhUnit(32, "ft-H2O V"),
        // kPa g
        new UsbhUnit(33, "kPa G"),
        // kPa a
        new UsbhUnit(34, "kPa A"),
        // kPa d
        new UsbhUnit(35, "kPa D"),
        // kPa v
        new UsbhUnit(36, "kPa V"),
        // hPa g
        new UsbhUnit(37, "hPa G"),
        // hPa d
        new UsbhUnit(38, "hPa D"),
        // hPa v
        new UsbhUnit(39, "hPa V"),
        // in-Hg g
        new UsbhUnit(40, "in-Hg G"),
        // in-Hg d
        new UsbhUnit(41, "in-Hg D"),
        // in-Hg v
        new UsbhUnit(42, "in-Hg V"),
        // mmHg g
        new UsbhUnit(43, "mmHg G"),
        // mmHg a
        new UsbhUnit(44, "mmHg A"),
        // mmHg d
        new UsbhUnit(45, "mmHg D"),
        // mmHg v
        new UsbhUnit(46, "mmHg V")
    };

        private static List<UsbhUnit> loadUnits = new List<UsbhUnit>{
        // lb
        new UsbhUnit(63, "lb"),
        // oz
        new UsbhUnit(64, "oz"),
        // N
        new UsbhUnit(65, "N"),
        // kN
        new UsbhUnit(66, "kN"),
        // g
        new UsbhUnit(67, "g"),
        // kg
        new UsbhUnit(68, "kg"),
        // MT
        new UsbhUnit(69, "MT"),
    };

        private static List<UsbhUnit> torqueUnits = new List<UsbhUnit>{
                // in-lb
                new UsbhUnit(82, "in-lb"),
                // in-oz
                new UsbhUnit(83, "in-oz"),
                // N-m
                new UsbhUnit(84, "N-m")
    };

        /// <summary>
        /// Static fields initialise in textual order, so this line must stay after the three lists.
        /// Its order is pressure, then load, then torque.
        /// </summary>
        private static List<UsbhUnit> supportedUnits = new List<UsbhUnit>(pressureUnits.Concat(loadUnits).Concat(torqueUnits));
        #endregion

        private UsbhUnit(int code, string name)
        {
            this.code = code;
            this.name = name;
        }
    }
}
