namespace CaltaFen.ROL.Definitions
{	
	/// <summary>
	/// 报表类型
	/// </summary>
	public enum FormType
	{
		/// <summary>
		/// 表格型
		/// </summary>
		ft_FixForm=0,
		/// <summary>
		/// 自由型
		/// </summary>
		ft_FloatForm=1,
		/// <summary>
		/// 文本型
		/// </summary>
		ft_TextInfo=2,
		/// <summary>
		/// 附件型
		/// </summary>
		ft_Attached=3,
		/// <summary>
		/// 自由表
		/// </summary>
		ft_Analysis=4,
        /// <summary>
        /// 问卷调查
        /// </summary>
        ft_Survey = 5,
        /// <summary>
        /// 卡片录入
        /// </summary>
        ft_CardInput = 6,
        /// <summary>
        /// ftanalysis (FormEditor.Research)
        /// </summary>
        _FTAnalysis = 7,
        Analysis = ft_Analysis,
        analysis = ft_Analysis,
        /// <summary>
        /// analytic (BatchPrintGuide)
        /// </summary>
        Analytic = 8,
        /// <summary>
        /// asidata (DataCheckRunTimeAuthority)
        /// </summary>
        ASIData = 9,
        /// <summary>
        /// attachment (DataCheckRunTimeAuthority)
        /// </summary>
        Attachment = 10,
        /// <summary>
        /// attachments (FormSelectorBase)
        /// </summary>
        Attachments = 11,
        /// <summary>
        /// composite (GeneralFormToTable)
        /// </summary>
        Composite = 12,
        /// <summary>
        /// custom (CsDataInputFmlPlugin)
        /// </summary>
        Custom = 13,
        /// <summary>
        /// data collect (BatchPrintGuide)
        /// </summary>
        DataCollect = 14,
        /// <summary>
        /// db (DataMergeNDetachManager)
        /// </summary>
        Db = 15,
        /// <summary>
        /// document (FormSelectorBase)
        /// </summary>
        Document = 16,
        /// <summary>
        /// empty (FormSelectModel)
        /// </summary>
        Empty = 17,
        /// <summary>
        /// excle (CsDataInputFmlPlugin)
        /// </summary>
        Excle = 18,
        /// <summary>
        /// filter (CsDataInputPlugin)
        /// </summary>
        Filter = 19,
        /// <summary>
        /// fix (FieldFilterModel)
        /// </summary>
        Fix = 20,
        /// <summary>
        /// fixed (FormSelectModel)
        /// </summary>
        Fixed = 21,
        /// <summary>
        /// fixed form (DataInuptImport)
        /// </summary>
        FixedForm = 22,
        /// <summary>
        /// fixed text (DataCheckRunTimeAuthority)
        /// </summary>
        FixedText = 23,
        /// <summary>
        /// float (DataAreaMergerSplit.ascx)
        /// </summary>
        Float = 24,
        FloatForm = ft_FloatForm,
        /// <summary>
        /// fmdm large (DataInputController)
        /// </summary>
        FMDM_LARGE = 25,
        /// <summary>
        /// folder (DataMergeNDetachManager)
        /// </summary>
        Folder = 26,
        /// <summary>
        /// form type attach (AttachmentsProvider)
        /// </summary>
        FORM_TYPE_ATTACH = 27,
        FORM_TYPE_ATTACHMENT = Attachment,
        /// <summary>
        /// form type eledgersum (PrintTempletRuntimeController)
        /// </summary>
        FORM_TYPE_ELEDGERSUM = 28,
        /// <summary>
        /// form type file (DataMergeNDetachService)
        /// </summary>
        FORM_TYPE_FILE = 29,
        /// <summary>
        /// form type fill (PrintTempletRuntimeController)
        /// </summary>
        FORM_TYPE_FILL = 30,
        FORM_TYPE_FIX = Fix,
        FORM_TYPE_FIXED = Fixed,
        FORM_TYPE_FLOAT = Float,
        /// <summary>
        /// form type normal (DataMergeNDetachService)
        /// </summary>
        FORM_TYPE_NORMAL = 31,
        /// <summary>
        /// form type public (BatchExportCommon)
        /// </summary>
        FORM_TYPE_PUBLIC = 32,
        /// <summary>
        /// form type select (BatchExportExcelModel)
        /// </summary>
        FORM_TYPE_SELECT = 33,
        FORMTYPE_ANALYSIS = ft_Analysis,
        /// <summary>
        /// formtype fm other (TableDataWebGrid)
        /// </summary>
        FORMTYPE_FM_OTHER = 34,
        /// <summary>
        /// formtype fmdm (BatchPrintGuideModel)
        /// </summary>
        FORMTYPE_FMDM = 35,
        /// <summary>
        /// formtype input data card (RunTimeViewController)
        /// </summary>
        FORMTYPE_INPUT_DATA_CARD = 36,
        FORMTYPE_NORMAL = FORM_TYPE_NORMAL,
        FORMTYPE_SURVEY = ft_Survey,
        /// <summary>
        /// form type analysis (DataExportManager)
        /// </summary>
        FormTypeAnalysis = 37,
        /// <summary>
        /// form type note (DataInputCommon)
        /// </summary>
        FormTypeNote = 38,
        /// <summary>
        /// form type report (DataInputCommon)
        /// </summary>
        FormTypeReport = 39,
        /// <summary>
        /// formula (DataMergeNDetachManager)
        /// </summary>
        Formula = 40,
        /// <summary>
        /// free form (DataCheckRunTimeAuthority)
        /// </summary>
        FreeForm = 41,
        /// <summary>
        /// ft base report (FormsFrm)
        /// </summary>
        ft_BaseReport = 42,
        /// <summary>
        /// ft dynamic (GatherExecuter)
        /// </summary>
        ft_Dynamic = 43,
        /// <summary>
        /// ft dyna out link (GatherExecuter)
        /// </summary>
        ft_DynaOutLink = 44,
        /// <summary>
        /// ft report (FormsFrm)
        /// </summary>
        ft_Report = 45,
        FT_SURVEY = ft_Survey,
        /// <summary>
        /// ft html editor (FormsFrm)
        /// </summary>
        ftHtmlEditor = 46,
        /// <summary>
        /// ft original report (FormsFrm)
        /// </summary>
        ftOriginalReport = 47,
        /// <summary>
        /// group (FormEditorBase)
        /// </summary>
        Group = 48,
        /// <summary>
        /// group total (CsDataInputPlugin)
        /// </summary>
        GroupTotal = 49,
        /// <summary>
        /// image (FormSelectorBase)
        /// </summary>
        image = 50,
        /// <summary>
        /// internal survey (DataDesignOperation)
        /// </summary>
        InternalSurvey = 51,
        /// <summary>
        /// letter form (FormSelectModel)
        /// </summary>
        LetterForm = 52,
        /// <summary>
        /// main (PrintTemplate.ascx)
        /// </summary>
        Main = 53,
        /// <summary>
        /// mapping (DataMergeNDetachManager)
        /// </summary>
        Mapping = 54,
        /// <summary>
        /// module (PrintTemplate.ascx)
        /// </summary>
        Module = 55,
        /// <summary>
        /// mutil dimention (FormSelectModel)
        /// </summary>
        MutilDimention = 56,
        /// <summary>
        /// other forms (FormSelectorBase)
        /// </summary>
        OtherForms = 57,
        /// <summary>
        /// query (BatchPrintGuide)
        /// </summary>
        Query = 58,
        report = ft_Report,
        /// <summary>
        /// search (DataRunOperation)
        /// </summary>
        Search = 59,
        /// <summary>
        /// simple form (DataCheckRunTimeAuthority)
        /// </summary>
        SimpleForm = 60,
        /// <summary>
        /// statement (CsDataInputPlugin)
        /// </summary>
        Statement = 61,
        /// <summary>
        /// static page (DataDesignOperation)
        /// </summary>
        StaticPage = 62,
        /// <summary>
        /// statistic analysis (BatchPrintGuide)
        /// </summary>
        StatisticAnalysis = 63,
        /// <summary>
        /// subjectinfoform (SubSysAndSubjectManager)
        /// </summary>
        SUBJECTINFOFORM = 64,
        /// <summary>
        /// summary view (ErrorExplainFormModel)
        /// </summary>
        SummaryView = 65,
        Survey = ft_Survey,
        /// <summary>
        /// survey form (SurveyTreeDataSetModel)
        /// </summary>
        SurveyForm = 66,
        /// <summary>
        /// table (FormSelectorBase)
        /// </summary>
        table = 67,
        /// <summary>
        /// template (BatchPrintGuide)
        /// </summary>
        Template = 68,
        /// <summary>
        /// tfm (DataMergeNDetachManager)
        /// </summary>
        Tfm = 69,
        /// <summary>
        /// vertical (CsDataInputPlugin)
        /// </summary>
        Vertical = 70,
        /// <summary>
        /// vfc (CsDataInputPlugin)
        /// </summary>
        Vfc = 71,
        /// <summary>
        /// vfg (CsDataInputPlugin)
        /// </summary>
        Vfg = 72,
        /// <summary>
        /// vfl (CsDataInputPlugin)
        /// </summary>
        Vfl = 73,
        /// <summary>
        /// vform group (CsDataInputPlugin)
        /// </summary>
        VFormGroup = 74,
        /// <summary>
        /// virtual (FormSelectModel)
        /// </summary>
        Virtual = 75,
        /// <summary>
        /// window (DesignTimeViewController)
        /// </summary>
        Window = 76,
        /// <summary>
        /// word (CsDataInputFmlPlugin)
        /// </summary>
        Word = 77,
        /// <summary>
        /// word form (FormSelectorBase)
        /// </summary>
        WordForm = 78,
	}
}
