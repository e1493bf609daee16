/*
 * Data set for the check-result table that reloads itself when the selected check result changes.
 * The change message stores the check id in the provider's Tag and sets a reload script for the
 * client.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Collections.Generic;
using System.Web;




namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.DataSet
{

    /// <summary>
    /// 审核结果表格数据集
    /// </summary>
    [Model]
    public class CheckResultDataSet : WebPageDataSet
    {

        #region 构造器



        /// <summary>
        /// 构造器
        /// </summary>
        public CheckResultDataSet(string name, ScopeCode scope)
            : base(name, scope) { }

        #endregion



        #region 加载数据

        /// <summary>
        /// 重载
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Reports a single page and success without yielding any rows itself.
            yield return new PageCount(1);
            yield return DataItem.ON_SUCCESS;
        }

        #endregion



        #region 事件处理

        public override void OnLoad(HttpContext context)
        {
            Register<MsgCheckResultChange>(OnCheckResultChange);
        }

        /// <summary>
        /// The provider must implement IResultScriptModelProvider or the casts throw. The id is
        /// written in "N" format: 32 hex digits without hyphens.
        /// </summary>
        protected void OnCheckResultChange(object sender, MsgCheckResultChange msg)
        {
            ((IResultScriptModelProvider) Provider).Tag = msg._CheckId.ToString("N");
            ((IResultScriptModelProvider) Provider).EvalScript = new WebDataSet.Reload();
        }

        #endregion

    }
}
