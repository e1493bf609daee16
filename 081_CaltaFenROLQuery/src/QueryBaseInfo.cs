using System;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 查询基础信息：一条实体或基础表数据，由查询参数控制器按表或视图列出。
    /// </summary>
    [Serializable]
    public class QueryBaseInfo
    {
    }
}
