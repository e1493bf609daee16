namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 填报数据链接的编辑模式。
	/// </summary>
	public enum DataLinkEditMode :byte
	{
		/// <summary>
		/// 不允许编辑
		/// </summary>
		dl_None=0,
		/// <summary>
		/// 取缺省值
		/// </summary>
		dl_Default=1,
		/// <summary>
		/// 下拉列表
		/// </summary>
		dl_DropDown=2,
		/// <summary>
		/// 可输入的下拉列表
		/// </summary>
		dl_DropDownEdit=3,
		/// <summary>
		/// 弹出框
		/// </summary>
		dl_PopupDialog=4,
		/// <summary>
		/// 复选框
		/// </summary>
		dl_CheckBox=5,
        /// <summary>
        /// 只读
        /// </summary>
        dl_ReadOnly=6,
        /// <summary>
        /// All to dictionary: the value Common.IsEnumDataIsRefrencedAndHasData uses.
        /// </summary>
        AllToDictionary = 7,
        /// <summary>
        /// Choosefrombasedatatable: the value GridDataDaoSource.GetAttrValue uses.
        /// </summary>
        CHOOSEFROMBASEDATATABLE = 8,
        /// <summary>
        /// Choosefrombasedatatablel: the value GridDataDaoSource.GetAttrValue uses.
        /// </summary>
        CHOOSEFROMBASEDATATABLEL = 9,
        /// <summary>
        /// Choosefrombasedatatablet: the value GridDataDaoSource.GetAttrValue uses.
        /// </summary>
        CHOOSEFROMBASEDATATABLET = 10,
        /// <summary>
        /// Conditional all to dictionary: the value Common.IsEnumDataIsRefrencedAndHasData uses.
        /// </summary>
        ConditionalAllToDictionary = 11,
        /// <summary>
        /// Datalink edit mode pop refer: the value FormFormulaCache.QueryEnumFormulas uses.
        /// </summary>
        DATALINK_EDIT_MODE_POP_REFER = 12,
        /// <summary>
        /// Datalink edit mode tree pop refer: the value FormFormulaCache.QueryEnumFormulas uses.
        /// </summary>
        DATALINK_EDIT_MODE_TREE_POP_REFER = 13,
        /// <summary>
        /// Date selector: the value GridDaoExtend.OnExtendGridCellAttribute uses.
        /// </summary>
        DateSelector = 14,
        /// <summary>
        /// De limited: the value FormGridEditor and FormGridEditor.SetCellStyle use.
        /// </summary>
        deLimited = 15,
        /// <summary>
        /// Dem read only: the value FormEditorBase.SetDataLinkReadOnly uses.
        /// </summary>
        DemReadOnly = 16,
        /// <summary>
        /// Disable: the value SaveFormDataBAT.ExecuteAll and SaveModeHelper use.
        /// </summary>
        Disable = 17,
        DLEM_READONLY = dl_ReadOnly,
        /// <summary>
        /// Dlem check: the value EditModeConvert.GetEditMode uses.
        /// </summary>
        dlemCheck = 18,
        /// <summary>
        /// Dlem code: the value EditModeConvert.GetEditMode uses.
        /// </summary>
        dlemCode = 19,
        /// <summary>
        /// Dlem edit: the value EditModeConvert.GetEditMode uses.
        /// </summary>
        dlemEdit = 20,
        /// <summary>
        /// Dlem multiline: the value EditModeConvert.GetEditMode uses.
        /// </summary>
        dlemMultiline = 21,
        dlemNone = dl_None,
        /// <summary>
        /// Dlem select: the value EditModeConvert.GetEditMode uses.
        /// </summary>
        dlemSelect = 22,
        /// <summary>
        /// Multi text: the value EnumDataManageOperation.GetSqlString uses.
        /// </summary>
        MultiText = 23,
        None = dl_None,
        /// <summary>
        /// Null: the value CardInputGridModel.SetDataLinkReadOnly uses.
        /// </summary>
        Null = 24,
        /// <summary>
        /// Number selector: the value GridDaoExtend.OnExtendGridCellAttribute uses.
        /// </summary>
        NumberSelector = 25,
        ReadOnly = dl_ReadOnly,
        /// <summary>
        /// Selector: the value GridDaoExtend.OnExtendGridCellAttribute uses.
        /// </summary>
        Selector = 26,
        /// <summary>
        /// Subpage: the value GridDataDaoSource.GetAttrValue uses.
        /// </summary>
        SUBPAGE = 27,
        /// <summary>
        /// Unprotected: the value FormEditorBase.SetDataLinkReadOnly uses.
        /// </summary>
        Unprotected = 28,
	}
}
