// Stand-in for Unity's UnityEngine.Canvas (the root area UI is drawn in; nothing is drawn here).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
