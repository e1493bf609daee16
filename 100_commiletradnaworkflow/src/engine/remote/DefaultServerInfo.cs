/*
 * Holds one remote server's identity, address list and login, set once through the constructor and
 * read through IServerInfo.
 */
namespace com.miletra.dna.workflow.engine.remote
{
	
	public class DefaultServerInfo : IServerInfo
	{
		
		private System.String id;
		private System.String name;
		private System.String[] uris;
		private System.String username;
		private System.String password;
		
		
		public virtual System.String ID
		{
			get
			{
				return id;
			}
			
		}
		public virtual System.String Name
		{
			get
			{
				return name;
			}
			
		}
		/// <summary>
		/// Returns the same array passed to the constructor, so changes to its elements show
		/// through here.
		/// </summary>
		public virtual System.String[] Uris
		{
			get
			{
				return uris;
			}
			
		}
		public virtual System.String Password
		{
			get
			{
				return password;
			}
			
		}
		public virtual System.String UserName
		{
			get
			{
				return username;
			}
			
		}
		
		public DefaultServerInfo(System.String id, System.String name, System.String[] uris, System.String username, System.String password)
		{
			this.id = id;
			this.name = name;
			this.uris = uris;
			this.username = username;
			this.password = password;
		}
	}
}
