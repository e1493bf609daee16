/*
 * Holds the model type and name, the action names and the Provider slot keys shared by the
 * error-explanation model and its page. Each key is a plain string, so a slot lines up only when
 * the page and the model use the same constant.
 */
namespace CaltaFen.ROL.FmlRun.CS.Check {
    using CaltaFen.ROL.UI.Core;

    public class ErrorExplainConst {
        public const string ModelType = "ModelTErrorExplainCtrl";
        public const string ModelName = "ModelNErrorExplainCtrl";
        /// <summary>
        /// These are the names the model's Action switch dispatches on; any other name is ignored.
        /// </summary>
        public const string ActionInit = "Init";
        public const string ActionSubmit = "Submit";
        public const string ActionDelete = "Delete";



        public const string ErrorId = "ErrorId";
        public const string ErrorInfo = "ErrorInfo";
        public const string FormId = "FormId";
        public const string FormName = "FormName";
        public const string EntityKey = "EntityKey";
        public const string EntityName = "EntityName";
        public const string FmlExpr = "FmlExpr";
        public const string ErrorExplain = "ErrorExplain";
        public const string OperateTime = "OperateTime";
        public const string OperateUserId = "OperateUserId";
        public const string OperateUserName = "OperateUserName";
        public const string LockFormStatus = "LockFormStatus";
        public const string ValueKey = "ValueKey";
        public const string ModifyErrorExplainStr = "ModifyErrorExplainStr";
        public const string AlertMsg = "AlertMsg";
    }
}
