/*
 * Holds a lazily built table that maps BRIRERELServerURL members to URLInfo records, each with a
 * debug address, a release address and optional per-language extras. Every GetURLInfo call runs
 * Load, and Load fills the table only the first time, so it is built on the first lookup and
 * reused by the same instance after that. A lookup for a member with no entry returns null instead
 * of throwing. The class only stores these values; nothing here picks between debug and release or
 * joins a base to an extra.
 */
using System.Collections.Generic;

namespace BRIREREL.Base.Service.Internal
{
    /// <summary>
    /// One endpoint record. When the bases are non-empty, the extras are short fragments such as
    /// page names or query strings. When both bases are empty, the extras hold complete
    /// per-language addresses.
    /// </summary>
    public class URLInfo
    {
        /// <summary>
        /// Empty in entries whose extras carry full addresses, so reading a base alone for those
        /// entries gives an empty string.
        /// </summary>
        public string DebugURL { get; set; }
        public string ReleaseURL { get; set; }

        /// <summary>
        /// Public field keyed by language index, with the same keys as the extras below. It starts
        /// as an empty dictionary, so an entry that adds nothing has no keys rather than a null.
        /// </summary>
        public Dictionary<int, string> Extras;

        public URLInfo()
        {
            this.Extras = new Dictionary<int, string>();
        }
    }

    public class BRIRERELServerURLCollection
    {
        /// <summary>
        /// Stays null until the first Load, and that null test is the only thing that tells whether
        /// the table was built.
        /// </summary>
        private Dictionary<BRIRERELServerURL, URLInfo> m_urlDict;


        /// <summary>
        /// For example, GetURLInfo(CountryCode) on a new instance builds every entry and then
        /// returns the geoip record, while later calls skip the build. Callers must check for null,
        /// because a member that Load never adds returns null.
        /// </summary>
        public URLInfo GetURLInfo(BRIRERELServerURL url)
        {
            // 在使用前确保 当前实例的urlDict加载了
            this.Load();

            if (!m_urlDict.ContainsKey(url))
                return null;
            return this.m_urlDict[url];
        }

        /// <summary>
        /// The dictionary is assigned before it is filled, so an exception from any Add, such as
        /// ArgumentException from adding the same key twice, leaves a partly filled table that
        /// later calls return without reloading.
        /// </summary>
        void Load()
        {
            // 初始化URLDict
            if (this.m_urlDict != null)
                return;

            // info gets a new URLInfo before each Add, so no two keys share a record or an Extras
            // dictionary.
            URLInfo info = null;
            this.m_urlDict = new Dictionary<BRIRERELServerURL, URLInfo>();

            #region 机器人激活
            // Here the debug and release addresses point at different hosts; many entries further
            // down use one address for both.
            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v3/security/activation",
                ReleaseURL = "https://activation.example/api/v3/security/activation"
            };
            this.m_urlDict.Add(BRIRERELServerURL.RobotActivation, info);
            #endregion

            #region 手柄激活
            info = new URLInfo
            {
                DebugURL = "https://staging-service-cn.example/verify",
                ReleaseURL = "https://activation.example/verify"
            };
            m_urlDict.Add(BRIRERELServerURL.GamePadActivation, info);
            #endregion

            #region 激活访问的信息协议
            info = new URLInfo
            {
                DebugURL = "https://content.example/agreement/robomaster",
                ReleaseURL = "https://content.example/agreement/robomaster"
            };
            // Extras keys 0, 1 and 2 follow the Chinese, English and Japanese order in
            // BRIRERELServerLanguage. Here they are page names appended to the base address, which
            // has no trailing slash.
            info.Extras.Add(0, "products-term-of-use-cn.html");
            info.Extras.Add(1, "products-term-of-use-en.html");
            info.Extras.Add(2, "products-term-of-use-jp.html");
            this.m_urlDict.Add(BRIRERELServerURL.ActivationTermOfUse, info);
            #endregion

