using Newtonsoft.Json;

namespace Base.ExceptionHandler
{
    /// <summary>
    /// The signed-in session: read from the data object of a sign-in reply (JSON text; null or empty gives
    /// an empty model).
    /// </summary>
    public class UserSignProfileModel
    {
        public string user_id;
        public string token;
        public string nick_name;
        public string email;

        public UserSignProfileModel(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                JsonConvert.PopulateObject(data, this);
            }
        }
    }
}
