/*
 * A table row describing one scheme. It resolves the linked runtime task through the view
 * definitions manager and fails if that task is unknown. It takes the two related task titles from
 * the supplied dictionary, and copies the transfer script only when both tasks resolve.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixUpLoadTableItem : WebTableItem
    {
        public TaltalixUpLoadTableItem(TaltalixSchemeBaseInfo baseInfo, Dictionary<string, TaltalixTaskBaseInfo> allTaskInfos, string update, string delete, string config)
        {
            this.Title = baseInfo.GetDisplayTitle();
            // The task is looked up by RoTaskId. An unknown id throws ArgumentException instead of
            // leaving RolTaskTitle blank.
            TaskDefine rolTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(baseInfo.RoTaskId);
            if (rolTask == null)
            {
                throw new System.ArgumentException(string.Format("任务【{0}】不存在。", baseInfo.RoTaskId));
            }
            this.RolTaskTitle = TaltalixSchemeBaseInfo.GetRoTaskDisplayTitle(rolTask.TaskSign, rolTask.Title);

            // isload stays true only if both guids are found. A missing key leaves that title
            // null.
            bool isload = true;
            TaltalixTaskBaseInfo nbTaskInfo;
            if (allTaskInfos.TryGetValue(baseInfo.NbTaskGuidStr, out nbTaskInfo))
            {
                this.NbTaskTitle = nbTaskInfo.GetDisplayTitle();
            }
            else
            {
                isload = false;
            }

            TaltalixTaskBaseInfo nbTransInfo;
            if (allTaskInfos.TryGetValue(baseInfo.TransTaskGuidStr, out nbTransInfo))
            {
                this.NbTransTaskTitle=nbTransInfo.GetDisplayTitle();
            }
            else
            {
                isload = false;
            }

            // For example, if the nb task is present but the transfer task is missing,
            // NbTransScript remains null.
            if (isload)
            {
                this.NbTransScript = baseInfo.NbTransScript;
            }

            // The time is stored as its ToString text.
            this.SchemeLastTime = baseInfo.SchemeLastTime.ToString();

            this.Update = update;
            this.Delete = delete;
            this.Config = config;
        }

        /// <summary>
        /// The constructor never sets Formula, so it stays null until assigned.
        /// </summary>
        public string Formula { get; set; }
        public string Title { get; set; }
        public string RolTaskTitle { get; set; }
        public string NbTaskTitle { get; set; }
        public string NbTransTaskTitle { get; set; }
        public string SchemeLastTime { get; set; }
        public string NbTransScript { get; set; }//执行脚本

        public string Update { get; set; }
        public string Delete { get; set; }

        public string Config { get; set; }//配置
    }
}
