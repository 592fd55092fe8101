/*
 * Lists how a parameter value is encoded: not at all, as a string or as a number.
 */
using System;

namespace BRIREREL
{
    /// <summary>
    /// 参数值类型
    /// </summary>
    public enum BRIRERELParamValueType : int
    {
        Void,
        String,
        Number,
    }
}
