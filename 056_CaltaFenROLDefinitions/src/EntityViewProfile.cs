/*
 * Reads and writes a user's chosen entity view for a table through the profile service, keyed by
 * user ID and a section name made of SectionBeginName plus the table ID. The stored value is a
 * plain int, so IsSerialize is set false on both paths. Both methods swallow every exception: the
 * reader reports failure as -1 and the writer gives no signal.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.Definitions
{
    public static class EntityViewProfile
    {
        /// <summary>
        /// 实体视图Profile的Section 名字的开头
        /// </summary>
        public const string SectionBeginName = "viewprofile_";
        /// <summary>
        /// 根据表ID， UserID获取Profile中存储的视图的ID
        /// 如果找到则返回视图的ID
        /// 没有找到则返回-1
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static int GetProfileEntityView(int tableId, int userId)
        {
            try
            {
                IProfileServices profileServices = new ProfileServices();
                ProfileDef<int> profile = new ProfileDef<int>();
                profile.UserID = userId;
                // For table 12 the section is "viewprofile_12"; SetProfileEntityView builds the
                // same name, so the two stay paired.
                profile.Section = EntityViewProfile.SectionBeginName + tableId;
                profile.IsSerialize = false;
                profile = profileServices.QueryIntProfile(profile);

                if (profile != null)
                {
                    int entityViewID = profile.Contents;
                    EntityViewDefine viewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewID);
                    // A stored ID whose view no longer exists counts as not found, so the caller
                    // gets -1 rather than a dead ID.
                    if (viewDefine != null)
                    {
                        return entityViewID;
                    }
                }
            }
            catch (Exception)
            {
            }
            return -1; 
        }


        /// <summary>
        /// 设置实体视图在 Profile中存储的值
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="entityViewId"></param>
        /// <param name="userId"></param>
        public static void SetProfileEntityView(int tableId, int entityViewId, int userId)
        {
            try
            {
                IProfileServices profileServices = new ProfileServices();
                ProfileDef<int> profile = new ProfileDef<int>();
                profile.UserID = userId;
                profile.Section = EntityViewProfile.SectionBeginName + tableId;
                profile.IsSerialize = false;
                profile.Contents = entityViewId;
                profileServices.SaveIntProfile(profile);
            }
            catch (Exception)
            {
            }
        }
    }
  
}
