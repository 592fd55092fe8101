namespace BRIREREL.Foundations
{
    /// <summary>
    /// One state of a StateMachine; each step receives the machine's owner.
    /// </summary>
    public abstract class State<T>
    {
        public virtual void Enter(T root)
        {
        }

        public virtual void Execute(T root)
        {
        }

        public virtual void Exit(T root)
        {
        }
    }
}
