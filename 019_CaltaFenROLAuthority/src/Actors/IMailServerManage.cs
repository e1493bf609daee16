/*
 * Contract for saving, updating and looking up mail server records by integer id.
 */
namespace CaltaFen.ROL.Authority.Actors
{
	public interface IMailServerManage
	{
		bool InsertMailServers(MailServer mailServer);
		bool UpdateMailServers(MailServer mailServer);
		bool UpdateMailTemplate(MailServer mailServer);
		MailServer FindById(int id);
	}
}
