/*
 * Provides an empty data source. The script pass yields only the success marker and loading
 * registers no handlers, so a bound control receives no data items.
 */
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet
{
    [Model]
    public class EnumDataSet : WebDataSet, IResultScriptModel
    {
        public EnumDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public IEnumerable<ResultData> GetScriptObjects()
        {
            yield return DataItem.ON_SUCCESS;
        }

        public override void OnLoad(HttpContext context)
        {
        }
    }
}
