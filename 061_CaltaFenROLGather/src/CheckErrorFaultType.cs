namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 汇总校验记录（gc_Type）的类别；0 为任务占用标记（SetTaskUsed）。
    /// </summary>
    public enum CheckErrorFaultType
    {
        /// <summary>检查时发现的问题，GatherCheckManager.GetCheckErrorItem 缺省读取的类别</summary>
        Normal = 1,
        /// <summary>汇总时各表单的出错信息</summary>
        Gather = 2,
        /// <summary>跳过的表单，一条以';'分隔的表单ID</summary>
        Skip = 3
    }
}
