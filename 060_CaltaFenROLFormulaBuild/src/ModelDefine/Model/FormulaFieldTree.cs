/*
 * Field tree whose node selection drives FormulaFieldForm. Select sends MsgFormulaFieldTreeSelect
 * with the selected key, unless the selected node has no ParentId.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.TreeView;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Domain;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using System.Web;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 指标树
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormulaFieldTree : WebTree, ISelect
    {
        public FormulaFieldTree(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public void Select()
        {
            // A root node has an empty ParentId; selecting it sends nothing, so the field list
            // keeps its previous content.
            if (string.IsNullOrEmpty(Provider.SelectedKey.ParentId))//选中根节点
            {
                return;
            }
            // FormulaFieldForm.OnRefresh handles this message and rebuilds its addItems HTML.
            base.SendMessage(new MsgFormulaFieldTreeSelect(Provider.SelectedKey));//让FieldSelect刷新
        }
    }
}
