namespace BRIREREL
{
    /// <summary>
    /// The program placed in one skill slot.
    /// </summary>
    public class BRIRERELScratchProjectSkillItem
    {
        public string Guid;
    }
}
