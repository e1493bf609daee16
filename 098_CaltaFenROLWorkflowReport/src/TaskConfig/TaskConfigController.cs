/*
 * Entry point for task flow configurations: each method forwards to one call on a TaskConfigDAO
 * the controller creates for itself and returns that result unchanged, and the context passed in
 * is only stored.
 */
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
    /// <summary>
    /// 任务流程配置的查询入口
    /// </summary>
    public class TaskConfigController
    {
        private IContext _context;
        private TaskConfigDAO _dao = new TaskConfigDAO();

        public TaskConfigController(IContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// 任务中含该单位、且期间在配置起止期间内的配置，没有时为 null
        /// </summary>
        public TaskConfig QueryConfigByTaskIdAndUnit(int taskId, string unit, string period)
        {
            // Null when no configuration matches; when several match, the first in TCID order is
            // returned.
            return _dao.QueryConfigByTaskIdAndUnit(taskId, unit, period);
        }

        public TaskConfig QueryById(string id)
        {
            return _dao.QueryById(id);
        }

        public List<TaskConfig> QueryAll()
        {
            return _dao.QueryAll();
        }
    }
}
