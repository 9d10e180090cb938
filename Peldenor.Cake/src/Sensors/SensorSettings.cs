namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// The sample rates of the high-speed sensors, in the devices' order.
    /// </summary>
    public enum PX409HighSpeedSampleRate
    {
        Sps5,
        Sps10,
        Sps20,
        Sps40,
        Sps80,
        Sps160,
        Sps320,
        Sps640,
        Sps1000
    }

    /// <summary>
    /// Whether a sensor's shunt calibration is switched on.
    /// </summary>
    public enum ShuntType
    {
        Off,
        On
    }
}
