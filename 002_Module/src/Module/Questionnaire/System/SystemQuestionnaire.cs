/*
 * Decides whether to show a questionnaire, once per login, by asking a server whether the current
 * user has already answered it. On the check event, a coroutine on UIViewRoot sends an
 * authenticated GET and passes the parsed RM_Response to a callback, which records the answer and
 * marks the check as done. The show event starts a second coroutine that polls that flag for a few
 * seconds and opens the questionnaire view only if the check finished and reported it unanswered.
 * Logout resets both flags. The remaining classes hold the slug, the app and device data model for
 * an upload, and the response parser.
 */
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using Module.Questionnaire;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Globalization;
using UI;
using UnityEngine;
using UnityEngine.Networking;
using Base.AppService;
using COMMON;
using Base.TOOL;

namespace Module.Questionnaire.System{
    public class SystemQuestionnaire : LOGIC.ISystem
    {
        /// <summary>
        /// 判断是否已经问卷过
        /// </summary>
        private bool hasQuestionnaire = true;
        /// <summary>
        /// 是否查询完成过问卷
        /// </summary>
        private bool hasCheckQuestionnaire = false;


        /// <summary>
        /// logic模块第一次加载时调用
        /// </summary>
        public void start()
        {
            EventMachine.Register(CommonEventID.Event_CheckHasQuestionnaire, OnCheckHasQuestionnaire);
            EventMachine.Register(CommonEventID.Event_TryShowQuestionnairePanel, OnTryShowQuestionnairePanel);
            EventMachine.Register(CommonEventID.Event_Logic_Logout, OnUserLogout);

            // The slug chosen here by the debug flag replaces the static default and is appended
            // to every later query.
            if (NetworkConst.isQuestionnaireDebug)
            {
                Rm_Questionnaire_Const.slug = "test_rm_questionnaire_userinfo";
            }
            else
            {
                Rm_Questionnaire_Const.slug = "rm_questionnaire_userinfo";
            }
        }

        /// <summary>
        /// 反注册，在logic模块每次被remove时触发
        /// </summary>
        public void stop()
        {
            EventMachine.Unregister(CommonEventID.Event_CheckHasQuestionnaire, OnCheckHasQuestionnaire);
            EventMachine.Unregister(CommonEventID.Event_TryShowQuestionnairePanel, OnTryShowQuestionnairePanel);
            EventMachine.Unregister(CommonEventID.Event_Logic_Logout, OnUserLogout);
        }

        /// <summary>
        /// logic模块每一帧调用一次
        /// </summary>
        public void update()
        {

        }

        private void OnCheckHasQuestionnaire(params object[] args) {
            Action <RM_Response> responseProcess = (RM_Response response) =>
            {
                if (response != null) {
                    Debuger.Log("log_ver1.0", "OnCheckHasQuestionnaire:"+ response.answered_status);
                    hasQuestionnaire = response.answered_status;
                }
                else
                {
                    // A failed or unparsable request counts as already answered, so errors never
                    // bring up the panel.
                    hasQuestionnaire = true;
                }

                // Set on both paths, so the waiting coroutine stops polling as soon as any
                // response arrives, even a null one.
                hasCheckQuestionnaire = true;
            };
            (UIViewRoot.Instance).StartCoroutine(DoQuestionnaireGet(responseProcess));
        }
        private void OnTryShowQuestionnairePanel(params object[] args)
        {
            (UIViewRoot.Instance).StartCoroutine(ICountDown());
        }

