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
        /// both (GridDaoExtend)
        /// </summary>
        Both = 4,
        /// <summary>
        /// col float (EnumDataLinkManager)
        /// </summary>
        ColFloat = 5,
        /// <summary>
        /// col region (CellExport)
        /// </summary>
        ColRegion = 6,
        /// <summary>
        /// common (CheckRepeatConfigHelper)
        /// </summary>
        Common = 7,
        /// <summary>
        /// data region col expand (FloatRegIncrmtDetail)
        /// </summary>
        DATA_REGION_COL_EXPAND = 8,
        /// <summary>
        /// data region col list (FieldMappingGridStyleSource)
        /// </summary>
        DATA_REGION_COL_LIST = 9,
        /// <summary>
        /// data region column float (FormStyleRegionInfo)
        /// </summary>
        DATA_REGION_COLUMN_FLOAT = 10,
        /// <summary>
        /// data region column list (ROL.BLL)
        /// </summary>
        DATA_REGION_COLUMN_LIST = 11,
        /// <summary>
        /// data region dssubsysitem (SubSysAndSubjectManager)
        /// </summary>
        DATA_REGION_DSSUBSYSITEM = 12,
        /// <summary>
        /// data region fixed (DataMergeNDetachService)
        /// </summary>
        DATA_REGION_FIXED = 13,
        /// <summary>
        /// data region group row (FloatRegIncrmtDetail)
        /// </summary>
        DATA_REGION_GROUP_ROW = 14,
        /// <summary>
        /// data region row expand (FloatRegIncrmtDetail)
        /// </summary>
        DATA_REGION_ROW_EXPAND = 15,
        /// <summary>
        /// data region row float (FormStyleRegionInfo)
        /// </summary>
        DATA_REGION_ROW_FLOAT = 16,
        /// <summary>
        /// data region row header (FieldMappingGridStyleSource)
        /// </summary>
        DATA_REGION_ROW_HEADER = 17,
        /// <summary>
        /// data region row list (ROL.BLL)
        /// </summary>
        DATA_REGION_ROW_LIST = 18,
        /// <summary>
        /// data region simple (SaveFormDataBAT)
        /// </summary>
        DATA_REGION_SIMPLE = 19,
        /// <summary>
        /// data region simple droplist (FormStyleRegionInfo)
        /// </summary>
        DATA_REGION_SIMPLE_DROPLIST = 20,
        /// <summary>
        /// data region simple field gather (ApplyManager)
        /// </summary>
        DATA_REGION_SIMPLE_FIELD_GATHER = 21,
        /// <summary>
        /// data region simple grid (FieldDataCompare.ascx)
        /// </summary>
        DATA_REGION_SIMPLE_GRID = 22,
        /// <summary>
        /// data region unique (FloatRegIncrmtDetail)
        /// </summary>
        DATA_REGION_UNIQUE = 23,
        DATAREGION_COLUMN_LIST = DATA_REGION_COLUMN_LIST,
        /// <summary>
        /// dataregion kind none (DataInputCommon)
        /// </summary>
        DATAREGION_KIND_NONE = 24,
        /// <summary>
        /// dataregion none (MultiDimHelper)
        /// </summary>
        DATAREGION_NONE = 25,
        DATAREGION_ROW_LIST = DATA_REGION_ROW_LIST,
        DATAREGION_ROWLIST = DATA_REGION_ROW_LIST,
        /// <summary>
        /// data region free text (BatchExportCommon)
        /// </summary>
        DataRegionFreeText = 26,
        /// <summary>
        /// data region not def (GatherParamsGetter)
        /// </summary>
        DataRegionNotDef = 27,
        DataRegionSimple = DATA_REGION_SIMPLE,
        DataRegionSimpleGrid = DATA_REGION_SIMPLE_GRID,
        /// <summary>
        /// detail (FromDataToGridData)
        /// </summary>
        DETAIL = 28,
        /// <summary>
        /// detail region (CellExport)
        /// </summary>
        DetailRegion = 29,
        /// <summary>
        /// dr fixed (FormGridEditorCtrl)
        /// </summary>
        drFixed = 30,
        /// <summary>
        /// drk horizontal (ModelTFloatRegIncrmtDetail)
        /// </summary>
        DRK_HORIZONTAL = 31,
        /// <summary>
        /// drk linear (ModelTFloatRegIncrmtDetail)
        /// </summary>
        DRK_LINEAR = 32,
        /// <summary>
        /// drk none (GatherExecuter)
        /// </summary>
        drk_None = 33,
        /// <summary>
        /// drk normal (MultDimensionGaherBinding)
        /// </summary>
        drk_Normal = 34,
        /// <summary>
        /// drk normalgrid (ModelTFloatRegIncrmtDetail)
        /// </summary>
        DRK_NORMALGRID = 35,
        /// <summary>
        /// drk sum (FormsFrm)
        /// </summary>
        drk_sum = 36,
        /// <summary>
        /// drk vertical (ModelTFloatRegIncrmtDetail)
        /// </summary>
        DRK_VERTICAL = 37,
        /// <summary>
        /// drkfree (VersionCompareImpl)
        /// </summary>
        DRKFree = 38,
        /// <summary>
        /// drk frow (FormEditor.Research)
        /// </summary>
        DrkFRow = 39,
        /// <summary>
        /// drk fsection (FormEditor.Research)
        /// </summary>
        DrkFSection = 40,
        /// <summary>
        /// drk list (FormGridEditor)
        /// </summary>
        drkList = 41,
        DrkNone = drk_None,
        /// <summary>
        /// drk report horizon (FormGridEditor)
        /// </summary>
        drkReport_Horizon = 42,
        /// <summary>
        /// drk simple table (FormGridEditor)
        /// </summary>
        drkSimpleTable = 43,
        /// <summary>
        /// drt float col (FormulaForm)
        /// </summary>
        drt_FloatCol = 44,
        /// <summary>
        /// drt float row (FormulaForm)
        /// </summary>
        drt_FloatRow = 45,
        /// <summary>
        /// dr tail (FormsFrm)
        /// </summary>
        drTail = 46,
        /// <summary>
        /// fix region (FromDataToGridData)
        /// </summary>
        FIX_REGION = 47,
        /// <summary>
        /// fixed (CardInputHelper)
        /// </summary>
        Fixed = 48,
        /// <summary>
        /// fixed cell (CheckRepeatHelper)
        /// </summary>
        Fixed_Cell = 49,
        FixRegion = FIX_REGION,
        /// <summary>
        /// float (EnumDataManage)
        /// </summary>
        Float = 50,
        /// <summary>
        /// floatregion (FloadDataChangeTracer)
        /// </summary>
        FLOATREGION = 51,
        FloatRegion = FLOATREGION,
        Free = DRKFree,
        /// <summary>
        /// grid data region (BatchExportCommon)
        /// </summary>
        GridDataRegion = 52,
        LIST = drkList,
        List = drkList,
        None = drk_None,
        /// <summary>
        /// nsrk float column (ImportFromExcel)
        /// </summary>
        NSRK_FloatColumn = 53,
        /// <summary>
        /// nsrk float row (ImportFromExcel)
        /// </summary>
        NSRK_FloatRow = 54,
        /// <summary>
        /// nsrk normal (ImportFromExcel)
        /// </summary>
        NSRK_Normal = 55,
        /// <summary>
        /// row (FromDataToGridData)
        /// </summary>
        ROW = 56,
        /// <summary>
        /// row bottom (FormEditorBase)
        /// </summary>
        RowBottom = 57,
        /// <summary>
        /// row float (EnumDataLinkManager)
        /// </summary>
        RowFloat = 58,
        /// <summary>
        /// row region (CellExport)
        /// </summary>
        RowRegion = 59,
        /// <summary>
        /// row top (FormEditorBase)
        /// </summary>
        RowTop = 60,
        Simple = dr_Simple,
        /// <summary>
        /// simple region (CellExport)
        /// </summary>
        SimpleRegion = 61,
        /// <summary>
        /// sql region (CellExport)
        /// </summary>
        SqlRegion = 62,
        /// <summary>
        /// table data region no total (CopyChildrendData)
        /// </summary>
        TABLE_DATA_REGION_NO_TOTAL = 63,
        /// <summary>
        /// table data region top fix (FixDataChangeTracer)
        /// </summary>
        TABLE_DATA_REGION_TOP_FIX = 64,
        /// <summary>
        /// table reszie table (CustomPlanFilter.ascx)
        /// </summary>
        TABLE_RESZIE_TABLE = 65,
        /// <summary>
        /// tdrk float (FormEditorBaseHelper)
        /// </summary>
        TDRK_FLOAT = 66,
        /// <summary>
        /// tdrk normal (SurveyDefCtrl)
        /// </summary>
        TDRK_NORMAL = 67,
        Vertical = DRK_VERTICAL,
    }
}
