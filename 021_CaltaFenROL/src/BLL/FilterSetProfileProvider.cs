/*
 * Saves, reads and deletes one user's filter settings for one data region of an input form. Each
 * call builds a strategy keyed by user, form and region and hands it to a generic profile context.
 * During a web request, the ASP.NET session also holds a dictionary of these settings under
 * "FilterSetProfile" and a ';'-separated order list under "FilterSetAddOrder", both keyed as
 * "formId_regId". Saving and deleting keep those session copies in step with the stored profile. A
 * null setting passed to save is handled as a delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using System.Xml.Serialization;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.BLL
{
    /// <summary> 数据录入过滤设置 </summary>
    public class FilterSetProfileProvider
    {
        /// <summary> 保存数据录入过滤配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        /// <param name="contents">过滤配置</param>
        public static int SaveProfile(int userId, int formId, int regId, FilterSetDef contents)
        {
            DataInputFilterSetProfileStrategy streategy = new DataInputFilterSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<FilterSetDef> context = new DataInputProfileContext<FilterSetDef>(streategy);

            // A null filter is turned into a delete, so the session entries are cleared along with
            // the stored profile.
            if (contents == null)
            {
                return DeleteProfile(userId, formId, regId);
            }

            // With no current HTTP context, such as outside a web request, only the stored profile
            // changes.
            if (System.Web.HttpContext.Current != null)
            {
                Dictionary<string, object> dict = System.Web.HttpContext.Current.Session["FilterSetProfile"] as Dictionary<string, object>;                
                //内存中重新设置参数,防止加载前就刷新浏览器数据丢失
                if(dict != null && dict.ContainsKey(formId+"_"+regId))
                {
                    // Only an existing session entry is replaced, for example key "12_3" for form
                    // 12 and region 3; a key that is missing is not added here.
                    dict[formId + "_" + regId] = contents;
                }
            }

            // The profile carries only the user and the contents; the form and region reach the
            // store through the strategy given to the context.
            ProfileDef<FilterSetDef> profile = new ProfileDef<FilterSetDef>();
            profile.UserID = userId;
            profile.Contents = contents;
            return context.SaveProfile(profile);
        }

        /// <summary> 查询数据录入过滤配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static FilterSetDef QueryProfile(int userId, int formId, int regId)
        {
            DataInputFilterSetProfileStrategy streategy = new DataInputFilterSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<FilterSetDef> context = new DataInputProfileContext<FilterSetDef>(streategy);
            return context.QueryProfile();
        }

        /// <summary> 删除数据录入过滤配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static int DeleteProfile(int userId, int formId, int regId)
        {
            // The session cleanup runs before the stored profile is deleted, and only during a web
            // request.
            if (System.Web.HttpContext.Current != null)
            {
                Dictionary<string, object> dict = System.Web.HttpContext.Current.Session["FilterSetProfile"] as Dictionary<string, object>;
                if (dict != null && dict.ContainsKey(formId + "_" + regId))
                {
                    dict.Remove(formId + "_" + regId);
                }

                object AddOrder = System.Web.HttpContext.Current.Session["FilterSetAddOrder"];
                if (AddOrder != null && !string.IsNullOrEmpty(AddOrder.ToString()))
                {
                    // The order string is split on ';', the first matching key is removed and the
                    // rest are joined again; for example "12_3;7_1" without "12_3" gives "7_1",
                    // and TrimEnd drops the separator the loop leaves at the end.
                    List<string> orders = AddOrder.ToString().Split(';').ToList();
                    if (orders.Contains(formId + "_" + regId))
                    {
                        orders.Remove(formId + "_" + regId);
                    }

                    AddOrder = string.Empty;
                    foreach (string order in orders)
                    {
                        AddOrder += order + ";";
                    }

                    System.Web.HttpContext.Current.Session["FilterSetAddOrder"] = AddOrder.ToString().TrimEnd(';');
                }
            }

            // The stored profile is deleted last, and the context's result is returned.
            DataInputFilterSetProfileStrategy streategy = new DataInputFilterSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<FilterSetDef> context = new DataInputProfileContext<FilterSetDef>(streategy);
            return context.DeleteProfile();
        }
    }
}
