/*
 * Carries entity-management page state between callers: script snippets, the selected tree item,
 * filter and paging data, the version date and period, the task id, the command name and
 * arguments, and the current entity. It holds no logic. Every member is an auto-property that
 * starts at null, zero or false until a caller assigns it. Nothing is validated or derived here.
 */
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityManageProvider : CaltaFen.ROL.UI.EntityTree.IEntityManageProvider
    {
        public string AlertMessage { get; set; }
        public string RequestAddDiffForm { get; set; }
        public string EnumCurrentEvalScript { get; set; }
        public string RefreshPage { get; set; }
        public string EvalScript { get; set; }
        public HtmlTreeItem EntityItem { get; set; }
        public string FilterData { get; set; }
        public string PageData { get; set; }
        public int InputMode { get; set; }
        public bool SupportInputOrder { get; set; }
        public int[] ReadOnlyFieldsIndex { get; set; }
        public bool CanInsert { get; set; }
        public bool SupportDatedVersion { get; set; }
        public string QueryVersionDate { get; set; }
        public string VersionPeriod { get; set; }
        public int TaskId { get; set; }
        public string CommandArgs { get; set; }
        public string CommandName { get; set; }
        public int Mode { get; set; }
        public EntityData CurrentEntity { get; set; }
        public string CurrentEntityTitle { get; set; }
        public bool IsDisplaceMode { get; set; }
        public string ExTimeString { get; set; }
    }
}
