/*
 * Manages a user's saved filter expressions for one form and registration, keeping them in a
 * per-user profile through FilterSetProfileProvider, and sends the chosen filter out as a
 * FilterSelectMSG. Action routes a command name to one of four steps: loading the list, appending
 * the current expression, submitting, or showing all rows. Each of these steps reads FormId and
 * RegId from Provider, and some also read FloadOnlySum; they are expected as boxed int and bool
 * values. Saving always rebuilds the whole profile from an array of items. Appending therefore
 * reads the stored items, adds to them, and writes everything back along with the current
 * expression and the total flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /*筛选表达式列表*/
    public class FilterSelect : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "InitFormula": //加载筛选条件表达式
                    InitFormula();
                    break;
                case "AppendFormula":
                    AppendFormula();
                    break;
                case "Submit":
                    OnSubmit();
                    break;
                case "ShowAll":
                    ShowAll();
                    break;
            }
        }

        private void InitFormula()
        {
            // FloadCode is copied from the shared global model only on the first request;
            // postbacks leave Provider's value as it is.
            if (!IsPostBack)
            {
                var fmodel = Domain.FindModel("ModelNGlobalBase");

                var ipfsServices = fmodel.Origin<IPFSServices>();
                // A missing entry is stored as an empty string, so this key is set on every first
                // load.
                if (ipfsServices.UserData["FloadCode"] != null)
                {
                    Provider["FloadCode"] = ipfsServices.UserData["FloadCode"].ToString();
                }
                else
                {
                    Provider["FloadCode"] = "";
                }
            }
            // These casts expect boxed int values in Provider under FormId and RegId.
            int FormId = (int)Provider["FormId"];
            int RegId = (int)Provider["RegId"];
            /******表达式公式管理***/
            List<FormulaItemInfo> list = new List<FormulaItemInfo>();
            // The fixed first entry keyed "A" comes before the saved formulas, so saved items take
            // keys from "1" upward: two stored items give A, 1, 2.
            list.Add(new FormulaItemInfo("A", "", "******"));
            UserFormulaItem[] userFormulaItems = GetUserFormulaArray(Context);
            for (int i = 0; i < userFormulaItems.Length; i++)
            {
                UserFormulaItem userFormulaItem = userFormulaItems.ElementAt(i) as UserFormulaItem;
                list.Add(new FormulaItemInfo((i + 1).ToString(), userFormulaItem.Name, userFormulaItem.Formula));
            }
            Provider["FormulaList"] = list;
            // The current expression is restored from the profile's CurrentKey, and an empty key
            // clears it. When there is no profile, FormulaStr keeps its previous value.
            FilterSetDef filterSetProfile = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, FormId, RegId);
            if (filterSetProfile != null)
            {
                if (!String.IsNullOrEmpty(filterSetProfile.CurrentKey))
                {
                    Provider["FormulaStr"] = filterSetProfile.CurrentKey;
                }
                else
                {
                    Provider["FormulaStr"] = "";
                }
            }
        }

        /// <summary>
        /// 添加筛选条件表达式
        /// </summary>
        private void AppendFormula()
        {
            string formulaStr = Provider["FormulaStr"].ToString();
            // The new item has an empty name and goes after the stored ones; the whole set is then
            // saved again.
            AppendUserFormula(Context, new UserFormulaItem[] { new UserFormulaItem("", formulaStr) });
        }

        /// <summary>
        /// 显示全
        /// </summary>
        private void ShowAll()
        {
            int regId = (int)Provider["RegId"];
            int formId = (int)Provider["FormId"];
            // Only a positive registration id has a stored profile to delete. The message is sent
            // either way, with an empty expression and the show-all flag set.
            if (regId > 0)
            {
                FilterSetProfileProvider.DeleteProfile(Context.GetRolContext().UserID, formId, regId);
            }
            SendMessage(typeof(FilterSelectMSG).FullName, new FilterSelectMSG("", (bool)Provider["FloadOnlySum"], true));
        }

        private void OnSubmit()
        {
            int regId = (int)Provider["RegId"];
            UserFormulaItem[] userFormulaItems = GetUserFormulaArray(Context);
            // Saving the unchanged item list again is what writes the current FormulaStr and
            // FloadOnlySum into the profile as CurrentKey and IsTotal.
            if (regId > 0)
            {
                SaveUserFormulaArray(Context, userFormulaItems.ToArray());
            }
            // Subscribers receive the expression with show-all off, whether or not it was saved.
            SendMessage(typeof(FilterSelectMSG).FullName,
                new FilterSelectMSG(Provider["FormulaStr"].ToString(), (bool)Provider["FloadOnlySum"], false));

        }

        private void SaveUserFormulaArray(IContext context, UserFormulaItem[] userFormulaItems)
        {
            int regId = (int)Provider["RegId"];
            int formId = (int)Provider["FormId"];
            // A fresh definition is built instead of editing the stored one, so items missing from
            // the array are dropped from the profile.
            FilterSetDef filterSetDef = GetFilterSetProfile(context, formId, regId, userFormulaItems);
            string formulaStr = Provider["FormulaStr"].ToString();
            filterSetDef.CurrentKey = formulaStr;
            bool totalporp = (bool)Provider["FloadOnlySum"];
            filterSetDef.IsTotal = totalporp;
            FilterSetProfileProvider.SaveProfile(context.GetRolContext().UserID, formId, regId, filterSetDef);
        }

        public void AppendUserFormula(IContext context, UserFormulaItem[] userFormulaItems)
        {
            int regId = (int)Provider["RegId"];
            int formId = (int)Provider["FormId"];
            List<UserFormulaItem> list = new List<UserFormulaItem>();

            // When either id is not positive, the list stays empty, yet an empty definition is
            // still saved under those ids.
            if (formId > 0 && regId > 0)
            {
                list.AddRange(GetUserFormulaArray(context));
                if (userFormulaItems != null)
                {
                    list.AddRange(userFormulaItems);
                }
            }
            SaveUserFormulaArray(context, list.ToArray());
        }

        public UserFormulaItem[] GetUserFormulaArray(IContext context)
        {
            int formId = (int)Provider["FormId"];
            int regId = (int)Provider["RegId"];
            // Non-positive ids, a missing profile and an empty profile all yield an empty array
            // instead of null.
            if (formId > 0 && regId > 0)
            {
                var data = FilterSetProfileProvider.QueryProfile(context.GetRolContext().UserID, formId, regId);
                if (data != null && data.FilterCondition.Count > 0)
                {
                    var returnValue = new UserFormulaItem[data.FilterCondition.Count];
                    int c = 0;
                    // Items come back in the dictionary's enumeration order; only the values are
                    // kept and the string keys are discarded.
                    foreach (var i in data.FilterCondition)
                    {
                        returnValue[c] = i.Value;
                        c++;
                    }
                    return returnValue;
                }
            }
            return new UserFormulaItem[0];
        }

        private FilterSetDef GetFilterSetProfile(IContext context, int formId, int regId, UserFormulaItem[] items)
        {
            FilterSetDef returnValue = new FilterSetDef();
            // With no items or non-positive ids, FilterCondition keeps whatever value FilterSetDef
            // gives it by default.
            if (formId > 0 && regId > 0 && items != null && items.Length > 0)
            {
                Dictionary<string, UserFormulaItem> dic = new Dictionary<string, UserFormulaItem>();
                for (int i = 0; i < items.Length; i++)
                {
                    // Keys are the zero-based positions as strings, so items [x, y] are stored
                    // under "0" and "1".
                    dic.Add(i.ToString(), items.ElementAt(i) as UserFormulaItem);
                }
                returnValue.FilterCondition = dic;
            }
            return returnValue;
        }
    }
}
