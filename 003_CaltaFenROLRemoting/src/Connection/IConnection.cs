/*
 * A reference-counted connection: Retion takes a use and Release gives it back.
 */
namespace CaltaFen.ROL.Remoting.Connection
{
    /// <summary>
    /// 连接
    /// </summary>
    public interface IConnection
    {
        void Retion();
        void Release();
        bool Connected { get; }
    }
}
