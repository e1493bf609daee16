/*
 * Message telling a receiver to bind (IsBind true) or unbind a split scheme, with a string
 * parameter. Both values are set once in the constructor, since the setters are private.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using System.Web;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI2.Controls.Grid;
using CaltaFen.Nep.Expressions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.BLL;
using CaltaFen.Framework;
using CaltaFen.ROL.Portal.Modules.Common;
using CommonEntityProcess.InnerUtility;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 拆分方案绑定消息对象
    /// </summary>
    public class SplitSchemeBindMsg
    {
        /// <summary>
        /// 是否绑定的
        /// 1 ：绑定
        /// 0 ：拿消除绑定
        /// </summary>
        public bool IsBind { get; private set; }
        /// <summary>
        /// 拆分参数
        /// </summary>
        public string Param { get; private set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isBind"></param>
        /// <param name="param"></param>
        public SplitSchemeBindMsg(bool isBind, string param)
        {
            // Values are stored exactly as passed; a null param stays null.
            this.IsBind = isBind;
            this.Param = param;
        }
    }
}
