using CaltaFen.Library.Basic;
using System;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区域类型
    /// </summary>
    [Serializable]
    public enum DataRegionKind : byte
    {
        /// <summary>
        /// 简单区域
        /// </summary>
        dr_Simple,
        /// <summary>
        /// 滚动区域
        /// </summary>
        dr_Scroll,
        /// <summary>
        /// 列队列
        /// </summary>
        dr_ColList,
        /// <summary>
        /// 行队列
        /// </summary>
        dr_RowList,
        /// <summary>
        /// Both: the value GridDaoExtend.GetFloadRegionId uses.
        /// </summary>
        Both = 4,
        /// <summary>
        /// Col float: the value DataLinkInfoWithData.CreateDataLinkEnumInfo and DataLinkTypeMap.GetDataLinkTypeStr use.
        /// </summary>
        ColFloat = 5,
        /// <summary>
        /// Col region: the value CellFormatInfo.GetFormat uses.
        /// </summary>
        ColRegion = 6,
        /// <summary>
        /// Common: the value CheckRepeatConfigHelper.GetTableDefineByForm uses.
        /// </summary>
        Common = 7,
        /// <summary>
        /// Data region col expand: the value FloatRegIncrmtDetail.LoadMethod and FloatRegIncrmtDetail.LoadFormData use.
        /// </summary>
        DATA_REGION_COL_EXPAND = 8,
        /// <summary>
        /// Data region col list: the value FieldMappingGridStyleSource.GetRegionId and FieldMappingGridStyleSource.GetFloadRegionId use.
        /// </summary>
        DATA_REGION_COL_LIST = 9,
        /// <summary>
        /// Data region column float: the value DataRegionStyleInfo.CompareDataRegionStyleInfo and DataRegionStyleInfo.GetRegionStyleInfos use.
        /// </summary>
        DATA_REGION_COLUMN_FLOAT = 10,
        /// <summary>
        /// Data region column list: the value GridDataDaoSource.GetRegionId and GridDataDaoSource.GetFloadRegionId use.
        /// </summary>
        DATA_REGION_COLUMN_LIST = 11,
        /// <summary>
        /// Data region dssubsysitem: the value SubSysAndSubjectManager.Command uses.
        /// </summary>
        DATA_REGION_DSSUBSYSITEM = 12,
        /// <summary>
        /// Data region fixed: the value DataMergeNDetachService.GetAllFormsWithRegions and DataMergeNDetachService.CopyDataFromOriginalByFilter use.
        /// </summary>
        DATA_REGION_FIXED = 13,
        /// <summary>
        /// Data region group row: the value FloatRegIncrmtDetail.LoadMethod and FloatRegIncrmtDetail.LoadFormData use.
        /// </summary>
        DATA_REGION_GROUP_ROW = 14,
        /// <summary>
        /// Data region row expand: the value FloatRegIncrmtDetail.LoadMethod and FloatRegIncrmtDetail.LoadFormData use.
        /// </summary>
        DATA_REGION_ROW_EXPAND = 15,
        /// <summary>
        /// Data region row float: the value DataRegionStyleInfo.CompareDataRegionStyleInfo and DataRegionStyleInfo.GetRegionStyleInfos use.
        /// </summary>
        DATA_REGION_ROW_FLOAT = 16,
        /// <summary>
        /// Data region row header: the value FieldMappingGridStyleSource.GetRegionId and FieldMappingGridStyleSource.GetFloadRegionId use.
        /// </summary>
        DATA_REGION_ROW_HEADER = 17,
        /// <summary>
        /// Data region row list: the value GridDataDaoSource.GetFloadRegionId and GridDataDaoSource.GetRegionId use.
        /// </summary>
        DATA_REGION_ROW_LIST = 18,
        DATA_REGION_SIMPLE = dr_Simple,
        /// <summary>
        /// Data region simple droplist: the value FormStyleRegionInfo uses.
        /// </summary>
        DATA_REGION_SIMPLE_DROPLIST = 19,
        /// <summary>
        /// Data region simple field gather: the value ApplyManager.UnapplySubject uses.
        /// </summary>
        DATA_REGION_SIMPLE_FIELD_GATHER = 20,
        /// <summary>
        /// Data region simple grid: the value FieldDataCompareGridModel.OnLoad and FieldDataCompareGridModel.OnFormSelectChange use.
        /// </summary>
        DATA_REGION_SIMPLE_GRID = 21,
        /// <summary>
        /// Data region unique: the value FloatRegIncrmtDetail.LoadMethod and FloatRegIncrmtDetail.LoadFormData use.
        /// </summary>
        DATA_REGION_UNIQUE = 22,
        DATAREGION_COLUMN_LIST = DATA_REGION_COLUMN_LIST,
        /// <summary>
        /// Dataregion kind none: the value DataInputCommon.PrepareTotalInfo uses.
        /// </summary>
        DATAREGION_KIND_NONE = 23,
        /// <summary>
        /// Dataregion none: the value MultiDimHelper.InitDimItemOption and MultiDimHelper.UpdateFloatRegDimValue use.
        /// </summary>
        DATAREGION_NONE = 24,
        DATAREGION_ROW_LIST = DATA_REGION_ROW_LIST,
        DATAREGION_ROWLIST = DATA_REGION_ROW_LIST,
        /// <summary>
        /// Data region free text: the value BatchExportCommon.BatchExportPDF uses.
        /// </summary>
        DataRegionFreeText = 25,
        /// <summary>
        /// Data region not def: the value GatherParamsGetter.GetTables uses.
        /// </summary>
        DataRegionNotDef = 26,
        /// <summary>
        /// Data region simple: the value CsMultiDimInputPlugin.SetMultiDimLinkReadOnly uses.
        /// </summary>
        DataRegionSimple = 27,
        DataRegionSimpleGrid = DATA_REGION_SIMPLE_GRID,
        /// <summary>
        /// Detail: the value FromDataToGridData.GetGridData uses.
        /// </summary>
        DETAIL = 28,
        /// <summary>
        /// Detail region: the value CellFormatInfo.SetFormat and CellFormatInfo.GetFormat use.
        /// </summary>
        DetailRegion = 29,
        /// <summary>
        /// Dr fixed: the value FormGridEditorCtrl.DefaultBeforeDataSave uses.
        /// </summary>
        drFixed = 30,
        /// <summary>
        /// Drk horizontal: the value ModelTFloatRegIncrmtDetail.InitFloatIncrmtDetail uses.
        /// </summary>
        DRK_HORIZONTAL = 31,
        /// <summary>
        /// Drk linear: the value ModelTFloatRegIncrmtDetail.InitFloatIncrmtDetail uses.
        /// </summary>
        DRK_LINEAR = 32,
        /// <summary>
        /// Drk none: the value GatherExecuter.InitForms and GatherExecuter.InitGatherSetting use.
        /// </summary>
        drk_None = 33,
        /// <summary>
        /// Drk normal: the value MultDimensionGaherBinding.BeforeTableGathered uses.
        /// </summary>
        drk_Normal = 34,
        /// <summary>
        /// Drk normalgrid: the value ModelTFloatRegIncrmtDetail.InitFloatIncrmtDetail uses.
        /// </summary>
        DRK_NORMALGRID = 35,
        /// <summary>
        /// Drk sum: the value FormsFrm.SetDataRegion uses.
        /// </summary>
        drk_sum = 36,
        /// <summary>
        /// Drk vertical: the value ModelTFloatRegIncrmtDetail.InitFloatIncrmtDetail uses.
        /// </summary>
        DRK_VERTICAL = 37,
        /// <summary>
        /// Drkfree: the value VersionCompareImpl.CompareVersionByForm and VersionCompareImpl.CompareVersionByDataLink use.
        /// </summary>
        DRKFree = 38,
        /// <summary>
        /// Drk frow: the value FormEditorBase.IsRowFloat and FormEditorBase.LoadForm use.
        /// </summary>
        DrkFRow = 39,
        /// <summary>
        /// Drk fsection: the value FormEditorBase.PdfExport uses.
        /// </summary>
        DrkFSection = 40,
        /// <summary>
        /// Drk list: the value FormGridEditor.GetRegionInfos uses.
        /// </summary>
        drkList = 41,
        DrkNone = drk_None,
        /// <summary>
        /// Drk report horizon: the value FormGridEditor.GetRegionInfos uses.
        /// </summary>
        drkReport_Horizon = 42,
        /// <summary>
        /// Drk simple table: the value FormGridEditor.GetAllRegions and FormGridEditor.GetRegionInfos use.
        /// </summary>
        drkSimpleTable = 43,
        /// <summary>
        /// Drt float col: the value FormulaForm.isFloatRow uses.
        /// </summary>
        drt_FloatCol = 44,
        /// <summary>
        /// Drt float row: the value FormulaForm.isFloatRow uses.
        /// </summary>
        drt_FloatRow = 45,
        /// <summary>
        /// Dr tail: the value FormsFrm.SetDataRegion uses.
        /// </summary>
        drTail = 46,
        /// <summary>
        /// Fix region: the value FromDataToGridData.GetGridData and FromDataToGridData.GetSortedDataRegiionDefine use.
        /// </summary>
        FIX_REGION = 47,
        /// <summary>
        /// Fixed: the value CardInputHelper.SaveFormData and FormEditorBase.IsFloadRow use.
        /// </summary>
        Fixed = 48,
        /// <summary>
        /// Fixed cell: the value CheckRepeatHelper.GetTableDefineByForm uses.
        /// </summary>
        Fixed_Cell = 49,
        FixRegion = FIX_REGION,
        /// <summary>
        /// Float: the value EnumDataGridDataSource.GetRegionKind uses.
        /// </summary>
        Float = 50,
        /// <summary>
        /// Floatregion: the value FloadDataChangeTracer.OnRecordInsert and FloadDataChangeTracer.OnRecordDelete use.
        /// </summary>
        FLOATREGION = 51,
        FloatRegion = FLOATREGION,
        Free = DRKFree,
        /// <summary>
        /// Grid data region: the value BatchExportCommon.BatchExportPDF uses.
        /// </summary>
        GridDataRegion = 52,
        LIST = drkList,
        List = drkList,
        None = drk_None,
        /// <summary>
        /// Nsrk float column: the value DataRec.FloatCount and DataRecList.GetPrior use.
        /// </summary>
        NSRK_FloatColumn = 53,
        /// <summary>
        /// Nsrk float row: the value DataRec.FloatCount and DataRecList.GetPrior use.
        /// </summary>
        NSRK_FloatRow = 54,
        /// <summary>
        /// Nsrk normal: the value DataRecList.GetPrior and DataRecList.GetNext use.
        /// </summary>
        NSRK_Normal = 55,
        /// <summary>
        /// Row: the value FromDataToGridData.GetGridData and FromDataToGridData.AddDefaultRow use.
        /// </summary>
        ROW = 56,
        /// <summary>
        /// Row bottom: the value FormEditorBase.PdfExport uses.
        /// </summary>
        RowBottom = 57,
        /// <summary>
        /// Row float: the value DataLinkInfoWithData.CreateDataLinkEnumInfo and DataLinkTypeMap.GetDataLinkTypeStr use.
        /// </summary>
        RowFloat = 58,
        /// <summary>
        /// Row region: the value CellFormatInfo.GetFormat uses.
        /// </summary>
        RowRegion = 59,
        /// <summary>
        /// Row top: the value FormEditorBase.PdfExport uses.
        /// </summary>
        RowTop = 60,
        Simple = dr_Simple,
        /// <summary>
        /// Simple region: the value CellFormatInfo.SetFormat and CellFormatInfo.GetFormat use.
        /// </summary>
        SimpleRegion = 61,
        /// <summary>
        /// Sql region: the value CellFormatInfo.GetFormat uses.
        /// </summary>
        SqlRegion = 62,
        /// <summary>
        /// Table data region no total: the value CopyChildrendData.IsContainOrderBizKey and CopyChildrendData.GetAllFloatDataRegionsInForm use.
        /// </summary>
        TABLE_DATA_REGION_NO_TOTAL = 63,
        /// <summary>
        /// Table data region top fix: the value FixDataChangeTracer.OnRecordDelete and FixDataChangeTracer.AfterFieldModify use.
        /// </summary>
        TABLE_DATA_REGION_TOP_FIX = 64,
        /// <summary>
        /// Table reszie table: the value CustomPlanFilterGridDataSouse.GetRegionKind uses.
        /// </summary>
        TABLE_RESZIE_TABLE = 65,
        /// <summary>
        /// Tdrk float: the value FormEditorBaseHelper.IsFloadColumn and FormEditorBaseHelper.GetErrorCell use.
        /// </summary>
        TDRK_FLOAT = 66,
        /// <summary>
        /// Tdrk normal: the value SurveyDefCtrl.CreateBaseRegion and SurveyDefCtrl.CreateAssRegionAndLink use.
        /// </summary>
        TDRK_NORMAL = 67,
        Vertical = DRK_VERTICAL,
        ROW_LIST = dr_RowList,
        ROW_FLOAT = RowFloat,
        DRKIND_FLOAT = Float,
        列表 = List,
        横表 = DRK_HORIZONTAL,
    }
}