            #region 访问用户国家地区
            // Debug and release are identical, so the reachability probe hits the same host
            // whichever base is used.
            info = new URLInfo
            {
                DebugURL = "https://flight.example/api/v2/geocoder_service/geoip",
                ReleaseURL = "https://flight.example/api/v2/geocoder_service/geoip"
            };
            // This address also serves as the internet reachability probe in
            // BRIRERELNetworkContext.
            m_urlDict.Add(BRIRERELServerURL.CountryCode, info);
            #endregion

            #region 获取固件地址的网址
            // The debug and release hosts differ here, as they do for the activation entries
            // above.
            info = new URLInfo
            {
                DebugURL = "https://fw-rd.example/loadconfig/geturl",
                ReleaseURL = "https://flight.example/loadconfig/geturl"
            };
            this.m_urlDict.Add(BRIRERELServerURL.FirmwareAddress, info);
            #endregion

            #region 账号系统的登录
            //使用用户名和密码登录账号
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/user_login",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/user_login"
            };
            // All account entries follow one pattern: a staging host for debug, an API host for
            // release, and the same path under both.
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterLogin, info);

            //使用手机和密码登录账号
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/phone_login",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/phone_login"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterLoginByPhone, info);

            //使用邮箱和密码登录账号
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/email_login",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/email_login"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterLoginByEmail, info);

            //注销账号，token失效
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/logout",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/logout"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterLogout, info);
            #endregion

            #region 账号系统的注册
            //手机注册，并登录
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/phone_register_with_login",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/phone_register_with_login"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterRegisterByPhone, info);

            //邮箱注册，并登录
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/email_register_with_login",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/email_register_with_login"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterRegisterByEmail, info);
            #endregion

            #region 账号系统的忘记密码
            //手机号忘记密码
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/phone_reset",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/phone_reset"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterResetPasswordByPhone, info);

            //邮箱忘记密码
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/send_reset_email",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/send_reset_email"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterResetPasswordByEmail, info);
            #endregion

            #region 账号系统的常规接口
            //检查密码强度
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/check_weak_password",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/check_weak_password"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterCheckWeakPassword, info);

            //获取图片验证码
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/check_code",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/check_code"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterGetVerifyCode, info);

            //发送手机验证码
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/send_code",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/send_code"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterSendVerifyCode, info);

            //申请随机串
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/vcode?srandom=",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/vcode?srandom="
            };
            // Unlike the other account entries, this address ends in a query parameter that has no
            // value.
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterSendRandomCode, info);

            //验证token是否有效
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/validate_token",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/validate_token"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterValidateToken, info);

            //获取用户信息
            //可以根据token获取用户的用户名，昵称，手机号，邮箱等
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v1/token",
                ReleaseURL = "https://account-api.example/apis/apprest/v1/token"
            };
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterGetUserInfo, info);

            //更新用户信息
            //手机号或邮箱目前只支持短验证更新，腾讯云建议使用密码验证
            info = new URLInfo
            {
                DebugURL = "https://account-staging.example/apis/apprest/v2/update-user-info",
                ReleaseURL = "https://account-api.example/apis/apprest/v2/update-user-info"
            };
            // This is the only account entry on the v2 path; the others use v1.
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterUpdateUserInfo, info);
            #endregion

            #region 账号系统的信息协议
            // This base ends with a slash, unlike the ActivationTermOfUse base, and its extras are
            // bare page names.
            info = new URLInfo
            {
                DebugURL = "https://content.example/agreement/robomaster/",
                ReleaseURL = "https://content.example/agreement/robomaster/"
            };
            info.Extras.Add(0, "app-term-of-use-cn.html");
            info.Extras.Add(1, "app-term-of-use-en.html");
            // The Japanese key reuses the English page name, so keys 1 and 2 give the same value.
            info.Extras.Add(2, "app-term-of-use-en.html");
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterTermOfUse, info);

            // 隐私政策
            info = new URLInfo
            {
                DebugURL = "",
                ReleaseURL = ""
            };
            // Both bases are empty here, so each language key holds a whole address rather than a
            // fragment.
            info.Extras.Add(0, "https://www.vendor.example/cn/policy?site=brandsite&from=footer");
            info.Extras.Add(1, "https://content.example/agreement/robomaster/privacy-policy-en.html");
            info.Extras.Add(2, "https://content.example/agreement/robomaster/privacy-policy-jp.html");
            this.m_urlDict.Add(BRIRERELServerURL.UserCenterPrivacyPolicy, info);
            #endregion

            #region 云服务控制接口
            // Debug and release differ in host here; the path under both is the same.
            info = new URLInfo
            {
                DebugURL = "https://stag-dsapi.example/api/cloudcontrol/config",
                ReleaseURL = "https://service-api.example/api/cloudcontrol/config"
            };
            this.m_urlDict.Add(BRIRERELServerURL.CloudeControl, info);
            #endregion

            #region 机器人Academy相关
            //课程接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/video-courses",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/video-courses"
            };
            // The Academy entries without extras use one address for debug and release and add no
            // language keys, so language-keyed reads on them find nothing.
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyVideoCourses, info);

            //Python API接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/python-api",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/python-api"
            };
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyPythonAPIDoc, info);

            //块使用指南接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/programming-guide",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/programming-guide"
            };
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyBlockGuide, info);

            //开发者指南接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/developer-guide",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/developer-guide"
            };
            // The base has no query string, so each fragment starts with "?" and differs only in
            // the language value.
            info.Extras.Add(0, "?lang=cn");
            info.Extras.Add(1, "?lang=en");
            info.Extras.Add(2, "?lang=jp");
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyDeveloperGuide, info);

            //教育版课程接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-edu/video-courses",
                ReleaseURL = "https://www.vendor.example/robomaster-edu/video-courses"
            };
            // The EDU entries repeat the S1 entries under a different path segment and keep the
            // same extras pattern.
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyVideoCourses_EDU, info);

            //教育版块使用指南接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-edu/programming-guide",
                ReleaseURL = "https://www.vendor.example/robomaster-edu/programming-guide"
            };
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyBlockGuide_EDU, info);

            //教育版开发者指南接口URL
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-edu/developer-guide",
                ReleaseURL = "https://www.vendor.example/robomaster-edu/developer-guide"
            };
            info.Extras.Add(0, "?lang=cn");
            info.Extras.Add(1, "?lang=en");
            info.Extras.Add(2, "?lang=jp");
            this.m_urlDict.Add(BRIRERELServerURL.RoboAcademyDeveloperGuide_EDU, info);
            #endregion

            #region 售后主面板功能链接
            //产品服务
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/support/product/robomaster-s1",
                ReleaseURL = "https://www.vendor.example/support/product/robomaster-s1"
            };
            // All three keys map to empty strings. The language keys exist, unlike in the Academy
            // entries, yet no language adds anything to the base.
            info.Extras.Add(0, "");
            info.Extras.Add(1, "");
            info.Extras.Add(2, "");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleProductSupport, info);

            //保修服务
            info = new URLInfo
            {
                DebugURL = "https://repair.example/repair/index",
                ReleaseURL = "https://repair.example/repair/index"
            };
            // Language is chosen by a query value on the repair page, in the same form as the
            // developer guide extras.
            info.Extras.Add(0, "?lang=cn");
            info.Extras.Add(1, "?lang=en");
            info.Extras.Add(2, "?lang=jp");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleFixSupport, info);

            //产品下载
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/downloads",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/downloads"
            };
            info.Extras.Add(0, "");
            info.Extras.Add(1, "");
            info.Extras.Add(2, "");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleInstruction, info);


            //马克笔下载链接
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/robomaster-s1/downloads",
                ReleaseURL = "https://www.vendor.example/robomaster-s1/downloads"
            };
            // Same addresses as AfterSaleInstruction but a separate record, so changing one entry
            // does not change the other.
            info.Extras.Add(0, "");
            info.Extras.Add(1, "");
            info.Extras.Add(2, "");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleMarkerDownload, info);

            //在线服务
            info = new URLInfo
            {
                DebugURL = "",
                ReleaseURL = ""
            };
            // Bases are empty and each language holds a full chat address; the Japanese key uses a
            // different host from the other two.
            info.Extras.Add(0, "https://repair.example/EchatRobotWeb/cn/ECHATROBOT/echat?pro=robomaster");
            info.Extras.Add(1, "https://repair.example/EchatRobotWeb/en/ECHATROBOT/echat?pro=robomaster");
            info.Extras.Add(2, "https://livechat.example/visitor/vendor/chat.html?companyId=37&echatTag=JP_RoboMaster_S1&lan=ja");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleOnlineService, info);

            //教学视频
            info = new URLInfo
            {
                DebugURL = "https://www.vendor.example/cn/robomaster-s1/video",
                ReleaseURL = "https://www.vendor.example/cn/robomaster-s1/video"
            };
            // The base is the same for every language and the three extras are empty.
            info.Extras.Add(0, "");
            info.Extras.Add(1, "");
            info.Extras.Add(2, "");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleTeachingVideos, info);

            //论坛
            info = new URLInfo
            {
                DebugURL = "",
                ReleaseURL = "",
            };
            // Full addresses again; keys 1 and 2 hold the same forum address.
            info.Extras.Add(0, "https://bbs.example/forum.php?mod=forumdisplay&fid=2&filter=typeid&typeid=322");
            info.Extras.Add(1, "https://forum.example/forum.php?mod=forumdisplay&fid=129&filter=typeid&typeid=702");
            info.Extras.Add(2, "https://forum.example/forum.php?mod=forumdisplay&fid=129&filter=typeid&typeid=702");
            this.m_urlDict.Add(BRIRERELServerURL.AfterSaleForum, info);
            #endregion

            #region 竞赛
            // 问卷
            info = new URLInfo
            {
                // 测试
                DebugURL = "https://games-dev.example/api",
                // 正式
                ReleaseURL = "https://games.example/api",
            };
            // Debug and release differ in host, and both bases end at the API root.
            this.m_urlDict.Add(BRIRERELServerURL.Questionnaire, info);
            #endregion

            #region 云服务连接

            // The update, get and delete score entries share one address pair, so nothing in this
            // table tells those three operations apart. Each still needs its own Add because
            // lookups are keyed by enum member.
            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v2/user/score",
                ReleaseURL = "https://service-api.example/api/v2/user/score"
            };
            this.m_urlDict.Add(BRIRERELServerURL.BRIRERELServiceUserUpdateScore, info);

            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v2/user/score",
                ReleaseURL = "https://service-api.example/api/v2/user/score"
            };
            this.m_urlDict.Add(BRIRERELServerURL.BRIRERELServiceUserGetScore, info);

            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v2/rank/user",
                ReleaseURL = "https://service-api.example/api/v2/rank/user"
            };
            // The rank and top-rank entries are the only ones in this group with their own paths.
            this.m_urlDict.Add(BRIRERELServerURL.BRIRERELServiceUserGetRank, info);

            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v2/rank/top_rank",
                ReleaseURL = "https://service-api.example/api/v2/rank/top_rank"
            };
            this.m_urlDict.Add(BRIRERELServerURL.BRIRERELServiceUserGetTopRank, info);

            info = new URLInfo
            {
                DebugURL = "https://flight-staging.example/api/v2/user/score",
                ReleaseURL = "https://service-api.example/api/v2/user/score"
            };
            this.m_urlDict.Add(BRIRERELServerURL.BRIRERELServiceUserDeleteScore, info);
            #endregion

        }
    }
}
