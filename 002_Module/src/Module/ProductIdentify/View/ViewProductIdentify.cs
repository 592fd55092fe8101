/*
 * Keeps a product panel in step with the product type held by ProductIdentifyManager, and lets the
 * user pick a different type only while no robot connection is reported. Awake subscribes to
 * product changes and to the controller's connection key. It then calls both handlers once with
 * the current values, so the UI is right before any event arrives, and OnDestroy removes both
 * subscriptions. Choosing a type goes through a SelectPanel of toggles: opening it mirrors the
 * current type onto the first two toggles, and each toggle change swaps normal and active images.
 * OK maps the selected toggle's index back to a type and hands it to the manager, whose change
 * event then redraws the background.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Module.ProductIdentify.View
{
    public class ViewProductIdentify : MonoBehaviour
    {
        private IControl mController;
        private bool IsConnect = false;
        #region override function

        private void Awake()
        {
            // The connection mode follows GlobeValue.IsSimulator; the listener below and the
            // initial IsConnect query both go through this controller.
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductChanged;
            // Applying the stored values at once makes the background match the current type even
            // if no change event fires after creation.
            OnProductChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            // OnRobotConnect reads a bool from args[0], so this direct call and every connection
            // event must carry one in that position.
            OnRobotConnect(mController.IsConnect());
        }

        private void OnDestroy()
        {
            ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductChanged;
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
        }

        private void OnProductChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            SetCurrentProductUI(category, productType);
        }

        private void OnRobotConnect(params object[] args)
        {
            bool isConnect = (bool)args[0];
            // While connected, the type cannot be changed; a disconnect enables selection again.
            if (isConnect)
                SetCanSelectProductType(false);
            else
                SetCanSelectProductType(true);
            IsConnect = isConnect;
        }

        /// <summary>
        /// 展示选择产品类型界面
        /// </summary>
        public void OnShowSelectProductTypePanel()
        {
            transform.Find("SelectPanel").gameObject.SetActive(true);

            // Only the two known types set the toggles; for Unknown the toggles keep whatever
            // state they already had.
            switch (ProductIdentifyManager.defaultManager().ProductType)
            {
                case BRIRERELProductType.RoboMaster_S1:
                    transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage1").GetComponent<Toggle>().isOn = true;
                    transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage2").GetComponent<Toggle>().isOn = false;
                    break;
                case BRIRERELProductType.RoboMaster_EP:
                    transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage1").GetComponent<Toggle>().isOn = false;
                    transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage2").GetComponent<Toggle>().isOn = true;
                    break;
            }
        }
        #endregion

        #region event listener
        /// <summary>
        /// Runs for any toggle change and repaints every child of Content, not only the changed
        /// one, so each child needs a Toggle plus NorImage and ActiveImage children.
        /// </summary>
        public void OnToggleValueChanged(bool value)
        {
            Transform contentTransform = transform.Find("SelectPanel/Scroll View/Viewport/Content");
            for (int i = 0; i < contentTransform.childCount; i++)
            {
                Transform childTransform = contentTransform.GetChild(i);
                bool isOn = childTransform.GetComponent<Toggle>().isOn;
                childTransform.Find("NorImage").gameObject.SetActive(!isOn);
                childTransform.Find("ActiveImage").gameObject.SetActive(isOn);
            }
        }

        public void OnOkButtonClick()
        {
            BRIRERELProductType selectProductType = BRIRERELProductType.BRIREREL_Unknown;
            Transform contentTransform = transform.Find("SelectPanel/Scroll View/Viewport/Content");
            // Child position decides the type: index 0 gives the first known type, index 1 the
            // second, and later children map to nothing. If several toggles are on, the highest
            // index wins; if none is on, the selection stays Unknown.
            for (int i = 0; i < contentTransform.childCount; i++)
            {
                if (contentTransform.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    if (i == 0)
                        selectProductType = BRIRERELProductType.RoboMaster_S1;
                    else if (i == 1)
                        selectProductType = BRIRERELProductType.RoboMaster_EP;
                }
            }

            // The manager is called only when the choice differs from the stored type; its change
            // event then reaches OnProductChanged, which redraws the background.
            if (selectProductType != ProductIdentifyManager.defaultManager().ProductType)
            {
                ProductIdentifyManager.defaultManager().ChangeCurrentProductType(BRIRERELProductCategory.Web, selectProductType);
            }

            OpenCloseSelectPanel(false);
        }

        public void OnCancelButtonClick()
        {
            OpenCloseSelectPanel(false);
        }
        #endregion

        #region private function
        private void OpenCloseSelectPanel(bool open)
        {
            if (open)
                transform.Find("SelectPanel").gameObject.SetActive(true);
            else
                transform.Find("SelectPanel").gameObject.SetActive(false);
        }


        private void SetCurrentProductUI(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            string productName = "";
            switch (productType)
            {
                // Unknown shows the same background image as the first known type.
                case BRIRERELProductType.BRIREREL_Unknown:
                    productName = "Unknown";
                    transform.Find("BgImage/S1Image").gameObject.SetActive(true);
                    transform.Find("BgImage/EPImage").gameObject.SetActive(false);
                    break;
                case BRIRERELProductType.RoboMaster_S1:
                    productName = "ROBOMASTER S1";
                    transform.Find("BgImage/S1Image").gameObject.SetActive(true);
                    transform.Find("BgImage/EPImage").gameObject.SetActive(false);
                    break;
                case BRIRERELProductType.RoboMaster_EP:
                    productName = "ROBOMASTER EP";
                    transform.Find("BgImage/S1Image").gameObject.SetActive(false);
                    transform.Find("BgImage/EPImage").gameObject.SetActive(true);
                    break;
            }
            Debuger.Log("log_ver1.0", "ViewProductIdentify: change producttype:" + productName);
        }

        private void SetCanSelectProductType(bool canSelect)
        {
            if (canSelect)
            {
                transform.Find("BgImage/ChangeButton").gameObject.SetActive(true);
                transform.Find("BgImage").GetComponent<Button>().enabled = true;
            }
            else
            {
                transform.Find("BgImage/ChangeButton").gameObject.SetActive(false);
                transform.Find("BgImage").GetComponent<Button>().enabled = false;
                // Disabling selection also hides the panel, so a connection that arrives while the
                // panel is open closes it without applying any choice.
                OpenCloseSelectPanel(false);
            }
        }
        #endregion
    }
}
