namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 填报数据链接的缺省值。
	/// </summary>
	public enum DataLinkEnumStyle :byte
	{
		/// <summary>
		/// 显示代码
		/// </summary>
		de_Code=0,
		/// <summary>
		/// 显示标题
		/// </summary>
		de_Title=1,
		/// <summary>
		/// 代码标题结合显示
		/// </summary>
		de_CodeTitle=2,
		/// <summary>
		/// 显示名称（标题）
		/// </summary>
		Name=de_Title,
		Code=de_Code,
		Title=de_Title,
		TitleCode=de_CodeTitle,
		CodeAndTitle=de_CodeTitle,
		/// <summary>
		/// 树中选中代码（节点显示标题）
		/// </summary>
		Selected=3,
		/// <summary>
		/// 不关联的普通树（节点显示标题）
		/// </summary>
		NormalNoLinked=4,
		/// <summary>
		/// Attachment: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		ATTACHMENT = 5,
		/// <summary>
		/// Both: the value CardInputHelper.SetDataLinksProp uses.
		/// </summary>
		Both = 6,
		/// <summary>
		/// Checkbox: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		CHECKBOX = 7,
		/// <summary>
		/// Code hyphen title: the value FloatRegIncrmtDetailGridModel.LoadFormData uses.
		/// </summary>
		CodeHyphenTitle = 8,
		/// <summary>
		/// Default: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		DEFAULT = 9,
		des_code = de_Code,
		/// <summary>
		/// Display and value: the value TrackDataCtrl.DimAddLine and TrackDataCtrl.DimAdd use.
		/// </summary>
		DisplayAndValue = 10,
		DLES_CODE_AND_TITLE = CodeAndTitle,
		/// <summary>
		/// Dles none: the value FormEditorBaseHelper.PrepareDataLinks and FormEditorBaseHelper.GetEnumCellShowTitle use.
		/// </summary>
		DLES_NONE = 11,
		DLES_TITLE = Title,
		/// <summary>
		/// En leak entity: the value GatherDetail.axJQGridView_AfterSelectCell uses.
		/// </summary>
		enLeakEntity = 12,
		esCodeTitle = de_CodeTitle,
		/// <summary>
		/// Es titile: the value FormGridEditor.GetCellEditorType uses.
		/// </summary>
		esTitile = 13,
		/// <summary>
		/// Instance: the value ConfigureDlg.ConfigureDlg_Load and ConfigureDlg.ResetEntityKeyData use.
		/// </summary>
		Instance = 14,
		/// <summary>
		/// Jv: the value UnitEdit.InitializeStaticTree uses.
		/// </summary>
		JV = 15,
		LINK_STYLE_TITLE = de_Title,
		/// <summary>
		/// Link style titlecdoe: the value FromDataToGridData.FillGridDataSimple and FromDataToGridData.SetEnumValue use.
		/// </summary>
		LINK_STYLE_TITLECDOE = 16,
		/// <summary>
		/// Only value: the value DataInputCommon.SetTotalCellData uses.
		/// </summary>
		ONLY_VALUE = 17,
		/// <summary>
		/// Only caption: the value CardInputHelper.SetDataLinksProp and CardInputHelper.SetEnumValue use.
		/// </summary>
		OnlyCaption = 18,
		/// <summary>
		/// Only code: the value CardInputHelper.SetDataLinksProp and CardInputHelper.SetEnumValue use.
		/// </summary>
		OnlyCode = 19,
		/// <summary>
		/// Pure code: the value FloatRegIncrmtDetailGridModel.LoadFormData uses.
		/// </summary>
		PureCode = 20,
		/// <summary>
		/// Value: the value MultiDimHelper.GetEnumShowTitle uses.
		/// </summary>
		Value = 21,
		Value_Title = de_Title,
		/// <summary>
		/// 静态树（条件树的节点显示标题）: the value GridBlockCtrl uses for a condition tree built from static text.
		/// </summary>
		Static = 22,
	}
}
