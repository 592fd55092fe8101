using System;
using System.IO;
using Base.ExceptionHandler;
using BRIREREL.Foundations;
using COMMON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Base.AppService
{
    /// <summary>
    /// The signed-in account: its session (SignProfileModel) and profile (SkypixelProfileModel), kept in a file
    /// under the data path so a login outlives the app. Signed out, both models are empty (never null).
    /// </summary>
    public class AccountManager : Singleton<AccountManager>
    {
        private const string kModelsFileName = "AccountModels.json";
        private const int kAvatarCount = 8;

        public bool isLogin;

        public UserSignProfileModel SignProfileModel { get; private set; }

        public UserSkypixelProfileModel SkypixelProfileModel { get; private set; }

        public AccountManager()
        {
            SignProfileModel = new UserSignProfileModel(null);
            SkypixelProfileModel = new UserSkypixelProfileModel(null);
        }

        private static string ModelsFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, kModelsFileName); }
        }

        public void InitAccount()
        {
            UserCenterManager.Init();
            LoadModelsFromFile();
        }

        public bool CheckIsLogin()
        {
            return isLogin;
        }

        /// <summary>
        /// Asks the account service whether the session's token still holds. A token it no longer knows signs
        /// the account out and sends Event_Logic_TokenInvalid; completion gets true then. A request that gets no
        /// reply keeps the session (false).
        /// </summary>
        public void CheckIsTokenInvalid(Action<bool> completion)
        {
            if (!CheckIsLogin())
            {
                completion?.Invoke(false);
                return;
            }
            UserCenterManager.verifyTokenValidity((response) =>
            {
                bool invalid = response.code == (int)LoginAndRegisterErrorCode.ucLoginErrCode_NotLoggedIn
                    || response.code == (int)LoginAndRegisterErrorCode.ucLoginErrCode_TokenExpired
                    || response.code == (int)LoginAndRegisterErrorCode.ucLoginErrCode_TokenExpired2;
                if (invalid)
                {
                    Debuger.Log("log_ver1.0", "token invalid: " + response.code);
                    DeleteModelsInFileAndMemory();
                    EventMachine.SendEvent(CommonEventID.Event_Logic_TokenInvalid);
                }
                completion?.Invoke(invalid);
            }, (error) =>
            {
                Debuger.Log("log_ver1.0", "token check failed: " + error.message);
                completion?.Invoke(false);
            });
        }

        public void SetSignProfileModel(UserSignProfileModel model)
        {
            SignProfileModel = model;
        }

        public void SetSkypixelProfileModel(UserSkypixelProfileModel model)
        {
            SkypixelProfileModel = model;
        }

        /// <summary>
        /// A file with a token means signed in; no file (or an unreadable one) means signed out.
        /// </summary>
        public void LoadModelsFromFile()
        {
            string path = ModelsFilePath;
            JObject models = null;
            if (File.Exists(path))
            {
                try
                {
                    models = JObject.Parse(File.ReadAllText(path));
                }
                catch (JsonException e)
                {
                    Debuger.Error("log_ver1.0", "account file unreadable: " + e.Message);
                }
            }
            SignProfileModel = new UserSignProfileModel(models?["sign"]?.ToString(Formatting.None));
            SkypixelProfileModel = new UserSkypixelProfileModel(models?["profile"]?.ToString(Formatting.None));
            isLogin = !string.IsNullOrEmpty(SignProfileModel.token);
        }

        public void SaveModelsToFile()
        {
            JObject models = new JObject();
            models["sign"] = JObject.FromObject(SignProfileModel);
            models["profile"] = JObject.FromObject(SkypixelProfileModel);
            File.WriteAllText(ModelsFilePath, models.ToString());
        }

        public void DeleteModelsInFileAndMemory()
        {
            if (File.Exists(ModelsFilePath))
            {
                File.Delete(ModelsFilePath);
            }
            isLogin = false;
            SignProfileModel = new UserSignProfileModel(null);
            SkypixelProfileModel = new UserSkypixelProfileModel(null);
        }

        /// <summary>
        /// The signed-in account's id ("" when signed out).
        /// </summary>
        public string GetCurrentAccount()
        {
            return isLogin ? SignProfileModel.user_id : "";
        }

        public string GetCurrentToken()
        {
            return isLogin ? SignProfileModel.token : "";
        }

        public string GetCurrentUserName()
        {
            return isLogin ? SignProfileModel.nick_name : "";
        }

        /// <summary>
        /// Which of the bundled head pictures (UIs/head0..7) stands for the account: fixed by its id, 0 when
        /// signed out.
        /// </summary>
        public int GetCurrentUserAvatarId()
        {
            long id;
            if (!isLogin || !long.TryParse(SignProfileModel.user_id, out id))
            {
                return 0;
            }
            return (int)(id % kAvatarCount);
        }
    }
}
