/*
 * Lists the three UI languages; as implicit enum values, Chinese is 0, English 1 and Japanese 2.
 */
namespace BRIREREL.Base.Service
{
    // 语言选择
    public enum BRIRERELServerLanguage
    {
        Chinese,
        English,
        Japanese
    }
}
