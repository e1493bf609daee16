using System.Collections.Generic;
using System.Windows.Forms;

using CaltaFen.Library.UIClient.NEcoTree;

using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    /// <summary>
    /// 检查展示界面类型
    /// </summary>
    public enum CheckViewEnum
    {
        /// <summary>
        /// 进度检查
        /// </summary>
        TaskCheck,
        /// <summary>
        /// 质量审核
        /// </summary>
        FormCheck,
        /// <summary>
        /// 函数调试
        /// </summary>
        FmlView,
        /// <summary>
        /// Check view: the value InformationViewerForm uses.
        /// </summary>
        CheckView = 3,
    }

    /// <summary>
    /// 刷新检查展示界面的数据
    /// </summary>
    /// <param name="viewEnum">检查展示界面类型</param>
    /// <param name="checkErrorData">错误数据项</param>
    public delegate void RefreshCheckErrorDataHandler(CheckViewEnum viewEnum,CheckErrorData checkErrorData);

    /// <summary>
    /// Callback that locates a check error item in the entry screen. Unlike
    /// SendLocationByFieldHandler, it is given no field-to-row link map, so a handler must work out
    /// the position from checkErrorData alone and cannot rely on a precomputed mapping.
    /// </summary>
    public delegate void DelegateSendLocation(CheckErrorData checkErrorData);

    /// <summary>
    /// 通过字段定位
    /// </summary>
    /// <param name="dataLinks">定位数据</param>
    /// <param name="checkErrorData">错误数据项</param>
    public delegate void SendLocationByFieldHandler(Dictionary<int, List<int>> dataLinks, CheckErrorData checkErrorData);
}
