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
        /// Ftanalysis: the value FormEditorBase.DataExport and FormEditorBase.PdfExport use.
        /// </summary>
        _FTAnalysis = 7,
        Analysis = ft_Analysis,
        analysis = ft_Analysis,
        /// <summary>
        /// Analytic: the value BatchPrintGuide.selectGuide_GuideSelectStep uses.
        /// </summary>
        Analytic = 8,
        /// <summary>
        /// Asidata: the value DataCheckRunTimeAuthority.GetFormConditionByDomains and DataCheckRunTimeAuthority.FilterAttachFormDefine use.
        /// </summary>
        ASIData = 9,
        /// <summary>
        /// Attachment: the value DataCheckRunTimeAuthority.GetFormConditionByDomains and DataCheckRunTimeAuthority.FilterAttachFormDefine use.
        /// </summary>
        Attachment = 10,
        /// <summary>
        /// Attachments: the value FormSelectorBase.IsFormReadOnly and FormSelectorBase.Select use.
        /// </summary>
        Attachments = 11,
        /// <summary>
        /// Composite: the value GeneralFormToTable.GetFormInfo uses.
        /// </summary>
        Composite = 12,
        /// <summary>
        /// Custom: the value CsDataInputFmlPlugin.RefreshButtonState uses.
        /// </summary>
        Custom = 13,
        /// <summary>
        /// Data collect: the value BatchPrintGuide.selectGuide_GuideSelectStep uses.
        /// </summary>
        DataCollect = 14,
        /// <summary>
        /// Db: the value DataMergeNDetachManager.FormType2DataObjectType uses.
        /// </summary>
        Db = 15,
        /// <summary>
        /// Document: the value FormSelectorBase.Select uses.
        /// </summary>
        Document = 16,
        /// <summary>
        /// Empty: the value FormSelectFilter uses.
        /// </summary>
        Empty = 17,
        /// <summary>
        /// Excle: the value CsDataInputFmlPlugin.RefreshButtonState uses.
        /// </summary>
        Excle = 18,
        /// <summary>
        /// Filter: the value CsDataInputPlugin.Plugin_AfterDataLoad and CsDataInputPlugin.DefaultToolItemClick use.
        /// </summary>
        Filter = 19,
        /// <summary>
        /// Fix: the value FieldFilterModel.GetFormIds and FormTreeDataSet.GetScriptObjects use.
        /// </summary>
        Fix = 20,
        /// <summary>
        /// Fixed: the value FormSelectFilter and DataCheckRunTimeAuthority.GetFormConditionByDomains use.
        /// </summary>
        Fixed = 21,
        /// <summary>
        /// Fixed form: the value DataInuptImportFormModel.OnLoad and DataCheckRunTimeAuthority.GetFormConditionByDomains use.
        /// </summary>
        FixedForm = 22,
        /// <summary>
        /// Fixed text: the value DataCheckRunTimeAuthority.GetFormConditionByDomains and DataCheckRunTimeAuthority.FilterTxtInfoFormDefine use.
        /// </summary>
        FixedText = 23,
        /// <summary>
        /// Float: the value DataAreaMegrAndSplitModel.GetFormFloagList and FormSelectFilter use.
        /// </summary>
        Float = 24,
        FloatForm = ft_FloatForm,
        /// <summary>
        /// Fmdm large: the value DataInputController.ReturnDataLinks uses.
        /// </summary>
        FMDM_LARGE = 25,
        /// <summary>
        /// Folder: the value DataMergeNDetachManager.FormType2DataObjectType uses.
        /// </summary>
        Folder = 26,
        FORM_TYPE_ATTACH = Attachment,
        FORM_TYPE_ATTACHMENT = Attachment,
        /// <summary>
        /// Form type eledgersum: the value PrintTempletRuntimeController.SynchonousPrintTemplet and PrintTempletRuntimeController.SynchonousPrintTemplets use.
        /// </summary>
        FORM_TYPE_ELEDGERSUM = 28,
        /// <summary>
        /// Form type file: the value DataMergeNDetachService.GetAllFormDefineByType and DataMergeNDetachService.DataAreaDetach use.
        /// </summary>
        FORM_TYPE_FILE = 29,
        /// <summary>
        /// Form type fill: the value PrintTempletRuntimeController.SynchonousPrintTemplet and PrintTempletRuntimeController.SynchonousPrintTemplets use.
        /// </summary>
        FORM_TYPE_FILL = 30,
        FORM_TYPE_FIX = Fix,
        FORM_TYPE_FIXED = Fixed,
        FORM_TYPE_FLOAT = Float,
        /// <summary>
        /// Form type normal: the value DataMergeNDetachService.DataAreaDetach uses.
        /// </summary>
        FORM_TYPE_NORMAL = 31,
        /// <summary>
        /// Form type public: the value BatchExportCommon.BatchExportPDF uses.
        /// </summary>
        FORM_TYPE_PUBLIC = 32,
        /// <summary>
        /// Form type select: the value BatchExportExcelModel.GetDefaultForms uses.
        /// </summary>
        FORM_TYPE_SELECT = 33,
        FORMTYPE_ANALYSIS = ft_Analysis,
        /// <summary>
        /// Formtype fm other: the value TableDataWebGrid.OnRefreshGrid uses.
        /// </summary>
        FORMTYPE_FM_OTHER = 34,
        /// <summary>
        /// Formtype fmdm: the value BatchPrintGuideModel.GetDefaultForms uses.
        /// </summary>
        FORMTYPE_FMDM = 35,
        /// <summary>
        /// Formtype input data card: the value RunTimeViewController.FilterCardInputForm uses.
        /// </summary>
        FORMTYPE_INPUT_DATA_CARD = 36,
        FORMTYPE_NORMAL = FORM_TYPE_NORMAL,
        FORMTYPE_SURVEY = ft_Survey,
        /// <summary>
        /// Form type analysis: the value DataExportManager.QueryGridDatas and DataExportManager.QueryAnalysisForm use.
        /// </summary>
        FormTypeAnalysis = 37,
        /// <summary>
        /// Form type note: the value DataInputCommon.IsFormReadOnly and DataInputCommon.IsAttachedForm use.
        /// </summary>
        FormTypeNote = 38,
        /// <summary>
        /// Form type report: the value DataInputCommon.IsFormReadOnly uses.
        /// </summary>
        FormTypeReport = 39,
        /// <summary>
        /// Formula: the value DataMergeNDetachManager.FormType2DataObjectType uses.
        /// </summary>
        Formula = 40,
        /// <summary>
        /// Free form: the value DataCheckRunTimeAuthority.GetFormConditionByDomains and DataCheckRunTimeAuthority.FilterAnalysisFormdefine use.
        /// </summary>
        FreeForm = 41,
        /// <summary>
        /// Ft base report: the value FormsFrm.load and FormsFrm.LoadFromToTab use.
        /// </summary>
        ft_BaseReport = 42,
        /// <summary>
        /// Ft dynamic: the value GatherExecuter.InitGatherSetting uses.
        /// </summary>
        ft_Dynamic = 43,
        /// <summary>
        /// Ft dyna out link: the value GatherExecuter.InitForms uses.
        /// </summary>
        ft_DynaOutLink = 44,
        /// <summary>
        /// Ft report: the value FormsFrm.load and FormsFrm.LoadFromToTab use.
        /// </summary>
        ft_Report = 45,
        FT_SURVEY = ft_Survey,
        /// <summary>
        /// Ft html editor: the value FormsFrm.load uses.
        /// </summary>
        ftHtmlEditor = 46,
        /// <summary>
        /// Ft original report: the value FormsFrm.load uses.
        /// </summary>
        ftOriginalReport = 47,
        /// <summary>
        /// Group: the value FormEditorBase.ReportPrintLoad uses.
        /// </summary>
        Group = 48,
        /// <summary>
        /// Group total: the value CsDataInputPlugin.Plugin_OnAfterFormChange uses.
        /// </summary>
        GroupTotal = 49,
        /// <summary>
        /// Image: the value FormSelectorBase.Select uses.
        /// </summary>
        image = 50,
        /// <summary>
        /// Internal survey: the value DataDesignOperation.FilterFormDefines and DataDesignOperation.FiltFormGroup use.
        /// </summary>
        InternalSurvey = 51,
        /// <summary>
        /// Letter form: the value skip.FilterFormDefines and skip.NewInit use.
        /// </summary>
        LetterForm = 52,
        /// <summary>
        /// Main: the value TableDataSet.GetScriptObjects uses.
        /// </summary>
        Main = 53,
        /// <summary>
        /// Mapping: the value DataMergeNDetachManager.FormType2DataObjectType uses.
        /// </summary>
        Mapping = 54,
        /// <summary>
        /// Module: the value TableDataSet.GetScriptObjects uses.
        /// </summary>
        Module = 55,
        /// <summary>
        /// Mutil dimention: the value FormSelectFilter uses.
        /// </summary>
        MutilDimention = 56,
        /// <summary>
        /// Other forms: the value FormSelectorBase.Select uses.
        /// </summary>
        OtherForms = 57,
        /// <summary>
        /// Query: the value BatchPrintGuide.selectGuide_GuideSelectStep and DataRunOperation.FilterFormDefines use.
        /// </summary>
        Query = 58,
        report = ft_Report,
        /// <summary>
        /// Search: the value DataRunOperation.FilterFormDefines and DataRunOperation.FiltFormGroup use.
        /// </summary>
        Search = 59,
        /// <summary>
        /// Simple form: the value DataCheckRunTimeAuthority.GetFormConditionByDomains uses.
        /// </summary>
        SimpleForm = 60,
        /// <summary>
        /// Statement: the value CsDataInputPlugin.Plugin_AfterDataLoad and CsDataInputPlugin.DefaultToolItemClick use.
        /// </summary>
        Statement = 61,
        /// <summary>
        /// Static page: the value DataDesignOperation.FilterFormDefines and DataDesignOperation.FiltFormGroup use.
        /// </summary>
        StaticPage = 62,
        /// <summary>
        /// Statistic analysis: the value BatchPrintGuide.selectGuide_GuideSelectStep uses.
        /// </summary>
        StatisticAnalysis = 63,
        /// <summary>
        /// Subjectinfoform: the value SubSysAndSubjectManager.Command uses.
        /// </summary>
        SUBJECTINFOFORM = 64,
        /// <summary>
        /// Summary view: the value ErrorExplainFormModel.OnLoad uses.
        /// </summary>
        SummaryView = 65,
        Survey = ft_Survey,
        /// <summary>
        /// Survey form: the value FieldSurveyTreeDataSetModel.OnFormTabChange uses.
        /// </summary>
        SurveyForm = 66,
        /// <summary>
        /// Table: the value FormSelectorBase.Select uses.
        /// </summary>
        table = 67,
        /// <summary>
        /// Template: the value BatchPrintGuide.selectGuide_GuideSelectStep uses.
        /// </summary>
        Template = 68,
        /// <summary>
        /// Tfm: the value DataMergeNDetachManager.FormType2DataObjectType uses.
        /// </summary>
        Tfm = 69,
        /// <summary>
        /// Vertical: the value CsDataInputPlugin.PlugIn and CsDataInputPlugin.RefreshButtonState use.
        /// </summary>
        Vertical = 70,
        /// <summary>
        /// Vfc: the value CsDataInputPlugin.RefreshButtonState uses.
        /// </summary>
        Vfc = 71,
        /// <summary>
        /// Vfg: the value CsDataInputPlugin.RefreshButtonState uses.
        /// </summary>
        Vfg = 72,
        /// <summary>
        /// Vfl: the value CsDataInputPlugin.RefreshButtonState uses.
        /// </summary>
        Vfl = 73,
        /// <summary>
        /// Vform group: the value CsDataInputPlugin.PlugIn and CsDataInputPlugin.RefreshButtonState use.
        /// </summary>
        VFormGroup = 74,
        /// <summary>
        /// Virtual: the value FormSelectFilter uses.
        /// </summary>
        Virtual = 75,
        /// <summary>
        /// Window: the value DesignTimeViewController.CreateFormDefine uses.
        /// </summary>
        Window = 76,
        /// <summary>
        /// Word: the value CsDataInputFmlPlugin.RefreshButtonState uses.
        /// </summary>
        Word = 77,
        /// <summary>
        /// Word form: the value FormSelectorBase.Select uses.
        /// </summary>
        WordForm = 78,
        默认表单 = ft_FixForm,
        /// <summary>
        /// Form type flow: the value FormHtmlGenerator.GeneratorAllFormHtml uses (no static page).
        /// </summary>
        FORM_TYPE_FLOW = 79,
        /// <summary>
        /// Form type miletra: the value FormHtmlGenerator.GeneratorAllFormHtml uses (no static page).
        /// </summary>
        FORM_TYPE_MILETRA = 80,
        事实 = 81,
        数据集 = 82,
        自定义 = Custom,
        多维动态表 = 83,
        /// <summary>
        /// 定量表: a form type ImportFromExcel's index.DefaultModel.Import imports.
        /// </summary>
        定量表 = 84,
        /// <summary>
        /// 定性表: a form type ImportFromExcel's index.DefaultModel.Import imports.
        /// </summary>
        定性表 = 85,
        /// <summary>
        /// Common: the value PickUpGuide offers (with Record) for prior-period pick-up.
        /// </summary>
        Common = 86,
        /// <summary>
        /// Record: the value PickUpGuide offers (with Common) for prior-period pick-up.
        /// </summary>
        Record = 87,
        /// <summary>
        /// One to one: the value PickUpGuide leaves out of prior-period pick-up.
        /// </summary>
        OneToOne = 88,
        /// <summary>
        /// Common sub: the value PickUpGuide leaves out of prior-period pick-up.
        /// </summary>
        CommonSub = 89,
        /// <summary>
        /// Facet: the value PickUpGuide leaves out of prior-period pick-up.
        /// </summary>
        Facet = 90,
	}
}
