using System;

namespace BRIREREL
{
    /// <summary>
    /// What a key allows; bits, so a key may combine them (Read | Write).
    /// </summary>
    [Flags]
    public enum KeyAccessType
    {
        AccessType_Read = 1,
        AccessType_Write = 2,
        AccessType_Action = 4,
    }
}
