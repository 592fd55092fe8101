using System.Collections.Generic;

namespace BRIREREL
{
    /// <summary>
    /// Body of the bulletin request, sent as JSON with these field names.
    /// </summary>
    public class BRIRERELBulletinRequestParam
    {
        public string app_name;
        public string env;
        public string user_id;
        public string device_uuid;
        public string country;
        public string platform;
        public string platform_version;
        public string app_version;
        public List<string> namespaces = new List<string>();
    }
}
