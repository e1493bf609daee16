/*
 * Reads and replaces a single PostSMS record, and checks user credentials.
 */
namespace CaltaFen.ROL.Maintain.SMS
{
    public interface ISetPostMsg
    {
        bool Update(PostSMS msg);
        PostSMS GetPostMsg();
        bool CheckUserInfo(string aUserName, string aPassWD);
    }
}
