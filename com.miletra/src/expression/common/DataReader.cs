/*
 * Single-method contract for anything that can hand back one AbstractData value.
 */
using com.miletra.expression.data;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 可以读出一个数据的对象（如已计算的求值项）。
    /// </summary>
    public interface DataReader
    {
        AbstractData readData();
    }
}
