namespace BRIREREL
{
    /// <summary>
    /// One argument of a custom UI call, as text; type 0 is bool, 1 int, 2 float, 3 string.
    /// </summary>
    public class BRIRERELCustomUIParamStruct
    {
        public int type;
        public string value;
    }
}
