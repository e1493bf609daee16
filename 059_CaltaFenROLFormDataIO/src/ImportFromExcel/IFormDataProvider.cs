using CaltaFen.ROL.Definitions;
using com.miletra.table.data;
using com.miletra.expression.common;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// Supplies one report form's keys, definition, regions and records so form data can be
    /// exchanged with Excel spreadsheets. Implementers own disposable resources released through
    /// Dispose.
    /// </summary>
    public interface IFormDataProvider:IDisposable
    {
        #region 报表基础数据

        /// <summary>
        /// 报表主键取值
        /// </summary>
        NameValueSet MasterKeys { get; }
        
        /// <summary>
        /// 报表定义
        /// </summary>
        FormDefine FormDefine { get; }

        /// <summary>
        /// 数据区域
        /// </summary>
        IList<DataRegionDefine> DataRegions { get; }

        /// <summary>
        /// 报表数据
        /// </summary>
        DataRecList DataRecs { get; }

        /// <summary>
        /// Area code of the data the form belongs to, exposed alongside the master keys.
        /// </summary>
        string DataAreaCode { get; }

        /// <summary>
        /// 任务Id
        /// </summary>
        int TaskId { get; }

        #endregion 报表基础数据

        /// <summary>
        /// 获取数据区域为普通区域的源数据。
        /// </summary>
        ExcelValue GetValueAsString(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine);

        /// <summary>
        /// 只读 检查安全设置 但不判断公式是否只读
        /// </summary>
        bool IsReadOnly(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine);

        /// <summary>
        /// 数据区域是否只读
        /// </summary>
        bool IsDataRegionReadOnly(DataRegionDefine regionDefine);

        /// <summary>
        /// 获取浮动区域行数。
        /// </summary>
        int GetFloatRowCount(DataRegionDefine regionDefine, bool filterGatherRow);

        /// <summary>
        /// 获取浮动区域的源数据。
        /// </summary>
        ExcelValue GetFloatValueAsString(DataRegionDefine regionDefine, int rowIndex, DataLinkDefine dataLinkDefine, bool filterGatherRow);
    }
}
