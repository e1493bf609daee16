/*
 * Thin subclasses of WebDataSet and WebList that only pass name and scope to their base
 * constructors. The data set overrides GetScriptObjects to return null, so it contributes no
 * script objects.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model2;
using CaltaFen.ROL.UI.Model2.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class SelectEntitys_ListDSModel : WebDataSet
    {
        public SelectEntitys_ListDSModel(string name, Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Returns null, not an empty sequence.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            return null;
        }
    }

    public class SelectEntitys_ListModel : WebList
    {
        public SelectEntitys_ListModel(string name, Model.Model.ScopeCode scopeCode)
            : base(name, scopeCode) { }
    }
}
