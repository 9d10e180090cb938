using System;
using System.Diagnostics;
using System.IO;
using Peldenor.Cake.Desktop;
using Peldenor.Cake.Desktop.Properties;
using Peldenor.Cake.Desktop.Services;
using Xunit;

namespace Peldenor.Tests {
	public class CakeDesktopTests {
		[Fact]
		public void TheUpdateCheckFindsTheApplicationFileInTheServersListingAndTellsWhetherItIsNewer() {
			// The running assembly's file version is the baseline, and the newer file name uses
			// its major number plus one, so the test holds whatever version is built.
			var own = Version.Parse(FileVersionInfo.GetVersionInfo(typeof(CheckForUpdateService).Assembly.Location).FileVersion);
			using (var server = new StandInUpdateServer()) {
				// The update service takes the server address from the saved settings, so this
				// must be set before any check runs.
				Settings.Default.UpdateServerAddress = server.Address;
				File.WriteAllText(Path.Combine(server.Folder, "readme.txt"), "notes");
				Directory.CreateDirectory(Path.Combine(server.Folder, "archive"));
				// A text file and a folder are not application files, so with no application file
				// in the listing the check returns null.
				Assert.Null(CheckForUpdateService.LatestApplicationDownloadFileName());

				var newer = string.Format("Peldenor_Digital_Transducer_Application_{0}.0.0.zip", own.Major + 1);
				var path = Path.Combine(server.Folder, newer);
				File.WriteAllBytes(path, new byte[1234]);
				File.SetLastWriteTimeUtc(path, new DateTime(2021, 3, 4, 14, 5, 0));
				var info = CheckForUpdateService.LatestApplicationDownloadFileName();
				Assert.Equal(server.Address + newer, info.FtpLocation);
				Assert.Equal(new Version(own.Major + 1, 0, 0), info.Version);
				Assert.Equal(1234, info.FileSize);
				// The time set on the file must come back unchanged through the listing.
				Assert.Equal(new DateTime(2021, 3, 4, 14, 5, 0), info.LastModified);
				Assert.True(CheckForUpdateService.IsUpdate(info));

				// The running version itself is no update.
				File.Delete(path);
				// The only application file now carries the first three parts of the running
				// version, and it uses a different prefix and extension, so IsUpdate must return
				// false.
				File.WriteAllText(Path.Combine(server.Folder, "Peldenor_USBH_Application_" + own.ToString(3) + ".exe"), "same");
				Assert.False(CheckForUpdateService.IsUpdate(CheckForUpdateService.LatestApplicationDownloadFileName()));
			}
		}

		[Fact]
		public void TheCrashReportHoldsTheUserMessageTheExceptionAndTheTraceFileTheListenerStillWrites() {
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"))).FullName;
			try {
				var traceFile = Path.Combine(folder, "trace.txt");
				var report = Path.Combine(folder, "report.txt");
				// The listener keeps the trace file open while the report is written, so the
				// report reads a file that another writer still holds. Flush puts the line on disk
				// before that read.
				using (var listener = new TextWriterTraceListener(traceFile)) {
					listener.WriteLine("Sensor detected");
					listener.Flush();
					AppCrashReport.WriteReport(report, "It stopped charting", new InvalidOperationException("Bad state"), traceFile);
				}
				var text = File.ReadAllText(report);
				Assert.Contains("It stopped charting", text);
				Assert.Contains("System.InvalidOperationException: Bad state", text);
				Assert.Contains("Sensor detected", text);
			} finally {
				// The recursive delete removes the trace and report files even when an assertion
				// fails.
				Directory.Delete(folder, true);
			}
		}
	}
}
