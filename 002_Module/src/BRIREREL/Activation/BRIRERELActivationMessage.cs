/*
 * Serializable data holder pairing a request string with its result string.
 */
namespace BRIREREL.Activation
{
    [System.Serializable]
    public class BRIRERELActivationMessage
    {
        public string request;
        public string result;

        public BRIRERELActivationMessage()
        {
            
        }
    }
}
