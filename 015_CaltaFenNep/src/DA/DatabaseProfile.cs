/*
 * Abstract description of a database: its type and parameter token.
 */
namespace CaltaFen.Nep.DA
{
	public abstract class DatabaseProfile
	{
		public abstract string ParameterToken { get; }

		public abstract DatabaseType DatabaseType { get; }

		protected DatabaseProfile()
		{
		}
	}
}
