using BRIREREL;
using BRIREREL.Base.Service;
using COMMON;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Support.View
{
    /// <summary>
    /// Support panel (MT_Support) opened over the menu by its feedback button: "ButtonClose" closes it.
    /// One button per after-sales link opens that link in the browser; "ButtonFeedBack" opens the feedback page.
    /// </summary>
    public class ViewSupport : UIView
    {
        private void Awake()
        {
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
            AddLinkButton("ButtonProductSupport", BRIRERELServerURL.AfterSaleProductSupport, BRIRERELServerURL.AfterSaleProductSupport_EDU);
            AddLinkButton("ButtonFixSupport", BRIRERELServerURL.AfterSaleFixSupport, BRIRERELServerURL.AfterSaleFixSupport_EDU);
            AddLinkButton("ButtonInstruction", BRIRERELServerURL.AfterSaleInstruction, BRIRERELServerURL.AfterSaleInstruction_EDU);
            AddLinkButton("ButtonMarkerDownload", BRIRERELServerURL.AfterSaleMarkerDownload, BRIRERELServerURL.AfterSaleMarkerDownload_EDU);
            AddLinkButton("ButtonOnlineService", BRIRERELServerURL.AfterSaleOnlineService, BRIRERELServerURL.AfterSaleOnlineService_EDU);
            AddLinkButton("ButtonTeachingVideos", BRIRERELServerURL.AfterSaleTeachingVideos, BRIRERELServerURL.AfterSaleTeachingVideos_EDU);
            AddLinkButton("ButtonForum", BRIRERELServerURL.AfterSaleForum, BRIRERELServerURL.AfterSaleForum_EDU);
            transform.Find("ButtonFeedBack").GetComponent<Button>().onClick.AddListener(OnFeedBackButtonClick);
        }

        private void AddLinkButton(string buttonName, BRIRERELServerURL url, BRIRERELServerURL eduURL)
        {
            transform.Find(buttonName).GetComponent<Button>().onClick.AddListener(() =>
            {
                // The EDU product opens the EDU page where the URL table has one.
                string urlString = null;
                if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.RoboMaster_EDU)
                {
                    urlString = GetURLString(eduURL);
                }
                Application.OpenURL(urlString ?? GetURLString(url));
            });
        }

        /// <summary>
        /// The link in the current language, or the English one where the table has none for it.
        /// </summary>
        private string GetURLString(BRIRERELServerURL url)
        {
            BRIRERELServerURLManager manager = BRIRERELServerURLManager.defaultManager();
            return manager.GetURLStringWithLanguage(url, (BRIRERELServerLanguage)Languages.CurrentLanguageType, false)
                ?? manager.GetURLStringWithLanguage(url, BRIRERELServerLanguage.English, false);
        }

        private void OnFeedBackButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_FeedBack);
        }

        private void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Support);
        }
    }
}
