/*
 * Shows a three-question questionnaire in two steps and posts the answers as JSON to a
 * questionnaire server. Awake and Start swap Step1 and Step2 around a forced layout rebuild, and
 * the start button then reveals Step2. The choice toggles enable the OK button through
 * getQuestionChoice. The submit and close buttons both build a PostQuestionnaireModel and run
 * DoQuestionnairePost on the UIViewRoot singleton, which hands the parsed reply to a callback. The
 * view asks to close itself after the close button, after a successful submit and whenever a logic
 * state is entered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Base.AppService;
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using static BRIREREL.Foundations.BaseEventMachine;
using Module.Questionnaire.System;
using Newtonsoft.Json;
using UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Module.Questionnaire.View
{
    public class ViewQuestionnaire : UIView
    {
        void Awake()
        {
            // OK stays disabled until OnToggleValueChanged sees a choice in each of the three
            // question panels.
            transform.Find("ContentPanel/Step2/Scroll View/Viewport/Content/OKButton").GetComponent<Button>().interactable = false;
            // Both handlers are registered here and removed in OnDestroy, so they live exactly as
            // long as this view object.
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            // Step2 is left active through Start on purpose: GetComponentsInChildren skips
            // inactive objects by default, so only an active Step2 gets its LayoutGroups rebuilt.
            transform.Find("ContentPanel/Step1").gameObject.SetActive(false);
            transform.Find("ContentPanel/Step2").gameObject.SetActive(true);
        }

        void Start()
        {
            // Rebuilds every active layout group now, so Step2 has correct sizes before Step1 is
            // shown in its place below.
            LayoutGroup[] componentsInChildren = GetComponentsInChildren<LayoutGroup>();
            foreach (LayoutGroup item in componentsInChildren)
                LayoutRebuilder.ForceRebuildLayoutImmediate(item.GetComponent<RectTransform>());
            transform.Find("ContentPanel/Step1").gameObject.SetActive(true);
            transform.Find("ContentPanel/Step2").gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
        }

        private void OnUIViewOpen(params object[] args)
        {
            // args[0] must be a ModuleType; any other module opening is ignored.
            ModuleType moduleType = (ModuleType)args[0];
            if (moduleType == ModuleType.MT_Menu)
            {
                Debug.LogWarning("ViewQuestionnaire:在问卷面板创建后，menu面板才创建");
                // Later siblings draw on top in Unity UI, so this keeps the questionnaire above a
                // menu that opens after it.
                transform.SetAsLastSibling();
            }
            
        }

        /// <summary>
        /// Entering any logic state closes the questionnaire; the event arguments are not read.
        /// </summary>
        private void OnLogicStateChange(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Questionnaire);
        }

        public void OnStartButtonClick()
        {
            transform.Find("ContentPanel/Step1").gameObject.SetActive(false);
            transform.Find("ContentPanel/Step2").gameObject.SetActive(true);
        }

        public void OnCloseButtonClick()
        {
            // A close is still reported, with close and open set to 1, submission 0 and every
            // answer field 0.
            PostQuestionnaireModel postQuestionnaireModel = new PostQuestionnaireModel();
            postQuestionnaireModel.slug = Rm_Questionnaire_Const.slug;
            Rm_questionnaire rm_Questionnaire = new Rm_questionnaire();
            rm_Questionnaire.close = 1;
            rm_Questionnaire.open = 1;
            rm_Questionnaire.submission = 0;
            rm_Questionnaire.answer_age = 0;
            rm_Questionnaire.user_define = 0;
            rm_Questionnaire.user_age = 0;
            rm_Questionnaire.answer_equal_user_age = "0";
            rm_Questionnaire.answer_not_equal_user_age = "0";
            postQuestionnaireModel.rm_questionnaire = rm_Questionnaire;
            global::System.Action<RM_Response> action = delegate (RM_Response response)
            {
                if (response != null)
                {
                    Debuger.Log("log_ver1.0", "OnCloseButtonClick:" + response.answered_status);
                }
                else
                {
                    Debuger.Log("log_ver1.0", "OnCloseButtonClick: 失败");
                }
                COMMON.Waitting.Value = false;
            };

            // The request runs on the UIViewRoot singleton rather than on this view, so it is not
            // tied to this view, which is closed on the next line. The callback only logs and
            // clears the waiting flag.
            U3DSingleton<UIViewRoot>.Instance.StartCoroutine(DoQuestionnairePost(postQuestionnaireModel, action));
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Questionnaire);
        }

        public void OnSubmitButtonClick()
        {
            PostQuestionnaireModel postQuestionnaireModel = new PostQuestionnaireModel();
            postQuestionnaireModel.slug = Rm_Questionnaire_Const.slug;
            Rm_questionnaire rm_Questionnaire = new Rm_questionnaire();
            rm_Questionnaire.close = 0;
            rm_Questionnaire.open = 1;
            rm_Questionnaire.submission = 1;
            // Each value is the 1-based index of the selected toggle, or -1 if none is on.
            // OnToggleValueChanged keeps OK disabled until all three are chosen.
            rm_Questionnaire.answer_age = getQuestionChoice(1);
            rm_Questionnaire.user_define = getQuestionChoice(2);
            rm_Questionnaire.user_age = getQuestionChoice(3);
            // Only the second question's answer decides how the age is filed. Choice 1 always
            // counts as equal, choice 2 runs the comparison below, and anything else counts as not
            // equal.
            if (rm_Questionnaire.user_define == 1)
            {
                rm_Questionnaire.answer_equal_user_age = rm_Questionnaire.user_age.ToString();
                rm_Questionnaire.answer_not_equal_user_age = "0";
            }
            else if (rm_Questionnaire.user_define == 2)
            {
                // The answer and age scales are offset by one: answer 3 matches age 4. Answer 1
                // also matches age 1, and answer 6 or more matches age 7 or more. If none of these
                // holds, the age is recorded as a mismatch.
                if ((rm_Questionnaire.answer_age + 1 == rm_Questionnaire.user_age) || (rm_Questionnaire.answer_age == 1 && rm_Questionnaire.user_age == 1) || (rm_Questionnaire.answer_age >= 6 && rm_Questionnaire.user_age >= 7))
                {
                    rm_Questionnaire.answer_equal_user_age = rm_Questionnaire.user_age.ToString();
                    rm_Questionnaire.answer_not_equal_user_age = "0";
                }
                else
                {
                    rm_Questionnaire.answer_equal_user_age = "0";
                    rm_Questionnaire.answer_not_equal_user_age = rm_Questionnaire.user_age.ToString();
                }
            }
            else
            {
                // Example: user_define 3, user_age 5 gives answer_equal_user_age "0" and
                // answer_not_equal_user_age "5".
                rm_Questionnaire.answer_equal_user_age = "0";
                rm_Questionnaire.answer_not_equal_user_age = rm_Questionnaire.user_age.ToString();
            }
            postQuestionnaireModel.rm_questionnaire = rm_Questionnaire;
            global::System.Action<RM_Response> action = delegate (RM_Response response)
            {
                if (response != null)
                {
                    Debuger.Log("log_ver1.0", "OnSubmitButtonClick:" + response.answered_status);
                    // On success the view shows a toast and closes. On a null response it shows a
                    // network error and stays open so the user can submit again.
                    COMMON.Toast.MakeMessage(Languages.GetTextByKey("questionnaire_submit_sucess"), ToastSheme.Sucess);
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Questionnaire);
                }
                else
                {
                    COMMON.Toast.MakeMessage(Languages.GetTextByKey("common_networkerror_toast"), ToastSheme.Error);
                    Debuger.Log("log_ver1.0", "OnSubmitButtonClick: 失败");
                }
                COMMON.Waitting.Value = false;
            };
            // The waiting flag is raised before the request starts and lowered in the callback on
            // both branches.
            COMMON.Waitting.Value = true;
            U3DSingleton<UIViewRoot>.Instance.StartCoroutine(DoQuestionnairePost(postQuestionnaireModel, action));
        }

        /// <summary>
        /// The toggle's own value is ignored; every change rescans all three questions. Example:
        /// choices 2, -1, 4 leave OK disabled.
        /// </summary>
        public void OnToggleValueChanged(bool value)
        {
            bool open = true;
            for (int i = 1; i <= 3; i++)
            {
                if (getQuestionChoice(i).Equals(-1))
                    open = false;
            }
            transform.Find("ContentPanel/Step2/Scroll View/Viewport/Content/OKButton").GetComponent<Button>().interactable = open;
        }

        //发送答题数据
        private IEnumerator DoQuestionnairePost(PostQuestionnaireModel model, global::System.Action<RM_Response> resCallBack)
        {
            //问卷调查服务器地址管理服务器
            string url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.Questionnaire, NetworkConst.isQuestionnaireDebug) + "/research";
            // The whole model, including the nested rm_questionnaire, is serialized with
            // Newtonsoft.Json as the request body.
            string data = JsonConvert.SerializeObject(model);
            Debuger.Log("log_ver1.0", "ViewQuestionnaire: model:" + data);
            byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
            // UnityWebRequest.Put is used to get an upload handler for the raw body, and the
            // method is then switched to POST.
            UnityWebRequest request = UnityWebRequest.Put(url, bodyRaw);
            request.method = "POST";
            // The timeout is in seconds.
            request.timeout = 10;
            request.certificateHandler = new BRIRERELWebRequestCertHandler();
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("Accept", "application/json");
            request.SetRequestHeader("Token", Singleton<AccountManager>.Instance.GetCurrentToken());
            yield return request.SendWebRequest();
            string result = "";
            // The body is read only when bytes arrived; otherwise result stays empty.
            if (request.downloadedBytes > 0)
            {
                result = request.downloadHandler.text;
                Debuger.Log("log_ver1.0", "ViewQuestionnaire downloadHandler.text:" + result);
            }
            // HTTP and network errors are only logged. Parsing and the callback still run
            // afterwards, so ParseServerData's result for an empty or error body decides whether
            // callers see null.
            if (request.isHttpError)
            {
                Debuger.Log("log_ver1.0", "ViewQuestionnaire: isHttpError Result = " + request.error + ",code=" + request.responseCode);

            }
            else if (request.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "ViewQuestionnaire: isNetworkError Result = NetworkError");
            }

            Debuger.Log("log_ver1.0", "ViewQuestionnaire: Result = " + result);
            RM_Response mRM_Response = new RM_Response();
            mRM_Response = mRM_Response.ParseServerData(result);
            resCallBack?.Invoke(mRM_Response);
        }

        /// <summary>
        /// Scans the ChociesPanel children in order and returns the 1-based index of the first
        /// toggle that is on. For example, the third child on gives 3. Returns -1 if the panel is
        /// missing or no toggle is on, and each child must carry a Toggle component.
        /// </summary>
        private int getQuestionChoice(int questionNum)
        {
            Transform questionPanel = transform.Find("ContentPanel/Step2/Scroll View/Viewport/Content/QuestionPanel" + questionNum + "/ChociesPanel");
            if (questionPanel != null)
            {
                for (int i = 0; i < questionPanel.childCount; i++)
                {
                    if (questionPanel.GetChild(i).GetComponent<Toggle>().isOn)
                        return i + 1;
                }
            }
            return -1;
        }
    }
}
