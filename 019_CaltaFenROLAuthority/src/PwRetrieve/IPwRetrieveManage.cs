/*
 * Password retrieval contract where records are keyed by a code, with the user name added for
 * lookup, and password changes target an integer user key.
 */
namespace CaltaFen.ROL.Authority.PwRetrieve
{
	public interface IPwRetrieveManage
	{
		bool InsertRetrievepws(RetrievePassWord retrievePassWord);
		RetrievePassWord GetRetrievepwsByCodeName(string code, string userName);
		bool DeleteRetrievepws(string code);
		bool ChangePassWord(int userKey, string pwd);
        string GetRetrievepws();
	}
}
