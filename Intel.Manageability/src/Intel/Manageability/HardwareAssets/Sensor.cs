/*
 * Holds a sensor's validity flag and defines the sensor kinds, numbered 0 through 15.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class Sensor
    {
        public bool DataValid { get; set; }

        /// <summary>
        /// Every member has an explicit value, so reordering members does not change their numbers.
        /// </summary>
        public enum SensorTypeEnum
        {
            Unknown = 0,
            Other = 1,
            Temperature = 2,
            Voltage = 3,
            Current = 4,
            Tachometer = 5,
            Counter = 6,
            Switch = 7,
            Lock = 8,
            Humidity = 9,
            Smoke_Detection = 10,
            Presence = 11,
            Air_Flow = 12,
            Power_Consumption = 13,
            Power_Production = 14,
            Pressure = 15,
        }
    }
}
