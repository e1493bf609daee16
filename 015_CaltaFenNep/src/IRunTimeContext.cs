namespace CaltaFen.Nep
{
    /// <summary>
    /// 运行期环境: the context a running request works in; the query models cast their context to it
    /// before asking for the authorised query controller.
    /// </summary>
    public interface IRunTimeContext : IContext
    {
    }
}
