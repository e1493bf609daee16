/*
 * Groups the string keys that models and their callers use to name a model, its type, the action
 * to run and the provider slots through which they exchange data.
 */
namespace CaltaFen.ROL.FmlRun.CS
{
    public static class ProviderConst
    {
        /// <summary>
        /// Keys for FormulaSelectModel: TaskId is read on Init, and FormulaList receives the
        /// id-to-title dictionary of readable schemes.
        /// </summary>
        public class FormulaSelectModelConst
        {
            public const string ModelName = "ModelNFormulaSelect";
            public const string ModelType = "ModelTFormulaSelect";
            public const string TaskId = "TaskId";
            public const string FormulaList = "FormulaList";
            public const string ActionInit = "Init";
        }
        /// <summary>
        /// GroupId, GroupList, FormList, FormFilter and AllFormCount name provider slots for report
        /// selection, with Init and GroupChange as its action names.
        /// </summary>
        public class FormSelectModelConst
        {
            public const string ModelName = "ModelNReportSelector";
            public const string ModelType = "ModelTReportSelector";
            public const string TaskId = "TaskId";
            public const string GroupId = "GroupId";
            public const string GroupList = "GroupList";
            public const string FormList = "FormList";
            public const string FormFilter = "FormFilter";
            public const string AllFormCount = "AllFormCount";
            public const string ActionInit = "Init";
            public const string ActionGroupChange = "GroupChange";
            
        }

        public class ExportOptionModelConst
        {
            public const string ModelName = "ModelNExportOption";
            public const string ModelType = "ModelTExportOption";
            public const string TaskId = "TaskId";
            public const string FileNameRule = "FileNameRule";
            public const string ActionInit = "Init";
        }
    }
}
