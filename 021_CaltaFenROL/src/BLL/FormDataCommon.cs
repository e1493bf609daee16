/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Data.Common;
using System.Data.SqlClient;
using CaltaFen.ROL.DataAccess;
using System.Web.UI;

namespace CaltaFen.ROL.BLL
{
	public class FormDataCommon
	{
		public FormDataCommon()
		{
			
		}
	}
}
