/*
 * Defines two message classes for the merge and split dialogs. TabSelectedChangeMsg carries
 * whether the operation is a merge. ReloadEntityGrid carries a load mode, with NoChange left false
 * unless it is set after construction.
 */
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.grid;
using System.Web;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.Nep;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Common;
using CommonEntityProcess.InnerUtility;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlRun;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 切换右上面的tabs栏目
    /// </summary>
    public class TabSelectedChangeMsg
    {
        /// <summary>
        /// 是否是合并操作
        /// </summary>
        public bool IsMerger { set; get; }

        public TabSelectedChangeMsg(bool isMerger)
        {
            this.IsMerger = isMerger;
        }
    }

    /// <summary>
    /// 用于重新加载GRid
    /// </summary>
    public class ReloadEntityGrid
    {
        /// <summary>
        /// 装入方式
        /// -1 ：无效装入方式，自动加载
        /// </summary>
        public int MergerType { set; get; }

        /// <summary>
        /// 记录表，没有选中
        /// </summary>
        public bool NoChange { set; get; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="mergetType"></param>
        public ReloadEntityGrid(int mergetType)
        {
            this.MergerType = mergetType;
        }
    }

}
