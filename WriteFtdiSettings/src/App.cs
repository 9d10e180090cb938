/*
 * Runs as a one-shot startup action. It installs an assembly resolver that loads dependencies
 * embedded as resources, and a handler that reports unhandled exceptions. It then finds PX409
 * devices through FtdiSettingsService, asks the service to update each one's USB settings, and
 * port-cycles those it reports as updated. The user sees the outcome in a message box before
 * shutdown. Exit code 1 is requested when no device is found or when an unhandled exception
 * terminates the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices;

namespace WriteFtdiSettings
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Both handlers are attached before FindAndUpdateDevices is called. The device types
            // it uses are loaded when that method is first compiled, so the resolver is already in
            // place for any embedded assembly they need.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            FindAndUpdateDevices();

            // Shutdown is requested after FindAndUpdateDevices returns, including on the paths
            // where that method has already requested it.
            Shutdown();
        }

        private void FindAndUpdateDevices()
        {
            // Look for FTD2XX devices, and write all of the settings.
            var px409Devices = FtdiSettingsService.FindPX409Devices().ToList();
            // With no device found there is nothing to update, so the user is told and exit code 1
            // is requested.
            if (!px409Devices.Any())
            {
                MessageBox.Show(
                    "No PX409 devices found. Please make sure that they are plugged in and " +
                        "detected by Windows. Then run this application again.",
                    "No PX409 Devices Found",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                Shutdown(1);
                return;
            }

            // Only devices for which UpdateUsbSettings returns true are kept. The rest are treated
            // as needing no change, as the messages below say, and are neither cycled nor listed.
            var updatedDevices = new List<FTDeviceInfoNode>();
            foreach (var device in px409Devices)
            {
                if (FtdiSettingsService.UpdateUsbSettings(device))
                {
                    updatedDevices.Add(device);
                }
            }

            if (!updatedDevices.Any())
            {
                // Tell the user that we found, but didn't need to update, the devices.
                string noUpdateMessage = "{0} PX409 device was found. It did not require updating.";
                string noUpdateMessagePlural = "{0} PX409 devices were found. None of them require updating.";
                // Singular text for exactly one device, plural otherwise. For example, 3 gives "3
                // PX409 devices were found. None of them require updating."
                MessageBox.Show(
                    string.Format(
                        px409Devices.Count == 1 ? noUpdateMessage : noUpdateMessagePlural,
                        px409Devices.Count),
                    "No Updates Needed",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                Shutdown();
                return;
            }

            foreach (var updatedDevice in updatedDevices)
            {
                // Each updated device is opened and its port cycled, and the using block disposes
                // the device right after.
                using (FtdiDevice ftDevice = new FtdiDevice(updatedDevice))
                {
                    ftDevice.Open();
                    ftDevice.CyclePort(); //http://www.ftdichip.com/Support/Documents/AppNotes/AN_232B-05_Data_Throughput.pdf
                }
            }

            // Tell the user that we found, and updated, the devices.
            string foundMessageFormat = "{0} PX409 device was found. {1} required updating.\r\n\r\n{2}";
            string foundMessageFormatPlural = "{0} PX409 devices were found. {1} required updating.\r\n\r\n{2}";
            // With 3 devices found and 2 updated, serials S1 and S2, the text reads "3 PX409
            // devices were found. 2 required updating.", then a blank line, then one "S1 was
            // updated." style line per updated device.
            string messageFormat = px409Devices.Count == 1 ? foundMessageFormat : foundMessageFormatPlural;
            string fullMessage = string.Format(
                messageFormat,
                px409Devices.Count,
                updatedDevices.Count,
                string.Join("\r\n", updatedDevices.Select(d => d.SerialNumber + " was updated.")));
            MessageBox.Show(fullMessage, "Devices Updated", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        /// <summary>
        /// Shows the exception's full text, and requests exit code 1 only when the runtime reports
        /// that the process is terminating.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(
                "There was an unexpected error. Press <CTRL>+C to copy this message and paste it into a new email.\r\n\r\n" + e.ExceptionObject.ToString(),
                "Unexpected Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            if (e.IsTerminating)
            {
                Application.Current.Shutdown(1);
            }
        }

        /// <summary>
        /// This is an AssemblyResolve event handler that loads assemblies embedded as resources.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Building the required namespace and resource name to access the embedded resource
                // which holds the assembly
                var executing = Assembly.GetExecutingAssembly();
                var asmName = new AssemblyName(args.Name);
                // Requests for satellite resource assemblies are declined with null, so the
                // runtime carries on without them.
                if (asmName.Name.EndsWith("resources"))
                {
                    return null;
                }

                var resourceNames = executing.GetManifestResourceNames();
                // The first manifest resource whose name contains the requested simple name is
                // used. For example, a request for "Foo.Bar, Version=..." matches a resource named
                // like "WriteFtdiSettings.Foo.Bar.dll".
                var resourceName = resourceNames.FirstOrDefault(r => r.Contains(asmName.Name));

                if (string.IsNullOrEmpty(resourceName))
                {
                    return null;
                }

                // Loading the assembly in binary form through resource
                using (var stream = executing.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        return null;
                    }

                    // The whole resource is read into one buffer and loaded from bytes, so the
                    // loaded assembly has no file location.
                    var data = new byte[stream.Length];

                    // Reading the binary data of the embedded resource
                    stream.Read(data, 0, data.Length);

                    // Load the assembly
                    Assembly assembly = Assembly.Load(data);

                    // Return the assembly reference
                    return assembly;
                }
            }
            catch (Exception)
            {
                // Any failure returns null, the same as not finding the resource, so the runtime
                // raises its usual load error instead of this handler throwing.
                return null;
            }
        }
    }
}
