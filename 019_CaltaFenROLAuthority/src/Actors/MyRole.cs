/*
 * Role whose properties give read and write access to the base key, code, title and description.
 * It adds flags, a server code and an update time.
 */
using System;

namespace CaltaFen.ROL.Authority.Actors
{
	public class MyRole : com.miletra.authority.actors.Role
	{
		public int Key
		{
			get 
			{
				return this.key; 
			}
			set
			{
				this.key = value;
			}
		}

		public string Code
		{
			get 
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		public string Title
		{
			get 
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public string Description
		{
			get 
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}


		public bool IsResponsibility { get; set; }

		public bool UseInWorkFlow { get; set; }

		public Definitions.ServerCode ServerCode { get; set; }

		public DateTime UpdateTime { get; set; }

		public MyRole( int key, string name, string title )
			: base( key, name, title )
		{
		}

		/// <summary>
		/// The key starts at 0, and the Key setter can change it later.
		/// </summary>
		public MyRole( string name, string title )
			: base( 0, name, title )
		{
		}
	}
}
