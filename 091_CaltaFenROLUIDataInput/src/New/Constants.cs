/*
 * Holds the fixed strings for the data-input module: the domain name, model keys, toolbar targets,
 * form-editor view names, application-relative URLs and a log category. Other code refers to these
 * constants so the same keys are used in every place.
 */
namespace CaltaFen.ROL.UI.DataInput.New
{
    public  class Constants
    {
        /// <summary>
        /// This is a compile-time const, so code that tests it is fixed when that code is built.
        /// </summary>
        public const bool Sys_Debug = true;

        public const string Domain = "DataInput";

        public const string Domain_FormSelector_DataSet = "DataInput_FS_DS";

        /// <summary>
        /// Model key strings; each string must match exactly where a model is registered and where
        /// it is looked up.
        /// </summary>
        public const string Model_Global = "Global";
        public const string Model_Toolbar = "Toolbar";
        public const string Model_FormSelector = "FormSelector";
        public const string Model_FormEditor = "FormEditor";
        public const string Model_EntitySelector = "EntitySelector";
        public const string Model_InformationViewer = "InformationViewer";

        public const string Toolbar_Target_Default = "default";
        public const string Toolbar_Target_Form = "form";
        public const string Toolbar_Target_Title = "title";

        public const string UserData_EntityKeys = "EntityKeys";

        public const string FormEditor_Grid = "grid";
        public const string FormEditor_Document = "document";
        public const string FormEditor_Attachments = "attachments";
        public const string FormEditor_Analysis = "analysis";
        public const string FormEditor_Print = "Print";
        public const string FormEditor_PrintView = "PrintView";

        /// <summary>
        /// The leading "~/" marks an ASP.NET application-relative path, which is resolved against
        /// the site root.
        /// </summary>
        public const string BaseUrl = "~/Modules/DataInput/DataInput/";
        public const string GridOneUrl = "~/Controls/GridOne/";
        public const string Log_DataInput = "数据录入";
    }
}
