/*
 * Reuses the entity-tree task selector as a wizard step. It runs the base Page_Load first, then,
 * on the first request only, stores a script folder URL, the task select type and the step number
 * from the query string.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.Wizard.TaskSelect
{
    [UsingModels(typeof(CaltaFen.ROL.UI.Common.TaskSelect.TaskSelectForWizard), typeof(CaltaFen.ROL.UI.EntityTree.TaskSelectModel))]
    public class TaskPeriod : CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect.TaskSelect
    {
        public string StepNum { get; set; }
        public string BaseJs { get; set; }
        public string TaskSelectType { get; set; }
        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);
            if (!IsPostBack)
            {
                // Resolves a folder path ending in "/", not a single script file.
                BaseJs = ResolveUrl("~/Modules/Common/Wizard/TaskSelect/");
                if (Request.QueryString["taskSelectType"] != null)
                {
                    TaskSelectType = Request.QueryString["taskSelectType"];
                }
                if (Request.QueryString["StepNum"] != null)
                {
                    StepNum = Request.QueryString["StepNum"];
                }
            }
        }
    }
}
