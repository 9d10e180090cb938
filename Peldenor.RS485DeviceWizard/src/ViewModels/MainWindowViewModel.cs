namespace Peldenor.RS485DeviceWizard.ViewModels
{
    using Peldenor.RS485DeviceWizard.Resources;
    using Peldenor.RS485DeviceWizard.Services;
    using Peldenor.RS485DeviceWizard.Views;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the view model for the Main Window.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModels.MainWindowViewModel"/> class.
        /// </summary>
        public MainWindowViewModel(IRS485DeviceService inlineService)
        {
            this.inlineService = inlineService;
            this.InitializePages();
        }

        #region Public Properties

        /// <summary>
        /// Gets the brand tag line.
        /// </summary>
        public string BrandTagLine
        {
            get
            {
                return Strings.BrandTagLine;
            }
        }

        /// <summary>
        /// Gets the title of the main window.
        /// </summary>
        public string Title
        {
            get
            {
                if (this.CurrentPage == null)
                {
                    return Strings.AppTitle;
                }
                else
                {
                    // DisplayName + AppTitle Format with Name {0}
                    return string.Format("{0} - " + Strings.AppTitle, this.CurrentPage.DisplayName);
                }
            }
        }

        /// <summary>
        /// Gets a collection of the wizard pages.
        /// </summary>
        public ObservableCollection<WizardPageViewModelBase> WizardPages { get; private set; }

        /// <summary>
        /// Gets a value representing the index of the current page.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                return this.currentPageIndex;
            }

            private set
            {
                if (Set(() => this.CurrentPageIndex, ref this.currentPageIndex, value))
                {
                    RaisePropertyChanged(() => this.CurrentPage);
                    RaisePropertyChanged(() => this.Title);
                }
            }
        }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        public WizardPageViewModelBase CurrentPage
        {
            get
            {
                return this.WizardPages[this.currentPageIndex];
            }
        }

        /// <summary>
        /// Gets the show help command.
        /// </summary>
        public RelayCommand ShowHelpCommand
        {
            get
            {
                return this.showHelpCommand ?? (this.showHelpCommand = new RelayCommand(() =>
                {
                    HelpWindow wind = new HelpWindow();
                    HelpViewModel vm = new HelpViewModel(this.inlineService);
                    wind.DataContext = vm;
                    wind.Owner = Application.Current.MainWindow;
                    wind.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return this.cancelCommand ??
                    (this.cancelCommand = new RelayCommand(
                        this.ExecuteCancelCommand,
                        this.CanExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Gets the move next page command.
        /// </summary>
        public RelayCommand MoveNextPageCommand
        {
            get
            {
                return this.moveNextPageCommand ??
                    (this.moveNextPageCommand = new RelayCommand(
                        this.ExecuteMoveNextPageCommand,
                        this.CanExecuteMoveNextPageCommand));
            }
        }

        /// <summary>
        /// Gets the move previous page.
        /// </summary>
        public RelayCommand MovePreviousPageCommand
        {
            get
            {
                return this.movePreviousPageCommand ??
                    (this.movePreviousPageCommand = new RelayCommand(
                        this.ExecuteMovePreviousPageCommand,
                        this.CanExecuteMovePreviousPageCommand));
            }
        }

        #endregion
        #region ICommand Callback Methods

        /// <summary>
        /// Determines whether this instance [can execute cancel command].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cancel command]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCancelCommand()
        {
            return this.CurrentPage == null || !this.CurrentPage.IsBusy;
        }

        /// <summary>
        /// Executes the cancel command.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            if (this.CanExecuteCancelCommand())
            {
                if (this.CurrentPageIndex + 1 >= this.WizardPages.Count)
                {
                    // Success, setup another sensor
                    this.CurrentPage.IsCurrentPage = false;
                    this.CurrentPageIndex = 0;
                    this.CurrentPage.SelectedDevice = null;
                    this.CurrentPage.IsCurrentPage = true;
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute move next page command].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can execute move next page command]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteMoveNextPageCommand()
        {
            return this.CurrentPage != null &&
                this.CurrentPage.IsValid() &&
                !this.CurrentPage.IsBusy;
        }

        /// <summary>
        /// Executes the move next page command.
        /// </summary>
        private void ExecuteMoveNextPageCommand()
        {
            if (this.CanExecuteMoveNextPageCommand())
            {
                int oldIndex = this.CurrentPageIndex;
                int newIndex = this.CurrentPageIndex + 1;

                if (newIndex >= this.WizardPages.Count)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    WizardPageViewModelBase oldPage = this.CurrentPage;

                    oldPage.IsCurrentPage = false;
                    this.CurrentPageIndex = newIndex;

                    if (this.CurrentPage is ProgramDevicePageViewModel)
                    {
                        List<string> message = new List<string>();
                        message.Add(string.Format(Strings.OverwriteDeviceSettingsPrompt, oldPage.SelectedDevice.SerialNumber));

                        var res = MessageBox.Show(Application.Current.MainWindow,
                           string.Join(Environment.NewLine, message),
                           Strings.OverwriteDeviceSettingsCaption,
                           MessageBoxButton.OKCancel,
                           MessageBoxImage.Warning,
                           MessageBoxResult.Cancel);

                        if (res != MessageBoxResult.OK)
                        {
                            this.CurrentPageIndex = oldIndex;
                            newIndex = oldIndex;
                        }
                    }

                    this.CurrentPage.SelectedDevice = oldPage.SelectedDevice;
                    this.CurrentPage.DeviceConfiguration = oldPage.DeviceConfiguration;

                    if ((newIndex + 1) >= this.WizardPages.Count)
                    {
                        // This is the last page, update next button label to Exit
                        this.CurrentPage.NextButtonLabel = Strings.ExitButtonLabel;
                        this.CurrentPage.CancelButtonLabel = Strings.SetupAnotherSensorButtonLabel;
                    }

                    this.CurrentPage.IsCurrentPage = true;
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute move previous page command].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can execute move previous page command]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteMovePreviousPageCommand()
        {
            return this.CurrentPageIndex > 0 && !this.CurrentPage.IsBusy;
        }

        /// <summary>
        /// Executes the move previous page command.
        /// </summary>
        private void ExecuteMovePreviousPageCommand()
        {
            if (this.CanExecuteMovePreviousPageCommand())
            {
                int newIndex = this.CurrentPageIndex - 1;

                WizardPageViewModelBase oldPage = this.CurrentPage;

                if (newIndex < 0)
                {
                    newIndex = 0;
                }

                this.CurrentPage.IsCurrentPage = false;

                this.CurrentPageIndex = newIndex;

                this.CurrentPage.SelectedDevice = oldPage.SelectedDevice;
                this.CurrentPage.DeviceConfiguration = oldPage.DeviceConfiguration;

                this.CurrentPage.IsCurrentPage = true;
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Initializes the pages.
        /// </summary>
        private void InitializePages()
        {
            this.WizardPages = new ObservableCollection<WizardPageViewModelBase>();
            this.WizardPages.Add(new WelcomePageViewModel(this.inlineService));
            this.WizardPages.Add(new ConfigureDevicePageViewModel(this.inlineService));
            this.WizardPages.Add(new ProgramDevicePageViewModel(this.inlineService));
            this.CurrentPage.IsCurrentPage = true;
        }

        #endregion
        #region Private Member Methods

        /// <summary>
        /// The _currently selected page
        /// </summary>
        private int currentPageIndex;

        /// <summary>
        /// _command (RelayCommand) for the show help Command ICommand
        /// </summary>
        private RelayCommand showHelpCommand;

        /// <summary>
        /// _command (RelayCommand) for the cancel Command ICommand
        /// </summary>
        private RelayCommand cancelCommand;

        /// <summary>
        /// _command (RelayCommand) for the move next page Command ICommand
        /// </summary>
        private RelayCommand moveNextPageCommand;

        /// <summary>
        /// _command (RelayCommand) for the move previous page Command ICommand
        /// </summary>
        private RelayCommand movePreviousPageCommand;

        /// <summary>
        /// rs485 device service.
        /// </summary>
        private IRS485DeviceService inlineService;

        #endregion
    }
}
