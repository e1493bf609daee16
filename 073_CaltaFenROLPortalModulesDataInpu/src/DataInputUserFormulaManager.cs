/*
 * Serves the data input filter's user formula list; the assembly attribute registers it as the
 * IUserFormulaManager for that application name. The form id comes from the active IFormSelector
 * and the region id from the "CurReg" value in IPFSServices UserData, both reached through Domain.
 * Formulas are read from and written to the user's FilterSetDef through FilterSetProfileProvider.
 * Append reads the current list, adds formulas not yet present and hands the whole list to Save,
 * which rebuilds the profile and records which formula is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;


[assembly: UserFormulaManager(UserFormulaManageConsts.DataInputFilterAppName, typeof(CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInputUserFormulaManager))]

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 公式管理业务中心。
    /// </summary>
    public class DataInputUserFormulaManager : IUserFormulaManager
    {
        #region IUserFormulaManager Members

        /// <summary>
        /// Every id and provider lookup goes through this domain, so it must be set before any
        /// other member is called.
        /// </summary>
        public ModelDomain Domain
        {
            get;
            set;
        }

        public UserFormulaItem[] GetUserFormulaArray(IContext context, string key)
        {
            int formId = GetFormId();
            int regId = GetRegId();
            // An id of 0 means no active form or region; an empty array is returned instead of
            // querying.
            if (formId > 0 && regId > 0)
            {
                var profile = FilterSetProfileProvider.QueryProfile(Nep.Context.GetRolContext(context).UserID, formId, regId);
                if (profile != null && profile.FilterCondition.Count > 0)
                {
                    UserFormulaItem[] userFormulaItems = new UserFormulaItem[profile.FilterCondition.Count];
                    int i = 0;
                    // Items come out in the dictionary's enumeration order; Save stores them under
                    // keys "0", "1" and so on, in list order.
                    foreach (var item in profile.FilterCondition)
                    {
                        userFormulaItems[i] = item.Value;
                        i++;
                    }
                    return userFormulaItems;
                }
            }

            return new UserFormulaItem[0];
        }

        public void SaveUserFormulaArray(CaltaFen.Nep.IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            int formId = GetFormId();
            int regId = GetRegId();
            // A new FilterSetDef is built each time, so the saved profile holds only what this
            // method sets: the formulas, CurrentKey and IsTotal.
            FilterSetDef filterSetDef = GetFilterSetProfile(context, formId, regId, userFormulaItems);
            string currentKey = GetCurrentKey();
            // With no current selection, the key passed in becomes CurrentKey.
            if (string.IsNullOrEmpty(currentKey))
            {
                filterSetDef.CurrentKey = key;
            }
            else
            {
                var currentKeyIndex = 0;
                // A current key that is not a number parses to 0 and picks the first formula; "2"
                // with three items stores the third item's Formula. An index outside the list
                // leaves CurrentKey unset.
                int.TryParse(currentKey, out currentKeyIndex);
                if (userFormulaItems.Length > 0 && currentKeyIndex >= 0 && currentKeyIndex < userFormulaItems.Length)
                {
                    filterSetDef.CurrentKey = userFormulaItems[currentKeyIndex].Formula;
                }
            }
            bool isTotal = false;
            filterSetDef.IsTotal = isTotal;
            // Unlike the read path, saving happens even when the form or region id is 0.
            FilterSetProfileProvider.SaveProfile(Nep.Context.GetRolContext(context).UserID, formId, regId, filterSetDef);
        }

        public void AppendUserFormula(CaltaFen.Nep.IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            int formId = GetFormId();
            int regId = GetRegId();
            // The current list is read with the same key and ids, then de-duplicated by Formula
            // text.
            UserFormulaItem[] currentList = GetUserFormulaArray(context, key);
            IList<string> formulaList = new List<string>();
            foreach (UserFormulaItem currentItem in currentList)
            {
                if (!formulaList.Contains(currentItem.Formula))
                {
                    formulaList.Add(currentItem.Formula);
                }
            }
            if (formId > 0 && regId > 0 && userFormulaItems != null)
            {
                List<UserFormulaItem> newList = new List<UserFormulaItem>();
                newList.AddRange(currentList);
                // Items whose Formula already appears, in the old list or earlier in this batch,
                // are skipped; existing items keep their order and new ones follow.
                foreach (UserFormulaItem newAddItem in userFormulaItems)
                {
                    if (!formulaList.Contains(newAddItem.Formula))
                    {
                        newList.Add(newAddItem);
                        formulaList.Add(newAddItem.Formula);
                    }
                }
                SaveUserFormulaArray(context, key, newList.ToArray());
            }
        }
        #endregion

        #region Query
        /// <summary>
        /// 填充FilterSetDef
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">表单ID</param>
        /// <param name="regId">数据域ID</param>
        /// <param name="userFormulaItems">公式列表</param>
        /// <returns></returns>
        private static FilterSetDef GetFilterSetProfile(CaltaFen.Nep.IContext context, int formId, int regId, UserFormulaItem[] userFormulaItems)
        {
            FilterSetDef filterSetDef = new FilterSetDef();

            if (formId > 0 && regId > 0 && userFormulaItems != null && userFormulaItems.Length > 0)
            {
                Dictionary<string, UserFormulaItem> userFormulaDic = new Dictionary<string, UserFormulaItem>();
                for (int i = 0; i < userFormulaItems.Length; i++)
                {
                    // The position becomes the key, which is what the numeric CurrentKey in
                    // SaveUserFormulaArray indexes into.
                    userFormulaDic.Add(i.ToString(), userFormulaItems[i]);
                }
                filterSetDef.FilterCondition = userFormulaDic;
            }

            return filterSetDef;
        }
        #endregion

        #region 获取公式管理信息
        private string GetCurrentKey()
        {
            // The UserFormulaManage provider wins and gives its Index as text; only without it is
            // the name of the first selected FormulaList item used, and otherwise an empty string.
            CaltaFen.ROL.FmlRun.UserFormulaManager.IUserFormulaManageProvider provider = this.Domain.GetProvider<CaltaFen.ROL.FmlRun.UserFormulaManager.IUserFormulaManageProvider>("UserFormulaManage");
            if (provider!=null)
            {
                return provider.Index.ToString();
            }
            CaltaFen.ROL.UI.Controls.IWebListProvider listProvider = this.Domain.GetProvider<IWebListProvider>("FormulaList");
            if (listProvider != null)
            {
             if (listProvider.SelectedItems!=null  && listProvider.SelectedItems.Length>0)
               {
                    return listProvider.SelectedItems[0].Name;
               }
            }

            return string.Empty;
        }

        private int GetFormId()
        {
            IFormSelector providerSelector = Domain.FindModel<IFormSelector>();
            int formId = 0;
            if (providerSelector != null)
            {
                // No selector or a non-positive ActiveFormId yields 0.
                if (providerSelector.ActiveFormId > 0)
                    formId = providerSelector.ActiveFormId;
            }
            return formId;
        }

        private int GetRegId()
        {
            IPFSServices IService = Domain.FindModel<IPFSServices>();
            object curReg = null;
            int regId = 0;
            // A stored "CurReg" value is converted with Convert.ToInt32; a missing or null entry
            // yields 0.
            IService.UserData.TryGetValue("CurReg", out curReg);
            if (curReg != null)
            {
                regId = Convert.ToInt32(curReg);
            }
            return regId;
        }

        private int GetTaskId()
        {
            IPFSServices IService = Domain.FindModel<IPFSServices>();
            int taskId = 0;
            // Returns 0 unless there is a working task with a positive ID.
            if (IService != null &&
                IService.WorkingTask != null
                && IService.WorkingTask.ID > 0)
                taskId = IService.WorkingTask.ID;
            return taskId;
        }
        #endregion


    }
}
