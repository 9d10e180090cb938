/*
 * Keeps a combined, read-only sensor list in step with three child managers. It copies what each
 * manager already holds at construction, then mirrors their collection-change events. Commands go
 * to the managers in the fixed order USB, RS-485, serial port, while AddSensor picks one manager
 * by sensor type. Dispose unhooks the events before disposing the managers.
 */
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Peldenor.Cake.Desktop
{
    /// <summary>
    /// One sensor manager over the USB, RS-485 and serial port managers: its Sensors follow theirs,
    /// and each call goes to every manager, or to the one that keeps that kind of sensor.
    /// </summary>
    public class AggregateSensorManager : ISensorManager, IDisposable
    {
        UsbSensorManager usbSensorManager;
        RS485SensorManager rs485SensorManager;
        SerialPortSensorManager serialPortSensorManager;

        ObservableCollection<ISensor> detectedSensors = new ObservableCollection<ISensor>();

        public AggregateSensorManager(UsbSensorManager usbSensorManager, RS485SensorManager rs485SensorManager, SerialPortSensorManager serialPortSensorManager)
        {
            this.usbSensorManager = usbSensorManager;
            this.rs485SensorManager = rs485SensorManager;
            this.serialPortSensorManager = serialPortSensorManager;

            Sensors = new ReadOnlyObservableCollection<ISensor>(detectedSensors);

            // Copying first and subscribing second means no sensor a manager already held is
            // missed. The cast is needed because ReadOnlyObservableCollection exposes
            // CollectionChanged only through INotifyCollectionChanged.
            foreach (ISensorManager manager in Managers)
            {
                foreach (ISensor sensor in manager.Sensors)
                    detectedSensors.Add(sensor);

                ((INotifyCollectionChanged)manager.Sensors).CollectionChanged += ManagerSensors_CollectionChanged;
            }
        }

        public IEnumerable<ISensorManager> Managers
        {
            // Builds a new array on each call, always in this order, which sets the order of every
            // fan-out below.
            get { return new ISensorManager[] { usbSensorManager, rs485SensorManager, serialPortSensorManager }; }
        }

        public ReadOnlyObservableCollection<ISensor> Sensors { get; private set; }

        public void DetectSensors()
        {
            foreach (ISensorManager manager in Managers)
                manager.DetectSensors();
        }

        public void StartMonitoring()
        {
            foreach (ISensorManager manager in Managers)
                manager.StartMonitoring();
        }

        public void StopMonitoring()
        {
            foreach (ISensorManager manager in Managers)
                manager.StopMonitoring();
        }

        public void AddSensor(ISensor sensor)
        {
            // The first matching test wins, and a sensor matching neither goes to the RS-485
            // manager. Nothing is added here directly; the change arrives through
            // ManagerSensors_CollectionChanged.
            if (sensor is IUsbSensor)
                usbSensorManager.AddSensor(sensor);
            else if (sensor is PlatinumSerialDeviceWrapper)
                serialPortSensorManager.AddSensor(sensor);
            else
                rs485SensorManager.AddSensor(sensor);
        }

        public bool RemoveSensor(ISensor sensor)
        {
            bool removed = false;

            foreach (ISensorManager manager in Managers)
                removed |= manager.RemoveSensor(sensor);

            return removed;
        }

        // The managers change their collections on the dispatcher thread, so this one follows there.
        void ManagerSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items go before new ones are added, so a Replace event becomes a remove followed
            // by an add.
            if (e.OldItems != null)
            {
                foreach (ISensor sensor in e.OldItems)
                    detectedSensors.Remove(sensor);
            }

            if (e.NewItems != null)
            {
                foreach (ISensor sensor in e.NewItems)
                    detectedSensors.Add(sensor);
            }
        }

        public void Dispose()
        {
            // Unhooking first keeps changes the managers make while being disposed out of this
            // list.
            foreach (ISensorManager manager in Managers)
                ((INotifyCollectionChanged)manager.Sensors).CollectionChanged -= ManagerSensors_CollectionChanged;

            usbSensorManager.Dispose();
            rs485SensorManager.Dispose();
            serialPortSensorManager.Dispose();
        }
    }
}
