/*
 * PollingSensor with its Sensor property returned as TSensor, cast from the base sensor.
 */
using Peldenor.Devices;
using Peldenor.Measurements;

namespace Peldenor.Cake.Sensors
{
    public class PollingSensor<TSensor> : PollingSensor where TSensor : ISensor
    {
        public PollingSensor(TSensor sensor) : base(sensor) { }

        public new TSensor Sensor { get { return (TSensor)base.Sensor; } }
    }
}
