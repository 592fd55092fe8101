using Newtonsoft.Json;

namespace Base.ExceptionHandler
{
    /// <summary>
    /// The user's profile: read from the data object of a profile reply (JSON text; null or empty gives an
    /// empty model).
    /// </summary>
    public class UserSkypixelProfileModel
    {
        public string name;
        public string country_code;
        public string gender;

        public UserSkypixelProfileModel(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                JsonConvert.PopulateObject(data, this);
            }
        }
    }
}
