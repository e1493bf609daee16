using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 参数配置文件内容格式
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// 各个表对应的文件信息
        /// </summary>
        public List<ParamConfigFileNode> FileList { get; set; }
    }

    /// <summary>
    /// 单个文件的配置信息
    /// </summary>
    public class ParamConfigFileNode
    {
        /// <summary>
        /// 表中文名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 表英文名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 是否删除目标库对应的表的数据
        /// </summary>
        public bool IsDeleteData { get; set; }

        /// <summary>
        /// 是否存在二进制文件
        /// </summary>
        public bool IsBinoryData { get; set; }

        /// <summary>
        /// 过滤条件 用来过滤要导出的数据，将过滤后的数据生成文件
        /// </summary>
        public string WhereSql { get; set; }

        /// <summary>
        /// 实例名称
        /// </summary>
        public string EntitySql { get; set; }

        /// <summary>
        /// 是否枚举值或周期
        /// </summary>
        public bool IsEnumOrPeriod { get; set; }

        /// <summary>
        /// 是否是CFS表
        /// </summary>
        public bool IsCFS { get; set; }

        /// <summary>
        /// 是否参数接口
        /// </summary>
        public bool IsTaltalix { get; set; }
    }
}
