using System.Windows.Forms;

using CaltaFen.ROL.Definitions;
using CaltaFen.Library.UIClient.NEcoTree;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.BLL;

using AxJQGridViewControl;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Client.EntityTree;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    /// <summary>
    /// 删除数据区域Handler
    /// </summary>
    /// <param name="dataRegion">数据域</param>
    /// <param name="gridView">表格GridView</param>
    /// <param name="recStartIdx">开始索引号</param>
    /// <param name="recIndex">要删除的行索引号</param>
    /// <param name="floatData">浮动区域数据</param>
    /// <param name="innerChange">是否内部修改</param>
    public delegate int DeleteDataRegion(DataRegionDefine dataRegion,AxJQGridView gridView,int recStartIdx, int recIndex,FormDataFloadRegionData floatData,bool innerChange);
}
