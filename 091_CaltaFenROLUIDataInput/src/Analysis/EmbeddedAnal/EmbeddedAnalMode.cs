namespace CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal
{
    /// <summary>
    /// The numeric values are explicit, so stored or transmitted numbers stay stable when members
    /// are reordered.
    /// </summary>
    public enum EmbeddedAnalMode
    {   
        /// <summary>
        /// 未达到使用分析的条件（单位数等等）
        /// </summary>
        UnUsable=0,
        /// <summary>
        /// 自动生成分析结果
        /// </summary>
        Automatic=1,
        /// <summary>
        /// 手动生成分析结果
        /// </summary>
        Manual=2,
        /// <summary>
        /// Combine: the value DataInputFmlPlugin.TryAnalBeforeCalculate uses.
        /// </summary>
        Combine = 3,
        /// <summary>
        /// Data source only: the value DataInputFmlPlugin.AllowShowAnalFunc and DataInputFmlPlugin.HaveAnalForm use.
        /// </summary>
        DataSourceOnly = 4,
        /// <summary>
        /// Zonghefenxi luru: the value CsDataInputFmlPlugin.AllowShowAnalFunc uses.
        /// </summary>
        ZonghefenxiLuru = 5,
    }
}
