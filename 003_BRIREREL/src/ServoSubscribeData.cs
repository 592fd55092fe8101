namespace BRIREREL
{
    /// <summary>
    /// Angle of one servo, 0 to 2048 for a full turn.
    /// </summary>
    public class ServoSubscribeData
    {
        public int ServoID;
        public int Angle;
    }
}
