/*
 * Organization whose properties give read and write access to the base class fields.
 * ParentOrganization and ParentGroupKey are two views of the same parentKey.
 */
namespace CaltaFen.ROL.Authority.Actors
{
	public class MyOrganization : com.miletra.authority.actors.Organization
	{
		public MyOrganization( int key, string name, string title ) : base( key, name, title )
		{
		}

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

		public int ParentOrganization
		{
			get
			{
				return this.parentKey;
			}
			set
			{
				this.parentKey = value;
			}
		}

		/// <summary>
		/// This returns parentKey boxed as an int. The setter unboxes, so anything other than a
		/// boxed int, such as a boxed long, throws InvalidCastException.
		/// </summary>
		public object ParentGroupKey
		{
			get
			{
				return this.parentKey;
			}
			set
			{
				this.parentKey = (int)value;
			}
		}
	}
}
