namespace Base.TOOL
{
    /// <summary>
    /// A state of an IStateMachine. Its steps take no arguments; the machine's owner is Root.
    /// </summary>
    public abstract class IState<T>
    {
        public T Root { get; set; }

        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void Exit()
        {
        }
    }
}
