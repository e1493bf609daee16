/*
 * A row for a web table of tasks. Its constructor copies the identifying and display values of one
 * TaltalixTaskBaseInfo into read-only fields, together with delete and update strings from the
 * caller.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixNbTaskTableItem : WebTableItem
    {
        public readonly string TaskGuid;
        public readonly string TaskSign;
        public readonly string FileFlag;
        public readonly string TaskTitle;
        public readonly string TaskDir;
        public readonly string PeriodFormat;

        public readonly string Update;
        public readonly string Delete;

        /// <summary>
        /// taskBaseInfo is dereferenced at once, so it must not be null. The row is fixed once
        /// built.
        /// </summary>
        public TaltalixNbTaskTableItem(TaltalixTaskBaseInfo taskBaseInfo, string deleteStr, string updateStr)
        {
            this.TaskGuid = taskBaseInfo.GetGuidStr();
            this.TaskSign = taskBaseInfo.TaskFlag;
            this.FileFlag = taskBaseInfo.FileFlag;
            this.TaskTitle = taskBaseInfo.GetDisplayTitle();
            this.TaskDir = taskBaseInfo.GetRelatedTaskDir();
            this.PeriodFormat = taskBaseInfo.PeriodFormat;
            this.Delete = deleteStr;
            this.Update = updateStr;
        }
    }
}
