/*
 * Saves and reads a user's last chosen task, and per task the last period and data area, as
 * profile entries. Each kind has its own section. The task entry uses one fixed section per user,
 * while the period and data-area sections embed the task ID so each task keeps its own choices.
 * Every method builds a fresh ProfileServices and a ProfileDef with IsSerialize turned off. Saves
 * write the value; reads query by user and section and return a sentinel when nothing is found.
 * TaskSelUtil and ModelTaskSelect read these entries to preselect defaults, and
 * ModelTaskSelect.Submit writes them.
 */
using CaltaFen.ROL.Profile;
using System;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    class TaskProfile
    {
        /// <summary>
        /// 默认任务的节名
        /// </summary>
        public const string DefaultTaskProfileSection = "entitymanage_task_default";
        /// <summary>
        /// 获得时间段用户profile的节名
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetDefaultPeriodProfileSection(int taskId)
        {
            // No separator comes before the ID, so task 12 gives "entitymanage_tsk_period12".
            // ModelTaskSelect builds the same text itself, so both must keep this format for reads
            // to find saved entries.
            return "entitymanage_tsk_period" + taskId;
        }
        /// <summary>
        /// 获得数据范围用户profile的节名
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetDefaultDataAreaProfileSection(int taskId)
        {
            // Unlike the period section, an underscore precedes the ID, so task 12 gives
            // "entitymanage_tsk_dataarea_12".
            return "entitymanage_tsk_dataarea_" + taskId;
        }
        /// <summary>
        /// 保存任务配置数据到profile
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        public static void SaveTaskToProfile(int userId, int taskId)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<int> profileDef = new ProfileDef<int>();

            profileDef.UserID = userId;

            profileDef.Section = DefaultTaskProfileSection;

            profileDef.IsSerialize = false;

            // The ID is stored through a ProfileDef of int, while GetTaskFromProfile reads the
            // same section back as a string and parses it.
            profileDef.Contents = taskId;

            services.SaveProfile<int>(profileDef);
        }

        /// <summary>
        /// 保存时间段配置数据到profile
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="periodKeyData"></param>
        public static void SavePeriodToProfile(int userId, int taskId, string periodKeyData)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = userId;

            profileDef.Section = GetDefaultPeriodProfileSection(taskId);

            profileDef.IsSerialize = false;

            profileDef.Contents = periodKeyData;

            // Writes the period key under the task-specific period section, so each task's period
            // is kept apart from the others.
            services.SaveProfile<String>(profileDef);
        }

        /// <summary>
        /// 保存数据范围配置数据到profile
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        public static void SaveDataAreaToProfile(int userId, int taskId, string dataAreaCode)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = userId;

            profileDef.Section = GetDefaultDataAreaProfileSection(taskId);

            profileDef.IsSerialize = false;

            profileDef.Contents = dataAreaCode;

            services.SaveProfile<String>(profileDef);
        }

        /// <summary>
        /// 从profile中获得任务配置数据
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static int GetTaskFromProfile(int userId)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = userId;

            profileDef.Section = DefaultTaskProfileSection;

            profileDef.IsSerialize = false;

            // The query result replaces the request object; null means the user has no entry in
            // this section.
            profileDef = services.QueryProfile(profileDef);

            if (profileDef != null)
            {
                // int.Parse throws if the stored text is not an integer.
                return int.Parse(profileDef.Contents);
            }

            // -1 means no saved task, and TaskSelUtil only acts on IDs of 0 or more.
            return -1;
        }

        /// <summary>
        /// 从profile中获得时间段数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetPeriodFromProfile(int userId, int taskId)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = userId;

            profileDef.Section = GetDefaultPeriodProfileSection(taskId);

            profileDef.IsSerialize = false;

            profileDef = services.QueryProfile(profileDef);

            if (profileDef != null)
            {
                return profileDef.Contents;
            }

            // null signals no saved period, so callers fall back to their other defaults.
            return null;
        }

        /// <summary>
        /// 从profile中获得数据范围数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetDataAreaFromProfile(int userId, int taskId)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = userId;

            profileDef.Section = GetDefaultDataAreaProfileSection(taskId);

            profileDef.IsSerialize = false;

            profileDef = services.QueryProfile(profileDef);

            if (profileDef != null)
            {
                // A found entry with null contents comes back as "", which keeps null reserved for
                // the case where no entry exists.
                return profileDef.Contents ?? "";
            }

            return null;
        }
    }
}
