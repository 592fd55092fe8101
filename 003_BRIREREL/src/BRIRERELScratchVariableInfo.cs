namespace BRIREREL
{
    /// <summary>
    /// Value of a program variable; index counts the lists first, then the variables.
    /// </summary>
    public class BRIRERELScratchVariableInfo
    {
        public int index;
        public float value;
    }
}
