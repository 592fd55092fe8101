using Newtonsoft.Json;

namespace Module.Account
{
    /// <summary>
    /// The score service's answer to a top-rank request for one score type.
    /// </summary>
    public class GetUserGrowthDataTopRankReturnEntity : UserGrowthDataReturnEntityBase
    {
        public GetUserGrowthDataTopRankReturnEntityData data = new GetUserGrowthDataTopRankReturnEntityData();

        public GetUserGrowthDataTopRankReturnEntity(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
