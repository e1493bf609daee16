/*
 * Message object that carries a tree's CustomTreeId together with entity, task, period, area,
 * filter and layer values; it has only auto-properties and no behavior.
 */
namespace CaltaFen.ROL.UI.MultiChoiceTree.Model
{
    public class SendTreeDataSetMsg
    { 
        public string CustomTreeId { get; set; }

        public int EntityGroupId { get; set; }

        public int EntityViewId { get; set; }

        public int TaskId { get; set; }

        public string PeriodId { get; set; }

        public string AreaCode { get; set; }

        public string RowFilter { get; set; }

        public long QueryVersionDate { get; set; }

        public int LayerNumber { get; set; }

        public long AuthorityOperations { get; set; }
    }
}
