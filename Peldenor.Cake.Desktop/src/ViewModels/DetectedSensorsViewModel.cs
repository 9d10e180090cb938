/*
 * Keeps an observable list of SensorViewModel wrappers in step with the sensor manager's Sensors
 * collection, so a view can show each detected sensor with a readable description and address. The
 * constructor subscribes to the manager's change event and then wraps the sensors already present.
 * From then on the handler adds and removes wrappers as the manager's collection changes. Cleanup
 * detaches the handler from the manager.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using CommonServiceLocator;
using System;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class DetectedSensorsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing list returned by Sensors. It stays the same instance for the object's lifetime,
        /// so bindings see each Add and Remove the handler makes.
        /// </summary>
        private ObservableCollection<SensorViewModel> sensors = new ObservableCollection<SensorViewModel>();
        private ISensorManager usbSensorManager;

        #endregion

        #region Constructors

        /// <summary>
        /// The manager's Sensors must also implement INotifyCollectionChanged, because the explicit
        /// cast below throws InvalidCastException otherwise.
        /// </summary>
        public DetectedSensorsViewModel(ISensorManager usbSensorManager)
        {
            this.usbSensorManager = usbSensorManager;
            ((INotifyCollectionChanged)this.usbSensorManager.Sensors).CollectionChanged += DetectedSensors_CollectionChanged;

            // Create collection of view models to cover all the sensors already in the manager
            foreach (var sensor in this.usbSensorManager.Sensors)
            {
                var vm = new SensorViewModel(sensor);
                sensors.Add(vm);
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<SensorViewModel> Sensors
        {
            get { return sensors; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaches the handler so the manager's event no longer references this view model or
        /// updates its list. The cast mirrors the one in the constructor.
        /// </summary>
        public override void Cleanup()
        {
            ((INotifyCollectionChanged)usbSensorManager.Sensors).CollectionChanged -= DetectedSensors_CollectionChanged;
            base.Cleanup();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Removals are handled before additions, so a Replace change (both OldItems and NewItems
        /// set) swaps the old wrapper for a new one. A change that carries neither list, such as
        /// Reset, leaves the wrappers untouched.
        /// </summary>
        private void DetectedSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If any sensors were removed from the manager, remove the view models as well.
            if (e.OldItems != null)
            {
                // Wrappers match by reference equality on the sensor, and every matching wrapper
                // is removed. ToList takes a copy of the matches first, because removing from
                // sensors while enumerating it would throw.
                foreach (var s in e.OldItems.Cast<ISensor>())
                    sensors.Where(vm => vm.Sensor == s).ToList().ForEach(vm => sensors.Remove(vm));
            }

            // If any sensors were added to the manager, add a view model to cover them.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.Cast<ISensor>())
                {
                    var vm = new SensorViewModel(item);
                    sensors.Add(vm);
                }
            }
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Wraps one sensor with display strings computed once in the constructor. They are not
        /// recomputed later and raise no change notifications.
        /// </summary>
        public class SensorViewModel : ViewModelBase
        {
            #region Fields

            private ISensor sensor;
            private string sensorDescription;
            private string sensorAddress;

            #endregion

            #region Constructors

            public SensorViewModel(ISensor sensor)
            {
                this.sensor = sensor;
                CreateDescription();
            }

            #endregion

            #region Properties

            public ISensor Sensor
            {
                get { return sensor; }
            }

            public string SensorDescription
            {
                get { return sensorDescription; }
            }

            public string SensorAddress
            {
                get { return sensorAddress; }
            }

            #endregion

            #region Helpers

            /// <summary>
            /// Starts from the runtime type name, and each matching type check then overwrites the
            /// description. The checks run in order, so a sensor matching more than one gets the
            /// last format. For example, a USB sensor with description Probe and serial 123 gets
            /// "Probe (123) (USB)". The address is ConnectionResourceName in every case.
            /// </summary>
            private void CreateDescription()
            {
                // Create default
                sensorDescription = sensor.GetType().Name;
                sensorAddress = sensor.ConnectionResourceName;

                var usb = sensor as IUsbSensor;
                if (usb != null)
                {
                    sensorDescription = String.Format("{0} ({1}) (USB)", usb.UsbDescription, usb.UsbSerialNumber);
                }

                var rs485 = sensor as PX409RS485AddressedDeviceWrapper;
                if (rs485 != null)
                {
                    sensorDescription = String.Format("PX409-485 (SN: {0} Addr: {1}) (RS485)", rs485.SerialNumber, rs485.UnitAddress);
                }

                var rs485raw = sensor as PX409RS485UnaddressedDeviceWrapper;
                if (rs485raw != null)
                {
                    sensorDescription = String.Format("PX409-485 (SN: {0} Standalone) (RS485)", rs485raw.SerialNumber);
                }
            }

            #endregion
        }

        #endregion
    }
}
