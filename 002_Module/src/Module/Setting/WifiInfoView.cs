using UnityEngine;
using UnityEngine.UI;

namespace Module.Setting
{
    /// <summary>
    /// Panel over the settings about the robot's Wi-Fi: its name and password on one page, the
    /// channel choice on the other.
    /// </summary>
    public class WifiInfoView : MonoBehaviour
    {
        public void SetInitSSIDAndPassword(string ssid, string password)
        {
            transform.Find("WifiPanel").gameObject.SetActive(true);
            transform.Find("ChannelPanel").gameObject.SetActive(false);
            SetSSIDAndPassword(ssid, password);
        }

        public void SetSSIDAndPassword(string ssid, string password)
        {
            transform.Find("WifiPanel/SSID/Text").GetComponent<Text>().text = ssid;
            transform.Find("WifiPanel/Password/Text").GetComponent<Text>().text = password;
        }

        public void OnChannelSelect()
        {
            transform.Find("WifiPanel").gameObject.SetActive(false);
            transform.Find("ChannelPanel").gameObject.SetActive(true);
        }
    }
}
