/*
 * A serializable property bag for one invite code, with no logic of its own.
 */
using System;


namespace CaltaFen.ROL.UserService
{
	/// <summary>
	/// 邀请码记录：租户（Tid）下发给用户（UserKey）的邀请码
	/// </summary>
	[Serializable]
	public class RoInviteCode
	{
		public string Id { get; set; }

		public string Tid { get; set; }

		public int UserKey { get; set; }

		public string InviteCode { get; set; }
	}
}
