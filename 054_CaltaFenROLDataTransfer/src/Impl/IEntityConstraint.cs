namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 代表一个实体约束
    /// </summary>
	public interface IEntityConstraint
	{
	    /// <summary>
	    /// 单位主键
	    /// </summary>
	    string DWZDMGC { get; }

	    /// <summary>
	    /// 单位层代码
	    /// </summary>
	    string DWZDMCDGC { get; } 
	}
}
