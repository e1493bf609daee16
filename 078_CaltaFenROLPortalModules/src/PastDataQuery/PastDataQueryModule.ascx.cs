/*
 * Declares the parameter type for the past data query module.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Portal.API;
using Portal.API.Para;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// 期初期末数据查询参数类型
    /// </summary>
    public class PastDataQueryModuleParam : ModelParamType
    {
        /// <summary>
        /// Registers the type under the name PastDataQuery with one TaskGroup parameter of data
        /// type MultipleLeftJoin.
        /// </summary>
        public PastDataQueryModuleParam() : base("PastDataQuery",
            new TaskGroupParaDefine("TaskGroup", ParaDataType.MultipleLeftJoin))
        { }
    }
}
