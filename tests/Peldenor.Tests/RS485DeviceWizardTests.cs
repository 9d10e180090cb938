using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Peldenor.Devices.Products.PX409RS485;
using Peldenor.RS485DeviceWizard;
using Peldenor.RS485DeviceWizard.Services;
using Xunit;

namespace Peldenor.Tests {
	public class RS485DeviceWizardTests {
		/// <summary>
		/// Static field initializers run before the static constructor's body, so the folder exists
		/// before XDG_DATA_HOME is pointed at it.
		/// </summary>
		static readonly string dataHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rs485-wizard-" + Guid.NewGuid().ToString("N"))).FullName;

		// The wizard's log goes under the local application data folder, here a temporary one.
		static RS485DeviceWizardTests() {
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
		}

		// A line starting with # is a comment to the stand-in: the requests spell # as \x23.
		static readonly string[] Standalone = {
			@"\x23SNR\r => @SNR = 654321\r\n>", @"\x23UADR\r => @UADR = 7\r\n>",
			@"\x23*\r => @command unsupported\r\n>", @"\x23P\r => @12.345 PSI G\r\n>" };

		// The last command of each answered request, as the stand-in logged it.
		static string[] Sent(StandInDevice line, int skip) {
			// Taking the text from the last '#' drops whatever the log holds before the command,
			// leaving for example "#RSMODE 1\x0D".
			return line.Requests.Skip(skip).Select(r => r.Substring(r.LastIndexOf('#'))).ToArray();
		}

		[Fact]
		public void DetectionListsEachBusAndReadingADeviceTakesItsBusAddresses() {
			using (var standalone = new StandInDevice(null, Standalone.Concat(new[] {
				@"\x23RSMODE\r => @RSMODE = 0\r\n>", @"\x23ANAEN\r => @ANAEN = 1\r\n>",
				@"\x23RSMODE 1\r => @RSMODE = 1\r\n>", @"\x23007TERM\r => @007TERM = 1\r\n>", @"\x23007RSMODE 0\r => @007RSMODE = 0\r\n>" }).ToArray()))
			using (var network = new StandInDevice(null, @"\x23005SNR\r => @005SNR = 123456\r\n>", @"\x23009SNR\r => @009SNR = 222222\r\n>",
				@"\x23005RSMODE\r => @005RSMODE = 1\r\n>", @"\x23005ANAEN\r => @005ANAEN = 0\r\n>", @"\x23005TERM\r => @005TERM = 0\r\n>")) {
				var service = new RS485DeviceService();
				// The welcome page detects port by port.
				var single = service.DetectRS485Devices(standalone.Link).Single();
				// The standalone device takes its address 7 from the UADR reply.
				Assert.Equal(new object[] { standalone.Link, "654321", 7, true }, new object[] { single.PortName, single.SerialNumber, single.UnitAddress, single.IsStandalone });
				Assert.Equal(new[] { 7 }, service.AddressesInUse);
				var addressed = service.DetectRS485Devices(network.Link).ToList();
				Assert.Equal(new[] { "123456", "222222" }, addressed.Select(d => d.SerialNumber));
				Assert.Equal(new[] { 5, 9 }, addressed.Select(d => d.UnitAddress));
				Assert.All(addressed, d => Assert.False(d.IsStandalone));
				Assert.Equal(new[] { 5, 9 }, service.AddressesInUse.OrderBy(a => a));

				// Reading the selected device makes its bus's addresses those in use.
				int before = standalone.Requests.Length;
				var configuration = service.ReadConfiguration(single);
				Assert.Equal(new[] { 7 }, service.AddressesInUse);
				Assert.Equal(7, configuration.UnitAddress);
				Assert.Equal(PX409RS485Protocol.RSMode.RS485SingleChannel, configuration.RSMode);
				Assert.True(configuration.IsAnalogOutputEnabled);
				// TERM answers 1 at 007 only after RSMODE 1 has put the device in multi-channel
				// mode.
				Assert.True(configuration.IsTerminalResistorEnabled);
				// The termination is read in multi-channel mode, then the device goes back to its mode.
				Assert.Equal(new[] { "#RSMODE 1\\x0D", "#007TERM\\x0D", "#007RSMODE 0\\x0D" }, Sent(standalone, before).Skip(6));

				// Every query to the addressed device carries its 005 prefix, and the replies give
				// multi-channel mode with analog output and termination both off.
				configuration = service.ReadConfiguration(addressed[0]);
				Assert.Equal(new[] { 5, 9 }, service.AddressesInUse.OrderBy(a => a));
				Assert.Equal(new object[] { 5, PX409RS485Protocol.RSMode.RS485MultiChannel, false, false },
					new object[] { configuration.UnitAddress, configuration.RSMode, configuration.IsAnalogOutputEnabled, configuration.IsTerminalResistorEnabled });

				// No exchange answers address 6 on the network line, so reading a device that was
				// never detected there throws InvalidOperationException.
				Assert.Throws<InvalidOperationException>(() => service.ReadConfiguration(new DetectedRS485Info { PortName = network.Link, UnitAddress = 6 }));
			}
		}

