using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 某些自己写的过滤类要求含有此接口，里面含有实体集合和试点
    /// </summary>
    public interface IFilterInfo
    {
        /// <summary>
        /// 用于存储一个实体下一个key的String集合,如果此类用于过滤表信息时，这是用于存储表名集合
        /// </summary>
        List<string> EntityKeys { get; set; }

        /// <summary>
        /// 试点
        /// </summary>
        Dictionary<string, FormDefine> FormDefines { get; set; }
    }
}
