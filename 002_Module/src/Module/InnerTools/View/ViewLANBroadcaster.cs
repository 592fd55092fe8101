/*
 * Shows network pairing info. Start fills the app ID, target IP and Wi-Fi SSID labels and
 * subscribes to three change events, and OnDestroy unsubscribes from the same three. Broadcast
 * messages are kept as one cloned row per key in mMessageDict. Each update refreshes or creates
 * rows for the keys it contains and hides rows whose key is absent. The row whose IP equals
 * mTargetIP gets its background turned on.
 */
using System.Collections.Generic;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewLANBroadcaster : UITool
    {
        public GameObject InfoNode;
        public override string GetName()
        {
            return "组网";
        }

        /// <summary>
        /// Template row. Clones are placed under its parent, and this code never activates the
        /// template itself.
        /// </summary>
        private GameObject mModelItem;
        private string mTargetIP;
        /// <summary>
        /// Maps each broadcast key to its row. Rows are hidden rather than destroyed, so a key that
        /// disappears and later returns reuses its old row.
        /// </summary>
        private Dictionary<string, GameObject> mMessageDict = new Dictionary<string, GameObject>();
        public void Start()
        {
            mModelItem = transform.Find("Viewport/Content/BroadcastMessageNode").gameObject;
            BRIRERELServiceManager.Instance.Connection.OnBroadcastMessageChanged += OnBroadcastMessageChanged;
            BRIRERELServiceManager.Instance.Connection.OnConnectIPChanged += OnTargetIPChanged;
            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnSSIDChanged;
            string appId = BRIRERELHelper.GetAppID().ToString();
            mTargetIP = BRIRERELServiceManager.Instance.Connection.CurrentConnectIP;
            string ssid = BRIRERELNetworkManager.DefaultManager().SSID;

            InfoNode.transform.Find("AppIDValue").GetComponent<Text>().text = appId;
            // The initial values are written as they are; the "N/A" substitution for null or empty
            // values only happens in the change handlers below.
            InfoNode.transform.Find("TargetIPValue").GetComponent<Text>().text = mTargetIP;
            InfoNode.transform.Find("SSIDValue").GetComponent<Text>().text = ssid;
        }

        void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Connection.OnBroadcastMessageChanged -= OnBroadcastMessageChanged;
            BRIRERELServiceManager.Instance.Connection.OnConnectIPChanged -= OnTargetIPChanged;
            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnSSIDChanged;
            mMessageDict.Clear();
        }

        public void OnRestartUDPButtonClicked()
        {
            BRIRERELServiceManager.Instance.Connection.ReStartUDP(45678);
        }

        public void OnTargetIPChanged(string obj)
        {
            Text targetIPValue = InfoNode.transform.Find("TargetIPValue").GetComponent<Text>();
            if (string.IsNullOrEmpty(obj))
            {
                targetIPValue.text = "N/A";
            }
            else
            {
                targetIPValue.text = obj;
            }
            // The raw value is stored even when empty, and UpdateGameObject compares against that
            // raw value. Rows already shown keep their old highlight until the next broadcast
            // update, because this handler does not redraw them.
            mTargetIP = obj;
        }

        public void OnSSIDChanged(string obj)
        {
            Text ssidIPValue = InfoNode.transform.Find("SSIDValue").GetComponent<Text>();
            if (string.IsNullOrEmpty(obj))
            {
                ssidIPValue.text = "N/A";
            }
            else
            {
                ssidIPValue.text = obj;
            }
        }

        public void OnBroadcastMessageChanged(Dictionary<string, BRIRERELConnectionController.BRIRERELRobotBroadcastMessage> dict)
        {
            // First pass. Example: with rows for A and B and an update holding B and C, B's row is
            // refreshed, C gets a new clone, and both are activated.
            foreach (var pair in dict)
            {
                if (mMessageDict.ContainsKey(pair.Key))
                {
                    GameObject gameObject = mMessageDict[pair.Key];
                    UpdateGameObject(gameObject, pair.Value);
                    gameObject.SetActive(true);
                }
                else
                {
                    GameObject gameObject = GameObject.Instantiate(mModelItem, mModelItem.transform.parent);
                    UpdateGameObject(gameObject, pair.Value);
                    gameObject.SetActive(true);
                    mMessageDict.Add(pair.Key, gameObject);
                }
            }

            // Second pass. Continuing the example, A is missing from the update, so its row is
            // hidden but stays in mMessageDict.
            foreach (var pair in mMessageDict)
            {
                if (!dict.ContainsKey(pair.Key))
                {
                    mMessageDict[pair.Key].SetActive(false);
                }
            }
        }

        void UpdateGameObject(GameObject obj, BRIRERELConnectionController.BRIRERELRobotBroadcastMessage message)
        {
            // This local shadows the component's transform, so each Find below searches the row,
            // not the panel.
            Transform transform = obj.transform;
            Text ipText = transform.Find("IP").GetComponent<Text>();
            if (ipText != null)
            {
                ipText.text = message.IP;
            }
            ipText = transform.Find("AppID").GetComponent<Text>();
            if (ipText != null)
            {
                ipText.text = message.AppID.ToString();
            }
            ipText = transform.Find("MAC").GetComponent<Text>();
            if (ipText != null)
            {
                ipText.text = message.MAC;
            }
            ipText = transform.Find("Pairing").GetComponent<Text>();
            if (ipText != null)
            {
                ipText.text = message.IsPairing? "YES":"NO";
            }

            GameObject bkgnd = transform.Find("Bkgnd").gameObject;
            if (bkgnd != null)
            {
                // The highlight reflects mTargetIP as it is at the moment this row is updated.
                bkgnd.SetActive(mTargetIP == message.IP);
            }
        }
    }
}
