/*
 * Carries the choices for one export of form data. These are flags for what to write and how to
 * format numbers, plus per-region settings keyed by data region ID for totals, filters, sorting,
 * floating regions, display content and data links. The class is marked serializable, so whatever
 * goes into its dictionaries and MeasureConvertInfo must also serialize for the whole condition to
 * be sent or stored.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 导出条件：导出表单数据时的选项与各数据区域的合计、过滤、排序设置
    /// </summary>
    [Serializable]
    public class ExportCondition
    {
        /// <summary>
        /// Every dictionary starts empty rather than null, so callers can add or look up entries
        /// per region without creating the dictionary first. MeasureConvertInfo is the only
        /// reference member left null, and all flags start false.
        /// </summary>
        public ExportCondition()
        {
            // Set to -1 so a new condition takes the label width from the grid unless a caller
            // gives a non-negative width.
            ExpLabelWidth = -1f;
            DataLinkColor = new Dictionary<string, object>();
            RegDataContent = new Dictionary<int, DataContent>();
            RegFieldToDataLink = new Dictionary<int, Dictionary<int, DataLinkDefine>>();
            RegTotalSetDic = new Dictionary<int, TotalSetDef>();
            RegFilterSetDic = new Dictionary<int, FilterSetDef>();
            // Unlike the other maps, each region here holds a list, so several sort definitions
            // can apply to one region.
            SortDefines = new Dictionary<int, IList<SortDefine>>();
            FloatRegionSetDic = new Dictionary<int, FloatRegionSetting>();
        }

        /// <summary>
        /// 是否导出背景色
        /// </summary>
        public bool IsExportBackGround { get; set; }

        /// <summary>
        /// 是否导出枚举的标题（而非编码）
        /// </summary>
        public bool IsExportEnumTitle { get; set; }

        /// <summary>
        /// 是否导出空表
        /// </summary>
        public bool IsExportNullForm { get; set; }

        /// <summary>
        /// 是否导出打印标签
        /// </summary>
        public bool IsExportPrintLabel { get; set; }

        /// <summary>
        /// 是否导出表样格式
        /// </summary>
        public bool IsExportFormStyle { get; set; }

        /// <summary>
        /// 是否按指标类型设置单元格类型
        /// </summary>
        public bool IsSetCellTypeByFieldType { get; set; }

        /// <summary>
        /// 浮点数是否使用千分位
        /// </summary>
        public bool IsFloatGroup { get; set; }

        /// <summary>
        /// 整数是否使用千分位
        /// </summary>
        public bool IsIntGroup { get; set; }

        /// <summary>
        /// 打印标签的总宽度；小于0时取原表格可见列的宽度之和
        /// </summary>
        public float ExpLabelWidth { get; set; }

        /// <summary>
        /// 数据链接ID（字符串）到背景色
        /// </summary>
        public Dictionary<string, object> DataLinkColor { get; set; }

        /// <summary>
        /// 转换单位配置
        /// </summary>
        public MeasureConvertProfileDefine MeasureConvertInfo { get; set; }

        /// <summary>
        /// 数据区域ID到显示内容
        /// </summary>
        public Dictionary<int, DataContent> RegDataContent { get; set; }

        /// <summary>
        /// 数据区域ID到（指标ID到数据链接）的对应关系
        /// </summary>
        public Dictionary<int, Dictionary<int, DataLinkDefine>> RegFieldToDataLink { get; set; }

        /// <summary>
        /// 数据区域ID到分级合计设置
        /// </summary>
        public Dictionary<int, TotalSetDef> RegTotalSetDic { get; set; }

        /// <summary>
        /// 数据区域ID到过滤设置
        /// </summary>
        public Dictionary<int, FilterSetDef> RegFilterSetDic { get; set; }

        /// <summary>
        /// 数据区域ID到排序设置
        /// </summary>
        public Dictionary<int, IList<SortDefine>> SortDefines { get; set; }

        /// <summary>
        /// 数据区域ID到浮动区域设置
        /// </summary>
        public Dictionary<int, FloatRegionSetting> FloatRegionSetDic { get; set; }
    }
}
