namespace com.miletra.grid
{
    /// <summary>
    /// 单元格的编辑模式。网页表格以数值读取 "iM" 属性：0 文本框 1 只读框 2 文本域 3 Checkbox 4 OrmDialog，
    /// 其余为客户端表格的编辑器。Text 即文本框；Unknow 为未知的编辑模式，输出时按 Text 处理。
    /// </summary>
    public enum EditMode
    {
        emEdit = 0,
        emReadOnly = 1,
        emEllipsisEdit = 2,
        emEditCheck = 3,
        emCustomizeSelect = 4,
        emCustomizeSelectExtend,
        emCustomizeSelectMultiExtend,
        emCustomizeSelectMultiExtendStruct,
        emCustomizeSelectCode,
        emCustomizeSelectCodeExtend,
        emCustomizeSelectCodeMultiExtend,
        emCustomizeSelectCodeMultiExtendStruct,
        emNumberEdit,
        emFormulaEdit,
        emBoolEdit,
        emFixedNumber,
        emDitInt,
        emDitDecimal,
        emPassword,
        emLongString,
        emLIMITDATE,
        emTEXTBOX,
        emComboBox,
        emButton,
        emCustom,
        emFile,
        emERWDomain,
        emEntityTree,
        emEntityList,
        emEntityExtTree,
        emUnitContainer,
        emMiniEdit,
        emMiniListSel,
        emMiniTreeSel,
        emMiniMultiSel,
        emMiniExtTreeSel,
        cmAdjunct,
        Text = emEdit,
        Unknow = -1,
        /// <summary>
        /// Cross area data: the value CardInputForm.axJQGridView_OnDblClick uses.
        /// </summary>
        CrossAreaData = 37,
        EM_EDIT = emEdit,
        /// <summary>
        /// Em none: the value FormEditorBaseHelper.PrepareDataLinks uses.
        /// </summary>
        EM_NONE = 38,
        /// <summary>
        /// Mouse double click: the value CardInputHelper.SetDataLinksProp uses.
        /// </summary>
        MouseDoubleClick = 39,
        None = EM_NONE,
    }
}
