/*
 * Gathers the name strings shared by the entity-select models and their listeners. Each nested
 * class holds one model's name, type, provider keys and action names. The Action switches compare
 * against these values, so a changed value must stay equal to what the page sends.
 */
namespace CaltaFen.ROL.UI.EntityTree.New
{
    public static class EntitySelectConst
    {
        public class EntitySelectModelConst
        {
            public const string ModelName = "ModelNEntitySelect";
            public const string ModelType = "ModelTEntitySelect";
            /// <summary>
            /// Provider keys. AllEntityCount and SelectedEntityKeyDatas have the same text as the
            /// keys DataInputEntityTreeModel writes literally.
            /// </summary>
            public const string EntityViewId = "EntityViewId";
            public const string TaskId = "TaskId";
            public const string KeyWords = "KeyWords";
            public const string AllEntityCount = "AllEntityCount";
            public const string IsFromCurNode = "IsFromCurNode";
            public const string CurrentEntityKeyData = "CurrentEntityKeyData";
            public const string SelectedEntityKeyDatas = "SelectedEntityKeyDatas";
            public const string AddedItems = "AddedItems";
            public const string IsAllChecked = "IsAllChecked";
            public const string FormulaStr = "FormulaStr";
            public const string BBLXFieldCode = "BBLXFieldCode";
            public const string EntityKeyDataFromFile = "EntityKeyDataFromFile";
            public const string AlertMessage = "AlertMessage";
            public const string Period = "Period";
            public const string PeriodItems = "PeriodItems";
            public const string PeriodStr = "PeriodStr";
            public const string DataAreaCode = "DataAreaCode";
            public const string OperateName = "OperateName";

            /// <summary>
            /// Action names passed to Action(string). ActionEntityViewChanged is also the message
            /// name DataInputEntityTreeModel listens for.
            /// </summary>
            public const string ActionSubmit = "OnSubmit";
            public const string ActionLoad = "OnLoad";
            public const string ActionDirectChild = "DirectChild";
            public const string ActionAllChild = "AllChild";
            public const string ActionAllSelect = "AllSelect";
            public const string ActionSearchByName = "SearchByName";
            public const string ActionImportFromFile = "ImportFromFile";
            public const string ActionFormulaSubmit = "FormulaSubmit";
            public const string ActionEntityViewChanged = "EntityViewChanged";
        }
        /// <summary>
        /// Init and Submit have the same text here and in the Flag model. They are told apart only
        /// by which model receives them.
        /// </summary>
        public class EntitySelect_BBLXModelConst
        {
            public const string ModelName = "ModelNEntitySelect_BBLX";
            public const string ModelType = "ModelTEntitySelect_BBLX";
            public const string ActionInit = "Init";
            public const string ActionSubmit = "Submit";
        }
        public class EntitySelect_FlagModelConst
        {
            public const string ModelName = "ModelNEntitySelect_Flag";
            public const string ModelType = "ModelTEntitySelect_Flag";
            public const string ActionInit = "Init";
            public const string ActionSubmit = "Submit";
        }
        /// <summary>
        /// The upload-state model has no Init action and only submits.
        /// </summary>
        public class EntitySelect_UploadStateModelConst
        {
            public const string ModelName = "ModelNEntitySelect_UploadState";
            public const string ModelType = "ModelTEntitySelect_UploadState";
            public const string ActionSubmit = "Submit";
        }
        public class EntitySelectMSG
        {
            /// <summary>
            /// Each message name is the sending model's class name without namespace. It is the
            /// first argument those models pass to SendMessage.
            /// </summary>
            public const string MSGEntitySelect_BBLXModel = "EntitySelect_BBLXModel";
            public const string MSGEntitySelect_FlagModel = "EntitySelect_FlagModel";
            public const string MSGEntitySelect_UploadStateModel = "EntitySelect_UploadStateModel";
        }
    }
}
