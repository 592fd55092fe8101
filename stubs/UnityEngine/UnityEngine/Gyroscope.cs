// Stand-in for UnityEngine.Gyroscope (a desktop has none: it reads at rest).
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }

        public float updateInterval { get; set; }

        public Quaternion attitude
        {
            get { return Quaternion.identity; }
        }

        public Vector3 rotationRate
        {
            get { return Vector3.zero; }
        }

        public Vector3 rotationRateUnbiased
        {
            get { return Vector3.zero; }
        }
    }
}
