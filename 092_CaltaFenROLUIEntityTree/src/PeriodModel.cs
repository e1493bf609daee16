using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 时期数据模型: lists the periods of the task that the task drop-down chose (within the
    /// task's FromPeriod..ToPeriod, newest first) and selects the default one.
    /// </summary>
    [Model]
    public class PeriodModel : WebList
    {
        public PeriodModel(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            Register<MSGTaskDDChanged>(OnTaskChanged);
        }

        protected void OnTaskChanged(object sender, MSGTaskDDChanged msg)
        {
            try
            {
                if (msg.PeriodViewDefine == null) return;
                TaskDefine task = msg.CurrentTask;
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, msg.PeriodViewDefine, DateTime.Now);
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    var prds = table.GetAllRows()
                        .Where(c => c.EntityKeyData.CompareTo(task.FromPeriod) >= 0 && c.EntityKeyData.CompareTo(task.ToPeriod) <= 0)
                        .OrderByDescending(c => c.EntityKeyData).ToList();
                    Provider.Items = prds.Select(r => new WebListItem(r.EntityKeyData, r.RowCaption, r.EntitySelectInfo)).ToArray();
                    IDataRow defaultPeriod = GetDefaultPeriod(task, prds, Context);
                    Provider.SelectedKeys = defaultPeriod != null ? new string[] { defaultPeriod.EntityKeyData } : new string[0];
                }
            }
            catch (Exception)
            {
                Provider.AlertMessage = "时期加载失败！";
            }
        }

        /// <summary>
        /// The default period among the task's periods: the one remembered in the profile (when the
        /// period view mode is RememberLast), else the system option's default for the task's period
        /// type at the current time, else the first one given. Null when there are none.
        /// </summary>
        public static IDataRow GetDefaultPeriod(TaskDefine task, IEnumerable<IDataRow> periods, IContext context)
        {
            IDataRow[] rows = periods.ToArray();
            if (rows.Length == 0) return null;
            var conditions = new List<string>();
            if (EntityTreeSystemOption.PeriodViewMode == "RememberLast")
            {
                conditions.Add(CurrentTaskOperatorAtProfile.GetPeriodFromProfile(context, task.ID));
            }
            conditions.Add(EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(task.FromPeriod).Type, task.ID.ToString(), DateTime.Now));
            foreach (string code in conditions)
            {
                if (string.IsNullOrEmpty(code)) continue;
                IDataRow match = rows.FirstOrDefault(r => r.EntityKeyData == code);
                if (match != null) return match;
            }
            return rows[0];
        }
    }
}
