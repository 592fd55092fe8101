using BRIREREL.Foundations;
using UnityEngine;

namespace Base.CONTROL
{
    /**
     * 只是为了避免域统一命名冲突
     */
    public class RobotListener : BaseEventMachine
    {
    }
}
