namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 处理待办事项（IToDoItem.Resolve）时所在的环境参数。
    /// </summary>
    public class EnvironmentParameter
    {
    }
}
