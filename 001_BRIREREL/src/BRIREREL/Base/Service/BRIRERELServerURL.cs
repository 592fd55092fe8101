namespace BRIREREL.Base.Service
{
    /// <summary>
    /// Every member needs an entry in BRIRERELServerURLCollection.Load; otherwise GetURLInfo
    /// returns null for it.
    /// </summary>
    public enum BRIRERELServerURL
    {
        // 机器人激活
        RobotActivation,

        // 手柄激活
        GamePadActivation,

        // 激活访问的信息协议
        ActivationTermOfUse,

        // 访问用户国家地区
        CountryCode,

        // 获取固件地址的网址
        FirmwareAddress,

#region 账号系统的登录和注销相关URL
        //使用用户名和密码登录账号
        UserCenterLogin,
        //使用手机和密码登录账号
        UserCenterLoginByPhone,
        //使用邮箱和密码登录账号
        UserCenterLoginByEmail,
        //注销账号，token失效
        UserCenterLogout,
#endregion

#region 账号系统的注册相关URL
        //手机注册，并登录
        UserCenterRegisterByPhone,
        //邮箱注册，并登录
        UserCenterRegisterByEmail,
#endregion

#region 账号系统的忘记密码
        //手机号忘记密码
        UserCenterResetPasswordByPhone,
        //邮箱忘记密码
        UserCenterResetPasswordByEmail,
#endregion

#region 账号系统的常规接口
        //检查密码强度
        UserCenterCheckWeakPassword,
        //获取图片验证码
        UserCenterGetVerifyCode,
        //发送手机验证码
        UserCenterSendVerifyCode,
        //申请随机串
        UserCenterSendRandomCode,
        //验证token是否有效
        UserCenterValidateToken,
        //获取用户信息，可以根据token获取用户的用户名，昵称，手机号，邮箱等
        UserCenterGetUserInfo,
        //更新用户信息，手机号或邮箱目前只支持短验证更新，腾讯云建议使用密码验证
        UserCenterUpdateUserInfo,
#endregion

#region 账号系统的信息协议
        //账号使用协议
        UserCenterTermOfUse,
        //隐私协议
        UserCenterPrivacyPolicy,
#endregion

        // 云服务控制接口
        CloudeControl,

#region 机器人Academy相关
        // 课程
        RoboAcademyVideoCourses,

        // 编程块使用指南
        RoboAcademyBlockGuide,

        // Python API
        RoboAcademyPythonAPIDoc,
#endregion

#region 售后主面板功能链接
        //产品服务
        AfterSaleProductSupport,
        //保修服务
        AfterSaleFixSupport,
        //产品下载
        AfterSaleInstruction,
        //马克笔下载
        AfterSaleMarkerDownload,
        //在线服务
        AfterSaleOnlineService,
        //教学视频
        AfterSaleTeachingVideos,
        //论坛地址
        AfterSaleForum,
#endregion

#region 竞赛
        // 问卷
        Questionnaire,
#endregion

#region BRIRERELService

        BRIRERELServiceUserUpdateScore,
        BRIRERELServiceUserGetScore,
        BRIRERELServiceUserGetRank,
        BRIRERELServiceUserGetTopRank,
        BRIRERELServiceUserDeleteScore,

#endregion
    }
}
