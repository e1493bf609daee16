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
        /// all to dictionary (Common)
        /// </summary>
        AllToDictionary = 7,
        /// <summary>
        /// choosefrombasedatatable (ROL.BLL)
        /// </summary>
        CHOOSEFROMBASEDATATABLE = 8,
        /// <summary>
        /// choosefrombasedatatablel (ROL.BLL)
        /// </summary>
        CHOOSEFROMBASEDATATABLEL = 9,
        /// <summary>
        /// choosefrombasedatatablet (ROL.BLL)
        /// </summary>
        CHOOSEFROMBASEDATATABLET = 10,
        /// <summary>
        /// conditional all to dictionary (Common)
        /// </summary>
        ConditionalAllToDictionary = 11,
        /// <summary>
        /// datalink edit mode pop refer (FormFormulaCache)
        /// </summary>
        DATALINK_EDIT_MODE_POP_REFER = 12,
        /// <summary>
        /// datalink edit mode tree pop refer (FormFormulaCache)
        /// </summary>
        DATALINK_EDIT_MODE_TREE_POP_REFER = 13,
        /// <summary>
        /// date selector (GridDaoExtend)
        /// </summary>
        DateSelector = 14,
        /// <summary>
        /// de limited (FormGridEditor)
        /// </summary>
        deLimited = 15,
        /// <summary>
        /// dem read only (FormEditor.Research)
        /// </summary>
        DemReadOnly = 16,
        /// <summary>
        /// disable (SaveFormDataBAT)
        /// </summary>
        Disable = 17,
        DLEM_READONLY = dl_ReadOnly,
        /// <summary>
        /// dlem check (EditModeConvert)
        /// </summary>
        dlemCheck = 18,
        /// <summary>
        /// dlem code (EditModeConvert)
        /// </summary>
        dlemCode = 19,
        /// <summary>
        /// dlem edit (EditModeConvert)
        /// </summary>
        dlemEdit = 20,
        /// <summary>
        /// dlem multiline (EditModeConvert)
        /// </summary>
        dlemMultiline = 21,
        dlemNone = dl_None,
        /// <summary>
        /// dlem select (EditModeConvert)
        /// </summary>
        dlemSelect = 22,
        /// <summary>
        /// multi text (EnumDataManageOperation)
        /// </summary>
        MultiText = 23,
        None = dl_None,
        /// <summary>
        /// null (CardInputFormModel)
        /// </summary>
        Null = 24,
        /// <summary>
        /// number selector (GridDaoExtend)
        /// </summary>
        NumberSelector = 25,
        ReadOnly = dl_ReadOnly,
        /// <summary>
        /// selector (GridDaoExtend)
        /// </summary>
        Selector = 26,
        /// <summary>
        /// subpage (ROL.BLL)
        /// </summary>
        SUBPAGE = 27,
        /// <summary>
        /// unprotected (FormEditorBase)
        /// </summary>
        Unprotected = 28,
	}
}
