using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Common;
using System.Collections;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CommonEntityProcess.InnerUtility;
using CaltaFen.ROL.UI.Common.Pages;
using System.Web;
using CaltaFen.Framework.DataTools.Base;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 装入设置中 左右两边Grid的提供类 之右侧Grid
    /// </summary>
    public class RecodeGridProvider : GridProvider, IRecodeGridProvider
    {
        /// <summary>
        /// 静态资源路径
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// 0 : 数据区域的合并
        /// 其他：数据区域的拆分
        /// </summary>
        public int MergerType { get; set; }

        /// <summary>
        /// 是否从单择树消息框中进入
        /// </summary>
        public bool IsMsgLoad { get; set; }

        /// <summary>
        /// 获取或者设置数据集合
        /// </summary>
        public IList<IList<DuplicateDataDefine>> RecordDatas { get; set; }
    }
}
