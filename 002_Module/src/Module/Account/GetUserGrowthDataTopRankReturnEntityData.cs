/*
 * The data part of a top-rank answer; only the score type is read.
 */
namespace Module.Account
{
    public class GetUserGrowthDataTopRankReturnEntityData
    {
        public string scoreType;
    }
}
