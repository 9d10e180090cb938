using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class AppCrashDialogViewModel : ViewModelBase
    {
        private bool? dialogResult;

        public AppCrashDialogViewModel()
        {
            this.CloseDialogCommand = new RelayCommand(this.CloseDialogCommand_Executed);
            this.SaveReportCommand = new RelayCommand(this.SaveReportCommand_Executed);
        }

        /// <summary>
        /// Gets the dialog's result when dialog is closed
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this.dialogResult;
            }
            private set
            {
                this.Set(() => this.DialogResult, ref this.dialogResult, value);
            }
        }

        /// <summary>
        /// Gets the user message to display in the dialog
        /// </summary>
        public string UserMessage { get; set; }

        /// <summary>
        /// Gets the exception string to display in the dialog
        /// </summary>
        public string ExceptionString { get; set; }

        /// <summary>
        /// Gets the file path for the trace file
        /// </summary>
        public string TraceReportFilePath { get; set; }

        /// <summary>
        /// Gets a command which will save the user report
        /// </summary>
        public ICommand SaveReportCommand { get; private set; }

        /// <summary>
        /// Gets a command which will close the dialog
        /// </summary>
        public ICommand CloseDialogCommand { get; private set; }

        private void CloseDialogCommand_Executed()
        {
            this.DialogResult = false;
        }

        private void SaveReportCommand_Executed()
        {
            this.DialogResult = true;
        }
    }
}
