/*
 * Sets up the SimpleIoc default container behind the common service locator and hands out the
 * wizard view model from it. The constructor must run before InlineWizardVM is read, because that
 * getter resolves through ServiceLocator.Current, which the constructor configures.
 */
using System.Linq;
using Peldenor.UsbhInlineCalibrationWizard.Services;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // To be run from designer
            if (ViewModelBase.IsInDesignModeStatic)
            {
                SimpleIoc.Default.Register<IUsbhInlineService, Services.Design.UsbhInlineService>();
            }

            // To be run normally
            else
            {
                SimpleIoc.Default.Register<IUsbhInlineService, UsbhInlineService>();
            }

            SimpleIoc.Default.Register<InlineWizardViewModel>();
        }

        public InlineWizardViewModel InlineWizardVM
        {
            get { return ServiceLocator.Current.GetInstance<InlineWizardViewModel>(); }
        }
    }
}
