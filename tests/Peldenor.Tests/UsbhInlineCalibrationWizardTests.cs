using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldenor.UsbhInlineCalibrationWizard;
using Peldenor.UsbhInlineCalibrationWizard.Services;
using Xunit;

namespace Peldenor.Tests {
	public class UsbhInlineCalibrationWizardTests {
		/// <summary>
		/// Static field initializers run before the static constructor's body, so this folder
		/// exists before XDG_DATA_HOME names it.
		/// </summary>
		static readonly string dataHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "usbh-wizard-" + Guid.NewGuid().ToString("N"))).FullName;

		// The wizard's log goes under the local application data folder, here a temporary one.
		static UsbhInlineCalibrationWizardTests() {
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
		}

		readonly UsbhInlineService service = new UsbhInlineService();

		// A sensor that answers a full configuration read, every reply ending in the prompt; firmware
		// 1.1.9 (older than 1.1.14) has no OVRALRM. Its A/D reads 4194304 counts over 12.8 mV at a
		// gain of 128, so 1 mV/V at 4.096 V reads 1342177.28 counts.
		static string[] Sensor(bool newFirmware, params string[] more) {
			// The OVRALRM exchange is listed only for the new firmware, and any exchanges in more
			// come after the configuration read.
			return new[] {
				@"ENQ\r\n => USBINF\r\n" + (newFirmware ? "1.1.15.0401" : "1.1.9.0512") + @"\r\n0.000 to 100.00 PSI G\r\n>",
				@"UGAIN\r\n => UGAIN = 6\r\n>", @"SZSRAW\r\n => SZSRAW = 12000\r\n>", @"SFSRAW\r\n => SFSRAW = 4206304\r\n>",
				@"URNGL\r\n => URNGL = 0 PSI G\r\n>", @"URNGH\r\n => URNGH = 100 PSI G\r\n>",
				@"UZRAW\r\n => UZRAW = 12000\r\n>", @"UFSRAW\r\n => UFSRAW = 1354177\r\n>",
				@"UCAL0\r\n => UCAL0 = 0\r\n>", @"UCALFS\r\n => UCALFS = 100\r\n>", newFirmware ? @"OVRALRM\r\n => OVRALRM = 500 PSI G\r\n>" : ""
			}.Concat(more).ToArray();
		}

		static string[] Writes(params string[] requests) {
			// For "URNGL 0" this yields "URNGL 0\r\n => URNGL = 0 PSI G\r\n>": the reply repeats
			// the name and value, and range and alarm values get the sensor's unit; each request
			// needs exactly one space.
			return requests.Select(r => r + @"\r\n => " + r.Split(' ')[0] + " = " + r.Split(' ')[1] + (r.StartsWith("URNG") || r.StartsWith("OVRALRM") ? " PSI G" : "") + @"\r\n>").ToArray();
		}

		[Fact]
		public void DetectionFindsInlineSensorsAndReadsTheirConfiguration() {
			using (var current = new StandInDevice("COM21", Sensor(true)))
			using (var old = new StandInDevice("COM22", Sensor(false))) {
				Ftd2xxStandIn.SetDevices("IN1|USBINF|5|21|", "IN2|USBINF|5|22|", "OT3|USB-Serial|5|23|");

				var sensors = service.DetectSensors().ToList();
				// OT3 is dropped because only USBINF descriptions count, and each sensor's port
				// comes from its COM number field.
				Assert.Equal(new[] { "IN1 USBINF COM21", "IN2 USBINF COM22" }, sensors.Select(s => s.SerialNumber + " " + s.Description + " " + s.PortName));
				var configuration = service.ReadInlineSensorConfiguration(sensors[0]);
				Assert.Equal("USBINF 1.1.15.0401 PSI G", configuration.FirmwareDescription.Name + " " + configuration.FirmwareDescription.Version + " " + configuration.UserSensorScaleUnitOfMeasure);
				// GainApplied 64 is 2 to the power of the UGAIN code 6; the 16 here, against 15
				// for the old firmware, is the command length each firmware accepts.
				Assert.Equal(new double[] { 64, 12000, 4206304, 0, 100, 12000, 1354177, 0, 100, 500, 16 }, new double[] {
					configuration.GainApplied, configuration.FactoryZeroCounts, configuration.FactoryHighCounts,
					configuration.UserSensorLowScale, configuration.UserSensorHighScale,
					configuration.UserSensorLowOutputCounts, configuration.UserSensorHighOutputCounts,
					configuration.UserSensorLowOutputScaleValue, configuration.UserSensorHighOutputScaleValue,
					configuration.SensorOverloadAlarmValue, configuration.MaxCommandCharacters });
				Assert.Equal(15, service.ReadInlineSensorConfiguration(sensors[1]).MaxCommandCharacters);
			}
		}

		[Fact]
		public void AFieldCalibrationsCountsBecomeRatiometricOutputs() {
			var counts = new[] { 1354175, 1354179, 1354177, 1354176, 1354178 };
			// Each UATOD request gets one of the five counts in turn, and the only write exchange
			// is UGAIN 7, the code for gain 128.
			using (var sensor = new StandInDevice("COM24", Sensor(true, counts.Select(c => @"UATOD\r\n => \r@" + c + @"\r\n>").Concat(Writes("UGAIN 7")).ToArray()))) {
				Ftd2xxStandIn.SetDevices("IN1|USBINF|5|24|");
				var info = service.DetectSensors().Single();
				var configuration = service.ReadInlineSensorConfiguration(info);

				// as the output page reads the high output: gain 128, averaged counts, the sensor's gain restored
				service.WriteGainApplied(info, 128);
				configuration.GainApplied = 128;
				configuration.UserSensorHighOutputCounts = service.ReadCounts(info);
				service.WriteGainApplied(info, 64);
				// The five counts sum to 6770885, and 6770885 / 5 = 1354177.
				Assert.Equal(1354177, configuration.UserSensorHighOutputCounts);
				// With the zero at 12000 counts, (1354177 − 12000) / 1342177.28 ≈ 1.0 mV/V, and
				// the low output at the zero reads 0.
				Assert.Equal(1.0, configuration.UserSensorHighOutputRatiometric, 6);
				Assert.Equal(0.0, configuration.UserSensorLowOutputRatiometric, 6);
				Assert.Equal(1, sensor.Requests.Count(r => r.StartsWith("UGAIN ")));

				// datasheet entry: 1 mV/V at 10 of a 1000 range steps the gain down until the counts
				// estimated at 1000 stay below 2^26, keeping the outputs
				configuration.UserSensorHighOutputScaleValue = 10;
				configuration.UserSensorHighScale = 1000;
				configuration.RecalculateTargetGain();
				// At 1 mV/V for 10 of 1000, full scale reads 100 mV/V: 134217728 counts (2^27) at
				// gain 128 and 2^26 at 64, neither below 2^26, so the gain drops to 32, which
				// gives 2^25.
				Assert.Equal(32, configuration.GainApplied);
				// The counts are rescaled with the gain, so the high output stays at 1 mV/V.
				Assert.Equal(1.0, configuration.UserSensorHighOutputRatiometric, 5);
			}
		}

		[Fact]
		public void WritingAConfigurationSendsItsCommandsAndLogsTheOldAndNew() {
			using (var current = new StandInDevice("COM25", Sensor(true, Writes("URNGL 0", "URNGH 200", "UUNITS 33", "UGAIN 5", "UZRAW 49747",
				"UFSRAW 1049747", "UCAL0 0", "UCALFS 100", "OVRALRM 750"))))
			using (var old = new StandInDevice("COM26", Sensor(false, Writes("URNGL 0", "URNGH 100", "UUNITS 7", "UGAIN 6", "UZRAW 49747",
				"UFSRAW -999999", "UCAL0 0", "UCALFS 52.4873"))))
			{
				Ftd2xxStandIn.SetDevices("IN1|USBINF|5|25|", "IN2|USBINF|5|26|");
				var sensors = service.DetectSensors().ToList();
				var configuration = service.ReadInlineSensorConfiguration(sensors[0]);
				configuration.UserSensorHighScale = 200;
				configuration.UserSensorScaleUnitOfMeasure = "kPa G";
				configuration.GainApplied = 32;
				configuration.UserSensorLowOutputCounts = 49747;
				configuration.UserSensorHighOutputCounts = 1049747;
				var progress = new List<int>();
				// The last argument asks for the log, and progress comes as ten reports from 0 to
				// 95.
				service.WriteInlineSensorConfiguration(sensors[0], configuration, (p, m) => progress.Add(p), true).Wait();

				// the saturation alarm: 7549747 counts on the calibration line
				Assert.Equal(new[] { "URNGL 0", "URNGH 200", "UUNITS 33", "UGAIN 5", "UZRAW 49747", "UFSRAW 1049747", "UCAL0 0", "UCALFS 100", "OVRALRM 750" },
					current.Requests.SkipWhile(r => !r.StartsWith("URNGL ")).Select(r => r.Replace(@"\x0D\x0A", "")));
				// With 1000000 counts per 100 units between 49747 and 1049747, the alarm count
				// 7549747 is (7549747 − 49747) / 10000 = 750 units; gain 32 goes out as code 5.
				Assert.Equal(new[] { 0, 25, 30, 35, 50, 75, 80, 85, 90, 95 }, progress);
				var log = File.ReadAllText(service.LogFilePath);
				Assert.StartsWith(dataHome, service.LogFilePath);
				Assert.Contains("Original Configuration for USBINF - IN1", log);
				// The log keeps the values read before the write, so the original UFSRAW 1354177
				// appears beside the new 1049747.
				Assert.Contains("UFSRAW      :1354177", log);
				Assert.Contains("New Configuration for USBINF - IN1", log);
				Assert.Contains("UFSRAW      :1049747", log);

				// 15-character commands leave 7 for the UFSRAW counts: a high point below -999999
				// moves along the calibration line to it (and old firmware gets no OVRALRM)
				configuration = service.ReadInlineSensorConfiguration(sensors[1]);
				configuration.UserSensorLowOutputCounts = 49747;
				configuration.UserSensorHighOutputCounts = -1950253;
				// This write has no progress callback and no log.
				service.WriteInlineSensorConfiguration(sensors[1], configuration, null, false).Wait();
				Assert.Equal(new[] { "UFSRAW -999999", "UCAL0 0", "UCALFS 52.4873" }, old.Requests.SkipWhile(r => !r.StartsWith("UFSRAW ")).Select(r => r.Replace(@"\x0D\x0A", "")));
				// From UZRAW 49747 the slope is −2000000 counts per 100, so −999999 lies (−999999
				// − 49747) / −2000000 × 100 = 52.4873 along the line, and the configuration takes
				// that as its new high scale value.
				Assert.Equal(52.4873, configuration.UserSensorHighOutputScaleValue, 4);
			}
		}
	}
}
