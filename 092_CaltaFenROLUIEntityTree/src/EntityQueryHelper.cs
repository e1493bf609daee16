/*
 * Declares an empty helper class in the entity tree namespace with only a parameterless
 * constructor and no members.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree
{
	public class EntityQueryHelper{
		public EntityQueryHelper(){}
	}
}
