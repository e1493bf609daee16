/*
 * Holds the data-input module's shared global state as settable auto-properties on a
 * StudioProvider, exposed through IGlobalProvider. Every property name except ExportHtml,
 * IsSupportWorkflow, OriginalWork, CurrentWork and IsDataAdmin has a matching key in
 * GlobalBaseProviderConst. No property validates or derives anything, so each returns whatever the
 * last writer set.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.UI.DataInput.New.Global
{
    public class GlobalProvider : StudioProvider, IGlobalProvider
    {
        #region IGlobalBaseProvider 成员

        public string StatusText
        {
            get;
            set;
        }

        /// <summary>
        /// Starts null, because this class never creates the dictionary; callers must assign one
        /// before adding entries.
        /// </summary>
        public Dictionary<string, object> UserData
        {
            get;
            set;
        }

        public int WorkingTaskId
        {
            get;
            set;
        }

        public string WorkPeriod
        {
            get;
            set;
        }

        public string DataAreaCode
        {
            get;
            set;
        }

        public bool AllowPeriodSwitch { get; set; }

        public bool AllowEntityManage { get; set; }

        public bool IsReadOnlyMode { get; set; }

        public string ModuleTabRef { get; set; }

        public string ModuleRef { get; set; }

        public string ExportHtml { get; set; }

        public bool IsSupportWorkflow { get; set; }

        public string OriginalWork { get; set; }

        public WorkItemsInfo CurrentWork { get; set; }

        public bool IsDataAdmin { get; set; }

        /// <summary>
        /// Reads 0 until assigned, as WorkingTaskId does.
        /// </summary>
        public int CurrentDataVerNo { get; set; }


        #endregion
    }
}
