/*
 * Handles the "Submit" action of a task picker that has no selection lists of its own. It reads
 * the task ID, period and area code from the Provider and loads the task definition and its period
 * entity view. It scans that view's rows for the chosen period's select info and title. It then
 * looks for a master entity view whose table is not a period entity. When one is found, it builds
 * a TaskInfo for the Provider's "TaskInfo" slot and sends a "TaskSelectSubmit" message. Any
 * exception thrown along the way ends Submit with nothing sent.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Core;
using static CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.EntityTree.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;

    #region 任务下拉框的model

    public class ModelTTaskNoSelect : Model
    {
        #region 模型运行入口
        public override void Action(string name)
        {
            switch (name)
            {
                case "Submit":
                    {
                        this.Submit();
                        break;
                    }
                case "Load":
                    {
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region 提交

        public void Submit()
        {
            try
            {
                // TaskId must parse as an integer. The same value, as text, becomes the entity
                // passed on below, while tableId stays 0 throughout.
                int taskId = int.Parse(this.Provider["TaskId"].ToString());
                string entityID = this.Provider["Entity"].ToString();
                string entity = taskId.ToString();
                int? viewId = 0;
                int tableId = 0;
                string period = this.Provider["Period"].ToString();
                string areaCode = this.Provider["AreaCode"].ToString();
                string dataAreaTitle = this.Provider["AreaCode"].ToString();
                string periodEntitySelectInfo = null;
                string periodTitle = string.Empty;
                var task = EntityUtil.QueryTaskDefine(Context, taskId);
                var periodViewDef = EntityUtil.GetPeriodEntityView(Context, task);
                viewId = periodViewDef.ID;
                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodViewDef, DateTime.Now);
                using (IEntityTable table = entityQuery.ExecuteReader(Context))
                {
                    ICollection<IDataRow> rows = table.GetAllRows();
                    // There is no break, so if several rows share the period key, the last one's
                    // select info and title win. If no row matches, they stay null and empty.
                    foreach (IDataRow row in rows)
                    {
                        if (row.EntityKeyData.Equals(period))
                        {
                            periodEntitySelectInfo = row.EntitySelectInfo;
                            periodTitle = row.Title;
                        }
                    }
                }
                #region 查找主体维度表的视图
                int firstmasterTableId = 0;
                // Walks the task's master views in order and keeps the first whose table is not a
                // period entity. Period-typed masters are skipped.
                foreach (int openViewId in task.MasterEntitiesID)
                {
                    EntityViewDefine viewDef = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(openViewId);
                    IDataAssist sa = DefaultDataAccessProvider.NewSimpleAccess(Context);
                    if (sa.IsPeriodEntity(viewDef.TableID))
                    {
                    }
                    else
                    {
                        firstmasterTableId = openViewId;
                        break;
                    }
                }
                if (firstmasterTableId == 0)
                {
                    // With no qualifying master view, Submit ends here: no message is sent and the
                    // "TaskInfo" slot is left as it was.
                    return;
                }
                #endregion
                EntityViewDefine openViewDef = EntityUtil.GetEntityViewDefine(firstmasterTableId);

                // TaskInfo also carries the master view ID found above, which the MSGTaskSelect
                // message does not include.
                DataInputEntityTreeModel.TaskInfo taskSelectInfo = new DataInputEntityTreeModel.TaskInfo(taskId, entity, false, viewId.Value, tableId, period, periodEntitySelectInfo, periodTitle, areaCode, dataAreaTitle, openViewDef.ID);
                SendMessage("TaskSelectSubmit", new MSGTaskSelect(taskId, entity, false, viewId, (int?)tableId, period, periodEntitySelectInfo, periodTitle, areaCode, dataAreaTitle));
                Provider["TaskInfo"] = taskSelectInfo;

            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
    #endregion
}
