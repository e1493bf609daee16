namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 代表一个表约束（客户端表单约束、服务端表约束）
    /// </summary>
	public interface ITableConstraint
	{
	}
}
