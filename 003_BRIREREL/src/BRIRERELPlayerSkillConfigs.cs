namespace BRIREREL
{
    /// <summary>
    /// The two skills a player of a battle has.
    /// </summary>
    public class BRIRERELPlayerSkillConfigs
    {
        public int playerID;
        public int teamID;
        public BRIRERELSkillID SkillA;
        public BRIRERELSkillID SkillB;

        public BRIRERELPlayerSkillConfigs(int playerID)
        {
            this.playerID = playerID;
        }

        public BRIRERELPlayerSkillConfigs(int playerID, int teamID)
        {
            this.playerID = playerID;
            this.teamID = teamID;
        }
    }
}
