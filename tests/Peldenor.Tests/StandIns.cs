using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The stand-ins are shared by the whole process (the D2XX device list, COM names in the working folder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peldenor.Tests {
	/// <summary>Runs the stand-in sensor (stubs/device/device.py) on a pseudo-terminal linked at a name.</summary>
	sealed class StandInDevice : IDisposable {
		readonly Process process;
		readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"))).FullName;

		/// <param name="link">A COMn name (linked in the working folder) or null for a path in a temporary folder.</param>
		/// <param name="exchanges">Lines "request => reply" with \r, \n and \xNN escapes.</param>
		public StandInDevice(string link, params string[] exchanges) {
			Link = link ?? Path.Combine(folder, "tty");
			LogPath = Path.Combine(folder, "requests.log");
			var exchangeFile = Path.Combine(folder, "exchanges.txt");
			File.WriteAllLines(exchangeFile, exchanges);
			process = Process.Start(new ProcessStartInfo("python3") {
				Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", Script, Link, exchangeFile, LogPath),
				UseShellExecute = false
			});
			for (int i = 0; i < 100 && !File.Exists(Link); i++) {
				Thread.Sleep(50);
			}
		}

		public string Link { get; private set; }

		public string LogPath { get; private set; }

		/// <summary>The requests the stand-in answered, escaped as in the exchange file.</summary>
		public string[] Requests {
			get { return File.Exists(LogPath) ? File.ReadAllLines(LogPath) : new string[0]; }
		}

		static string Script {
			get { return Path.Combine(Repository, "stubs", "device", "device.py"); }
		}

		public static string Repository {
			get {
				var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) {
					dir = dir.Parent;
				}
				return dir.FullName;
			}
		}

		public void Dispose() {
			if (!process.HasExited) {
				process.Kill();
				process.WaitForExit();
			}
			if (File.Exists(Link) || Link.StartsWith("COM")) {
				File.Delete(Link);
			}
			Directory.Delete(folder, true);
		}
	}

	/// <summary>Runs the stand-in update server (stubs/ftp/ftpserver.py) on 127.0.0.1 over a temporary folder.</summary>
	sealed class StandInUpdateServer : IDisposable {
		readonly Process process;

		public StandInUpdateServer() {
			Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-ftp-" + Guid.NewGuid().ToString("N"))).FullName;
			// Debian's python3-pyftpdlib is installed for the system's python3.
			process = Process.Start(new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3") {
				Arguments = string.Format("\"{0}\" \"{1}\"", Path.Combine(StandInDevice.Repository, "stubs", "ftp", "ftpserver.py"), Folder),
				UseShellExecute = false,
				RedirectStandardOutput = true
			});
			Address = "ftp://127.0.0.1:" + process.StandardOutput.ReadLine().Trim() + "/";
		}

		/// <summary>The folder served, whose files the listing shows.</summary>
		public string Folder { get; private set; }

		/// <summary>The server's address, ending with a slash.</summary>
		public string Address { get; private set; }

		public void Dispose() {
			if (!process.HasExited) {
				process.Kill();
				process.WaitForExit();
			}
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>The device list of the D2XX stand-in (stubs/ftd2xx), one line a device.</summary>
	static class Ftd2xxStandIn {
		static readonly string devicesFile = Path.Combine(Path.GetTempPath(), "ftd2xx-standin-" + Process.GetCurrentProcess().Id + ".txt");

		/// <param name="devices">Lines "serial|description|type|COM number|serial line path".</param>
		public static void SetDevices(params string[] devices) {
			File.WriteAllLines(devicesFile, devices);
			Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", devicesFile);
		}

		public static string[] Devices {
			get { return File.ReadAllLines(devicesFile).Where(l => l.Length > 0).ToArray(); }
		}
	}
}
