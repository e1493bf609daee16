namespace CaltaFen.ROL.ImportAndExport.Common
{
    // 日志文件类型
    public enum LogType : int
    {
        /// <summary>
        /// 错误
        /// </summary>
        lt_Error,
        /// <summary>
        /// 警告
        /// </summary>
        lt_Warning,
        /// <summary>
        /// 信息
        /// </summary>
        lt_Informattion,
        /// <summary>
        /// 记录
        /// </summary>
        lt_Record
    }

    // 操作类型
    public enum OperateType : int
    {
        /// <summary>
        /// 建表
        /// </summary>
        ot_CreateTable,
        /// <summary>
        /// 建主键和索引
        /// </summary>
        ot_CreatePkAndIndex,
        /// <summary>
        /// 序列
        /// </summary>
        ot_Sequence,
        /// <summary>
        /// 导出表数据
        /// </summary>
        ot_ExportData,
        /// <summary>
        /// 生成配置文件
        /// </summary>
        ot_CreateConfigFile,
        /// <summary>
        /// 导入表数据
        /// </summary>
        ot_ImportData
    }

    // 类别
    public enum DealType : int
    {
        /// <summary>
        /// 参数导出
        /// </summary>
        dt_ParamExport,
        /// <summary>
        /// 参数导入
        /// </summary>
        dt_ParamImport,
        /// <summary>
        /// 备份
        /// </summary>
        dt_Backup,
        /// <summary>
        /// 恢复
        /// </summary>
        dt_Restoration,
        /// <summary>
        /// Dt import big: the value TableImportExport.Import_TableData uses.
        /// </summary>
        dt_Import_BIG = 4,
        /// <summary>
        /// Dt import wt: the value TableImportExport.Import_TableData uses.
        /// </summary>
        dt_Import_WT = 5,
    }

    // 枚举
    public enum StorageType : int
    {
        /// <summary>
        /// DataBase,数据库表
        /// </summary>
        st_DB = 0,
        /// <summary>
        /// Txt，文本文件
        /// </summary>
        st_Txt = 1,
    }

}
