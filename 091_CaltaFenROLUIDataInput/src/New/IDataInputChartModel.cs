/*
 * Chart model for data input with one operation, RefreshChart, which refreshes the chart's data.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.JavaLib.Com.Miletra.BLL;
using CaltaFen.ROL.UI.Common;
using CaltaFen.JavaLib.Com.Miletra.BLL.Model;
using CaltaFen.ROL.UI.DataInput.Plugin;

  namespace CaltaFen.ROL.UI.DataInput.New {
    public interface IDataInputChartModel {
        //刷新数据
        void RefreshChart();
    }
}
