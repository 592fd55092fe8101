namespace BRIREREL
{
    /// <summary>
    /// One item of a program list; variableIndex is below 0 for an empty list.
    /// </summary>
    public class BRIRERELScratchListVariableInfo
    {
        public int listIndex;
        public int variableIndex;
        public float value;
    }
}
