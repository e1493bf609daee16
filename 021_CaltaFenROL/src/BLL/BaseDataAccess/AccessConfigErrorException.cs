/*
 * Internal configuration error; its message always starts with a fixed configuration-error label
 * followed by the caller's text.
 */
namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    internal class AccessConfigErrorException : AccessException
    {
        public AccessConfigErrorException(AccessService accessService, string message)
            : base(accessService, "配置错误：" + message)
        {

        }
    }
}
