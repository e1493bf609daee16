/*
 * Declares the fields-select model with no members of its own; everything it does comes from
 * Model<IFieldsSelectProvider>, and the [Model] attribute marks it like the other models here. Its
 * provider holds only a table id.
 */
using System.Collections; //IEnumerator
using System.Collections.Generic; //List<>
using System.Data;
using System.Web;
using CaltaFen.ROL.BLL; //BusinessDataSourceProvider
using CaltaFen.ROL.BLL.BSContext; //IBSContextService
using CaltaFen.ROL.DataAccess; //DataRow
using CaltaFen.ROL.Definitions; //FieldKind|ObjectDefine
using CaltaFen.ROL.UI.Controls.Menu;
using CaltaFen.ROL.UI.Controls.Menu.Items;
using CaltaFen.ROL.UI.Model; //IModelContext
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Security;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class FieldsSelectModel : Model<IFieldsSelectProvider>, IFieldsSelectModel
    {
    }
}
