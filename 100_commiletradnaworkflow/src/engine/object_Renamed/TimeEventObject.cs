/*
 * Timer event record: GUID, owning work item, name, run count and next run time. Helpers shift
 * NextExec by hours, days, weeks or months and leave ExecTimes unchanged.
 */
using System;
namespace com.miletra.dna.workflow.engine.object_Renamed
{
    public class TimeEventObject
    {
        private String guid;
        private String workItemGuid;
        private String name;
        private int execTimes;
        private DateTime nextExec;

        public virtual string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public virtual string WorkItemGuid
        {
            get { return workItemGuid; }
            set
            {
                this.workItemGuid = value;

            }
        }
        public virtual string Name
        {
            get { return name; }
            set
            {
                this.name = value;

            }
        }
        public virtual int ExecTimes
        {
            get { return this.execTimes; }
            set
            {
                this.execTimes = value;

            }
        }
        public virtual DateTime NextExec
        {
            get { return this.nextExec; }
            set
            {
                this.nextExec = value;

            }
        }

        /// <summary>
        /// Each helper replaces nextExec with a shifted copy. A negative delta moves it back, and
        /// DateTime throws ArgumentOutOfRangeException if the result leaves its range.
        /// </summary>
        public virtual void addHourOfDay(int delta)
        {
            this.nextExec = this.nextExec.AddHours(delta);
        }
        public virtual void addDayOfYear(int delta)
        {
            this.nextExec = this.nextExec.AddDays(delta);
        }
        public virtual void addWeekOfYear(int delta)
        {
            // Weeks are added as 7 days each, so a delta of 2 adds 14 days.
            this.nextExec = this.nextExec.AddDays(delta * 7);
        }
        public virtual void addMonth(int delta)
        {
            // AddMonths clamps to the target month's last day, so the 31st plus one month into a
            // 30-day month gives the 30th.
            this.nextExec = this.nextExec.AddMonths(delta);
        }
    }
}
