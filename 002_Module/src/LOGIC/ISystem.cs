namespace LOGIC
{
    /// <summary>
    /// A module system run by SystemManager: start when started, update every frame while it
    /// runs, stop when stopped.
    /// </summary>
    public interface ISystem
    {
        void start();

        void update();

        void stop();
    }
}
