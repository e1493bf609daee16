/*
 * Saves, reads and deletes one EntityDisplayProfileDefine per user and task through the profile
 * service. Each method builds a ProfileDef keyed by user ID and a section derived from the task
 * ID, marks it for serialization, and calls the matching service method. Reads turn the stored
 * EntityDisplayProfileDefineForSave back into a validated profile.
 */
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL.EntityViewUtil
{
    /// <summary>
    /// 实体显示配置管理器
    /// </summary>
    public static class EntityDisplayProfileManager
    {
        /// <summary>
        /// 保存实体显示配置
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="taskID">当前应用配置ID</param>
        /// <param name="entityDisplayProfile">实体显示配置</param>
        public static void SaveProfile(int userId, int taskID, EntityDisplayProfileDefine entityDisplayProfile)
        {
            // A fresh ProfileServices is created on every call; the three methods share no service
            // instance.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<EntityDisplayProfileDefineForSave> def = new ProfileDef<EntityDisplayProfileDefineForSave>
            {
                UserID = userId,
                Section = GenerateSection(taskID),
                IsSerialize = true,
                Contents = entityDisplayProfile.ToSaveObject()
            };
            profileServices.SaveProfile(def);
        }

        /// <summary>
        /// 查询实体显示配置
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="taskID">当前应用配置ID</param>
        /// <returns>实体显示配置</returns>
        public static EntityDisplayProfileDefine QueryProfile(int userId, int taskID)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<EntityDisplayProfileDefineForSave> def = new ProfileDef<EntityDisplayProfileDefineForSave>
            {
                UserID = userId,
                Section = GenerateSection(taskID),
                IsSerialize = true
            };
            // The request object is replaced by the service result; a null result means no stored
            // profile and is passed on as null.
            def = profileServices.QueryProfile(def);

            // CreateInstance throws ArgumentNullException if the stored Contents are null, and
            // ArgumentException if the stored flag and IDs do not name exactly one target.
            return def == null ? null : EntityDisplayProfileDefine.CreateInstance(def.Contents);
        }

        /// <summary>
        /// 删除实体显示配置
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="taskID">当前应用配置ID</param>
        public static void DeleteProfile(int userId, int taskID)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<EntityDisplayProfileDefineForSave> def = new ProfileDef<EntityDisplayProfileDefineForSave>
            {
                UserID = userId,
                Section = GenerateSection(taskID),
                IsSerialize = true
            };
            profileServices.DeleteProfile(def);
        }

        /// <summary>
        /// 生成每个实体显示配置的Section
        /// </summary>
        /// <param name="taskID">当前应用配置ID</param>
        /// <returns>实体显示配置的Section</returns>
        private static string GenerateSection(int taskID)
        {
            // Section names differ only by task ID, so each user gets a separate setting per task;
            // for example, task 42 gives "EntityTree_DefaultDisplayEntity42".
            return "EntityTree_DefaultDisplayEntity" + taskID;
        }
    }
}
