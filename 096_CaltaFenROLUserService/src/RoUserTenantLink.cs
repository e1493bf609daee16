/*
 * Serializable record linking a user, by numeric id and name, to a tenant id.
 */
using System;


namespace CaltaFen.ROL.UserService
{
	[Serializable]
	public class RoUserTenantLink
	{

		public string Id { get; set; }

		public string TenantId { get; set; }

		public int UserId { get; set; }

		public string UserName { get; set; }

		public RoUserTenantLink(string id)
		{
			Id = id;
		}

		/// <summary>
		/// Leaves Id, TenantId and UserName null and UserId zero.
		/// </summary>
		public RoUserTenantLink()
		{
		}
	}
}
