/*
 * Task configuration record that ties a task, a workflow and a run-as user (TC_USER) to a plan
 * task and a list of units. Status is derived on demand from the plan task's IsUse flag, and
 * CanUpTheStatus checks the other configurations of the same task.
 */
using System.Collections.Generic;
using CaltaFen.ROL.TaskSetting;
using static com.miletra.authority.Integration;

namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
    public class TaskConfig
    {
        public int TASKID { get; set; }

        public string ConfigTitle { get; set; }

        public string WORKFLOWID { get; set; }

        public int PlanTaskID { get; set; }

        public string StartPeriod;

        public string EndPeriod;

        public int UintAsWhole { get; set; }

        /// <summary>
        /// Returns Off when PlanTaskID is 0 or the plan task is not found; returns On only when the
        /// plan task exists and its IsUse equals 1.
        /// </summary>
        public TC_StatusType GetStatus()
        {
            if (this.PlanTaskID == 0)
            {
                return TC_StatusType.Off;
            }
            ITaskSettingController runcontroller=ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTask = runcontroller.GetPlanTaskById(this.PlanTaskID);
            if(planTask!=null && planTask.IsUse==1)
            {
                return TC_StatusType.On;
            }

            return TC_StatusType.Off;
        }

        public string TC_USER { get; set; }

        public int RoleKey { get; set; }

        public string TCID { get; set; }
        private List<SYS_TASKIDCONFIG_DWinfo> DW;

        /// <summary>
        /// Loads the unit list by TCID on the first call and caches it; later calls return the same
        /// list, even if TCID has changed.
        /// </summary>
        public List<SYS_TASKIDCONFIG_DWinfo> getDW()
        {
            dalSYS_TASKIDCONFIG_DW dal = new dalSYS_TASKIDCONFIG_DW();
            if (this.DW == null)
            {
                this.DW = dal.GetModelByTCID(this.TCID);
            }
            return this.DW;
        }

        public bool CheckUser()
        {
           if(Default.ActorManager.findUser(this.TC_USER)==null)
           {
               return false;
           }
            return true;
        }

        /// <summary>
        /// False as soon as another config with the same TASKID is On and CheckSameUnit returns
        /// false for the pair; this config is skipped by comparing TCIDs. Every read queries the
        /// DAO and each config's plan task.
        /// </summary>
        public bool CanUpTheStatus
        {
            get
            {
                TaskConfigDAO dao = new TaskConfigDAO();
                List<TaskConfig> tcs = dao.QueryTaskConfigByTaskId(TASKID);
                foreach (TaskConfig item in tcs)
                {
                    if (item.GetStatus() == TC_StatusType.On && item.TCID != this.TCID && !dao.CheckSameUnit(this.TCID, item.TCID))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// 等于TaskConfig类，只是由于GetStatus)这个方法才不得不这样新建一个类。
    /// 主要是执行法人定时任务的工具类要提取参数，但是不能满足引用GetStatus()这个方法才不得不新建一个类！！！！！！！
    /// </summary>
    public class TaskConfigExt : TaskConfig
    {
        public ROL.TaskSetting.PlanTaskDefine PlanTaskDefine;
        public ROL.TaskSetting.TaskStateDefine TaskStateDefine;

        /// <summary>
        /// Copies the scalar fields but not the cached unit list, so getDW on the copy reloads it;
        /// PlanTaskDefine and TaskStateDefine are left unset.
        /// </summary>
        public TaskConfigExt(TaskConfig taskConfig)
        {
            this.TASKID = taskConfig.TASKID;
            this.ConfigTitle = taskConfig.ConfigTitle;
            this.PlanTaskID = taskConfig.PlanTaskID;
            this.RoleKey = taskConfig.RoleKey;
            this.TC_USER = taskConfig.TC_USER;
            this.TCID = taskConfig.TCID;
            this.WORKFLOWID = taskConfig.WORKFLOWID;
            this.StartPeriod = taskConfig.StartPeriod;
            this.EndPeriod = taskConfig.EndPeriod;
            this.UintAsWhole = taskConfig.UintAsWhole;
        }
    }
}
