/*
 * Flat copies of a task/period selection that become the data of the step-1 StepInfo.
 * TaskSelectInfo copies one MSGTaskSelect; SetEntityViewId then looks up the task's entity view.
 * SourDesTaskSelectInfo adds the destination selection under Des-prefixed properties. The
 * constructors leave EntityViewId at 0, so SetEntityViewId must be called after construction, as
 * both step classes do.
 */
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class TaskSelectInfo
    {
        public TaskSelectInfo(MSGTaskSelect msg) 
        {
            this.TaskId = msg.TaskId;
            this.TaskTitle = msg.TaskTitle;
            this.HasPeriodTable = msg.HasPeriodTable;
            this.PeriodViewId = msg.PeriodViewId;
            this.PeriodTableId = msg.PeriodTableId;
            this.PeriodKeyData = msg.PeriodKeyData;
            this.PeriodEntitySelectInfo = msg.PeriodEntitySelectInfo;
            this.PeriodTitle = msg.PeriodTitle;
            this.DataAreaCode = msg.DataAreaCode;
            // LastestDate is stored here as text, while the destination copy in
            // SourDesTaskSelectInfo keeps it as a long.
            this.LastestDate = msg.LastestDate.ToString();
        }
        public virtual void SetEntityViewId(IContext rolContext)
        {
            // The entity view is found from TaskId alone through QueryCommon; if no definition
            // comes back, reading ID throws.
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(this.TaskId, rolContext);
            this.EntityViewId = entityViewDefine.ID;
        }
        public int EntityViewId { get; set; }
        public bool HasPeriodTable { get; set; }
        public int TaskId { get; set; }
        public int? PeriodViewId { get; set; }
        public int? PeriodTableId { get; set; }
        public string PeriodKeyData { get; set; }
        public string PeriodEntitySelectInfo { get; set; }
        public string TaskTitle { get; set; }
        public string PeriodTitle { get; set; }
        public string DataAreaCode { get; set; }
        public string LastestDate { get; set; }
    }
    public class SourDesTaskSelectInfo : TaskSelectInfo
    {
        /// <summary>
        /// The base constructor takes the source selection, so the inherited TaskId, PeriodKeyData
        /// and the rest describe the source task.
        /// </summary>
        public SourDesTaskSelectInfo(MsgSourDesTaskSelect msg)
            : base(msg.SourTaskSelect)
        {
            //目的任务信息保存
            this.DesTaskId = msg.DesTaskSelect.TaskId;
            this.DesTaskTitle = msg.DesTaskSelect.TaskTitle;
            this.DesHasPeriodTable = msg.DesTaskSelect.HasPeriodTable;
            this.DesPeriodViewId = msg.DesTaskSelect.PeriodViewId;
            this.DesPeriodTableId = msg.DesTaskSelect.PeriodTableId;
            this.DesPeriodKeyData = msg.DesTaskSelect.PeriodKeyData;
            this.DesPeriodEntitySelectInfo = msg.DesTaskSelect.PeriodEntitySelectInfo;
            this.DesPeriodTitle = msg.DesTaskSelect.PeriodTitle;
            this.DesDataAreaCode = msg.DesTaskSelect.DataAreaCode;
            this.DesLastestDate = msg.DesTaskSelect.LastestDate;
            
        }
        /// <summary>
        /// This class declares its own EntityViewId, which hides the inherited one. The base call
        /// sets the inherited property and the next line copies it, so both read the same id
        /// whichever static type a caller uses.
        /// </summary>
        public override void SetEntityViewId(IContext rolContext)
        {
            base.SetEntityViewId( rolContext);
            this.EntityViewId = base.EntityViewId;
        }
        public int EntityViewId { get; set; }
        public bool DesHasPeriodTable { get; set; }
        public int DesTaskId { get; set; }
        public int? DesPeriodViewId { get; set; }
        public int? DesPeriodTableId { get; set; }
        public string DesPeriodKeyData { get; set; }
        public string DesPeriodEntitySelectInfo { get; set; }
        public string DesTaskTitle { get; set; }
        public string DesPeriodTitle { get; set; }
        public string DesDataAreaCode { get; set; }
        public long DesLastestDate { get; set; }
    }
}