		[Fact]
		public async Task WriteConfigurationSendsTheAddressAndSettingsAndReportsItsProgress() {
			using (var standalone = new StandInDevice(null, Standalone.Concat(new[] {
				@"\x23ANAEN 0\r => @ANAEN = 0\r\n>", @"\x23UADR 12\r => @UADR = 12\r\n>",
				@"\x23RSMODE 1\r => @RSMODE = 1\r\n>", @"\x23012TERM 1\r => @012TERM = 1\r\n>" }).ToArray()))
			using (var network = new StandInDevice(null, @"\x23005SNR\r => @005SNR = 123456\r\n>", @"\x23005ANAEN 1\r => @005ANAEN = 1\r\n>",
				@"\x23005TERM 0\r => @005TERM = 0\r\n>", @"\x23005UADR 010\r => @010UADR = 10\r\n>", @"\x23010RSMODE 0\r => @010RSMODE = 0\r\n>",
				@"\x23005RSMODE\r => @005RSMODE = 1\r\n>", @"\x23005ANAEN\r => @005ANAEN = 0\r\n>", @"\x23005TERM\r => @005TERM = 1\r\n>")) {
				var service = new RS485DeviceService();
				var single = service.DetectRS485Devices(standalone.Link).Single();
				int before = standalone.Requests.Length;
				var progress = new List<int>();
				// Standalone to networking: the new address, then the mode and the termination at that address.
				await service.WriteConfiguration(single, new PX409RS485Configuration { UnitAddress = 12, RSMode = PX409RS485Protocol.RSMode.RS485MultiChannel,
					IsAnalogOutputEnabled = false, IsTerminalResistorEnabled = true }, (p, m) => progress.Add(p), false);
				// Progress is reported at the same five stages, 15 to 95, in both directions of
				// the change.
				Assert.Equal(new[] { 15, 45, 65, 85, 95 }, progress);
				// After the write's first four requests, the analog setting goes first, the
				// current address is queried, the new one is sent unpadded, and mode and
				// termination follow, the termination already under the new prefix 012.
				Assert.Equal(new[] { "#ANAEN 0\\x0D", "#UADR\\x0D", "#UADR 12\\x0D", "#RSMODE 1\\x0D", "#012TERM 1\\x0D" }, Sent(standalone, before).Skip(4));
				// The detected info is updated in place, so later calls use address 12 and treat
				// the device as networked.
				Assert.Equal(12, single.UnitAddress);
				Assert.False(single.IsStandalone);
				// The in-use set shrinks to the device's new address alone.
				Assert.Equal(new[] { 12 }, service.AddressesInUse);

				// Networking to standalone, logging the configuration before and after.
				var addressed = service.DetectRS485Devices(network.Link).Single();
				before = network.Requests.Length;
				progress.Clear();
				await service.WriteConfiguration(addressed, new PX409RS485Configuration { UnitAddress = 10, RSMode = PX409RS485Protocol.RSMode.RS485SingleChannel,
					IsAnalogOutputEnabled = true, IsTerminalResistorEnabled = false }, (p, m) => progress.Add(p), true);
				Assert.Equal(new[] { 15, 45, 65, 85, 95 }, progress);
				// On the bus every command carries the three-digit address: the settings go to 005
				// first, then UADR 010, and the mode switch comes last under the new prefix 010.
				Assert.Equal(new[] { "#005SNR\\x0D", "#005ANAEN 1\\x0D", "#005TERM 0\\x0D", "#005UADR 010\\x0D", "#010RSMODE 0\\x0D" }, Sent(network, before).Skip(4));
				Assert.Equal(10, addressed.UnitAddress);
				Assert.True(addressed.IsStandalone);
				Assert.Equal(new[] { 10 }, service.AddressesInUse);
				var log = File.ReadAllText(service.LogFilePath);
				Assert.StartsWith(dataHome, service.LogFilePath);
				Assert.Matches(@"Original Configuration for 123456 on \S+\r?\n.*\r?\n.*\r?\n    Address     :5\r?\n    RS Mode     :RS485MultiChannel\r?\n    Analog Out  :False\r?\n    Termination :True", log);
				Assert.Matches(@"New Configuration for 123456 on \S+\r?\n.*\r?\n.*\r?\n    Address     :10\r?\n    RS Mode     :RS485SingleChannel\r?\n    Analog Out  :True\r?\n    Termination :False", log);
			}
		}
	}
}
