using System.Collections;

namespace com.miletra.lists
{
    /// <summary>
    /// 收集对象的列表（如资源键），可以很长。
    /// </summary>
    public class PagedArrayList : ArrayList
    {
    }
}
