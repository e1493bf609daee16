using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 同步配置节点
    /// </summary>
    public class SynchConfig
    {
        /// <summary>
        /// 所有需要打包的文件列表
        /// </summary>
        public List<SynchConfigFileNode> FileList { get; set; }
    }

    /// <summary>
    /// 配置文件下面的File节点的Class
    /// </summary>
    public class SynchConfigFileNode
    {
        /// <summary>
        /// 数据库标识名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 数据表表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 是否删除数据
        /// </summary>
        public bool IsDeleteData { get; set; }

        /// <summary>
        /// 是否需要使用二进制方式导出
        /// </summary>
        public bool IsBinoryData { get; set; }

        /// <summary>
        /// 附加的where条件是否包含
        /// </summary>
        public string WhereSql { get; set; }

        /// <summary>
        /// 附加的where条件语句
        /// </summary>
        public string EntitySql { get; set; }

        /// <summary>
        /// 是否时期区分
        /// </summary>
        public bool IsEnumOrPeriod { get; set; }

        /// <summary>
        /// 是否是内联存储CFS表
        /// </summary>
        public bool IsCFS { get; set; }

        /// <summary>
        /// 是否是缴款单缴交单缴交清单
        /// </summary>
        public bool IsTaltalix { get; set; }
    }
}
