using System.Linq;
using Peldenor.Devices.IO.Ftd2xx;
using WriteFtdiSettings;
using Xunit;

namespace Peldenor.Tests {
	public class WriteFtdiSettingsTests {
		[Fact]
		public void RewritesTheDescriptionOfAPX409ThatAnswersAnotherFirmware() {
			using (var first = new StandInDevice(null, @"ENQ\r => USBPX2\r\n>"))
			using (var second = new StandInDevice(null, @"ENQ\r => USBPX2\r\n>"))
			// silent at 115200 baud: read again on the 9600-baud path of USBPX1 compatibility
			using (var compatible = new StandInDevice(null, @"ENQ\r =>", @"ENQ\r => \r\n>", @"ENQ\r => USBPX1\r\n>")) {
				Ftd2xxStandIn.SetDevices("PX1|USB Pressure|5|4|" + first.Link, "PX2|USBPX2|5|5|" + second.Link, "OT3|USB-Serial|5|6|",
					"PX4|USBPX2|5|7|" + compatible.Link);

				var px409Devices = FtdiSettingsService.FindPX409Devices().ToList();
				Assert.Equal(new[] { "PX1", "PX2", "PX4" }, px409Devices.Select(d => d.SerialNumber));
				// Where keeps only devices for which UpdateUsbSettings returns true, so PX2, whose
				// description already matches its USBPX2 reply, drops out.
				var updated = px409Devices.Where(FtdiSettingsService.UpdateUsbSettings).ToList();
				foreach (var device in updated) {
					using (var ftDevice = new FtdiDevice(device)) {
						ftDevice.Open();
						ftDevice.CyclePort();
					}
				}

				Assert.Equal(new[] { "PX1", "PX4" }, updated.Select(d => d.SerialNumber));
				// PX1 takes USBPX2 from its reply and PX4, answering USBPX1, takes USB Pressure;
				// OT3 keeps its own description.
				Assert.Equal(new[] { "USBPX2", "USBPX2", "USB-Serial", "USB Pressure" }, Ftd2xxDetection.DetectFtd2xxDevices().Select(d => d.Description));
			}
		}
	}
}
