namespace BRIREREL.Robot.Service
{
    /// <summary>
    /// Slot numbers of the native key chain (UnityGetSecurityKeyByKeyChainIndex); the native side
    /// uses the same numbers.
    /// </summary>
    public enum BRIRERELKeyChainIndex
    {
        ActivateSecurity = 0,
        BRIRERELAnalyticsEncodeKey = 1,
        BRIRERELKeyChainIndexUCSecureIDTest = 2,
        BRIRERELKeyChainIndexUCSecureIDProduct = 3,
        BRIRERELKeyChainIndexSCVectorInDecimal = 4,
        kPBChainIndex_RDK_RoboSecurity = 5,
        kPBChainIndex_RDK_BulletinRequestSecretId = 6,
        BRIREREL_KEY_CHAIN_DSP = 7,
        BRIREREL_KEY_CHAIN_DSP_VECTOR = 8,
        USER_DEV = 9,
        USER_PROD = 10,
    }
}
