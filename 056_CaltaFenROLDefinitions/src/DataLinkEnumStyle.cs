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
		/// attachment (ROL.BLL)
		/// </summary>
		ATTACHMENT = 5,
		/// <summary>
		/// both (CardInputHelper)
		/// </summary>
		Both = 6,
		/// <summary>
		/// checkbox (ROL.BLL)
		/// </summary>
		CHECKBOX = 7,
		/// <summary>
		/// code hyphen title (FloatRegIncrmtDetail.aspx)
		/// </summary>
		CodeHyphenTitle = 8,
		/// <summary>
		/// default (ROL.BLL)
		/// </summary>
		DEFAULT = 9,
		/// <summary>
		/// des code (QueryDragDefineDAO)
		/// </summary>
		des_code = 10,
		/// <summary>
		/// display and value (TrackDataCtrl)
		/// </summary>
		DisplayAndValue = 11,
		DLES_CODE_AND_TITLE = CodeAndTitle,
		/// <summary>
		/// dles none (FormEditorBaseHelper)
		/// </summary>
		DLES_NONE = 12,
		DLES_TITLE = Title,
		/// <summary>
		/// en leak entity (GatherDetail)
		/// </summary>
		enLeakEntity = 13,
		/// <summary>
		/// es code title (FormGridEditor)
		/// </summary>
		esCodeTitle = 14,
		/// <summary>
		/// es titile (FormGridEditor)
		/// </summary>
		esTitile = 15,
		/// <summary>
		/// instance (ConfigureDlg)
		/// </summary>
		Instance = 16,
		/// <summary>
		/// jv (UnitEdit)
		/// </summary>
		JV = 17,
		/// <summary>
		/// link style title (FromDataToGridData)
		/// </summary>
		LINK_STYLE_TITLE = 18,
		/// <summary>
		/// link style titlecdoe (FromDataToGridData)
		/// </summary>
		LINK_STYLE_TITLECDOE = 19,
		/// <summary>
		/// only value (DataInputCommon)
		/// </summary>
		ONLY_VALUE = 20,
		/// <summary>
		/// only caption (CardInputHelper)
		/// </summary>
		OnlyCaption = 21,
		/// <summary>
		/// only code (CardInputHelper)
		/// </summary>
		OnlyCode = 22,
		/// <summary>
		/// pure code (FloatRegIncrmtDetail.aspx)
		/// </summary>
		PureCode = 23,
		/// <summary>
		/// value (MultiDimHelper)
		/// </summary>
		Value = 24,
		/// <summary>
		/// value title (MultiDimHelper)
		/// </summary>
		Value_Title = 25,
	}
}
