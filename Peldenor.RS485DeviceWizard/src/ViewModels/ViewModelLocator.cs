namespace Peldenor.RS485DeviceWizard.ViewModels
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using CommonServiceLocator;
    using Peldenor.RS485DeviceWizard.Services;

    /// <summary>
    /// Represents a view model locator.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The <see cref="ServiceLocator.SetLocatorProvider"/> method specifies 
        /// a method to call to retrieve a service provider for the application. 
        /// </summary>
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Register the data services that should be injected into the ViewModels
            // There are two implementations for each service, one that contains 
            // sample data for design mode, and another for real data.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                SimpleIoc.Default.Register<IRS485DeviceService, Services.Design.RS485DeviceService>();
            }
            else
            {
                SimpleIoc.Default.Register<IRS485DeviceService, Services.RS485DeviceService>();
            }

            SimpleIoc.Default.Register<MainWindowViewModel>();
        }

        /// <summary>
        /// Gets the main window view model.
        /// </summary>
        public MainWindowViewModel MainWindowVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainWindowViewModel>();
            }
        }
    }
}
