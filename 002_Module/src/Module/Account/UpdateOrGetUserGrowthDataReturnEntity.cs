using System.Collections.Generic;
using Newtonsoft.Json;

namespace Module.Account
{
    /// <summary>
    /// The score service's answer to an update or a get: every score of the user.
    /// </summary>
    public class UpdateOrGetUserGrowthDataReturnEntity : UserGrowthDataReturnEntityBase
    {
        public List<UpdateUserGrowthDataReturnEntityData> data = new List<UpdateUserGrowthDataReturnEntityData>();

        public UpdateOrGetUserGrowthDataReturnEntity(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
