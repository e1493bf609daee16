using System.Collections.Generic;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 默认初始化类定义(外部初始化方式)
    /// </summary>
    /// <param name="exceptTasks">需要减去的任务(包含父任务,即包含配置表中的减去任务以及父任务)</param>
    public delegate void InitLtTask(out List<string> exceptTasks, out string gjTask, out string parentTask);

    /// <summary>
    /// Categories of database statement processing: grouping, subtraction of excluded tasks, and
    /// checking.
    /// </summary>
    internal enum SqlType
    {
        //数据库处理执行
        st_Group,
        //减去处理
        st_Minus,
        //检查
        st_Check,
    }
    /// <summary>
    /// When a statement is executed: per table, once a set count is reached, or at once.
    /// </summary>
    internal enum SqlExceType
    {
        /// <summary>
        /// Runs per table.
        /// </summary>
        se_ExecByTable,
        //达到设置的数量
        se_ExecByCount,
        //立即执行
        se_ExecImmediately,
        /// <summary>
        /// Se exec classified: the value SqlExecute.ExecSql uses.
        /// </summary>
        se_ExecClassified = 3,
    }
}
