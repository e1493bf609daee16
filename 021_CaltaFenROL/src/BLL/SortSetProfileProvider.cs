using System.Collections.Generic;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using System.Xml.Serialization;

namespace CaltaFen.ROL.BLL
{
    /// <summary> 数据录入多重排序设置 </summary>
    public  class SortSetProfileProvider
    {
        /// <summary> 保存数据录入排序配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        /// <param name="contents">排序配置文件序列化后的字符串</param>
        public static int SaveProfile(int userId, int formId, int regId, string contents)
        {
            DataInputSortSetProfileStrategy streategy = new DataInputSortSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<string> context = new DataInputProfileContext<string>(streategy);

            // Without an HTTP context, only the stored profile is written. The session copy takes
            // empty contents too, so the page does not bring back a deleted sort.
            if (System.Web.HttpContext.Current != null)
            {
                Dictionary<string, object> dict = System.Web.HttpContext.Current.Session["SortSetProfile"] as Dictionary<string, object>;
                //内存中重新设置参数,防止加载前就刷新浏览器数据丢失
                if(dict != null && dict.ContainsKey(formId+"_"+regId))
                {
                    dict[formId+"_"+regId] = contents;
                }
            }

            // Empty contents mean the user's saved sort setting is deleted instead of saved.
            if (string.IsNullOrEmpty(contents))
            {
                return context.DeleteProfile();                
            }

            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = userId;
            profile.Contents = contents;
            // Returns the result of the store operation.
            return context.SaveProfile(profile);
        }

        /// <summary> 查询数据录入排序配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static string QueryProfile(int userId, int formId, int regId)
        {
            DataInputSortSetProfileStrategy streategy = new DataInputSortSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<string> context = new DataInputProfileContext<string>(streategy);
            return context.QueryProfile();
        }

        /// <summary> 删除数据录入排序配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static int DeleteProfile(int userId, int formId, int regId)
        {
            DataInputSortSetProfileStrategy streategy = new DataInputSortSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<string> context = new DataInputProfileContext<string>(streategy);
            return context.DeleteProfile();
        }
    }
}
