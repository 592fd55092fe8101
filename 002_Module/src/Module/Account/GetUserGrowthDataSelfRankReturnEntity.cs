using Newtonsoft.Json;

namespace Module.Account
{
    /// <summary>
    /// The score service's answer to a rank request: the user's own rank for one score type.
    /// </summary>
    public class GetUserGrowthDataSelfRankReturnEntity : UserGrowthDataReturnEntityBase
    {
        public GetUserGrowthDataSelfRankReturnEntityData data = new GetUserGrowthDataSelfRankReturnEntityData();

        public GetUserGrowthDataSelfRankReturnEntity(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
