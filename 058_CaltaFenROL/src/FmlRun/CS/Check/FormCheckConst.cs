/*
 * Groups string constants for three check models, each in its own nested class. ErrorExplainConst
 * holds the error-explanation control. FormCheckGuideModelConst holds the check guide, which
 * mirrors the calculation guide's keys but has three severity flags, a check id and count-info
 * keys. FormCheckResultModelConst holds the check result control's action names and parameter
 * keys. No class holds state; the values are compared as plain strings, so two constants with the
 * same text stand for the same key.
 */
using System;

namespace CaltaFen.ROL.FmlRun.CS.Check
{
    public static class FormCheckConst
    {
        /// <summary>
        /// Model name, type, actions and keys for the error-explanation control.
        /// ModifyErrorExplainStr has the same text as the ModifyErrorExplainStr property of
        /// ICheckFormulaErrorDetailProvider.
        /// </summary>
        public static class ErrorExplainConst
        {
            public const string ModelName = "ModelNErrorExplainCtrl";
            public const string ModelType = "ModelTErrorExplainCtrl";

            public const string ActionInit = "Init";
            public const string ActionSubmit = "Submit";
            public const string ActionDelete = "Delete";

            /// <summary>
            /// ErrorId names one error and ErrorInfo carries its details; AlertMsg is the key for a
            /// message shown back to the user.
            /// </summary>
            public const string ErrorId = "ErrorId";
            public const string ErrorInfo = "ErrorInfo";
            public const string ModifyErrorExplainStr = "ModifyErrorExplainStr";

            public const string AlertMsg = "AlertMsg";
        }
        /// <summary>
        /// 逻辑有效性审核导航窗口相关常量
        /// </summary>
        public static class FormCheckGuideModelConst
        {
            public const string ModelName = "ModelNFormCheckGuide";
            public const string ModelType = "ModelTFormCheckGuide";


            /// <summary>
            /// These keys have the same text as the calculation guide's keys, so code reading them
            /// by string cannot tell the two guides apart by key alone.
            /// </summary>
            public const string TaskSelectInfo = "TaskSelectInfo";

            public const string EntityViewId = "EntityViewId";
            public const string EntitySelectKeyDatas = "EntitySelectKeyDatas";

            public const string FormulaSchemeId = "FormulaSchemeId";

            public const string FormSelectResult = "FormSelectResult";

            /// <summary>
            /// There is one key per severity (error, warning, prompt), and each is a separate flag,
            /// so any mix of the three can be chosen.
            /// </summary>
            public const string ExcuteErrorFml = "ExcuteErrorFml";
            public const string ExcuteWarningFml = "ExcuteWarningFml";
            public const string ExcutePromptFml = "ExcutePromptFml";

            public const string ExcuteCheckTitle = "ExcuteCheckTitle";

            public const string CurStep = "CurStep";

            public const string AlertMessage = "AlertMessage";

            public const string JobGuid = "JobGuid";
            /// <summary>
            /// CheckId has the same text as FormCheckResultModelConst.CheckId, so both models use
            /// one key for the check id.
            /// </summary>
            public const string CheckId = "CheckId";

            /// <summary>
            /// Keys for the counts of entities and forms in the guide, kept apart from the
            /// selections themselves.
            /// </summary>
            public const string EntityCountInfo = "EntityCountInfo";
            public const string FormCountInfo = "FormCountInfo";

            /// <summary>
            /// The value is "EntityCheck", the same text as the calculation guide's entity-check
            /// action.
            /// </summary>
            public const string ActionEntityCheck = "EntityCheck";
            public const string ActionSubmit = "Submit";

            /// <summary>
            /// Default title text for a check run, set apart from ExcuteCheckTitle, which is only
            /// the key under which a title is passed.
            /// </summary>
            public const string CheckTitle = "逻辑有效性审核";
        }

        /// <summary>
        /// 检查结果模型Consts
        /// </summary>
        public static class FormCheckResultModelConst
        {
            public const string ModelName = "ModelNCheckResultCtrl";
            public const string ModelType = "ModelTCheckResultCtrl";

