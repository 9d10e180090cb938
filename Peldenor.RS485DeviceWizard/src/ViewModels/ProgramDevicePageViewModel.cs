namespace Peldenor.RS485DeviceWizard.ViewModels
{
    using Peldenor.Devices;
    using Peldenor.RS485DeviceWizard.Services;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Diagnostics;

    /// <summary>
    /// Represents the view model for the Program Device Page.
    /// </summary>
    public class ProgramDevicePageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Peldenor.RS485DeviceWizard.ViewModels.ProgramDevicePageViewModel"/> class.
        /// </summary>
        /// <param name="rs485Service">RS485 Service.</param>
        public ProgramDevicePageViewModel(IRS485DeviceService rs485Service)
        {
            this.rs485Service = rs485Service;
            this.DisplayName = Resources.Strings.ProgramDevicePageTitle;
        }

        /// <summary>
        /// Gets or sets the progress percentage.
        /// </summary>
        /// <value>
        /// The progress percentage.
        /// </value>
        public int ProgressPercentage
        {
            get
            {
                return this.progressPercentage;
            }

            set
            {
                this.Set(() => this.ProgressPercentage, ref this.progressPercentage, value);
            }
        }

        /// <summary>
        /// Gets or sets the progress message.
        /// </summary>
        /// <value>
        /// The progress message.
        /// </value>
        public string ProgressMessage
        {
            get
            {
                return this.progressMessage;
            }

            set
            {
                this.Set(() => this.ProgressMessage, ref this.progressMessage, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the current page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is current page; otherwise, <c>false</c>.
        /// </value>
        public override bool IsCurrentPage
        {
            get
            {
                return base.IsCurrentPage;
            }

            set
            {
                base.IsCurrentPage = value;

                if (this.IsCurrentPage)
                {
                    this.ExecuteProgramDeviceCommand();
                }
            }
        }

        /// <summary>
        /// Executes the program device command.
        /// </summary>
        private void ExecuteProgramDeviceCommand()
        {
            this.IsBusy = true;

            this.rs485Service.WriteConfiguration(
                this.SelectedDevice,
                this.DeviceConfiguration,
                (p, m) =>
                {
                    this.ProgressPercentage = p;
                    this.ProgressMessage = m;
                }, 
                true).ContinueWith(t =>
            {
                this.IsBusy = false;

                if (t.Exception != null)
                {
                    Trace.TraceError("Error while programming device: {0}", t.Exception.InnerException);
                    this.ProgressMessage = string.Format("Error while programming device: {0}", t.Exception.InnerException.Message);
                }
                else
                {
                    // Done
                    this.ProgressPercentage = 100;
                    this.ProgressMessage = "Device settings updated successfully.";
                }

                // Ask the command manager to re-run the CanExecute methods
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
            });
        }
        #region Private Fields

        /// <summary>
        /// The _progress percentage
        /// </summary>
        private int progressPercentage;

        /// <summary>
        /// The _progress message
        /// </summary>
        private string progressMessage;

        /// <summary>
        /// The RS485 device service.
        /// </summary>
        private IRS485DeviceService rs485Service;

        #endregion
    }
}
