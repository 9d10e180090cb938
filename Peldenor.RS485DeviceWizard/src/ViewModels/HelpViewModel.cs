/*
 * Supplies the help window with product details read from the running assembly's version resource,
 * a fixed list of bundled third-party libraries with their licenses, and a command that opens the
 * service's log file. Each dependency's license is stored as an embedded resource. Showing it
 * copies the resource to a temporary .txt file, opens that file, and deletes it once the viewer
 * process exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.RS485DeviceWizard.Resources;
using Peldenor.RS485DeviceWizard.Services;

namespace Peldenor.RS485DeviceWizard.ViewModels
{
    public class HelpViewModel : ViewModelBase
    {
        private IRS485DeviceService inlineService;
        private string viewLogFileText;
        private RelayCommand showLogFileCommand;

        /// <summary>
        /// Chains to the public constructor with a null service, which runs in full before this
        /// check; outside design mode the exception then discards the instance.
        /// </summary>
        internal HelpViewModel()
            : this(null)
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException("Must be in design mode to call this constructor.");
            }
        }

        public HelpViewModel(IRS485DeviceService inlineService)
        {
            this.inlineService = inlineService;

            // Any of these fields is null when the executable's version resource lacks it.
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            this.AppName = fileVersion.ProductName;
            this.AppDescription = fileVersion.FileDescription;
            this.AppInfoVersion = fileVersion.ProductVersion;
            this.AppFileVersion = fileVersion.FileVersion;
            this.AppCopyright = fileVersion.LegalCopyright;
            
            // LicenseResourceName is matched as a substring of the manifest resource names, so it
            // need not include the resource's namespace prefix.
            this.IncludedDependencies = new List<IncludedDependency>()
            {
                new IncludedDependency()
                {
                    Name = "MVVM Light",
                    Copyright = "Copyright © Laurent Bugnion",
                    WebsiteLink = "https://mvvmlight.codeplex.com/",
                    LicenseResourceName = "mvvmlight-mit.txt",
                },
                new IncludedDependency()
                {
                    Name = "CommonServiceLocator",
                    Copyright = "Copyright © Microsoft",
                    WebsiteLink = "http://commonservicelocator.codeplex.com",
                    LicenseResourceName = "commonservicelocator-ms-pl.txt",
                }
            };
        }

        public string AppName { get; private set; }
        public string AppDescription { get; private set; }
        public string AppInfoVersion { get; private set; }
        public string AppFileVersion { get; private set; }
        public string AppCopyright { get; private set; }

        public IEnumerable<IncludedDependency> IncludedDependencies { get; private set; }
        
        public string ViewLogFileText
        {
            get { return viewLogFileText; }
            set { Set(() => ViewLogFileText, ref viewLogFileText, value); }
        }

        public RelayCommand ShowLogFileCommand
        {
            get
            {
                // The command is created once and cached, so bindings keep using the same
                // instance.
                return showLogFileCommand ?? (showLogFileCommand = new RelayCommand(() =>
                    {
                        // Runs only after CanExecute returned true, which checked that the service
                        // exists and the log file is present; the path is not checked again here.
                        Process.Start(inlineService.LogFilePath);
                    },
                    () =>
                    {
                        // CanExecute also sets ViewLogFileText, so the button label changes only
                        // when WPF re-queries the command; with no service or no file the label
                        // reads "No log file yet".
                        bool canShow = (inlineService != null && !String.IsNullOrEmpty(inlineService.LogFilePath) && File.Exists(inlineService.LogFilePath));
                        ViewLogFileText = canShow ? "View log file" : "No log file yet";
                        return canShow;
                    }));
            }
        }

        public class IncludedDependency
        {
            private RelayCommand showLicenseCommand;
            private RelayCommand showWebsiteCommand;

            public string Name { get; set; }
            public string Copyright { get; set; }
            public string WebsiteLink { get; set; }
            public string LicenseResourceName { get; set; }

            public RelayCommand ShowLicenseCommand
            {
                get
                {
                    return showLicenseCommand ?? (showLicenseCommand = new RelayCommand(() =>
                    {
                        if (!String.IsNullOrWhiteSpace(this.LicenseResourceName))
                        {
                            var assembly = Assembly.GetExecutingAssembly();
                            // Takes the first resource whose name contains the license name, e.g.
                            // a resource ending in "mvvmlight-mit.txt".
                            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(r => r.Contains(this.LicenseResourceName));

                            string tempFilePath = null;
                            using(Stream stream = assembly.GetManifestResourceStream(resourceName))
                            {
                                if (stream != null)
                                {
                                    // GetTempFileName already creates an empty file, which is why
                                    // the copy opens it with OpenOrCreate.
                                    tempFilePath = Path.GetTempFileName();

                                    using(var fileStream = File.Open(tempFilePath, FileMode.OpenOrCreate))
                                    {
                                        stream.CopyTo(fileStream);
                                    }
                                }
                            }

                            if (!String.IsNullOrEmpty(tempFilePath))
                            {
                                // Builds a readable name beside the temp file: for example,
                                // tmp1A2B.tmp with mvvmlight-mit.txt gives
                                // tmp1A2B_mvvmlight-mit.txt in the same directory, and
                                // ChangeExtension ensures the name ends in .txt so the file opens
                                // as text.
                                string newFileName = Path.GetFileNameWithoutExtension(tempFilePath) + "_" + this.LicenseResourceName;
                                newFileName = Path.ChangeExtension(newFileName, ".txt");
                                newFileName = Path.Combine(Path.GetDirectoryName(tempFilePath), newFileName);

                                File.Move(tempFilePath, newFileName);
                                Process viewer = Process.Start(newFileName);
                                // When Process.Start returns no process, no cleanup handler is
                                // attached and the renamed file stays in the temp directory.
                                if (viewer != null)
                                {
                                    // Deletion is best effort: an IOException, e.g. while another
                                    // program still holds the file, is ignored.
                                    viewer.Exited += (sender, e) =>
                                    {
                                        try
                                        {
                                            File.Delete(newFileName);
                                        }
                                        catch (IOException)
                                        {
                                        }
                                    };
                                    // Exited is raised only once EnableRaisingEvents is true.
                                    viewer.EnableRaisingEvents = true;
                                }
                            }
                        }
                    }));
                }
            }

            public RelayCommand ShowWebsiteCommand
            {
                get
                {
                    return showWebsiteCommand ?? (showWebsiteCommand = new RelayCommand(() =>
                    {
                        // A blank link does nothing.
                        if(!String.IsNullOrWhiteSpace(this.WebsiteLink))
                        {
                            Process.Start(this.WebsiteLink);
                        }
                    }));
                }
            }
        }

    }
}
