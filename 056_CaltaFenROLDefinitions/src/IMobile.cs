/*
 * Declares a single message send to a number that returns success and passes back error text.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 短信接口
    /// </summary>
    public interface IMobile
    {
        bool SendMessage(string mobile, string msg, out string errormsg);
    }
}