        IEnumerator ICountDown() {
            // Polls every 0.5 s while timer runs 3, 2.5 … 0, so at most seven waits, about 3.5 s,
            // pass before it gives up.
            for (float timer = 3; hasCheckQuestionnaire == false && timer >= 0; timer-= 0.5f)
            {
                yield return new WaitForSeconds(0.5f);
            }
            // If the check has not finished by then, nothing is shown and this coroutine does not
            // retry.
            if (hasCheckQuestionnaire) {
                if (!hasQuestionnaire)
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Questionnaire);
                    // Marking it answered locally stops a second show event in the same session
                    // from opening the panel again; logout undoes this.
                    hasQuestionnaire = true;
                }
                else {
                    Debuger.Log("log_ver1.0", "no need to questionnaire");
                }
            }
        }

        private void OnUserLogout(params object[] args)
        {
            // Resetting to unchecked and answered means the next user must be checked again before
            // any panel can appear.
            hasCheckQuestionnaire = false;
            hasQuestionnaire = true;
        }

        /// <summary>
        /// 查询当前用户是否已完成问卷
        /// </summary>
        IEnumerator DoQuestionnaireGet(Action<RM_Response> resCallBack)
        {
            // The debug flag selects the server as well as the slug, so test and live settings
            // stay paired; e.g. the non-debug query ends with
            // /research?slug=rm_questionnaire_userinfo.
            String url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.Questionnaire, NetworkConst.isQuestionnaireDebug) + "/research";
            url += "?slug=" + Rm_Questionnaire_Const.slug;

            Debuger.Log("log_ver1.0", "rm_questionnaire:" + url);

            UnityWebRequest request = UnityWebRequest.Get(url);
            request.method = "GET";
            // Timeout is in seconds; when it elapses, the coroutine resumes with the request
            // marked as failed.
            request.timeout = 10;
            request.certificateHandler = new BRIRERELWebRequestCertHandler();

            request.SetRequestHeader("Token", AccountManager.Instance.GetCurrentToken());
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("Accept", "application/json");
            yield return request.SendWebRequest();

            string str = "";
            // The body is read even on HTTP errors, so an error page's text still reaches the
            // parser.
            if (request.downloadedBytes > 0)
            {
                str = request.downloadHandler.text;
                Debuger.Log("log_ver1.0", "ViewQuestionnaire downloadHandler.text:" + str);
            }
            // Errors are only logged; parsing and the callback still run, and an empty body parses
            // to null.
            if (request.isHttpError)
            {
                Debuger.Log("log_ver1.0", "ViewQuestionnaire: isHttpError Result = " + request.error + ",code=" + request.responseCode);
            }
            else if (request.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "ViewQuestionnaire: isNetworkError Result = " + "NetworkError");
            }

            Debuger.Log("log_ver1.0", "ViewQuestionnaire: Result = " + str);

            // ParseServerData returns a new object or null, so the instance made here serves only
            // to call it and is then replaced.
            RM_Response response = new RM_Response();
            response = response.ParseServerData(str);
            if (resCallBack != null)
            {
                resCallBack(response);
            }
        }
    }

    /// <summary>
    /// slug is overwritten at runtime by start; ques_version is copied into each Rm_questionnaire
    /// when it is built.
    /// </summary>
    public class Rm_Questionnaire_Const
    {
        public static String slug = "rm_questionnaire_userinfo";
        public static String ques_version = "1.1";
    }

    /// <summary>
    /// 用户数据
    /// </summary>
    public class Rm_questionnaire {
        #region 行为数据（关闭浏览器，无数据）
        /// <summary>
        /// 打开浏览器次数
        /// </summary>
        [JsonProperty]
        public int open { get; set; }
        /// <summary>
        /// 关闭浏览器次数
        /// </summary>
        [JsonProperty]
        public int close { get; set; }
        /// <summary>
        /// 完成问卷提交并通过关闭浏览器
        /// </summary>
        [JsonProperty]
        public int submission { get; set; }
        #endregion

        #region 用户数据
        /// <summary>
        /// 是否选择年龄
        /// </summary>
        [JsonProperty]
        public int answer_age { get; set; }
        /// <summary>
        /// 选择是否符合用户年龄
        /// </summary>
        [JsonProperty]
        public int user_define { get; set; }
        /// <summary>
        /// 选择本人年龄
        /// </summary>
        [JsonProperty]
        public int user_age { get; set; }
        #endregion

        #region 基本数据
        /// <summary>
        /// app版本号
        /// </summary>
        [JsonProperty]
        public string app_version { get; set; }
        /// <summary>
        /// 问卷版本号
        /// </summary>
        [JsonProperty]
        public string ques_version { get; set; }
        /// <summary>
        /// 国家名称
        /// </summary>
        [JsonProperty]
        public string country { get; set; }
        /// <summary>
        /// 国家代码。需参考链接：https://www.iban.com/country-codes
        /// </summary>
        [JsonProperty]
        public string country_code { get; set; }
        /// <summary>
        /// 手机brand
        /// </summary>
        [JsonProperty]
        public string mbrand { get; set; }
        /// <summary>
        /// 手机平台，ios或android
        /// </summary>
        [JsonProperty]
        public string ostype { get; set; }
        #endregion
        /// <summary>
        /// Not set by the constructor, so both start as null.
        /// </summary>
        [JsonProperty]
        public string answer_equal_user_age { get; set; }
        [JsonProperty]
        public string answer_not_equal_user_age { get; set; }
        
        public Rm_questionnaire()
        {
            app_version = Application.version;
            ques_version = Rm_Questionnaire_Const.ques_version;

            string countryCode = BRIREREL.Base.Service.BRIRERELCountryCodeManager.defaultManager().CountryCode;
            string countryName = null;
            try
            {
                // RegionInfo throws for a null or unrecognised code; any such failure falls back
                // to the name Unknown, while country_code keeps the raw value.
                countryName = new RegionInfo(countryCode).DisplayName;
            }
            catch (Exception)
            {
                countryName = "Unknown";
            }
            country = countryName;
            country_code = countryCode;
            mbrand = BRIRERELControllerManager.Instance().GetNativeController().GetBrand();

            // Platforms are tested in this order, and any platform not matched is reported as
            // Windows.
            if (BRIRERELPlatform.IOS)
                ostype = "iOS";
            else if (BRIRERELPlatform.Android)
                ostype = "Android";
            else if (BRIRERELPlatform.MacOS)
                ostype = "MacOS";
            else
                ostype = "Windows";
        }
    }

    /// <summary>
    /// 上传给服务器的数据
    /// </summary>
    public class PostQuestionnaireModel{
        /// <summary>
        /// 对应网页的昵称
        /// </summary>
        [JsonProperty]
        public string slug { get; set; }
        /// <summary>
        /// Initialising the field builds a Rm_questionnaire, so creating a PostQuestionnaireModel
        /// immediately gathers app, country and device data.
        /// </summary>
        [JsonProperty]
        public Rm_questionnaire rm_questionnaire = new Rm_questionnaire();
    }

    public class RM_Response
    {
        [JsonProperty]
        public bool answered_status { get; set; }

        /// <summary>
        /// Expects a body shaped like {"research":{"answered_status":...}}. It returns null when
        /// the body is empty, is not a JSON object, or lacks either key, so callers must handle
        /// null.
        /// </summary>
        public RM_Response ParseServerData(string serverData)
        {
            if (string.IsNullOrEmpty(serverData))
                return null;
            JObject root = null;
            try
            {
                // A JSON array or a bare scalar makes the cast throw, and the catch turns that
                // into null, as it does for malformed text.
                root = (JObject)JsonConvert.DeserializeObject(serverData);
            }
            catch (Exception e)
            {
                Debuger.Log("log_ver1.0", "ViewQuestionnaire Parse Error: " + e.Message);
                return null;
            }

            if (root == null)
                return null;

            JToken data = root["research"];
            if (data == null)
                return null;

            data = data["answered_status"];
            if (data == null)
                return null;

            RM_Response result = new RM_Response();

            // Comparing the token's text lets both the boolean true, whose text is True, and the
            // string "true" count as answered; any other value, such as 1, gives false.
            if (string.Equals(data.ToString(), "true", StringComparison.OrdinalIgnoreCase))
                result.answered_status = true;
            else
                result.answered_status = false;

            return result;
        }

    }
}
