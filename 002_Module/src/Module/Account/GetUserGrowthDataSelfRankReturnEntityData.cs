/*
 * The user's own place for the score type this rank answer names.
 */
namespace Module.Account
{
    public class GetUserGrowthDataSelfRankReturnEntityData
    {
        public string scoreType;
        public long rank;
    }
}
