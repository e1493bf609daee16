/*
 * Identity subtype that adds only a constructor, and only code in this assembly can call it.
 */
namespace CaltaFen.ROL.Authority.Actors
{
	class MyIdentity : com.miletra.authority.actors.Identity
	{
		internal MyIdentity( int iKey, string iCode, string iTitle )
			: base( iKey, iCode, iTitle )
		{
		}
	}
}
