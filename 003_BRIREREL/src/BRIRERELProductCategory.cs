/*
 * Product categories: 0 is unknown and 1 is Web.
 */
namespace BRIREREL
{
    public enum BRIRERELProductCategory
    {
        BRIRERELProductCategory_Unknown = 0,
        Web = 1,
    }
}
