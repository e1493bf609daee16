/*
 * Authorization failure for an access service; the constructor puts a fixed authorization-error
 * label in front of the message.
 */
namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessAuthorizeException : AccessException
    {
        public AccessAuthorizeException(AccessService accessService, string message)
            : base(accessService, "授权错误：" + message)
        {

        }
    }
}
