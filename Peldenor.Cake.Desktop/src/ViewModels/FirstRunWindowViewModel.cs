/*
 * Shows the sensors a sensor manager currently knows about, keeping a list of row view models in
 * step with the manager's Sensors collection. Every ten seconds it asks the manager to detect
 * sensors again. Both the collection handler and the timer stay active until Cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Peldenor.Cake.Sensors;
using System.Collections.ObjectModel;
using System.Threading;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Specialized;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class FirstRunWindowViewModel : ViewModelBase
    {
        private ISensorManager usbSensorManager;
        private string firstRunMessage;

        private Timer detectTimer;

        private ObservableCollection<SensorViewModel> sensors = new ObservableCollection<SensorViewModel>();

        public FirstRunWindowViewModel(ISensorManager usbSensorManager)
            : base()
        {
            this.usbSensorManager = usbSensorManager;
            ((INotifyCollectionChanged)this.usbSensorManager.Sensors).CollectionChanged += DetectedSensors_CollectionChanged;

            foreach (ISensor s in this.usbSensorManager.Sensors)
            {
                SensorViewModel sensorViewModel = new SensorViewModel(s);
                sensors.Add(sensorViewModel);
            }

            // The first tick comes 10 seconds after construction, then every 10 seconds; a
            // System.Threading.Timer runs its callback on a thread-pool thread.
            detectTimer = new Timer(DetectTimer_Callback, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
        }


        public ObservableCollection<SensorViewModel> Sensors
        {
            get { return sensors; }
        }

        public string FirstRunMessage
        {
            get { return firstRunMessage; }
            set { Set(() => FirstRunMessage, ref firstRunMessage, value); }
        }

        /// <summary>
        /// Must run to stop the polling and release the manager's reference to this view model
        /// through the event.
        /// </summary>
        public override void Cleanup()
        {
            ((INotifyCollectionChanged)this.usbSensorManager.Sensors).CollectionChanged -= DetectedSensors_CollectionChanged;

            detectTimer.Dispose();

            base.Cleanup();
        }


        /// <summary>
        /// Removed sensors are matched to rows by reference, and every matching row is dropped; new
        /// sensors are appended in the order they arrive.
        /// </summary>
        private void DetectedSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ISensor s in e.OldItems.Cast<ISensor>())
                {
                    sensors.Where(vm => vm.Sensor == s).ToList().ForEach(vm => sensors.Remove(vm));
                }
            }
            if (e.NewItems != null)
            {
                foreach (ISensor s in e.NewItems.Cast<ISensor>())
                {
                    SensorViewModel sensorViewModel = new SensorViewModel(s);
                    sensors.Add(sensorViewModel);
                }
            }
        }

        private void DetectTimer_Callback(object state)
        {
            usbSensorManager.DetectSensors();
        }

        public class SensorViewModel : ViewModelBase
        {
            private ISensor sensor;

            private string sensorDescription;
            private string sensorAddress;

            public SensorViewModel(ISensor sensor)
                : base()
            {
                this.sensor = sensor;
                CreateDescription();
            }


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

            /// <summary>
            /// Computed once, at construction. The description defaults to the sensor's runtime
            /// type name, and USB sensors show "description (serial number) (USB)" instead. The
            /// address is always the connection resource name.
            /// </summary>
            private void CreateDescription()
            {
                sensorDescription = sensor.GetType().Name;
                sensorAddress = sensor.ConnectionResourceName;

                var usbSensor = sensor as Peldenor.Cake.Sensors.Usb.IUsbSensor;
                if (usbSensor != null)
                {
                    sensorDescription = string.Format("{0} ({1}) (USB)", usbSensor.UsbDescription, usbSensor.UsbSerialNumber);
                }
            }
        }

    }
}
