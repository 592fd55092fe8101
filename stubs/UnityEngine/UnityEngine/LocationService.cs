// Stand-in for UnityEngine.LocationService (location is not enabled on this desktop run).
namespace UnityEngine
{
    /// <summary>
    /// Location always reads as disabled, unlike Unity, which asks the device.
    /// </summary>
    public class LocationService
    {
        public bool isEnabledByUser
        {
            get { return false; }
        }

        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData
        {
            get { return new LocationInfo(); }
        }

        public void Start()
        {
            status = LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }
}
