/*
 * Supplies an ISensorManager with five fixed sensors whose readings never change, which gives
 * bound views sensor data with no device attached. The constructor fills a private
 * ObservableCollection and publishes it through a read-only wrapper, so consumers see additions
 * and removals but cannot make them.
 */
using GalaSoft.MvvmLight;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Peldenor.Cake.Desktop.Design
{
   public class SensorManager : ISensorManager
   {
      private ObservableCollection<ISensor> sensors = new ObservableCollection<ISensor>();
      /// <summary>
      /// Wraps the same collection instead of taking a snapshot, so change notifications from
      /// sensors pass through to consumers.
      /// </summary>
      private ReadOnlyObservableCollection<ISensor> sensorsReadOnly;

      public SensorManager()
      {
         sensorsReadOnly = new ReadOnlyObservableCollection<ISensor>(sensors);

         sensors.Add(new StableSensor(new Measurement(-0.0001, Peldenor.Cake.Measures.EngineeringUnit.Inch2o103_82mm2oAv)));
         sensors.Add(new StableSensor(new Measurement(77, Peldenor.Cake.Measures.EngineeringUnit.DegreeFahrenheit)));
         sensors.Add(new StableSensor(new Measurement(20, Peldenor.Cake.Measures.EngineeringUnit.DegreeCelsius)));

         // These two differ only in pressure reference, gauge versus absolute, so both kinds of
         // reference appear in the list.
         sensors.Add(new StableSensor(new PressureMeasurement(14.3, Peldenor.Cake.Measures.EngineeringUnit.Psi, PressureReferenceType.Gauge)));
         sensors.Add(new StableSensor(new PressureMeasurement(0.0001, Peldenor.Cake.Measures.EngineeringUnit.Psi, PressureReferenceType.Absolute)));
      }

      public ReadOnlyObservableCollection<ISensor> Sensors
      {
         get { return sensorsReadOnly; }
      }

      public void DetectSensors()
      {
      }

      public void StartMonitoring()
      {
      }

      public void StopMonitoring()
      {
      }

      public void AddSensor(ISensor sensor)
      {
      }

      public bool RemoveSensor(ISensor sensor)
      {
         // Returns false when the sensor is not in the list. The read-only view raises a change
         // notification only when a removal actually happens.
         return sensors.Remove(sensor);
      }

      /// <summary>
      /// Returns the same Measurement object on every call and always reports itself initialized.
      /// All five instances share one identifier.
      /// </summary>
      private class StableSensor : ISensor
      {
         private Measurement measurement;

         public StableSensor(Measurement measurement)
         {
            this.measurement = measurement;
         }

         public string Identifier
         {
            get { return "Design Stable Sensor"; }
         }

         public string ConnectionResourceName
         {
            get { return "Connection Resource"; }
         }

         public bool IsInitialized
         {
            get { return true; }
         }

         public void Initialize()
         {
         }

         public void Close()
         {
         }

         public Measurement GetMeasurement()
         {
            return measurement;
         }

         public void Dispose()
         {
         }
      }


   }
}
