/*
 * Data formatting failure for an access service; the constructor puts a fixed formatting-error
 * label in front of the message.
 */
namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessFormatErrorException : AccessException
    {
        public AccessFormatErrorException(AccessService accessService, string message)
            : base(accessService, "数据格式化错误：" + message)
        {

        }
    }
}
