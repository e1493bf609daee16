/*
 * Check-result table model whose load and command overrides are both empty, so it adds no
 * behaviour of its own beyond passing name and scope to WebTable.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;




namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 审核结果表格
    /// </summary>
    [Model]
    public class CheckResultWebTable : WebTable
    {

        /// <summary>
        /// 构造器
        /// </summary>
        public CheckResultWebTable(string name, ScopeCode scope)
            : base(name, scope) { }

        #region 事件处理

        public override void OnLoad(HttpContext context)
        {
        }


        #endregion



        #region 命令处理

        public override void Command() { }

        #endregion
    }
}
