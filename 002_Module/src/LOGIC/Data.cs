/*
 * Empty data class that inherits all behavior from BaseData.
 */
using Base.TOOL;

namespace LOGIC
{
    public class Data : BaseData<Data>
    {

    }
}