            #region 常用
            /// <summary>
            /// Action names. Most values are the constant name without the Action prefix; compare
            /// against the value, not the name.
            /// </summary>
            public const string ActionInitComboBox = "InitComboBox";
            public const string ActionInitEntityTree = "InitEntityTree";
            public const string ActionInitFormList = "InitFormList";
            public const string ActionInitFormulaList = "InitFormulaList";

            /// <summary>
            /// GetAll, ByEntitys, ByForm and ByFml are four separate actions, one for each way of
            /// narrowing the result view.
            /// </summary>
            public const string ActionGetAllInfo = "GetAllInfo";
            public const string ActionGetInfoByEntitys = "GetInfoByEntitys";
            public const string ActionGetInfoByForm = "GetInfoByForm";
            public const string ActionGetInfoByFml = "GetInfoByFml";

            public const string ActionExportData = "ExportData";

            public const string ActionDelete = "Delete";
            public const string ActionAllDelete = "AllDetele";
            public const string ActionEditCheckName = "EditCheckName";
            /// <summary>
            /// Unlike the other actions, this value keeps the "Action" prefix, so the text sent and
            /// compared is "ActionGetInfoByAllForm".
            /// </summary>
            public const string ActionGetInfoByAllForm = "ActionGetInfoByAllForm";
            public const string ActionQueryCheckError = "QueryCheckError";
            public const string ActionCancleQueryCheckError = "CancleQueryCheckError";
            #endregion

            #region 参数常量
            /// <summary>
            /// The keys come in pairs: an "...Items" key for the list of choices and a key for the
            /// chosen value (TaskItems/TaskId, PeriodItems/Period, DataAreaItems/DataAreaCode,
            /// FormulaItems/FormulaId).
            /// </summary>
            public const string TaskItems = "TaskItems";
            public const string TaskId = "TaskId";

            public const string PeriodItems = "PeriodItems";
            public const string Period = "Period";

            public const string DataAreaItems = "DataAreaItems";
            public const string DataAreaCode = "DataAreaCode";

            public const string FormulaItems = "FormulaItems";
            public const string FormulaId = "FormulaId";


            public const string EntityKeys = "EntityKeys";

            public const string UserInfos = "UserInfos";

            public const string IsQuery = "IsQuery";


            /// <summary>
            /// Keys for the current check's id and name, the list of checks, and how many there
            /// are.
            /// </summary>
            public const string CheckId = "CheckId";
            public const string CheckName = "CheckName";
            public const string CheckList = "CheckList";
            public const string CheckCount = "CheckCount";

            public const string FormCheckEntitys = "FormCheckEntitys";

            /// <summary>
            /// FormId and FormList name one form and the form list; Index and Count describe a
            /// slice of a list.
            /// </summary>
            public const string FormId = "FormId";
            public const string FormList = "FormList";
            public const string Index = "Index";
            public const string Count = "Count";

            public const string FormulaList = "FormulaList";

            public const string Html = "Html";

            public const string IsShowAllEntity = "IsShowAllEntity";
            public const string SelectEntitys = "SelectEntitys";

            /// <summary>
            /// FmlId ("FmlId") and FormulaId ("FormulaId") are different strings, so the two keys
            /// are not interchangeable.
            /// </summary>
            public const string FmlId = "FmlId";
            public const string TabIndex = "TabIndex";
            public const string IsTxt = "IsTxt";
            public const string ExportData = "ExportData";

            public const string AlertMessage = "AlertMessage";

            /// <summary>
            /// Paging keys. The entity and formula HTML views each keep their own index and count,
            /// and PerPageHtmlCount is the page size the two share.
            /// </summary>
            public const string EntityHtmlIndex = "EntityHtmlIndex";
            public const string EntityHtmlCount = "EntityHtmlCount";
            public const string FormulaHtmlIndex = "FormulaHtmlIndex";
            public const string FormulaHtmlCount = "FormulaHtmlCount";
            public const string PerPageHtmlCount = "PerPageHtmlCount";


            /// <summary>
            /// OptionItem and OptionTitles are the keys for one option entry and the list of option
            /// titles.
            /// </summary>
            public const string OptionItem = "OptionItem";

            public const string OptionTitles = "OptionTitles";

            #endregion


        }
    }
}
