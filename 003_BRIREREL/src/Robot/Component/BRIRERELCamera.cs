/*
 * Before the attached camera renders each frame, issues the bridge's native render event with id 1
 * through GL.IssuePluginEvent.
 */
using BRIREREL.Robot.Service.Internal;
using UnityEngine;
using UnityEngine.Rendering;

namespace BRIREREL.Robot.Component
{
    [UnityEngine.RequireComponent(typeof(UnityEngine.Camera))]
    public class BRIRERELCamera : MonoBehaviour
    {
        private void OnPreRender()
        {
            GL.IssuePluginEvent(BRIRERELUnityBridge.Instance().GetRenderEventFun(), 1);
        }
    }
}
