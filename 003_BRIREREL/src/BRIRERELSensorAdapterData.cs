namespace BRIREREL
{
    /// <summary>
    /// Readings of one sensor adapter: its two digital and two analogue ports.
    /// </summary>
    public class BRIRERELSensorAdapterData
    {
        public int SensorAdapterID;
        public int ValueIO1;
        public int ValueIO2;
        public int ValueADC1;
        public int ValueADC2;
    }
}
