/*
 * String keys for the pick-up option model: its name and type, the submit action and value names.
 * LogInfo has the same text as the key ResultContainerModel looks up.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CS
{
    public static class PickUpOptionModelConst
    {
        public const string ModelName = "ModelNPickUpOption";
        public const string ModelType = "ModelTPickUpOption";

        public const string ActionSubmit = "Submit";
        public const string IsChecked = "IsChecked";
        public const string FormSelectResult = "FormSelectResult";
        public const string EntityKeys = "EntityKeys";

        //日志信息
        public const string LogInfo = "LogInfo";
    }
}
