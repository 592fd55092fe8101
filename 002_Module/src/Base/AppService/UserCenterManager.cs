/*
 * Builds and sends the account requests for login, registration, logout, password reset, SMS and
 * image verification codes, token checks and profile reads and writes. Each public call fills a
 * parameter dictionary and passes it to doAccountRequest. That method encrypts the fields listed
 * for the API in apiNeedsEncryptParam, which Init fills, then adds the -Mc headers and an
 * HMAC-SHA1 signature and hands the request to SkypixelManager. Successful logins and
 * registrations go on through OnLoginSucess and queryUserProfile, which store the profiles in
 * AccountManager and raise AccountEvent events. verifyCodeRandomKey links fetchVerifyCodeImage to
 * the later "srandom" parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using DG.Tweening;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using BRIREREL.Robot.Service;
using COMMON;
using Base.ExceptionHandler;
using Base.TOOL;
using UnityEngine;
using ZXing;
using ZXing.Common;


namespace  Base.AppService 
{
	/// <summary>
	/// Static-only helper with no instance state; everything shared lives in the two static fields
	/// below, so calls from any caller see the same encryption table and image-code key.
	/// </summary>
	public class UserCenterManager {
        #region 所有需要加密的参数
        //修改密码时，新密码需要加密
        //登录时，密码需要加密
        [HideInInspector]
        public static List<Dictionary<string, object> > apiNeedsEncryptParam = new List<Dictionary<string, object>>();
        #endregion

        #region 随机字串

        /// <summary>
        /// Holds the 16-digit string last generated by fetchVerifyCodeImage; the login, email
        /// registration and email reset calls send it as "srandom" beside a verification code, so
        /// the image must be fetched before one of those calls for the code to match. Before any
        /// fetch it is null.
        /// </summary>
        [HideInInspector]
        public static string verifyCodeRandomKey;
        #endregion

        #region 初始化
        /// <summary>
        /// Must run before any request whose fields need encryption. Each call appends a new copy
        /// of all six entries; lookups stop at the first match, so the result is the same but the
        /// list keeps growing.
        /// </summary>
        public static void Init()
        {
            InitapiNeedsEncryptParam();
        }

        private static void InitapiNeedsEncryptParam()
        {
            //修改密码时，新密码需要加密
            List<string> resetPasswordByPhone = new List<string>();
            // Both password fields are listed because resetPassWithPhone sends the same value
            // under both names and each must be encrypted on its own.
            resetPasswordByPhone.Add("password");
            resetPasswordByPhone.Add("confirmPassword");

            //登陆时，密码需要加密
            List<string> loginByPhone = new List<string>();
            loginByPhone.Add("password");
            List<string> loginByEmail = new List<string>();
            loginByEmail.Add("password");

            //注册时，密码需要加密
            List<string> registerByPhone = new List<string>();
            registerByPhone.Add("password");
            registerByPhone.Add("confirmPassword");
            List<string> registerByEmail = new List<string>();
            registerByEmail.Add("password");
            registerByEmail.Add("confirmPassword");

            //检查密码强度时，新密码需要加密
            List<string> checkWeakPassword = new List<string>();
            checkWeakPassword.Add("password");

            // Each item pairs one endpoint with its field list; encryptParamOfApi later indexes
            // the caller's dictionary with every listed name, so each name here must be a key the
            // matching public method actually adds.
            Dictionary<string, object> resetPasswordItem = new Dictionary<string, object>();
            resetPasswordItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterResetPasswordByPhone);
            resetPasswordItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, resetPasswordByPhone);
            
            Dictionary<string, object> loginByPhoneItem = new Dictionary<string, object>();
            loginByPhoneItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterLoginByPhone);
            loginByPhoneItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, loginByPhone);
            Dictionary<string, object> loginByEmailItem = new Dictionary<string, object>();
            loginByEmailItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterLoginByEmail);
            loginByEmailItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, loginByEmail);
            Dictionary<string, object> registerByPhoneItem = new Dictionary<string, object>();
            registerByPhoneItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterRegisterByPhone);
            registerByPhoneItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, registerByPhone);
            Dictionary<string, object> registerByEmailItem = new Dictionary<string, object>();
            registerByEmailItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterRegisterByEmail);
            registerByEmailItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, registerByEmail);
            Dictionary<string, object> checWeakrPasswordItem = new Dictionary<string, object>();
            checWeakrPasswordItem.Add(CommonNetConsts.UserCenter_Key_EncryptApi, BRIRERELServerURL.UserCenterCheckWeakPassword);
            checWeakrPasswordItem.Add(CommonNetConsts.UserCenter_Key_EncryptParamsKey, checkWeakPassword);

            apiNeedsEncryptParam.Add(resetPasswordItem);
            apiNeedsEncryptParam.Add(loginByPhoneItem);
            apiNeedsEncryptParam.Add(loginByEmailItem);
            apiNeedsEncryptParam.Add(registerByPhoneItem);
            apiNeedsEncryptParam.Add(registerByEmailItem);
            apiNeedsEncryptParam.Add(checWeakrPasswordItem);
        }

        #endregion

        #region 登录/获取用户信息/注册/注销

        /// <summary>
        /// Generic login that takes the area code from the caller, unlike loginWithPhone. A nonzero
        /// response code is returned through sucess, not failure, so callers must read
        /// response.code themselves. failure only receives what the request layer reports.
        /// </summary>
        public static void userLogin(string areaCode, string userName, string password, string verificationCode, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("userName", userName);
            param.Add("password", password);
            
            param.Add("areaCode", areaCode);

            // The code and the random key go together: the server can only match the typed code to
            // the image fetched with that key.
            if (!String.IsNullOrEmpty(verificationCode))
            {
                param.Add("verificationCode", verificationCode);
                param.Add("srandom", verifyCodeRandomKey);
            }


            doAccountRequest("POST", BRIRERELServerURL.UserCenterLogin, param,
            (response) =>
            {
                // Code 0 hands over to OnLoginSucess. There sucess is called with the profile
                // response from queryUserProfile, not with this login response.
                if (response.code == 0)
                {
                    OnLoginSucess(response, sucess, failure);
                }
                else
                {
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }

        /// <summary>
        /// 登陆接口
        /// </summary>
        public static void loginWithPhone(string phone, string password, string verificationCode, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", phone);
            param.Add("password", password);
            // The area code is fixed here, unlike userLogin, so this method only serves numbers
            // under that one code.
            param.Add("areaCode", "86"); 

            if (!String.IsNullOrEmpty(verificationCode))
            {
                param.Add("verificationCode", verificationCode);
                param.Add("srandom", verifyCodeRandomKey);
            }

            doAccountRequest("POST", BRIRERELServerURL.UserCenterLoginByPhone, param,
            (response) =>
            {
                if (response.code == 0)
                {
                    OnLoginSucess(response, sucess, failure);
                } else
                {
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }


        /// <summary>
        /// Same flow as loginWithPhone but keyed by email and with no area code. The password is
        /// encrypted because UserCenterLoginByEmail is in the table.
        /// </summary>
        public static void loginWithEmail(string email, string password, string verificationCode, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("email", email);
            param.Add("password", password);
            

            if (!String.IsNullOrEmpty(verificationCode))
            {
                param.Add("verificationCode", verificationCode);
                param.Add("srandom", verifyCodeRandomKey);
            }

            doAccountRequest("POST", BRIRERELServerURL.UserCenterLoginByEmail, param,
            (response) =>
            {
                if (response.code == 0)
                {
                    OnLoginSucess(response, sucess, failure);
                } else
                {
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }

        //注册
        public static void registWithPhone(string phone, string password, string smsCode, bool ifSubscription, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            // confirmPassword is filled from the same argument, so the server's match check always
            // passes; any check that two typed passwords match must happen in the UI.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", phone);
            param.Add("password", password);
            param.Add("confirmPassword", password);
            param.Add("areaCode", "86"); 
            param.Add("smsCode", smsCode); 
            // bool.ToString gives "True" or "False" with a capital first letter, and that exact
            // text is what the server receives.
            param.Add("subscription", ifSubscription.ToString()); 

            doAccountRequest("POST", BRIRERELServerURL.UserCenterRegisterByPhone, param,
            (response) =>
            {
                if (response.code == 0)
                {
                    // A successful registration logs the user straight in through the same path as
                    // a login.
                    OnLoginSucess(response, sucess, failure);
                } else
                {
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }

        public static void registWithEmail(string email, string password, string verificationCode, bool ifSubscription, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("email", email);
            param.Add("password", password);
            param.Add("confirmPassword", password); 
            param.Add("subscription", ifSubscription.ToString()); 
            if (!String.IsNullOrEmpty(verificationCode))
            {
                param.Add("verificationCode", verificationCode);
                param.Add("srandom", verifyCodeRandomKey);
            }

            doAccountRequest("POST", BRIRERELServerURL.UserCenterRegisterByEmail, param,
            (response) =>
            {
                if (response.code == 0)
                {
                    OnLoginSucess(response, sucess, failure);
                } else
                {
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }

        //根据手机号和短信验证码重置密码
        public static void resetPassWithPhone(string phone, string password, string smsCode, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            // No status check or local state change follows; the raw response goes straight to
            // sucess.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("areaCode", "86"); 
            param.Add("phone", phone);
            param.Add("password", password);
            param.Add("confirmPassword", password);
            param.Add("smsCode", smsCode);


            doAccountRequest("POST", BRIRERELServerURL.UserCenterResetPasswordByPhone, param, sucess, failure);
        }

        //根据邮箱，验证码重置密码
        public static void resetPassWithEmail(string email, string verificationCode, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            // Email reset sends no password; the server handles the rest through the given backUrl
            // and locale.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("email", email);
            param.Add("backUrl", "https://www.vendor.example");


            //locale:国际化时需要
            //中文简体  zh_CN
            //中文繁体  zh_TW
            //美国英文  en_US
            //日文      ja_JP
            switch (Languages.CurrentLanguageType)
            {
                // Maps the app language to the server's locale codes; any language not listed
                // falls back to en_US, the same as English.
                case BRIRERELLanguageType.zh:
                    param.Add("locale", "zh_CN");
                    break;
                case BRIRERELLanguageType.zhHant:
                    param.Add("locale", "zh_TW");
                    break;
                case BRIRERELLanguageType.en:
                    param.Add("locale", "en_US");
                    break;
                case BRIRERELLanguageType.ja:
                    param.Add("locale", "ja_JP");
                    break;
                default:
                    param.Add("locale", "en_US");
                    break;
            }

            if (!String.IsNullOrEmpty(verificationCode))
            {
                param.Add("verificationCode", verificationCode);
                param.Add("srandom", verifyCodeRandomKey);
            }

            doAccountRequest("POST", BRIRERELServerURL.UserCenterResetPasswordByEmail, param, sucess, failure);
        }

        //登出
        public static void logout()
        {
            // user_id and token are read before DeleteModelsInFileAndMemory clears them; moving
            // the delete above these lines would send empty or stale values.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("user_id", AccountManager.Instance.SignProfileModel.user_id);
            param.Add("token", AccountManager.Instance.SignProfileModel.token);
            // Null callbacks make this fire-and-forget: local logout and the User_Logout event
            // happen at once, whatever the server replies.
            doAccountRequest("POST", BRIRERELServerURL.UserCenterLogout, param, null, null);
            AccountManager.Instance.DeleteModelsInFileAndMemory();

            EventMachine.SendEvent(AccountEvent.User_Logout);
        }

        /// <summary>
        /// 验证密码，密码合法性
        /// </summary>
        public static void verifyPassword(string password, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("password", password); 


            // UserCenterCheckWeakPassword is in the encryption table, so the password goes out
            // encrypted like a login password.
            doAccountRequest("POST", BRIRERELServerURL.UserCenterCheckWeakPassword, param, sucess, failure);
        }

        /// <summary>
        /// 验证短信验证码
        /// </summary>
        public static void checkSMSCode(string areaCode,string phone, string smsCode, UserCenterSMSType smsType, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("areaCode", areaCode); 
            param.Add("phone", phone); 
            param.Add("smsCode", smsCode); 
            // smsType goes out as the enum's integer value, so reordering or renumbering
            // UserCenterSMSType changes what the server receives.
            param.Add("smsType", ((int)smsType).ToString()); 


            // Posts to UserCenterGetVerifyCode, the same endpoint verifyPhone uses. This variant
            // takes the area code from the caller; verifyPhone fixes it.
            doAccountRequest("POST", BRIRERELServerURL.UserCenterGetVerifyCode, param, sucess, failure);
        }

        /// <summary>
        /// 检测token有效性
        /// </summary>
        public static void verifyTokenValidity(Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            // Without a logged-in user there is no token, so failure gets a local error and no
            // request is sent.
            if (!AccountManager.Instance.CheckIsLogin())
            {
                SkypixelError err = new SkypixelError();
                err.message = "无已登录用户";
                failure?.Invoke(err);
                return;
            }
            
            Dictionary<string, string> param = new Dictionary<string, string>();
            string token = AccountManager.Instance.SignProfileModel.token;
            param.Add("token", token);

            doAccountRequest("POST", BRIRERELServerURL.UserCenterValidateToken, param, sucess, failure);
        }
    
        /// <summary>
        /// 确认手机验证码是否正确
        /// </summary>
        public static void verifyPhone(string phone, string smsCode, UserCenterSMSType smsType,Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {

            //绑定手机必须要传国家码，不然后台查不到国家码
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", phone);
            param.Add("areaCode", "86"); 
            param.Add("smsCode", smsCode);
            param.Add("smsType", ((int)smsType).ToString());

            doAccountRequest("POST", BRIRERELServerURL.UserCenterGetVerifyCode, param, sucess, failure);
        }

        /// <summary>
        /// 获取手机验证码
        /// </summary>
        public static void retriveSMSCode(string phone, UserCenterSMSType smsType,Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {

            //绑定手机必须要传国家码，不然后台查不到国家码
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", phone);
            param.Add("areaCode", "86"); 
            // The SMS language is fixed here and does not follow Languages.CurrentLanguageType the
            // way resetPassWithEmail does.
            param.Add("lang", "zh_CN");
            param.Add("smsType", ((int)smsType).ToString()); 

            doAccountRequest("POST", BRIRERELServerURL.UserCenterSendVerifyCode, param, sucess, failure);
        }

        /// <summary>
        /// 获取验证码图片
        /// </summary>
        public static void fetchVerifyCodeImage(Action<Sprite> completion, Action<SkypixelError> failure)
        {
            // Builds a 16-character key one digit at a time: rand.Next() is non-negative, so % 10
            // gives 0 to 9 and the result is always exactly 16 decimal digits.
            StringBuilder builder = new StringBuilder();
            System.Random rand = new System.Random();
            for (int a = 0; a < 16; a++)
            {
                builder.Append(rand.Next() % 10);
            }

            // Stored before the image request starts, so a second fetch replaces the key even if
            // the first image is still loading, and only the newest image's code will match.
            verifyCodeRandomKey = builder.ToString();

            // The key is appended as-is to the end of the resolved URL, so the server sees the
            // same digits that are later sent as "srandom".
            string url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.UserCenterSendRandomCode, NetworkConst.isDebug) + builder;
            Base.TOOL.U3DSingleton<SkypixelManager>.Instance.GetImage(url, completion, failure);
        }

        #endregion

        #region 用户资料

        /// <summary>
        /// 查询用户资料，包括在skypixel上的信息
        /// </summary>
        public static void queryUserProfile(Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            // OnLoginSucess sets isLogin before calling this, so the check passes during login.
            // Called at other times it needs an existing session.
            if (!AccountManager.Instance.CheckIsLogin())
            {
                SkypixelError err = new SkypixelError();
                err.message = "User not login";
                failure?.Invoke(err);
                return;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("token", AccountManager.Instance.SignProfileModel.token);

            Debuger.Log("log_ver1.0", "queryUserProfile");

                doAccountRequest("POST", BRIRERELServerURL.UserCenterGetUserInfo, param,
                (response) =>
                {
                    // This checks status, while the login callbacks check code. On a nonzero
                    // status nothing is stored and the response still goes to sucess.
                    if(response.status == 0)
                    {
                        AccountManager.Instance.SetSkypixelProfileModel(new UserSkypixelProfileModel(response.data));
                        // The sign-in model's nickname is copied from the newly stored profile, so
                        // both models agree before SaveModelsToFile persists them.
                        AccountManager.Instance.SignProfileModel.nick_name = AccountManager.Instance.SkypixelProfileModel.name;
                        AccountManager.Instance.SaveModelsToFile();
                        
                        // Both events fire, so listeners for either a first load or an edit are
                        // refreshed.
                        EventMachine.SendEvent(AccountEvent.User_QueryProfile); 
                        EventMachine.SendEvent(AccountEvent.User_UpdateProfile); 

                        sucess?.Invoke(response);
                    } else{
                        sucess?.Invoke(response);
                    }
                }, failure
                );
        }
    
        public static void updateProfile(SkypixelProfileModelTemp profile, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            if (!AccountManager.Instance.CheckIsLogin())
            {
                SkypixelError err = new SkypixelError();
                err.message = "无已登录用户";
                failure?.Invoke(err);
                return;
            }
            
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Only non-empty fields are sent, leaving the server's other fields as they are; the
            // token is always added.
            if (!string.IsNullOrEmpty(profile.name))
            {
                param.Add("nickname", profile.name);
            }
            if (!string.IsNullOrEmpty(profile.country_code))
            {
                param.Add("countryOrRegion", profile.country_code);
            }
            if (!string.IsNullOrEmpty(profile.gender))
            {
                param.Add("gender", profile.gender);
            }
            param.Add("token", AccountManager.Instance.SignProfileModel.token);

            Debuger.Log("log_ver1.0", "updateProfile");

            doAccountRequest("POST", BRIRERELServerURL.UserCenterUpdateUserInfo, param,
            (response) =>
            {
                if (response.status == 0){
                    // On success the local models take all three values from profile as given,
                    // including null or empty ones that were not sent to the server.
                    AccountManager.Instance.SignProfileModel.nick_name = profile.name;
                    AccountManager.Instance.SkypixelProfileModel.name = profile.name;
                    AccountManager.Instance.SkypixelProfileModel.country_code = profile.country_code;
                    AccountManager.Instance.SkypixelProfileModel.gender = profile.gender; 
                    AccountManager.Instance.SaveModelsToFile();

                    EventMachine.SendEvent(AccountEvent.User_UpdateProfile);
                    sucess?.Invoke(response);
                }else{
                    sucess?.Invoke(response);
                }
            }, failure
            );
        }

        #endregion

        #region 工具
        /// <summary>
        /// Sorts the pairs by key, joins each key and value with no separator, and takes an
        /// HMAC-SHA1 of the result keyed with the user-center secret. For example {"b":"2","a":"1"}
        /// becomes "a1b2" before hashing.
        /// </summary>
        public static string sha1StringFromParam(IDictionary<string, string> dic)
        {
            var dicSortedByKey = from objDic in dic orderby objDic.Key select objDic;
            StringBuilder sb = new StringBuilder();
            foreach (var item in dicSortedByKey)
                sb.Append(item.Key + item.Value);
            // The 20-byte digest becomes a 28-character Base64 string.
            return HmacSha1(getUCSecretKey(), sb.ToString());
        }

        static string HmacSha1(string key, string input)
        {
            // Encoding.ASCII turns any non-ASCII character into '?', so names or values outside
            // ASCII are signed in that changed form.
            byte[] keyByte = Encoding.ASCII.GetBytes(key);
            byte[] inputByte = Encoding.ASCII.GetBytes(input);
            return Convert.ToBase64String(new HMACSHA1(keyByte).ComputeHash(inputByte));
        }

        /// <summary>
        /// 根据加密参数，对输入的参数进行加密
        /// </summary>
        private static Dictionary<string, string> encryptParamOfApi(BRIRERELServerURL url, Dictionary<string, string> paramDic)
        {
            // A null list means the API has no encrypted fields, and the parameters pass through
            // unchanged.
            List<string> encryptParamKeys = encryptParamKeysOfApi(url);

            // Encryption works on a copy, so the dictionary the public method built is left
            // unchanged.
            Dictionary<string, string> result = new Dictionary<string, string>(paramDic);

            if (encryptParamKeys != null)
            {
                //对输入参数进行加密
                foreach (var key in encryptParamKeys)
                {
                    if (key != null)
                    {
                        // The value is read by indexer, so a listed field missing from paramDic
                        // throws KeyNotFoundException instead of being skipped.
                        result[key] = AESCrypt.encryptAES(paramDic[key], getParamKey(), getParamVector(), true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 在后台返回还在对应接口中需要加密的字段
        /// </summary>
        private static List<string> encryptParamKeysOfApi(BRIRERELServerURL url)
        {
            foreach (var item in apiNeedsEncryptParam)
            {
                // Scans in insertion order and returns the first match; a URL with no entry gives
                // null, which both the encryption step and the Encrypted-Mc header depend on.
                if ((BRIRERELServerURL)item[CommonNetConsts.UserCenter_Key_EncryptApi] == url)
                {
                    return item[CommonNetConsts.UserCenter_Key_EncryptParamsKey] as List<string>;
                }
            }

            return null;
        }

        /// <summary>
        /// The AES key is the first 16 characters of the same secret used for signing. A shorter
        /// secret is used whole, so the key length then depends on the stored secret.
        /// </summary>
        private static string getParamKey()
        {
            var secretKey = getUCSecretKey();
            if (secretKey.Length < 16)
            {
                return secretKey;
            }
            else
            {
                return secretKey.Substring(0, 16);
            }
        }

        /// <summary>
        /// NetworkConst.isDebug picks the test or production key. It also picks the URL in
        /// doAccountRequest, so key and server always switch together.
        /// </summary>
        private static string getUCSecretKey()
        {
            if (NetworkConst.isDebug)
            {
                return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIRERELKeyChainIndexUCSecureIDTest);
            }
            else
            {
                return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIRERELKeyChainIndexUCSecureIDProduct);
            }
        }

        private static string getParamVector()
        {
            return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIRERELKeyChainIndexSCVectorInDecimal);
        }

        /// <summary>
        /// Prefixes each key with a bracketed container name: key "user" and {"id":"7"} give
        /// {"user[id]":"7"}.
        /// </summary>
        private static Dictionary<string, string> QueryStringPairsFromDictionary(string key, Dictionary<string, string> dic)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> keyValuePair in dic)
            {
                dictionary.Add(key + "[" + keyValuePair.Key + "]", keyValuePair.Value);
            }
            return dictionary;
        }
        #endregion
        #region skypixel组发来公用方法
        //时间戳
        public static string GetTimeStamp()
        {
            // Milliseconds since the Unix epoch in UTC, as a decimal string; a time one second
            // after the epoch gives "1000". It goes into the Timestamp-Mc header and so into the
            // signature.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds)
				.ToString();
        }
		
		//iOS ios-11.2-1.1
		//android: android-M-1.1
		//Windows: Windows 10-(64-bit)-1.0
		//Mac: macOS 10.15.1-64bit-1.0.0 
        public static string GetClientNameMC()
        {
            //客户端类型        
            string osType = SystemInfo.operatingSystem;
			
            // Each branch splits SystemInfo.operatingSystem on spaces and indexes fixed positions.
            // The string needs at least three tokens, or four for Mac; fewer throw
            // IndexOutOfRangeException.
            StringBuilder ver = new StringBuilder();
			// The prefix checks ignore case, so "windows" and "WINDOWS" also match.
			if (osType.StartsWith("Windows", true, System.Globalization.CultureInfo.CurrentCulture))//判断是否是windows系统         
            {
				string[] segs = osType.Split(' ');
				//Windows 10 (10.0.14393) 64bit
				ver.Append(segs[0]);
				ver.Append(segs[1]);
				ver.Append("-");
				// For "Windows 10 (10.0.14393) 64bit" this gives "Windows10-10.0.14393-" plus the
				// app version. The "64bit" token is dropped.
				ver.Append(segs[2].Trim(new char[]{'(', ')'}));
				ver.Append("-");
				ver.Append(GetAppVersion());
			} // Mac OS X 10.15.1
			else if (osType.StartsWith("Mac", true, System.Globalization.CultureInfo.CurrentCulture))//判断是否是Mac系统
			{
				string[] segs = osType.Split(' ');
				ver.Append(segs[0]);
				ver.Append(segs[1]);
				//拼装成macOS
				ver.Append(segs[2]);
				ver.Append("-");
				ver.Append(segs[3]);
				ver.Append("-");
				ver.Append(GetAppVersion());
				
            }
			// iPhone OS 14.3		
			else if (osType.StartsWith("iPhone", true, System.Globalization.CultureInfo.CurrentCulture))//判断是否是iphone系统
			{
				string[] segs = osType.Split(' ');
				ver.Append(segs[0]);
				ver.Append(segs[1]);
				ver.Append("-");
				// For "iPhone OS 14.3" this gives "iPhoneOS-14.3-" plus the app version.
				ver.Append(segs[2]);
				ver.Append("-");
				ver.Append(GetAppVersion());
			}
			//Android 6.0.1
			else if (osType.StartsWith("Android", true, System.Globalization.CultureInfo.CurrentCulture))//判断是否是Anroid
			{
				string[] segs = osType.Split(' ');
				ver.Append(segs[0]);
				ver.Append(segs[1]);
				ver.Append("-");
				// Uses the third token, so a string like "Android OS 6.0.1 / API-23" gives
				// "AndroidOS-6.0.1-" plus the app version. A bare two-token "Android 6.0.1" has no
				// third token and throws.
				ver.Append(segs[2]);
				ver.Append("-");
				ver.Append(GetAppVersion());
			}
			else
			{
				// Any other OS reports this fixed string instead of a parsed one.
				return "IOS-11.2-1.1";//默认先给个Ios
			}
			return ver.ToString();
        }

        public static string GetDeviceIdMC()
        {
            // Unity's device identifier, sent as DeviceId-Mc on every account request.
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetInvokeIdMC()
        {
            // A new GUID on each call gives every request its own InvokeId-Mc. Together with the
            // timestamp, this makes every signature different.
            Guid guidResult = new Guid();
            guidResult = Guid.NewGuid();
            return guidResult.ToString();
        }

        public static string GetAppIdMC()
        {
            return "robomaster_app";
        }

        public static string GetAppVersion()
        {
            // Application.version is the app version set in the Unity player settings; it is the
            // last segment of ClientName-Mc.
            return Application.version;
        }

        /// <summary>
        /// Unlike doAccountRequest, this sends the parameters as given, with no encryption, no -Mc
        /// headers and no signature.
        /// </summary>
        private static void doSkyPixelRequest(string method, BRIRERELServerURL url, Dictionary<string, string> param, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            string URLString = BRIRERELServerURLManager.defaultManager().GetURLString(url, NetworkConst.isDebug);

            //corresponding request
            BRIRERELRequest request = new BRIRERELRequest();
            request.url = url;
            request.URLString = URLString;
            request.headers = new Dictionary<string, string>();
            request.method = method;
            request.parameters = param;

            BRIRERELSkypixelRequestObject skypixelRequest = BRIRERELSkypixelRequestObject.requestWithMethod(request, null);

            SkypixelManager.Instance.doAccountRequest(skypixelRequest, null, sucess, failure);

        }

        /// <summary>
        /// Saves the sign-in model from response.data and marks the user logged in before the
        /// profile query, because queryUserProfile refuses to run without a login.
        /// </summary>
        private static void OnLoginSucess(BRIRERELResponse response, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            UserSignProfileModel profile = new UserSignProfileModel(response.data);
            // isLogin stays true even if the profile query later fails, so a failed profile load
            // still leaves a signed-in session.
            AccountManager.Instance.isLogin = true;
            AccountManager.Instance.SetSignProfileModel(profile);

            queryUserProfile((skypixelResponse) =>
            {
                if (skypixelResponse.status == 0)
                {
                    // User_Login fires only after the profile query succeeds, so listeners see a
                    // complete profile. A nonzero status skips the event but still calls sucess.
                    EventMachine.SendEvent(AccountEvent.User_Login);
                    sucess?.Invoke(skypixelResponse);

                }
                else
                {
                    sucess?.Invoke(skypixelResponse);
                }

            }, failure);
        }
        #endregion

        #region 发送请求
        /// <summary>
        /// Order matters: encryption first, then the -Mc headers, then the signature over those
        /// headers. The signature cannot be computed until all five signed values exist.
        /// </summary>
        private static void doAccountRequest(string method, BRIRERELServerURL url, Dictionary<string, string> param, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure){
            //加密参数
            param = encryptParamOfApi(url, param);

            // The URL and the secret key both follow NetworkConst.isDebug, so test requests are
            // signed with the test key.
            string URLString = BRIRERELServerURLManager.defaultManager().GetURLString(url, NetworkConst.isDebug);
            //corresponding request
            BRIRERELRequest request = new BRIRERELRequest();
            request.url = url;
            request.URLString = URLString;
            request.headers = new Dictionary<string, string>();
            request.method = method;
            request.parameters = param;


            //必须的头部
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("ClientName-Mc", GetClientNameMC());
            postHeader.Add("DeviceId-Mc", GetDeviceIdMC());
            postHeader.Add("InvokeId-Mc", GetInvokeIdMC());
            postHeader.Add("AppId-Mc", GetAppIdMC());
            postHeader.Add("Timestamp-Mc", GetTimeStamp());
            foreach (var item in postHeader)
            {
                // request.headers.Add throws on a duplicate name, but this dictionary starts empty
                // and each header is added once.
                request.headers.Add(item.Key, item.Value);
            }

            // This is the same table lookup encryptParamOfApi used, so the flag is set exactly
            // when the fields were encrypted.
            if (encryptParamKeysOfApi(url) != null)
            {
                request.headers.Add("Encrypted-Mc", "1");
            }



            //提交必须的头部才能在被加上sign
            string checkString = sha1StringFromParam(postHeader);
            // Sorted by key, the signed text starts "AppId-Mcrobomaster_appClientName-Mc…" and
            // runs through DeviceId-Mc, InvokeId-Mc and Timestamp-Mc.
            request.headers.Add("Sign-Mc", checkString);

            BRIRERELSkypixelRequestObject skypixelRequest = BRIRERELSkypixelRequestObject.requestWithMethod(request, null);


            // sucess and failure pass straight to SkypixelManager; whatever it calls them with
            // reaches the wrapper lambdas in the public methods.
            SkypixelManager.Instance.doAccountRequest(skypixelRequest, null, sucess, failure);
        }
        #endregion
    }//class end

}
