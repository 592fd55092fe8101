/*
 * Exposes the native bridge's key-chain lookup through the typed index enum.
 */
using BRIREREL.Robot.Service.Internal;

namespace BRIREREL.Robot.Service
{
    public class BRIRERELRoboSecurity
    {
        public static string GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex index)
        {
            return BRIRERELUnityBridge.GetSecurityKeyByKeyChainIndex((int)index);
        }
    }
}
