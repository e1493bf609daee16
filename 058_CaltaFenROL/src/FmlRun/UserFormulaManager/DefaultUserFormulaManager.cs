/*
 * Stores each user's formula item arrays in the profile service, one serialized entry per section
 * "userformula" plus key. The assembly attribute registers this class under
 * UserFormulaManageConsts.DefaultAppName. Reading returns an empty array when the profile query
 * returns null. Appending reads the current array, adds the new items and saves the combined
 * array.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.Profile;
using CaltaFen.Framework;
using System.Collections.Generic;
using CaltaFen.ROL.UI2.DefaultBinding;

using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI2;

[assembly: UserFormulaManager(UserFormulaManageConsts.DefaultAppName, typeof(CaltaFen.ROL.FmlRun.UserFormulaManager.DefaultUserFormulaManager))]

namespace CaltaFen.ROL.FmlRun.UserFormulaManager
{
    /// <summary>
    /// DefaultUserFormulaManager
    /// <para>默认的个人资料公式项管理器</para>
    /// </summary>
    public class DefaultUserFormulaManager : IUserFormulaManager
    {
        #region 属性
        public ModelDomain Domain { get; set; }

        /// <summary>
        /// 获取个人资料公式项
        /// </summary>
        /// <param name="context">Nep上下文—context</param>
        /// <param name="key">获取公式项的部分 标识</param>
        /// <returns>公式项列表</returns>
        public UserFormulaItem[] GetUserFormulaArray(IContext context, string key)
        {
            // The section is "userformula" plus the key, so key "12" reads section
            // "userformula12". Save and Append build it the same way, so all three reach the same
            // entry.
            IProfileServices profileServices = new ProfileServices();
            var def = new ProfileDef<UserFormulaItem[]>
            {
                UserID = GetUserId(context),
                Section = "userformula" + key,
                IsSerialize = true
            };
            def = profileServices.QueryProfile<UserFormulaItem[]>(def);
            // A null query result becomes an empty array, so AppendUserFormula's AddRange and any
            // caller can use the result without a null check.
            if (def == null)
            {
                return new UserFormulaItem[0];
            }
            return def.Contents;
        }

        private int GetUserId(IContext context)
        {
            // The user id comes from the ROL context, so every entry belongs to the current user.
            ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserID;
        }

        public void SaveUserFormulaArray(IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            IProfileServices profileServices = new ProfileServices();
            var def = new ProfileDef<UserFormulaItem[]>
            {
                UserID = GetUserId(context),
                Section = "userformula" + key,
                IsSerialize = true,
                Contents = userFormulaItems
            };
            profileServices.SaveProfile<UserFormulaItem[]>(def);
        }

        /// <summary>
        /// Existing items come first and new ones after, with no duplicate check. A null argument
        /// just re-saves the current array.
        /// </summary>
        public void AppendUserFormula(IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            List<UserFormulaItem> list = new List<UserFormulaItem>();
            list.AddRange(GetUserFormulaArray(context, key));
            if (userFormulaItems != null)
            {
                list.AddRange(userFormulaItems);
            }
            SaveUserFormulaArray(context, key, list.ToArray());
        }
        #endregion
    }
}
