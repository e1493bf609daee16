/*
 * Saves, reads and deletes one user's total settings for one data region of an input form. Each
 * call goes through a strategy keyed by user, form and region, handed to a generic profile
 * context. During a web request, the session keeps a dictionary of these settings under
 * "TotalSetProfile" and a ';'-separated order list under "TotalSetAddOrder", both keyed as
 * "formId_regId". Save and delete update those session copies along with the stored profile. A
 * null setting given to save becomes a delete.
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
    /// <summary> 数据录入汇总设置 </summary>
    public class TotalSetProfileProvider
    {
        /// <summary> 保存数据录入汇总配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        /// <param name="contents">汇总配置</param>
        public static int SaveProfile(int userId, int formId, int regId, TotalSetDef contents)
        {
            DataInputTotalSetProfileStrategy streategy = new DataInputTotalSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<TotalSetDef> context = new DataInputProfileContext<TotalSetDef>(streategy);

            // Null contents are handled as a delete, which also clears the session entries.
            if (contents == null)
            {
                return DeleteProfile(userId, formId, regId);
            }

            // With no current HTTP context, only the stored profile is written.
            if (System.Web.HttpContext.Current != null)
            {
                Dictionary<string, object> dict = System.Web.HttpContext.Current.Session["TotalSetProfile"] as Dictionary<string, object>;                
                //内存中重新设置参数,防止加载前就刷新浏览器数据丢失
                if(dict != null && dict.ContainsKey(formId+"_"+regId))
                {
                    // Only an existing entry such as "12_3" is replaced; a key that is missing is
                    // not added.
                    dict[formId + "_" + regId] = contents;
                }
            }

            // Form and region are not on the profile; they reach the store through the strategy.
            ProfileDef<TotalSetDef> profile = new ProfileDef<TotalSetDef>();
            profile.UserID = userId;
            profile.Contents = contents;
            return context.SaveProfile(profile);
        }

        /// <summary> 查询数据录入汇总配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static TotalSetDef QueryProfile(int userId, int formId, int regId)
        {
            DataInputTotalSetProfileStrategy streategy = new DataInputTotalSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<TotalSetDef> context = new DataInputProfileContext<TotalSetDef>(streategy);
            return context.QueryProfile();
        }

        /// <summary> 删除数据录入汇总配置 </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="formId">数据录入区域标识</param>
        /// <param name="regId">数据区域标识</param>
        public static int DeleteProfile(int userId, int formId, int regId)
        {
            if (System.Web.HttpContext.Current != null)
            {
                Dictionary<string, object> dict = System.Web.HttpContext.Current.Session["TotalSetProfile"] as Dictionary<string, object>;
                if (dict != null && dict.ContainsKey(formId + "_" + regId))
                {
                    // Removing the session entry keeps the session copy from outliving the stored
                    // profile deleted below.
                    dict.Remove(formId + "_" + regId);
                }

                object AddOrder = System.Web.HttpContext.Current.Session["TotalSetAddOrder"];
                if (AddOrder != null && !string.IsNullOrEmpty(AddOrder.ToString()))
                {
                    // The first matching key is removed and the rest are rejoined; for example
                    // "12_3;7_1" without "12_3" gives "7_1", with the trailing ';' trimmed.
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

                    System.Web.HttpContext.Current.Session["TotalSetAddOrder"] = AddOrder.ToString().TrimEnd(';');
                }
            }

            // The stored profile is deleted after the session cleanup, and the context's result is
            // returned.
            DataInputTotalSetProfileStrategy streategy = new DataInputTotalSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<TotalSetDef> context = new DataInputProfileContext<TotalSetDef>(streategy);
            return context.DeleteProfile();
        }
    }
}
