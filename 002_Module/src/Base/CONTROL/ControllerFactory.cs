namespace Base.CONTROL
{
    /// <summary>
    /// Gives the controller of a mode: the RealController or the UnRealController that LogicState
    /// adds to the "Control" object. ConnectMode.None has none.
    /// </summary>
    public static class ControllerFactory
    {
        public static IControl GetControl(ConnectMode mode)
        {
            switch (mode)
            {
                case ConnectMode.Real:
                    return RealController.Instance;
                case ConnectMode.UnReal:
                    return UnRealController.Instance;
                default:
                    return null;
            }
        }
    }
}
