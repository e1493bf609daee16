/*
 * Field tree that keeps all of FieldDataTreeDataSet's loading and paging but records task changes
 * under "FormulaTaskId" instead of "FieldTaskId".
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet
{
    [Model]
    public class FormulaFieldDataSet : FieldDataTreeDataSet, IWebDataSet, IResultScriptModel
    {
        public FormulaFieldDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// The base GetScriptObjects prefers "FieldTaskId", so the value stored here is used only
        /// while that key is absent.
        /// </summary>
        protected override void OnTaskChange(object sender, MsgTaskChange msg)
        {
            Domain.UserState["FormulaTaskId"] = msg.TaskId;
            Provider.EvalScript = new Reload();
        }


    }
}
