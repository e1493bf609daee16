using System;


namespace CaltaFen.ROL.UserService
{
	/// <summary>
	/// 登陆信息记录，以字符串 ukey 为键
	/// </summary>
	[Serializable]
	public class RoLoginInfo
	{
		public string Ukey { get; set; }
	}
}
