// Stands in for the account (sign-in) web service: log in, log out, register, reset password, SMS and picture codes, token check, profile get/update, for the accounts in Data/accounts.json.
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    public class AccountService
    {
        private const string kPath = "/apis/apprest/";
        // UserCenterSMSType values of the codes that register and reset use (they send no smsType).
        private const string kSmsRegister = "2";
        private const string kSmsResetPassword = "3";
        // Wrong passwords in a row after which signing in to that account needs a picture code.
        private const int kFailuresBeforePictureCode = 3;

        private readonly object mLock = new object();
        private readonly List<JsonObject> mAccounts = new List<JsonObject>();
        /// <summary>
        /// token → user_id of each signed-in session.
        /// </summary>
        private readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();
        /// <summary>
        /// "areaCode phone smsType" → the SMS code last sent there.
        /// </summary>
        private readonly Dictionary<string, string> mSmsCodes = new Dictionary<string, string>();
        /// <summary>
        /// srandom → the code drawn on that picture.
        /// </summary>
        private readonly Dictionary<string, string> mPictureCodes = new Dictionary<string, string>();
        /// <summary>
        /// user_id → wrong passwords in a row.
        /// </summary>
        private readonly Dictionary<string, int> mFailedLogIns = new Dictionary<string, int>();
        private readonly string mCipherKey;
        private readonly string mCipherVector;

        public AccountService(string dataPath)
        {
            JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataPath, "accounts.json"))).AsObject();
            foreach (JsonNode account in data["accounts"].AsArray())
            {
                mAccounts.Add(account.DeepClone().AsObject());
            }
            mCipherKey = (string)data["passwordCipher"]?["key"] ?? "";
            mCipherVector = (string)data["passwordCipher"]?["iv"] ?? "";
        }

        public void Map(WebApplication app)
        {
            MapCall(app, "v1/user_login", (request, fields) => LogIn(request, fields, Find(a => SameEmail(a, Field(fields, "userName")) || SamePhone(a, Field(fields, "userName"), Text(a, "areaCode")))));
            MapCall(app, "v1/phone_login", (request, fields) => LogIn(request, fields, FindByPhone(fields)));
            MapCall(app, "v1/email_login", (request, fields) => LogIn(request, fields, Find(a => SameEmail(a, Field(fields, "email")))));
            MapCall(app, "v1/logout", (request, fields) => LogOut(fields));
            MapCall(app, "v1/phone_register_with_login", (request, fields) => Register(request, fields, true));
            MapCall(app, "v1/email_register_with_login", (request, fields) => Register(request, fields, false));
            MapCall(app, "v1/phone_reset", (request, fields) => ResetByPhone(request, fields));
            MapCall(app, "v1/send_reset_email", (request, fields) => SendResetEmail(fields));
            MapCall(app, "v1/check_weak_password", (request, fields) => IsWeak(ReadSecret(request, fields, "password")) ? Reply(522, "The password is too weak.") : Reply(0, "success"));
            MapCall(app, "v1/send_code", (request, fields) => SendSmsCode(fields));
            MapCall(app, "v1/check_code", (request, fields) => SmsCodeMatches(fields, Field(fields, "smsType"), false) ? Reply(0, "success") : Reply(513, "Wrong SMS code."));
            MapCall(app, "v1/validate_token", (request, fields) => AccountOfToken(Field(fields, "token")) == null ? TokenExpired() : Reply(0, "success"));
            MapCall(app, "v1/token", (request, fields) => Profile(fields));
            MapCall(app, "v2/update-user-info", (request, fields) => UpdateProfile(fields));
            app.MapGet(kPath + "v1/vcode", (string srandom) => PictureCode(srandom));
        }

        /// <summary>
        /// user_id of the session holding this token, or null.
        /// </summary>
        public string UserOfToken(string token)
        {
            lock (mLock)
            {
                return (string)AccountOfToken(token)?["user_id"];
            }
        }

        public string NickNameOf(string userId)
        {
            lock (mLock)
            {
                return Text(Find(a => Text(a, "user_id") == userId), "nick_name");
            }
        }

        private void MapCall(WebApplication app, string path, Func<HttpRequest, Dictionary<string, string>, JsonObject> call)
        {
            app.MapPost(kPath + path, async (HttpRequest request) =>
            {
                Dictionary<string, string> fields = await ServerRequest.ReadFields(request);
                lock (mLock)
                {
                    return ServerRequest.Json(200, call(request, fields));
                }
            });
        }

        private JsonObject LogIn(HttpRequest request, Dictionary<string, string> fields, JsonObject account)
        {
            if (!PictureCodeMatches(fields))
            {
                return Reply(524, "Wrong verification code.");
            }
            string userId = Text(account, "user_id") ?? "";
            if (mFailedLogIns.GetValueOrDefault(userId) >= kFailuresBeforePictureCode && string.IsNullOrEmpty(Field(fields, "verificationCode")))
            {
                return Reply(526, "Enter the picture code.");
            }
            string password = ReadSecret(request, fields, "password");
            if (account == null || password == null || Text(account, "password") != password)
            {
                if (account != null)
                {
                    mFailedLogIns[userId] = mFailedLogIns.GetValueOrDefault(userId) + 1;
                }
                return Reply(305, "Wrong account or password.");
            }
            mFailedLogIns.Remove(userId);
            return SignIn(account);
        }

        private JsonObject SignIn(JsonObject account)
        {
            string token = Guid.NewGuid().ToString("N");
            mSessions[token] = Text(account, "user_id");
            JsonObject data = new JsonObject
            {
                ["user_id"] = Text(account, "user_id"),
                ["token"] = token,
                ["nick_name"] = Text(account, "nick_name"),
                ["email"] = Text(account, "email")
            };
            return Reply(0, "success", data);
        }

        private JsonObject LogOut(Dictionary<string, string> fields)
        {
            string token = Field(fields, "token") ?? "";
            string userId;
            if (!mSessions.TryGetValue(token, out userId) || userId != Field(fields, "user_id"))
            {
                return TokenExpired();
            }
            mSessions.Remove(token);
            return Reply(0, "success");
        }

        private JsonObject Register(HttpRequest request, Dictionary<string, string> fields, bool byPhone)
        {
            string email = Field(fields, "email") ?? "";
            if (byPhone)
            {
                if (FindByPhone(fields) != null)
                {
                    return Reply(510, "This phone number is already registered.");
                }
                if (!SmsCodeMatches(fields, kSmsRegister, true))
                {
                    return Reply(513, "Wrong SMS code.");
                }
            }
            else
            {
                if (email.IndexOf('@') <= 0)
                {
                    return Reply(400, "Invalid e-mail address.");
                }
                if (Find(a => SameEmail(a, email)) != null)
                {
                    return Reply(306, "This e-mail address is already registered.");
                }
                if (!PictureCodeMatches(fields))
                {
                    return Reply(524, "Wrong verification code.");
                }
            }
            JsonObject error = CheckNewPassword(request, fields);
            if (error != null)
            {
                return error;
            }
            JsonObject account = new JsonObject
            {
                ["user_id"] = (mAccounts.Select(a => long.Parse(Text(a, "user_id"))).DefaultIfEmpty(10000).Max() + 1).ToString(),
                ["email"] = byPhone ? "" : email,
                ["phone"] = byPhone ? Field(fields, "phone") : "",
                ["areaCode"] = byPhone ? Field(fields, "areaCode") : "",
                ["password"] = ReadSecret(request, fields, "password"),
                ["nick_name"] = byPhone ? Field(fields, "phone") : email.Substring(0, email.IndexOf('@')),
                ["country_code"] = "",
                ["gender"] = "",
                ["subscription"] = Field(fields, "subscription") == "True"
            };
            // The new account is kept only in memory and is never written back to accounts.json,
            // so it is gone when the server restarts.
            mAccounts.Add(account);
            Console.WriteLine("[account] registered " + Text(account, "user_id") + " " + (byPhone ? Text(account, "phone") : email));
            return SignIn(account);
        }

        private JsonObject ResetByPhone(HttpRequest request, Dictionary<string, string> fields)
        {
            JsonObject account = FindByPhone(fields);
            if (account == null)
            {
                return Reply(502, "This account does not exist.");
            }
            if (!SmsCodeMatches(fields, kSmsResetPassword, true))
            {
                return Reply(513, "Wrong SMS code.");
            }
            JsonObject error = CheckNewPassword(request, fields);
            if (error != null)
            {
                return error;
            }
            account["password"] = ReadSecret(request, fields, "password");
            return Reply(0, "success");
        }

        private JsonObject SendResetEmail(Dictionary<string, string> fields)
        {
            if (!PictureCodeMatches(fields))
            {
                return Reply(524, "Wrong verification code.");
            }
            if (Find(a => SameEmail(a, Field(fields, "email"))) == null)
            {
                return Reply(502, "This account does not exist.");
            }
            // No mail is sent here: the request is only written to the server's console, where a
            // real account service would mail the reset instructions.
            Console.WriteLine("[account] reset mail (" + Field(fields, "locale") + ") to " + Field(fields, "email") + ", back to " + Field(fields, "backUrl"));
            return Reply(0, "success");
        }

        private JsonObject CheckNewPassword(HttpRequest request, Dictionary<string, string> fields)
        {
            string password = ReadSecret(request, fields, "password");
            if (password == null || password != ReadSecret(request, fields, "confirmPassword"))
            {
                return Reply(525, "The passwords do not match.");
            }
            if (IsWeak(password))
            {
                return Reply(522, "The password is too weak.");
            }
            return null;
        }

        /// <summary>
        /// There is no phone to reach: the code is written to the server's console.
        /// </summary>
        private JsonObject SendSmsCode(Dictionary<string, string> fields)
        {
            if (string.IsNullOrEmpty(Field(fields, "phone")))
            {
                return Reply(512, "Invalid phone number.");
            }
            string code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            mSmsCodes[SmsKey(fields, Field(fields, "smsType"))] = code;
            Console.WriteLine("[account] SMS code for +" + Field(fields, "areaCode") + " " + Field(fields, "phone") + " (type " + Field(fields, "smsType") + "): " + code);
            return Reply(0, "success");
        }

        private bool SmsCodeMatches(Dictionary<string, string> fields, string smsType, bool use)
        {
            string key = SmsKey(fields, smsType);
            string code;
            if (!mSmsCodes.TryGetValue(key, out code) || code != Field(fields, "smsCode"))
            {
                return false;
            }
            if (use)
            {
                mSmsCodes.Remove(key);
            }
            return true;
        }

        private static string SmsKey(Dictionary<string, string> fields, string smsType)
        {
            return Field(fields, "areaCode") + " " + Field(fields, "phone") + " " + smsType;
        }

        /// <summary>
        /// No one looks at the picture here: its code is also written to the server's console.
        /// </summary>
        private IResult PictureCode(string srandom)
        {
            if (string.IsNullOrEmpty(srandom))
            {
                return Results.BadRequest();
            }
            string code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            lock (mLock)
            {
                mPictureCodes[srandom] = code;
            }
            Console.WriteLine("[account] picture code " + srandom + ": " + code);
            return Results.Bytes(CaptchaImage.Draw(code), "image/png");
        }

        /// <summary>
        /// A picture code is checked only when one is sent, and is good for one try.
        /// </summary>
        private bool PictureCodeMatches(Dictionary<string, string> fields)
        {
            string typed = Field(fields, "verificationCode");
            if (string.IsNullOrEmpty(typed))
            {
                return true;
            }
            string code;
            return mPictureCodes.Remove(Field(fields, "srandom") ?? "", out code) && code == typed;
        }

        private JsonObject Profile(Dictionary<string, string> fields)
        {
            JsonObject account = AccountOfToken(Field(fields, "token"));
            if (account == null)
            {
                return TokenExpired();
            }
            JsonObject data = new JsonObject
            {
                ["user_id"] = Text(account, "user_id"),
                ["email"] = Text(account, "email"),
                ["phone"] = Text(account, "phone"),
                ["name"] = Text(account, "nick_name"),
                ["country_code"] = Text(account, "country_code"),
                ["gender"] = Text(account, "gender")
            };
            return Reply(0, "success", data);
        }

        private JsonObject UpdateProfile(Dictionary<string, string> fields)
        {
            JsonObject account = AccountOfToken(Field(fields, "token"));
            if (account == null)
            {
                return TokenExpired();
            }
            if (fields.ContainsKey("nickname"))
            {
                account["nick_name"] = Field(fields, "nickname");
            }
            if (fields.ContainsKey("countryOrRegion"))
            {
                account["country_code"] = Field(fields, "countryOrRegion");
            }
            if (fields.ContainsKey("gender"))
            {
                account["gender"] = Field(fields, "gender");
            }
            return Profile(fields);
        }

        /// <summary>
        /// With Encrypted-Mc: 1 and a key in the data file, the field is Base64 AES-CBC (PKCS7) text whose vector is
        /// the 16 big-endian bytes of the decimal "iv", and is decrypted; otherwise it is read as sent. Null when it
        /// cannot be read.
        /// </summary>
        private string ReadSecret(HttpRequest request, Dictionary<string, string> fields, string name)
        {
            string value = Field(fields, name);
            if (value == null || request.Headers["Encrypted-Mc"] != "1" || mCipherKey.Length == 0)
            {
                return value;
            }
            try
            {
                byte[] number = BigInteger.Parse(mCipherVector).ToByteArray(true, true);
                byte[] vector = new byte[16];
                number.CopyTo(vector, 16 - number.Length);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Encoding.UTF8.GetBytes(mCipherKey);
                    return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(value), vector));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsWeak(string password)
        {
            return password == null || password.Length < 8 || !password.Any(char.IsLetter) || !password.Any(char.IsDigit);
        }

        private JsonObject AccountOfToken(string token)
        {
            string userId;
            if (token == null || !mSessions.TryGetValue(token, out userId))
            {
                return null;
            }
            return Find(a => Text(a, "user_id") == userId);
        }

        private JsonObject FindByPhone(Dictionary<string, string> fields)
        {
            return Find(a => SamePhone(a, Field(fields, "phone"), Field(fields, "areaCode")));
        }

        private JsonObject Find(Func<JsonObject, bool> match)
        {
            return mAccounts.FirstOrDefault(match);
        }

        private static bool SameEmail(JsonObject account, string email)
        {
            return !string.IsNullOrEmpty(email) && string.Equals(Text(account, "email"), email, StringComparison.OrdinalIgnoreCase);
        }

        private static bool SamePhone(JsonObject account, string phone, string areaCode)
        {
            return !string.IsNullOrEmpty(phone) && Text(account, "phone") == phone && Text(account, "areaCode") == areaCode;
        }

        private static string Text(JsonObject account, string name)
        {
            return account == null ? null : account[name]?.ToString();
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            return ServerRequest.Field(fields, name);
        }

        private static JsonObject TokenExpired()
        {
            return Reply(504, "The token has expired, log in again.");
        }

        /// <summary>
        /// Login and register read code, profile calls read status: both carry the same value (0 = success).
        /// </summary>
        private static JsonObject Reply(int code, string message, JsonObject data = null)
        {
            return new JsonObject { ["code"] = code, ["status"] = code, ["message"] = message, ["data"] = data };
        }
    }
}
