/*
 * Sets up the shared MvvmLight SimpleIoc container in a static constructor and exposes its view
 * models as properties, with the locator found as the "VMLocator" resource. The container is also
 * installed as the CommonServiceLocator provider, which is how each getter resolves its instance.
 * In design mode the sensor manager is a design-time one. At run time it is an aggregate over USB,
 * RS485 and serial-port managers.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Peldenor.Cake.Desktop.Design;
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using System.Runtime.CompilerServices;

namespace Peldenor.Cake.Desktop.ViewModels
{
   public class ViewModelLocator
   {
      /// <summary>
      /// Runs once, before the first locator instance is built, so every registration exists before
      /// any getter below resolves a type.
      /// </summary>
      static ViewModelLocator()
      {
         ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

         if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
         {
            SimpleIoc.Default.Register<ISensorManager, Design.SensorManager>();
         }
         else
         {
            SimpleIoc.Default.Register<ChannelManager>();
            // The factory delays building the three hardware managers until ISensorManager is
            // first resolved.
            SimpleIoc.Default.Register<ISensorManager>(() => new AggregateSensorManager(new UsbSensorManager(),
                                                                                        new RS485SensorManager(),
                                                                                        new SerialPortSensorManager()));
         }

         SimpleIoc.Default.Register<ChannelManager>();
         SimpleIoc.Default.Register<DetectedSensorsViewModel>();
         SimpleIoc.Default.Register<ChannelGridViewModel>();
         SimpleIoc.Default.Register<ChannelLoggingViewModel>();
         SimpleIoc.Default.Register<ChannelConfigurationViewModel>();
         SimpleIoc.Default.Register<AboutDialogViewModel>();
         SimpleIoc.Default.Register<ChannelChartViewModel>();
         SimpleIoc.Default.Register<FirmwareUpdaterViewModel>();
         SimpleIoc.Default.Register<SerialPortConfigurationViewModel>();
      }

      public DetectedSensorsViewModel DetectedSensorsVM
      {
         // SimpleIoc returns one cached default instance per type, so every window reading this
         // property shares the same view model.
         get { return ServiceLocator.Current.GetInstance<DetectedSensorsViewModel>(); }
      }
      public ChannelGridViewModel ChannelGridVM
      {
         get { return ServiceLocator.Current.GetInstance<ChannelGridViewModel>(); }
      }
      public ChannelLoggingViewModel ChannelLoggingVM
      {
         get { return ServiceLocator.Current.GetInstance<ChannelLoggingViewModel>(); }
      }

      public ChannelConfigurationViewModel ChannelConfigurationVM
      {
         get { return ServiceLocator.Current.GetInstance<ChannelConfigurationViewModel>(); }
      }


      public AboutDialogViewModel AboutDialogVM
      {
         get { return ServiceLocator.Current.GetInstance<AboutDialogViewModel>(); }
      }


      public ChannelChartViewModel ChannelChartVM
      {
         get { return ServiceLocator.Current.GetInstance<ChannelChartViewModel>(); }
      }


      public FirmwareUpdaterViewModel FirmwareUpdaterVM
      {
         get { return ServiceLocator.Current.GetInstance<FirmwareUpdaterViewModel>(); }
      }
      public SerialPortConfigurationViewModel SerialPortConfigurationVM
      {
         get { return ServiceLocator.Current.GetInstance<SerialPortConfigurationViewModel>(); }
      }

   }
}
