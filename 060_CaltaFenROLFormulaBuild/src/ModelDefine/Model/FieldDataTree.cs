/*
 * Web tree of data indicators for formula entry; it turns a node selection into a
 * MsgFormulaFieldTreeSelect message, and loading does nothing extra.
 */
using System.Web;
using CaltaFen.ROL.UI.Model.Commands;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep.Utility;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
	/// <summary>
	/// 录入公式数据指标树
	/// </summary>
	[ModelAttribute()]
	public class FieldDataTree : WebTree, ISelect
	{
        #region 构造函数
        public FieldDataTree(string name, ScopeCode scope)
            : base(name, scope)
		{
		}
        #endregion
        #region 事件
        public override void OnLoad(HttpContext context)
        {
        }

        /// <summary>
        /// Declared with new, so it hides an inherited Select rather than overriding it. A selected
        /// key whose ParentId is null or empty sends no message.
        /// </summary>
        public new void Select()
        {
            if (string.IsNullOrEmpty(this.Provider.SelectedKey.ParentId))
            {
                return;
            }
            this.SendMessage(new MsgFormulaFieldTreeSelect(this.Provider.SelectedKey));
        }
        #endregion
    }
}
