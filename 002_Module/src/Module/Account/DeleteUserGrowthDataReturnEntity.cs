using Newtonsoft.Json;

namespace Module.Account
{
    /// <summary>
    /// The score service's answer to deleting the user's scores. The delete request also succeeds
    /// with an empty body, handed over as "N/A"; then the result keeps its defaults.
    /// </summary>
    public class DeleteUserGrowthDataReturnEntity : UserGrowthDataReturnEntityBase
    {
        public DeleteUserGrowthDataReturnEntity(string json)
        {
            try
            {
                JsonConvert.PopulateObject(json, this);
            }
            catch (JsonReaderException)
            {
            }
        }
    }
}
