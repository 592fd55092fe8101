// Stand-in for UnityEngine.KeyCode (keyboard keys).
namespace UnityEngine
{
    /// <summary>
    /// Only these keys exist here; Unity's enum has many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad4 = 260,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324
    }
}
