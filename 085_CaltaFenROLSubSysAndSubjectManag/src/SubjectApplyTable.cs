/*
 * Relays row commands from the subject-apply table. Command wraps the provider's current command
 * name and arguments in a TableItemClickMsg named "SubjectApplyTable", the model name the data
 * set's handlers filter on. OnLoad registers no listeners here.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [ModelAttribute]
    public class SubjectApplyTable : WebTable
    {
        #region SubjectApplyTable

        public SubjectApplyTable(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理Model的加载，一般用于注册监听函数等。
        /// </summary>
        /// <param name="context">当前页面的HttpContext对象。</param>
        public override void OnLoad(HttpContext context)
        {
        }

        /// <summary>
        /// 提供表格操作的接口功能
        /// </summary>
        public override void Command()
        {
            // 发送表格项单击的消息
            base.SendMessage(new TableItemClickMsg(
                "SubjectApplyTable", Provider.CommandName, Provider.CommandArgs));
        }

        #endregion
    }
}
