namespace BRIREREL
{
    public enum RMWifiMode
    {
        None = 0,
        AP = 1,
        Station = 2,
    }
}
