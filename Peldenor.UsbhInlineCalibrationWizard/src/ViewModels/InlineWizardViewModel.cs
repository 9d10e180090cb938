using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.UsbhInlineCalibrationWizard.Views;
using Peldenor.UsbhInlineCalibrationWizard.Services;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
	/// <summary>
	/// View model for the wizard tool.
	/// </summary>
	public class InlineWizardViewModel : ViewModelBase
	{
		#region Fields
		private IUsbhInlineService inlineService;

		private int currentPageIndex;
		
		private RelayCommand showHelpCommand;
		private RelayCommand cancelCommand;

		private RelayCommand moveNextPageCommand;
		private RelayCommand movePreviousPageCommand;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="inlineService">The inline service to use.</param>
		public InlineWizardViewModel(IUsbhInlineService inlineService)
		{
			this.inlineService = inlineService;

			InitializePages();
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets the brand tag line.
		/// </summary>
		public String BrandTagLine
		{
			get
			{
				return Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.BrandTagLine;
			}
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		public String Title
		{
			get
			{
				if (CurrentPage != null)
				{
					return String.Format("{0} - " + Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.AppTitle, CurrentPage.DisplayName);
				}
				else
				{
					return Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.AppTitle;
				}
			}
		}

		#region WizardPages
		/// <summary>
		/// Gets the wizard pages.
		/// </summary>
		public ObservableCollection<WizardPageViewModelBase> WizardPages { get; private set; }
		#endregion WizardPages

		#region CurrentPageIndex
		/// <summary>
		/// Gets the current page index.
		/// </summary>
		public int CurrentPageIndex
		{
			get
			{
				return this.currentPageIndex;
			}
			private set
			{
				if (Set(() => CurrentPageIndex, ref currentPageIndex, value))
				{
					RaisePropertyChanged(() => CurrentPage);
					RaisePropertyChanged(() => Title);
				}
			}
		}
		#endregion CurrentPageIndex

		#region CurrentPage
		/// <summary>
		/// Gets the current page.
		/// </summary>
		public WizardPageViewModelBase CurrentPage
		{
			get
			{
				return WizardPages[this.currentPageIndex];
			}
		}
		#endregion CurrentPage
		#endregion Properties

		#region Commands
		#region ShowHelpCommand
		/// <summary>
		/// Gets the show help command.
		/// </summary>
		public RelayCommand ShowHelpCommand
		{
			get
			{
				return showHelpCommand ?? (showHelpCommand = 
					new RelayCommand(() =>
					{
						HelpWindow helpWindow = new HelpWindow();
						
						HelpViewModel helpViewModel = new HelpViewModel(inlineService);

						helpWindow.DataContext = helpViewModel;

						helpWindow.Owner = Application.Current.MainWindow;
						helpWindow.ShowDialog();
					}));
			}
		}
		#endregion ShowHelpCommand

		#region CancelCommand
		/// <summary>
		/// Gets the cancel command.
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				return cancelCommand ?? (cancelCommand =
					new RelayCommand(ExecuteCancelCommand, CanExecuteCancelCommand));
			}
		}
		#endregion CancelCommand

		#region MoveNextPageCommand
		/// <summary>
		/// Gets the move next page command.
		/// </summary>
		public RelayCommand MoveNextPageCommand
		{
			get
			{
				return moveNextPageCommand ?? (moveNextPageCommand =
					new RelayCommand(ExecuteMoveNextPageCommand, CanExecuteMoveNextPageCommand));
			}
		}
		#endregion MoveNextPageCommand

		#region MovePreviousPageCommand
		/// <summary>
		/// Gets the move previous page command.
		/// </summary>
		public RelayCommand MovePreviousPageCommand
		{
			get
			{
				return movePreviousPageCommand ?? (movePreviousPageCommand =
					new RelayCommand(ExecuteMovePreviousPageCommand, CanExecuteMovePreviousPageCommand));
			}
		}
		#endregion MovePreviousPageCommand

		#region CancelCommand
		#region CancelCommand
		/// <summary>
		/// Determines if the CancelCommand can execute.
		/// </summary>
		/// <returns>True if the CancelCommand can execute, False otherwise.</returns>
		private bool CanExecuteCancelCommand()
		{
			return CurrentPage == null || CurrentPage.IsBusy == false;
		}

		/// <summary>
		/// Handles the ExecutCancelCommand.
		/// </summary>
		private void ExecuteCancelCommand()
		{
			if (CanExecuteCancelCommand())
			{
				//on the last page, start over with another sensor
				if (CurrentPageIndex + 1 >= WizardPages.Count)
				{
					CurrentPage.IsCurrentPage = false;

					CurrentPageIndex = 0;

					CurrentPage.SelectedInlineSensor = null;

					CurrentPage.IsCurrentPage = true;

					return;
				}

				App.Current.Shutdown();
			}
		}
		#endregion CancelCommand
		#endregion CancelCommand

		#region MoveNextPageCommand
		/// <summary>
		/// Determines if the MoveNextPageCommand can execute.
		/// </summary>
		/// <returns>True if the MoveNextPageCommand can execute, False otherwise.</returns>
		private bool CanExecuteMoveNextPageCommand()
		{
			return CurrentPage != null && CurrentPage.IsValid() && CurrentPage.IsBusy == false;
		}

		/// <summary>
		/// Handles the ExecutMoveNextPageCommand.
		/// </summary>
		private void ExecuteMoveNextPageCommand()
		{
			if (CanExecuteMoveNextPageCommand())
			{
				int oldIndex = CurrentPageIndex;

				int newIndex = CurrentPageIndex + 1;

				//are we exiting the wizard?
				if (newIndex >= WizardPages.Count)
				{
					App.Current.Shutdown();

					return;
				}

				var currentPageViewModel = CurrentPage;

				currentPageViewModel.IsCurrentPage = false;

				CurrentPageIndex = newIndex;


				// If we are moving to the program page, check if the selected sensor will be overwritten.
				if (CurrentPage is ProgramPageViewModel)
				{
					var messageStringList = new List<String>();

					messageStringList.Add(Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.OverwriteSensorWarning);

					var currentSensorConfiguration = inlineService.ReadInlineSensorConfiguration(currentPageViewModel.SelectedInlineSensor);

					bool promptToOverwrite = false;

					//check if range data will be overwritten
					if ((currentPageViewModel.SensorConfiguration.UserSensorLowScale != currentSensorConfiguration.UserSensorLowScale)
						|| (currentPageViewModel.SensorConfiguration.UserSensorHighScale != currentSensorConfiguration.UserSensorHighScale))
					{
						messageStringList.Add(Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.OverwriteRangeData);
				  
						promptToOverwrite = true;
					}
					
					//check if calibration data will be overwritten
					if ((currentPageViewModel.SensorConfiguration.UserSensorLowOutputCounts != currentSensorConfiguration.UserSensorLowOutputCounts)
					   || (currentPageViewModel.SensorConfiguration.UserSensorHighOutputCounts != currentSensorConfiguration.UserSensorHighOutputCounts)
					   || (currentPageViewModel.SensorConfiguration.UserSensorLowOutputScaleValue != currentSensorConfiguration.UserSensorLowOutputScaleValue)
					   || (currentPageViewModel.SensorConfiguration.UserSensorHighOutputScaleValue != currentSensorConfiguration.UserSensorHighOutputScaleValue))
					{
						messageStringList.Add(Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.OverwriteCalibrationData);

						promptToOverwrite = true;
					}

					//prompt the user if either the range or calibration data was changed.
					if (promptToOverwrite)
					{
						MessageBoxResult result = MessageBox.Show(App.Current.MainWindow,
							string.Join(Environment.NewLine, messageStringList),
							Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.OverwriteSensorCaption,
							MessageBoxButton.OKCancel,
							MessageBoxImage.Warning
							);

						if (result != MessageBoxResult.OK)
						{
							//stay on the current page because the user chose not to overwrite.
							CurrentPageIndex = oldIndex;

							newIndex = oldIndex;
						}
					}
				}	

				//Pass information down to new page
				CurrentPage.SelectedInlineSensor = currentPageViewModel.SelectedInlineSensor;

				CurrentPage.SensorConfiguration = currentPageViewModel.SensorConfiguration;


				//Configure exit button for last page
				if (newIndex + 1 >= WizardPages.Count)
				{
					CurrentPage.NextButtonLabel = Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.ExitButtonLabel;
					CurrentPage.CancelButtonLabel = Peldenor.UsbhInlineCalibrationWizard.Resources.Strings.SetupAnotherSensorButtonLabel;
				}

				CurrentPage.IsCurrentPage = true;
			}
		}
		#endregion MoveNextPageCommand

		#region MovePreviousPageCommand
		/// <summary>
		/// Determines if the MovePreviousPageCommand can execute.
		/// </summary>
		/// <returns>True if the MovePreviousPageCommand can execute, False otherwise.</returns>
		private bool CanExecuteMovePreviousPageCommand()
		{
			return CurrentPageIndex > 0 && CurrentPage.IsBusy == false;
		}

		/// <summary>
		/// Handles the ExecutMovePreviousPageCommand.
		/// </summary>
		private void ExecuteMovePreviousPageCommand()
		{
			if(CanExecuteMovePreviousPageCommand())
			{
				int newIndex = CurrentPageIndex - 1;

				var currentPageViewModel = this.CurrentPage;

				if (newIndex < 0)
				{
					newIndex = 0;
				}

				CurrentPage.IsCurrentPage = false;

				CurrentPageIndex = newIndex;

				//Pass inline sensor information down to new page
				CurrentPage.SelectedInlineSensor = currentPageViewModel.SelectedInlineSensor;

				CurrentPage.SensorConfiguration = currentPageViewModel.SensorConfiguration;

				CurrentPage.IsCurrentPage = true;
			}
		}
		#endregion MovePreviousPageCommand
		#endregion Commands

		#region Methods
		private void InitializePages()
		{
			WizardPages = new ObservableCollection<WizardPageViewModelBase>();

			//create welcome page
			WelcomePageViewModel welcomePageViewModel = new WelcomePageViewModel(this.inlineService);

			WizardPages.Add(welcomePageViewModel);

			//config page
			ScalePageViewModel calibrationPageViewModel = new ScalePageViewModel();
			
			WizardPages.Add(calibrationPageViewModel);

			//output page
			OutputPageViewModel outputPageViewModel = new OutputPageViewModel(this.inlineService);

			WizardPages.Add(outputPageViewModel);

			//program page
			ProgramPageViewModel programPageViewModel = new ProgramPageViewModel(this.inlineService);

			WizardPages.Add(programPageViewModel);

			CurrentPage.IsCurrentPage = true;
		}
		#endregion Methods
	}
}
